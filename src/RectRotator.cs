/*
 * Spins its object about Z at speed degrees a second; Reset returns it to the rotation it had at
 * Awake.
 */
using UnityEngine;

public class RectRotator : MonoBehaviour {
	[Tooltip("degrees a second")]
	public float speed = 90;

	Quaternion startRotation;

	void Awake() {
		startRotation = transform.localRotation;
	}

	void Update() {
		transform.Rotate(0, 0, speed * Time.deltaTime);
	}

	public void Reset() {
		transform.localRotation = startRotation;
	}
}
