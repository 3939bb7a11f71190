/*
 * The racing view, which drives three tutorial prompts: left turn, right turn and brake. Each
 * prompt has a root to show, a highlight to switch on, a progress fill and a label taken from the
 * string table. Each Tutorial_ method sets one of these parts directly.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CUL.UI;

public class RacingUIController : UIViewController {
	[System.Serializable]
	public class TutorialPrompt {
		public GameObject root;
		public GameObject highlight;
		public Image progress;
		public TextMeshProUGUI label;
		public string labelKey;
	}

	public TutorialPrompt turnLeft;
	public TutorialPrompt turnRight;
	public TutorialPrompt brake;

	public void Tutorial_RefreshLabels() {
		foreach (TutorialPrompt p in new[] { turnLeft, turnRight, brake }) {
			// GetString reads the current language at call time, so the labels change language
			// only when this runs again.
			p.label.text = GameManager.GetString(p.labelKey, true);
		}
	}

	public void Tutorial_ShowTurnLeft(bool show) { turnLeft.root.SetActive(show); }
	public void Tutorial_ShowTurnRight(bool show) { turnRight.root.SetActive(show); }
	public void Tutorial_ShowBrake(bool show) { brake.root.SetActive(show); }

	public void Tutorial_TurnLeftHighlight(bool on) { turnLeft.highlight.SetActive(on); }
	public void Tutorial_TurnRightHighlight(bool on) { turnRight.highlight.SetActive(on); }
	public void Tutorial_BrakeHighlight(bool on) { brake.highlight.SetActive(on); }

	/// <summary>
	/// Image.fillAmount is clamped by Unity to the range 0 to 1.
	/// </summary>
	public void Tutorial_SetProgressL(float progress) { turnLeft.progress.fillAmount = progress; }
	public void Tutorial_SetProgressR(float progress) { turnRight.progress.fillAmount = progress; }
	public void Tutorial_SetProgressBrake(float progress) { brake.progress.fillAmount = progress; }

	/// <summary>
	/// While ignored, the view's CanvasGroup takes no touches.
	/// </summary>
	public void SetIgnoreInput(bool ignore) {
		// With blocksRaycasts off, touches pass through the view and nothing inside it is hit.
		GetComponent<CanvasGroup>().blocksRaycasts = !ignore;
	}
}
