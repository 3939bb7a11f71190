using System;
using System.IO;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene, fresh player prefs and no listeners on the game's static
/// events, as a new start of the game would; the helpers build objects as the editor would, with
/// their fields set before they wake.
/// </summary>
public abstract class Scene {
	protected readonly StringWriter log = new StringWriter();

	protected Scene() {
		Host.Clear();
		Host.SetScreen(1280, 720);
		Host.SetPlatform(RuntimePlatform.LinuxPlayer);
		PlayerPrefs.DeleteAll();
		GameManager.isArabic = false;
		MasterAudio.MasterVolumeLevel = MasterAudio.PlaylistMasterVolume = 1;
		SRDebugger.Internal.BugReportScreenshotUtil.ScreenshotData = null;
		foreach (Type t in typeof(GameManager).Assembly.GetTypes()) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
			}
		}
		Console.SetOut(log);
	}

	/// <summary>
	/// A new object with the component T, woken after setup has set its fields.
	/// </summary>
	protected static T Make<T>(Action<T> setup = null, Transform parent = null) where T : Component {
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.parent = parent;
		T c = go.AddComponent<T>();
		setup?.Invoke(c);
		go.SetActive(true);
		return c;
	}
}
