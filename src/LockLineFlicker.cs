/*
 * Recolours the attached LineRenderer every frame with a random brightness from 0.85 to 1.2,
 * dimmed by a further 10% on even frames.
 */
using UnityEngine;

public class LockLineFlicker : MonoBehaviour {
	LineRenderer lr;

	bool flicker;

	void Start() {
		lr = GetComponent<LineRenderer>();
	}

	void Update() {
		flicker = Time.frameCount % 2 == 0;

		lr.SetColors(GenCol(), GenCol());
	}

	Color GenCol() {
		Color col = Color.white;

		col *= Random.Range(0.85f, 1.2f);

		if (flicker) {
			col *= 0.9f;
		}

		return col;
	}
}
