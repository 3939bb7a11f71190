// Stand-in for the LeanTween tweening library: scale, colour and value tweens with the eases the
// game uses, advanced each frame by a hidden component added on first use.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This stub has only six ease types, while LeanTween's own enum has many more, such as
/// easeInOutSine.
/// </summary>
public enum LeanTweenType { linear, easeOutQuint, easeOutCubic, easeInCubic, easeOutBack, easeInBack }

public class LTDescr {
	public int id;
	internal GameObject target;
	internal float time, passed;
	internal Action<float> apply;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal bool ignoreTimeScale;
	internal Action onComplete;
	internal Action<float> onUpdate;

	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
	public LTDescr setOnUpdate(Action<float> action) { onUpdate = action; return this; }
	public LTDescr setIgnoreTimeScale(bool useUnscaledTime) { ignoreTimeScale = useUnscaledTime; return this; }

	internal static float Ease(LeanTweenType type, float t) {
		const float s = 1.70158f;
		switch (type) {
			case LeanTweenType.easeOutQuint: return 1 - (float)Math.Pow(1 - t, 5);
			case LeanTweenType.easeOutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutBack: return 1 + (s + 1) * (t - 1) * (t - 1) * (t - 1) + s * (t - 1) * (t - 1);
			case LeanTweenType.easeInBack: return (s + 1) * t * t * t - s * t * t;
			default: return t;
		}
	}
}

public class LeanTween : MonoBehaviour {
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween runner;
	static int lastId;

	static LTDescr Add(GameObject target, float time, Action<float> apply) {
		if (!runner) {
			tweens.Clear();
			runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
		}
		var d = new LTDescr { id = ++lastId, target = target, time = time, apply = apply };
		tweens.Add(d);
		return d;
	}

	void Update() {
		foreach (LTDescr d in tweens.ToArray()) {
			if (!d.target) {
				tweens.Remove(d);
				continue;
			}
			d.passed += d.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			float ratio = Mathf.Clamp01(d.passed / d.time);
			d.apply(LTDescr.Ease(d.ease, ratio));
			if (ratio >= 1 && tweens.Remove(d)) d.onComplete?.Invoke();
		}
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time) {
		Vector3 from = go.transform.localScale;
		return Add(go, time, r => go.transform.localScale = from + (to - from) * r);
	}

	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return scale(rectTrans.gameObject, to, time); }

	public static LTDescr color(GameObject go, Color to, float time) {
		Material mat = go.GetComponent<Renderer>().material;
		Color from = mat.color;
		return Add(go, time, r => mat.color = Color.Lerp(from, to, r));
	}

	public static LTDescr value(GameObject go, float from, float to, float time) {
		LTDescr d = null;
		d = Add(go, time, r => d.onUpdate?.Invoke(from + (to - from) * r));
		return d;
	}

	public static void cancel(GameObject go) { tweens.RemoveAll(d => d.target == go); }

	public static bool isTweening(int id) { return tweens.Exists(d => d.id == id); }
}
