/*
 * Places the tutorial exit near the player and keeps it within reach. Trigger puts it spawnDist
 * away, 20 to 80 degrees to either side of the player's facing, starts its shockwave loop and
 * spins its first child. Update pulls it back whenever the player is farther away than maxDist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialExit : MonoBehaviour {
	[Header("Shockwaves")]
	public GameObject navShockwave;

	public float spawnDist = 150;
	public float maxDist = 200;

	public float shockwaveFrequency = 1;

	public void Trigger() {
		float maxAngle = 80;
		float minAngle = 20;

		float angle = Random.Range(minAngle, maxAngle) * (Random.value > 0.5f ? -1.0f : 1.0f);

		float playersPointingDirection = GameManager.instance.player.transform.rotation.eulerAngles.z;

		Vector3 offset = Quaternion.Euler(0, 0, playersPointingDirection + angle) * Vector2.up * spawnDist;

		transform.position = GameManager.instance.player.transform.position + offset;

		StartCoroutine(SpawnShockwaves());

		transform.GetChild(0).GetComponent<Rigidbody2D>().angularVelocity = -35.0f;
	}

	void Update() {
		if (GameManager.instance.player == null) {
			return;
		}

		Vector3 displacement = GameManager.instance.player.transform.position - transform.position;

		if (displacement.magnitude > maxDist) {
			displacement.Normalize();

			displacement *= maxDist;

			// Moves the exit along the same line so it sits exactly maxDist from the player.
			transform.position = GameManager.instance.player.transform.position - displacement;
		}
	}

	IEnumerator SpawnShockwaves() {
		float timer = shockwaveFrequency;

		while (true) {
			GameObject go = Instantiate(navShockwave);
			go.transform.position = transform.position;
			go.transform.parent = transform;

			// The countdown uses unscaled time, so shockwaves keep spawning when the game is
			// slowed or frozen; a new one appears each time the timer drops below zero.
			while (timer >= 0) {
				timer -= Time.unscaledDeltaTime;

				yield return null;
			}

			timer = shockwaveFrequency;
		}
	}
}
