/*
 * Shows one of two graphics and hides the other.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour {
	public GameObject onGraphic;
	public GameObject offGraphic;

	public void SetToggle(bool on) {
		onGraphic.SetActive(on);
		offGraphic.SetActive(!on);
	}
}
