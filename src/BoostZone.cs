/*
 * Animates a boost zone's shared material by scrolling its main texture offset and cycling its
 * colour through a gradient, updating only on every third frame. While the component is enabled it
 * listens for theme changes, then rebuilds the gradient from the theme's racer colours and
 * recolours the outline line renderer.
 */
using UnityEngine;

public class BoostZone : MonoBehaviour
{
    private Material mat;
    private Material matBac;
    private VectLineRenderer vlr;
    public Gradient gradient;
    public Color outlineCol;
    private Vector2 offsets = Vector2.zero;
    public float speed = 1f;

    private void Awake()
    {
        // sharedMaterial is edited directly, so the offset and colour changes reach every renderer
        // using this material.
        mat = GetComponent<MeshRenderer>().sharedMaterial;
        vlr = GetComponent<VectLineRenderer>();
    }

    public void OnEnable()
    {
        ThemeManager.Event_ThemeManager_ThemeChanged += OnThemeUpdate;
    }

    public void OnDisable()
    {
        ThemeManager.Event_ThemeManager_ThemeChanged -= OnThemeUpdate;
    }

    void OnThemeUpdate()
    {
        ThemeDefinition theme = ThemeManager.instance.GetCurrentTheme();

        // The first three colour keys are indexed, so the gradient needs at least three; colorKeys
        // returns an array that only takes effect once passed back through SetKeys.
        var cKeys = gradient.colorKeys;
        cKeys[0].color = cKeys[2].color = theme.racerEngineCol;
        cKeys[1].color = Color.Lerp(theme.racerEngineCol, theme.racerAccentCol, 0.65f);
        gradient.SetKeys(cKeys, gradient.alphaKeys);

        outlineCol = Color.Lerp(theme.trackSegmentStandard, theme.racerEngineCol, 0.5f).OverrideAlpha(0.5f);

        vlr.material.color = outlineCol;
        vlr.line.material = vlr.material;
    }

    private void Update()
    {
        if (Time.frameCount % 3 != 0) return;

        // Wraps time into 0 to 1, for example 2.3 seconds gives offset (0.3, 0.3).
        offsets.x = Time.unscaledTime % 1;
        offsets.y = offsets.x;

        mat.SetTextureOffset("_MainTex", offsets);
        // With speed 2 at 2.3 seconds, (2.3 * 2) % 1 = 0.6 is the gradient position.
        mat.color = gradient.Evaluate((Time.unscaledTime * speed) % 1);
    }
}
