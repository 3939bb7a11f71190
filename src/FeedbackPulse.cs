using UnityEngine;

/// <summary>
/// Pulse swells the transform and lets it settle back to its original scale.
/// </summary>
public class FeedbackPulse : MonoBehaviour {
	public float pulseScale = 1.2f;
	public float time = 0.3f;

	Vector3 originalScale;

	void Awake() {
		originalScale = transform.localScale;
	}

	public void Pulse() {
		LeanTween.cancel(gameObject);

		transform.localScale = originalScale * pulseScale;
		LeanTween.scale(gameObject, originalScale, time).setEase(LeanTweenType.easeOutCubic);
	}
}
