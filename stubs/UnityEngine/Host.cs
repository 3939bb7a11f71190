// The host's handle: the stand-in's own (not Unity API). It plays the engine's part, running a
// frame the way Unity does: time, Start, Update, coroutines, end-of-frame coroutines, destroys.
using System.Linq;

namespace UnityEngine {
	public static class Host {
		public static void Frame(float seconds) {
			Time.frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.unscaledTime += seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour m in MonoBehaviour.all.ToArray()) {
				if (m.Runs && !m.started) {
					m.started = true;
					m.Call("Start", null);
				}
			}
			foreach (MonoBehaviour m in MonoBehaviour.all.ToArray()) {
				if (m.Runs && m.started) m.Call("Update", null);
			}
			Coroutine.StepAll(false);
			Coroutine.StepAll(true);
			Object.FlushDestroys();
			Input.down.Clear();
		}

		// Frames of 1/60 s for the given time.
		public static void Run(float seconds) {
			for (int i = 0; i < Mathf.Round(seconds * 60); i++) Frame(1 / 60f);
		}

		public static void PressKey(KeyCode key) { Input.down.Add(key); }

		public static void SetScreen(int width, int height) {
			Screen.width = width;
			Screen.height = height;
		}

		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		public static void Clear() {
			foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null).ToArray()) go.Kill();
			Object.pendingDestroy.Clear();
			Coroutine.running.Clear();
			Input.down.Clear();
			Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
		}
	}
}
