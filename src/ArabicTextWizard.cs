/*
 * Mirrors a TextMeshProUGUI label for Arabic. While GameManager.isArabic holds, it applies a
 * right-side or custom alignment and turns on right-to-left text; otherwise it restores the
 * originals. It does this at Awake and on each language-changed event.
 */
using UnityEngine;
using TMPro;

public class ArabicTextWizard : MonoBehaviour {
  private TextMeshProUGUI text;
  private TextAlignmentOptions origAlignment;
  private TextAlignmentOptions arabicAlignment;

  [Header("Alignment")]
  public bool enableAlignmentFix = true;
  public bool useCustomAlignment;
  public TextAlignmentOptions customAlignment;

  [Header("RTL")]
  public bool enableRTL = true;

  /// <summary>
  /// Unsubscribed again in OnDestroy, so a destroyed label stops receiving language events.
  /// </summary>
  private void Awake() {
    GameManager.Event_GameManager_LanguageChanged += OnLanguageChanged;

    text = GetComponent<TextMeshProUGUI>();
    origAlignment = text.alignment;
    // A left alignment (low byte 1 in TextAlignmentOptions' numeric layout) turns into its right
    // counterpart 3 above it; the other alignments stay as they are.
    arabicAlignment = ((int) origAlignment & 0xFF) == 1 ? origAlignment + 3 : origAlignment;

    RefreshAlignment();
    RefreshRTL();
  }

  private void OnDestroy() {
    GameManager.Event_GameManager_LanguageChanged -= OnLanguageChanged;
  }

  private void OnLanguageChanged() {
    RefreshAlignment();
    RefreshRTL();
  }

  private void RefreshAlignment() {
    if (text == null) { return; }
    if (!enableAlignmentFix) { return; }

    if (GameManager.isArabic) {
      // Custom alignment overrides the derived one, but only while Arabic is active.
      if (useCustomAlignment) {
        text.alignment = customAlignment;
      } else {
        text.alignment = arabicAlignment;
      }
    } else {
      text.alignment = origAlignment;
    }
  }

  private void RefreshRTL() {
    // With RTL disabled, isRightToLeftText keeps its existing value.
    if (!enableRTL) { return; }

    if (GameManager.isArabic) {
      text.isRightToLeftText = true;
    } else {
      text.isRightToLeftText = false;
    }
  }
}
