/*
 * When triggered, sets the time scale to zero, waits for the hack quiz cutscene to finish, then
 * sets the time scale back to one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunRogueHack : MonoBehaviour {
	void Trigger() {
		StartCoroutine(CutsceneHacking());
	}

	IEnumerator CutsceneHacking() {
		GameManager.instance.SetTimeScale(0.0f);

		// INTRO HACK BIG CUTSCENE
		yield return StartCoroutine(CutsceneManager.instance.RunQuiz("Escape_HackIntro", 9, "Escape_HackOutro"));

		GameManager.instance.SetTimeScale(1.0f);
	}
}
