/*
 * Cycles the ThemeManager through the listed themes forever. Start can lerp to the first theme
 * over half a second, so themes needs at least one entry, and Animate waits out that lerp before
 * it loops. In each pass, CustomLerp blends each theme in over transTime, and the theme is then
 * held for delayTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoThemeAnimator : MonoBehaviour {
	public List<string> themes;

	const float initTransTime = 0.5f;//we're gonna lerp to the first theme slowly to ensure nothing gets messed up

	public float transTime = 3.0f;
	public float delayTime = 3.0f;

	public int updateFrequency = 16;

	public bool setOnStart = true;

	void Start() {
		if (setOnStart && ThemeManager.instance) {
			ThemeManager.instance.LerpToTheme(themes[0], initTransTime);
		}

		StartCoroutine(Animate());
	}

	IEnumerator Animate() {
		if (setOnStart) {
			yield return new WaitForSeconds(initTransTime);
		}

		while (true) {
			foreach (string theme in themes) {
				yield return StartCoroutine(CustomLerp(theme, transTime));

				yield return new WaitForSeconds(delayTime);
			}
		}
	}

	IEnumerator CustomLerp(string theme, float t) {
		float time = 0;

		int count = 0;

		ThemeDefinition current = ThemeManager.instance.GetCurrentTheme();
		ThemeDefinition target = ThemeManager.instance.GetTheme(theme);

		while (time < t) {
			// A blended theme is pushed only every updateFrequency frames, so that value must be
			// at least 1: with 16 at 60 fps over 3 seconds, that is about 12 pushes. The exact
			// target is applied after the loop.
			if (count % updateFrequency == 0) {
				ThemeDefinition interp = ThemeDefinition.Lerp(current, target, time / t);

				interp.themeName = string.Empty;

				ThemeManager.instance.LerpToTheme(interp, 0);
			}

			time += Time.deltaTime;

			count++;

			yield return null;
		}

		ThemeManager.instance.LerpToTheme(target, 0);
	}
}
