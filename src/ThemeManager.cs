/*
 * Loads the themes from a tab-separated text resource at Awake and keeps one of them current,
 * raising ThemeChanged on every change. LerpToTheme blends from the current theme to the target
 * over scaled time. During the blend it sets a new mixed theme each frame, and at the end it sets
 * the target itself. Mid-blend, GetCurrentTheme therefore returns a blended copy that carries the
 * target's name. Awake needs at least one valid row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThemeManager : MonoBehaviour {
	public static ThemeManager instance;

	public static event System.Action Event_ThemeManager_ThemeChanged;

	List<ThemeDefinition> themes = new List<ThemeDefinition>();

	ThemeDefinition current;

	Coroutine lerpCo;

	/// <summary>
	/// Themes come from Resources/Themes (name, engine, accent, track colours as #RRGGBB); the first
	/// one is current at start.
	/// </summary>
	void Awake() {
		instance = this;

		foreach (string line in Resources.Load<TextAsset>("Themes").text.Split('\n')) {
			// Trim removes the \r of Windows line ends; rows without exactly four columns, such as
			// a blank last line, are skipped.
			string[] columns = line.Trim().Split('\t');
			if (columns.Length == 4) {
				themes.Add(new ThemeDefinition {
					themeName = columns[0],
					racerEngineCol = ParseColour(columns[1]),
					racerAccentCol = ParseColour(columns[2]),
					trackSegmentStandard = ParseColour(columns[3])
				});
			}
		}

		current = themes[0];
	}

	static Color ParseColour(string hex) {
		int rgb = System.Convert.ToInt32(hex.TrimStart('#'), 16);
		// For example, #FF8000 parses to 16744448, which gives red 1, green 128/255 (about 0.5)
		// and blue 0.
		return new Color((rgb >> 16) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f);
	}

	public ThemeDefinition GetTheme(string themeName) {
		// Find gives null for an unknown name.
		return themes.Find(t => t.themeName == themeName);
	}

	public ThemeDefinition GetCurrentTheme() {
		return current;
	}

	public void LerpToTheme(string themeName, float time) {
		LerpToTheme(GetTheme(themeName), time);
	}

	/// <summary>
	/// Time 0 sets the theme at once; a new lerp replaces a running one.
	/// </summary>
	public void LerpToTheme(ThemeDefinition theme, float time) {
		if (lerpCo != null) {
			StopCoroutine(lerpCo);
		}

		if (time <= 0) {
			SetTheme(theme);
		}
		else {
			lerpCo = StartCoroutine(Lerp(theme, time));
		}
	}

	IEnumerator Lerp(ThemeDefinition target, float time) {
		// Because the blend starts from the current theme, an interrupted blend carries on from
		// the mixed colours it had already reached.
		ThemeDefinition from = current;

		for (float t = 0; t < time; t += Time.deltaTime) {
			SetTheme(ThemeDefinition.Lerp(from, target, t / time));

			yield return null;
		}

		SetTheme(target);
	}

	void SetTheme(ThemeDefinition theme) {
		current = theme;

		Event_ThemeManager_ThemeChanged?.Invoke();
	}
}
