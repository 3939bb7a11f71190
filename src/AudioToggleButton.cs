/*
 * Binds a ToggleButton to either the SFX or the music volume in PlayerData, treating volume 1 as
 * on and anything else as off. Toggle only writes the new volume; the settings-changed event then
 * drives the visual refresh.
 */
using UnityEngine;

public class AudioToggleButton : MonoBehaviour {
  public enum ButtonType { SFX, Music }
  public ButtonType buttonType;

  private ToggleButton toggleButton;

  public void Awake() {
    PlayerData.Event_PlayerData_SettingsChanged += OnSettingsChanged;
    toggleButton = GetComponent<ToggleButton>();
  }

  private void OnDestroy() {
    PlayerData.Event_PlayerData_SettingsChanged -= OnSettingsChanged;
  }

  public void Start() {
    RefreshToggleButton();
  }

  public void Toggle() {
    switch (buttonType) {
      case ButtonType.SFX:
        // Any volume other than exactly 1, such as 0.5, flips to 1; only 1 flips to 0.
        PlayerData.instance.SetSfxVolume(PlayerData.instance.GetSettings().sfxVolume != 1 ? 1 : 0);
        break;
      case ButtonType.Music:
        PlayerData.instance.SetMusicVolume(PlayerData.instance.GetSettings().musicVolume != 1 ? 1 : 0);
        break;
    }
  }

  private void OnSettingsChanged() {
    RefreshToggleButton();
  }

  private void RefreshToggleButton() {
    PlayerData.Settings settings = PlayerData.instance.GetSettings();
    switch (buttonType) {
      case ButtonType.SFX:
        toggleButton.SetToggle(settings.sfxVolume == 1);
        break;
      case ButtonType.Music:
        toggleButton.SetToggle(settings.musicVolume == 1);
        break;
    }
  }
}
