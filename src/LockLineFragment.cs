/*
 * Animates one spawned fragment that drifts, spins and fades over a lifetime picked at Start, then
 * destroys itself. Start also picks a random push, flipping its x half the time, and a random spin
 * in either direction.
 */
using UnityEngine;

public class LockLineFragment : MonoBehaviour {
	MeshRenderer mr;

	Quaternion originalRot;

	public AnimationCurve fade;

	float life;
	float lifeTotal;

	public float lifetime = 1.0f;
	public float lifetimeVariance = 0.3f;

	public Vector3 pushVel;
	public float drag;
	Vector3 vel;

	public float rotSpeed;
	float rot;

	void Start() {
		originalRot = transform.rotation;

		mr = GetComponent<MeshRenderer>();

		lifeTotal = Random.Range(lifetime, lifetime + lifetimeVariance);

		vel = pushVel * Random.value;

		if (Random.value < 0.5f) {
			vel.x *= -1;
		}

		rot = rotSpeed * Random.value;

		if (Random.value < 0.5f) {
			rot *= -1;
		}
	}

	void Update() {
		Color col = Color.white;

		col.a *= fade.Evaluate(life / lifeTotal);

		if (Time.frameCount % 2 == 0) {
			col.a *= 0.7f;
		}

		mr.material.color = col;

		// Velocity is turned by the spawn rotation, so the push stays relative to the original
		// facing even as the fragment spins.
		transform.Translate(originalRot * vel * Time.deltaTime, Space.World);

		// With a drag of 2 at 60 fps, velocity is scaled by about 0.967 per frame.
		vel *= (1 - drag * Time.deltaTime);

		transform.Rotate(0, 0, rot * Time.deltaTime);

		life += Time.deltaTime;

		if (life > lifeTotal) {
			Destroy(gameObject);
		}
	}
}
