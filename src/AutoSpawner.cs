/*
 * Spawns spawnPrefab at this object's position every frequency seconds, forever from Start, and
 * parents each copy to this object so the copies move with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoSpawner : MonoBehaviour {
	public GameObject spawnPrefab;

	public float frequency;

	void Start() {
		StartCoroutine(Spawner());
	}

	IEnumerator Spawner() {
		while (true) {
			GameObject go = Instantiate(spawnPrefab, transform.position, Quaternion.identity);

			go.transform.parent = transform;

			yield return new WaitForSeconds(frequency);
		}
	}
}
