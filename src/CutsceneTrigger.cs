using System.Collections;
using UnityEngine;

public class CutsceneTrigger : MonoBehaviour {
	public string cutscene;

	bool played;

	public void Reset() {
		played = false;
	}

	/// <summary>
	/// Plays the cutscene once until Reset, and ends when it is done.
	/// </summary>
	public IEnumerator TriggerCo() {
		if (played) {
			yield break;
		}

		played = true;

		yield return CutsceneManager.instance.PlayCutscene(cutscene);
	}
}
