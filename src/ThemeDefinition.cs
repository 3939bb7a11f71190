using UnityEngine;

public class ThemeDefinition {
	public string themeName;

	public Color racerEngineCol;
	public Color racerAccentCol;
	public Color trackSegmentStandard;

	/// <summary>
	/// A new theme between a and b, named after b.
	/// </summary>
	public static ThemeDefinition Lerp(ThemeDefinition a, ThemeDefinition b, float t) {
		return new ThemeDefinition {
			themeName = b.themeName,
			racerEngineCol = Color.Lerp(a.racerEngineCol, b.racerEngineCol, t),
			racerAccentCol = Color.Lerp(a.racerAccentCol, b.racerAccentCol, t),
			trackSegmentStandard = Color.Lerp(a.trackSegmentStandard, b.trackSegmentStandard, t)
		};
	}
}
