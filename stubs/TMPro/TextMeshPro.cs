// Stand-in for TextMesh Pro's UI text: the text and its layout settings, nothing is drawn.
// TextAlignmentOptions keeps TextMesh Pro's numbers, so that + 3 turns a left alignment right.
using UnityEngine;

namespace TMPro {
	public enum TextAlignmentOptions {
		TopLeft = 257, Top = 258, TopRight = 260,
		Left = 513, Center = 514, Right = 516,
		BottomLeft = 1025, Bottom = 1026, BottomRight = 1028
	}

	public class TextMeshProUGUI : MonoBehaviour {
		public string text;
		public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
		public bool isRightToLeftText;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}
}
