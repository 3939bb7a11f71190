using UnityEngine;

/// <summary>
/// Turns the two turn buttons into the racer's controls: Left, Right, and Accelerate while either
/// is pressed.
/// </summary>
public class InputHandler : MonoBehaviour {
	bool leftPressed;
	bool rightPressed;

	bool ignoreInput;

	public void LeftPressed(bool pressed) {
		if (!ignoreInput) {
			SetInputState(pressed, rightPressed);
		}
	}

	public void RightPressed(bool pressed) {
		if (!ignoreInput) {
			SetInputState(leftPressed, pressed);
		}
	}

	public void SetIgnoreInput(bool ignore) {
		ignoreInput = ignore;
	}

	public void SetInputState(bool left, bool right) {
		leftPressed = left;
		rightPressed = right;

		ControlState controls = GetComponent<Racer>().controls;
		controls.Left = left;
		controls.Right = right;
		controls.Accelerate = left || right;
	}
}
