/*
 * Pulses the object's scale around its Awake-time value using a sine wave or Perlin noise, and
 * restores that value when disabled.
 */
using UnityEngine;

public class AnimateScale : MonoBehaviour {
  public enum ScaleMethod { Sine, PerlineNoise }
  public ScaleMethod scaleMethod;
  private Vector3 originalScale;
  public float speed = 1f;
  [Tooltip("how far above and below 1 to animate the scale")]
  public float range = 0.2f;

  private void Awake() {
    originalScale = transform.localScale;
  }

  private void Update() {
    switch (scaleMethod) {
      case ScaleMethod.Sine:
        transform.localScale = originalScale * (1 + Mathf.Sin(Time.time * speed) * range);
        break;
      case ScaleMethod.PerlineNoise:
        // Centering the noise on 0.5 with range 0.2 gives a factor of about 0.9 to 1.1, half the
        // sine's swing.
        transform.localScale = originalScale * (1 + (Mathf.PerlinNoise(Time.time * speed, 0) - 0.5f) * range);
        break;
    }
  }

  private void OnDisable() {
    transform.localScale = originalScale;
  }
}
