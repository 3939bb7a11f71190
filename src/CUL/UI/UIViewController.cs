using UnityEngine;

namespace CUL.UI {
	public class UIViewController : MonoBehaviour {
		/// <summary>
		/// True while this is the view on top of the navigation stack.
		/// </summary>
		public bool IsActive {
			get { return UINavigationController.Instance && UINavigationController.Instance.TopView == this; }
		}
	}
}
