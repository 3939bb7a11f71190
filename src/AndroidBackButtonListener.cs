/*
 * Each frame, an Escape press (the Android back button) clicks this object's Button if it is
 * interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidBackButtonListener : MonoBehaviour {
  private void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      CallButtonOnClick();
    }
  }

  private void CallButtonOnClick() {
    Button button = GetComponent<Button>();
    if (button.IsInteractable()) {
      button.onClick.Invoke();
    }
  }
}
