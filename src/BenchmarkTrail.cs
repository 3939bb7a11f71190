/*
 * Spawns a trail prefab as a child, then moves itself one step per frame along an inward spiral
 * around its start point. After the last step it sets done, which YaDone reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BenchmarkTrail : MonoBehaviour {
	public GameObject trailPrefab;

	public int steps = 600;

	public float startRadius = 20;

	public float stepRotation = 5;

	Vector3 startPos;

	bool done;

	void Start() {
		GameObject go = Instantiate(trailPrefab);
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;

		startPos = transform.position;

		StartCoroutine(work());
	}

	IEnumerator work() {
		for (int i = 0; i < steps; i++) {
			// The radius shrinks linearly toward half of startRadius: with 600 steps, step 300
			// gives (1 - 300/1200) * 20 = 15.
			Vector3 offset = new Vector3(0, (1 - i / (steps * 2f)) * startRadius, 0);

			Quaternion rot = Quaternion.Euler(0, 0, i * stepRotation);

			transform.position = startPos + (rot * offset);

			yield return null;
		}

		done = true;
	}

	public bool YaDone() {
		return done;
	}
}
