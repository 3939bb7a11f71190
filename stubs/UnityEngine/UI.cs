// Stand-in for Unity's UI modules (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// the state the game's code reads and writes; there is no layout or drawing here.
using System;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		UnityAction listeners;
		public void AddListener(UnityAction call) { listeners += call; }
		public void Invoke() { listeners?.Invoke(); }
	}
}

namespace UnityEngine.UI {
	public class Button : MonoBehaviour {
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
		/// <summary>
		/// Only the field here; Unity also checks parent CanvasGroups.
		/// </summary>
		public bool IsInteractable() { return interactable; }
	}

	public class Scrollbar : MonoBehaviour {
		public float size = 0.2f;
		public bool interactable = true;
	}

	public class Image : MonoBehaviour {
		public Color color = Color.white;
		public float fillAmount = 1;
	}

	public static class LayoutRebuilder {
		/// <summary>
		/// Empty, unlike Unity, which rebuilds the layout under the root at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData { }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
