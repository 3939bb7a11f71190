/*
 * Asks RenderRigManager for a camera shake whenever Trigger is called, adding a random fraction of
 * each RandomAdd value; with the defaults, magnitude lands in 1 to 2 and time in 0.4 to 0.6
 * seconds.
 */
using UnityEngine;

public class CameraShakeTrigger : MonoBehaviour {
	public float magnitude = 1;
	[Tooltip("randomly add a fraction of this value")]
	public float magnitudeRandomAdd = 1;
	public float time = 0.4f;
	[Tooltip("randomly add a fraction of this value")]
	public float timeRandomAdd = 0.2f;

	void Trigger() {
		Shake();
	}

	void Shake() {
		RenderRigManager.instance.CameraShake(magnitude + (magnitudeRandomAdd * Random.value), time + (timeRandomAdd * Random.value));
	}
}
