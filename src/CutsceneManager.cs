using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Shows cutscenes and quizzes in its view. Everything waits on frames, never on scaled time, so it
/// runs while the game is paused.
/// </summary>
public class CutsceneManager : MonoBehaviour {
	public static CutsceneManager instance;

	public GameObject view;
	public TextMeshProUGUI text;

	[Tooltip("the answer buttons' labels; a button calls Answer with its index")]
	public List<TextMeshProUGUI> answers;

	bool continued;
	int answer;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Shows the string-table text of the cutscene until the player taps on.
	/// </summary>
	public IEnumerator PlayCutscene(string cutscene) {
		ShowAnswers(false);
		view.SetActive(true);
		text.text = GameManager.GetString(cutscene, true);

		continued = false;
		while (!continued) {
			yield return null;
		}

		view.SetActive(false);
	}

	public void Continue() {
		continued = true;
	}

	public void Answer(int index) {
		answer = index;
	}

	/// <summary>
	/// Quiz_1 to Quiz_questions hold the question and its answers separated by |, the right answer
	/// first; the answers are shown in random order and a wrong one asks again.
	/// </summary>
	public IEnumerator RunQuiz(string intro, int questions, string outro) {
		yield return PlayCutscene(intro);

		for (int q = 1; q <= questions; q++) {
			string[] parts = GameManager.GetString("Quiz_" + q, true).Split('|');

			List<int> order = new List<int>();
			for (int i = 1; i < parts.Length; i++) {
				order.Insert(Random.Range(0, order.Count + 1), i);
			}

			view.SetActive(true);
			ShowAnswers(true);
			text.text = parts[0];
			for (int i = 0; i < answers.Count; i++) {
				answers[i].text = i < order.Count ? parts[order[i]] : string.Empty;
			}

			int right = order.IndexOf(1);
			do {
				answer = -1;
				while (answer < 0) {
					yield return null;
				}
			} while (answer != right);
		}

		yield return PlayCutscene(outro);
	}

	void ShowAnswers(bool show) {
		foreach (TextMeshProUGUI a in answers) {
			a.gameObject.SetActive(show);
		}
	}
}
