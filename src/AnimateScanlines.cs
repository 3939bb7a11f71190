using UnityEngine;

/// <summary>
/// Animate a scrolling screen gradient texture, such as a film
/// grain or scanline effect.
/// </summary>
public class AnimateScanlines : MonoBehaviour {
	
	/// <summary>
	/// Cached from the shared material, so offset and scale changes reach every renderer using it
	/// and outlast play mode unless reset.
	/// </summary>
	Material mat;
    const float defaultScreenHeight = 600f;
	
	[Header("Scaling")]
	/// <summary>
	/// The scaling factor. This will be auto-calculated in relation
	/// to the screen height during execution to keep the textures
	/// looking consistent across resolutions, but will otherwise be
	/// the intended size at 600px height. At 300px height, it will be
	/// half that size, and at 1200px height, it will be twice that size.
	/// </summary>
	public float defaultScale = 75000;
	
	[Header("Scrolling")]
	/// <summary>
	/// The X speed in unscaled time.
	/// 
	/// Speed 1.0 will take about 1 second to scroll through the texture
	/// once (then repeat), speed 0.5 will take about 2 seconds, and
	/// speed 2.0 will take about 0.5 seconds.
	/// </summary>
	public float speedX = 1f;
	/// <summary>
	/// The Y speed in unscaled time.
	/// 
	/// Speed 1.0 will take about 1 second to scroll through the texture
	/// once (then repeat), speed 0.5 will take about 2 seconds, and
	/// speed 2.0 will take about 0.5 seconds.
	/// </summary>
	public float speedY = 1f;
	
	/// <summary>
	/// The shader texture property name to set. This is a shader name, not
	/// necessarily a filename (although it should usually be _MainTex).
	/// </summary>
	public string textureName = "_MainTex";
	
	// Use this for initialization
	void Start () {
		// Requires a Renderer on this object; without one this throws and Update then fails on a
		// null material.
		mat = this.GetComponent<Renderer>().sharedMaterial;
	}

	/// <summary>
	/// Apply the modified texture offset and scale to the material every
    /// frame.
	/// </summary>
	void Update () {
		
		// Get the best vertical scale for the screen's dimensions
		float scale = (Screen.height / defaultScreenHeight) * defaultScale;
		
		// Recomputed every frame so a resize takes effect at once; e.g. a 1200px screen gives
		// (1200/600)*75000 = 150000.
		mat.SetTextureScale(textureName, new Vector2(scale, scale));
		
		// Slide around over time
		// The 'unscaledTime' is independent of Unity's scaled time
		// property, used to be able to run the effect during Timescale == 0,
		float x = Time.unscaledTime;
		// Add some blending for better randomness
		x += Mathf.PerlinNoise(1f, x * 2f) * 0.05f;
		// Add a little jitter for no combination of values where the velocity
		// would be zero (eg, moving backward by same amount as moving forward
		// in equal time, making a period where the velocity was effectively zero)
		x += Random.Range(0, 0.02f);
		
		// Wrapping to the 0..1 range keeps the offset within one texture repeat however long the
		// game runs; negative products stay negative.
		mat.SetTextureOffset(textureName, new Vector2((x * speedX) % 1, (x * speedY) % 1));
		
	}
	
	/// <summary>
	/// Skipped when Start never ran, since the material is then unset.
	/// </summary>
	void OnDisable() {
		// Reset the offset when exiting play mode (otherwise the editor's imported
		// shared material persists across runs and becomes offset forever!)
		if (mat) {
			mat.SetTextureOffset(textureName, Vector2.zero);
		}
	}
}
