/*
 * Passes level load and unload on to static events, and shakes the camera. A shake moves the
 * camera away from the rest position taken at Awake. The offset is random on each axis and shrinks
 * linearly to zero, and at the end the camera is put back exactly at rest.
 */
using System.Collections;
using UnityEngine;

public class RenderRigManager : MonoBehaviour {
	public static RenderRigManager instance;

	public static event System.Action Event_RenderRigManager_NewLevel;
	public static event System.Action Event_RenderRigManager_UnloadingLevel;

	public Transform cameraTransform;

	Vector3 cameraRestPosition;

	Coroutine shakeCo;

	void Awake() {
		instance = this;

		cameraRestPosition = cameraTransform.localPosition;
	}

	public void OnNewLevel() {
		Event_RenderRigManager_NewLevel?.Invoke();
	}

	public void OnUnloadingLevel() {
		Event_RenderRigManager_UnloadingLevel?.Invoke();
	}

	/// <summary>
	/// Moves the camera by up to magnitude, fading to nothing over time; a new shake replaces a
	/// running one.
	/// </summary>
	public void CameraShake(float magnitude, float time) {
		// Stopping the old shake leaves the camera where it was, but the new shake offsets from
		// the same rest position, so nothing drifts.
		if (shakeCo != null) {
			StopCoroutine(shakeCo);
		}

		shakeCo = StartCoroutine(Shake(magnitude, time));
	}

	IEnumerator Shake(float magnitude, float time) {
		for (float t = 0; t < time; t += Time.deltaTime) {
			// For example, magnitude 0.4 over 1 s allows at most 0.3 either way at t = 0.25.
			float m = magnitude * (1 - t / time);

			cameraTransform.localPosition = cameraRestPosition + new Vector3(Random.Range(-m, m), Random.Range(-m, m), 0);

			yield return null;
		}

		cameraTransform.localPosition = cameraRestPosition;
	}
}
