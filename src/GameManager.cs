using System.Collections.Generic;
using UnityEngine;
using CUL.UI;

public class GameManager : MonoBehaviour {
	public static GameManager instance;

	public static bool isArabic;

	public static event System.Action Event_GameManager_LanguageChanged;

	public GameObject player;

	static Dictionary<string, string[]> strings;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The current language's text for key from the string table (key, English, Arabic); an unknown
	/// key is returned as it is.
	/// </summary>
	public static string GetString(string key, bool flag) {
		if (strings == null) {
			strings = new Dictionary<string, string[]>();
			foreach (string line in Resources.Load<TextAsset>("Strings").text.Split('\n')) {
				string[] columns = line.TrimEnd('\r').Split('\t');
				if (columns.Length == 3) {
					strings[columns[0]] = columns;
				}
			}
		}

		if (!strings.TryGetValue(key, out string[] texts)) {
			return key;
		}

		return texts[isArabic ? 2 : 1];
	}

	/// <summary>
	/// "ar" for Arabic, anything else for English.
	/// </summary>
	public static void SetLanguage(string language) {
		isArabic = language == "ar";

		Event_GameManager_LanguageChanged?.Invoke();
	}

	public void SetTimeScale(float timeScale) {
		Time.timeScale = timeScale;
	}

	public void StartGameCallback() {
		UINavigationController.Instance.Push("RacingUI");

		LevelManager.instance.LoadLevel(0);
	}

	public void RequestSettingsUICallback() {
		UINavigationController.Instance.Push("SettingsUI");
	}

	public void RequestCreditsUICallback() {
		UINavigationController.Instance.Push("CreditsUI");
	}
}
