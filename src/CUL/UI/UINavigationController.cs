/*
 * Keeps a stack of named views and shows only the one on top. At Awake it finds every child that
 * has a UIViewController, caches it by the child's name and switches it off, then pushes
 * firstView, so firstView must name one of those children. Push hides the current top and shows
 * the named view; Pop hides the top and shows the one below it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CUL.UI {
	/// <summary>
	/// Holds the views that are its children, by name; only the view on top of the stack is active.
	/// </summary>
	public class UINavigationController : MonoBehaviour {
		public static UINavigationController Instance;

		public Dictionary<string, UIViewController> CachedUIViews = new Dictionary<string, UIViewController>();

		public string firstView;

		List<UIViewController> stack = new List<UIViewController>();

		public UIViewController TopView {
			get { return stack.Count > 0 ? stack[stack.Count - 1] : null; }
		}

		void Awake() {
			Instance = this;

			foreach (Transform child in transform.GetChildren()) {
				UIViewController view = child.GetComponent<UIViewController>();
				if (view) {
					// A later child with the same name replaces the earlier one in the cache.
					CachedUIViews[child.name] = view;
					child.gameObject.SetActive(false);
				}
			}

			Push(firstView);
		}

		public void Push(string viewName) {
			if (TopView) {
				TopView.gameObject.SetActive(false);
			}

			stack.Add(CachedUIViews[viewName]);
			TopView.gameObject.SetActive(true);
		}

		public void Pop() {
			TopView.gameObject.SetActive(false);
			stack.RemoveAt(stack.Count - 1);
			TopView.gameObject.SetActive(true);
		}
	}
}
