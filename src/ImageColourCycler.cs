/*
 * Fades the Image on its object through the colour list in a loop, taking 1/speed seconds for each
 * step from one colour to the next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageColourCycler : MonoBehaviour {
	public List<Color> colours;

	[Tooltip("colours a second")]
	public float speed = 1;

	float position;

	void Update() {
		position += Time.deltaTime * speed;

		int i = (int)position;
		// With three colours and position 2.5, the colour is halfway from the third colour back to
		// the first.
		GetComponent<Image>().color = Color.Lerp(colours[i % colours.Count], colours[(i + 1) % colours.Count], position - i);
	}

	public void Reset() {
		position = 0;
		GetComponent<Image>().color = colours[0];
	}
}
