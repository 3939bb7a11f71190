/*
 * Fades a scrollbar out while its handle size is at least 0.95 and back in otherwise. At zero
 * alpha it stops taking clicks and raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Scrollbar))]
public class AutoHideScrollbar : MonoBehaviour {
  private Scrollbar s;
  private CanvasGroup c;
  private const float threshold = 0.95f;

  public float transitionTime = 1f;

  bool visible {
    get { return _visible; }
    set {
      // Only a real change restarts the fade, so assigning the same value every Update leaves a
      // running transition alone.
      if (_visible != value) {
        _visible = value;
        StopAllCoroutines();
        StartCoroutine(Transition());
      }
    }
  }
  private bool _visible = true;

  float alpha {
    get { return _alpha; }
    set {
      _alpha = Mathf.Clamp01(value);
      if (s && c) {
        c.alpha = _alpha;
        bool interactive = (_alpha != 0);
        s.interactable = interactive;
        c.blocksRaycasts = interactive;
      }
    }
  }
  private float _alpha = 1f;

  private void Awake() {
    s = GetComponent<Scrollbar>();
    c = GetComponent<CanvasGroup>();
  }

  private void Update() {
    visible = s.size < threshold;
  }

  private System.Collections.IEnumerator Transition() {
    // Starts from the remaining distance; for example, fading out from alpha 0.6 takes 0.6 of
    // transitionTime.
    float time = !visible ? alpha : 1f - alpha;
    while (time >= 0) {
      time -= Time.deltaTime / transitionTime;
      alpha = !visible ? time : 1f - time;
      yield return null;
    }
  }
}
