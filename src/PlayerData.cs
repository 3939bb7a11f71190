/*
 * Reads the three settings and the start count from PlayerPrefs at Awake, stores the count plus
 * one for the next start, and pushes both volumes to MasterAudio. Each setter saves all three
 * settings together, applies the volumes again and then raises SettingsChanged, so listeners
 * already see the new values through GetSettings.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class PlayerData : MonoBehaviour {
	public static PlayerData instance;

	public static event System.Action Event_PlayerData_SettingsChanged;

	public class Settings {
		public float sfxVolume = 1;
		public float musicVolume = 1;
		public bool reverseControls;
	}

	public class PlayerStats {
		// How many times the game started before this start; 0 the very first time.
		public int sessions;
	}

	/// <summary>
	/// GetSettings and GetPlayerStats return these same objects, not copies.
	/// </summary>
	Settings settings = new Settings();
	PlayerStats stats = new PlayerStats();

	void Awake() {
		instance = this;

		settings.sfxVolume = PlayerPrefs.GetFloat("sfxVolume", 1);
		settings.musicVolume = PlayerPrefs.GetFloat("musicVolume", 1);
		settings.reverseControls = PlayerPrefs.GetInt("reverseControls", 0) == 1;

		// On a first start this reads 0 and stores 1, so sessions stays 0 for this whole run and
		// reads 1 on the next start.
		stats.sessions = PlayerPrefs.GetInt("sessions", 0);
		PlayerPrefs.SetInt("sessions", stats.sessions + 1);
		PlayerPrefs.Save();

		ApplyVolumes();
	}

	public Settings GetSettings() {
		return settings;
	}

	public PlayerStats GetPlayerStats() {
		return stats;
	}

	public void SetSfxVolume(float volume) {
		settings.sfxVolume = volume;
		SaveSettings();
	}

	public void SetMusicVolume(float volume) {
		settings.musicVolume = volume;
		SaveSettings();
	}

	public void SetReverseControls(bool reverse) {
		settings.reverseControls = reverse;
		SaveSettings();
	}

	void SaveSettings() {
		PlayerPrefs.SetFloat("sfxVolume", settings.sfxVolume);
		PlayerPrefs.SetFloat("musicVolume", settings.musicVolume);
		PlayerPrefs.SetInt("reverseControls", settings.reverseControls ? 1 : 0);
		PlayerPrefs.Save();

		ApplyVolumes();

		Event_PlayerData_SettingsChanged?.Invoke();
	}

	void ApplyVolumes() {
		MasterAudio.MasterVolumeLevel = settings.sfxVolume;
		MasterAudio.PlaylistMasterVolume = settings.musicVolume;
	}
}
