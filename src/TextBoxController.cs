/*
 * Shows a localized speech bubble on the title screen from the player's second session onward,
 * choosing a line by session count and placing it at a random anchor, with more anchors allowed as
 * sessions grow. Show starts a delayed coroutine that sets the text key, plays the actor
 * expression, reparents to the anchor and scales in with a sound. Enough presses dismiss it with a
 * fixed line, and the stored key lets a language change re-fetch the current string.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using DarkTonic.MasterAudio;

public class TextBoxController : MonoBehaviour {
    public enum Expressions {
        Smile,
        SmileBig,
        SmileWink,
        Meh,
        MehSlanted,
        Frown,
        FrownSquared,
        Surprise
    }

    /// <summary>
    /// Makes Show act at most once per instance, even when it returns early for low session counts.
    /// </summary>
    bool showCalled = false;

    [System.Serializable]
    public class Dialogue {
        public string key;
        public Expressions expression;
    }

    public TextMeshProUGUI textBox;

    public ActorAnimator actor;
    public GameObject root;

    public FeedbackPulse pulse;
    public FeedbackPulse pulse2;

    [SoundGroup]
    public string appearSound;

    public List<Dialogue> dialogue;
    /// <summary>
    /// Maps a rotating slot to an index into dialogue, so it needs at least dialogue.Count entries.
    /// </summary>
    public List<int> dialogueRemap;

    public List<RectTransform> anchors;

    public float scaleUpTime = 1;
    public float delay;
    public int pressToDismissCount = 5;

    private int presses = 0;

    private string textKey;

    void Awake() {
        GameManager.Event_GameManager_LanguageChanged += RefreshText;
    }

    void OnDestroy() {
        GameManager.Event_GameManager_LanguageChanged -= RefreshText;
    }

    void OnEnable() {
        StartCoroutine(RebuildLayout());
    }

    public void Show() {
        if(showCalled)
            return;
        else
            showCalled = true;

        // With dialogue.Count 4, session 2 uses dialogueRemap[0] and session 7 uses
        // dialogueRemap[(7-2)%4], which is dialogueRemap[1].
        int playerSessionCount = GetSessionCount();

        // 0 is very first time
        // 1 is fresh restart
        if(playerSessionCount <= 1) {
            return;
        }

        // add 2 to match dialogue id (int 1 is first playthrough)
        StartCoroutine(Show(dialogueRemap[(playerSessionCount  - 2) % dialogue.Count], playerSessionCount, delay));
    }

    IEnumerator Show(int dialogueId, int sessions, float time) {
        yield return new WaitForSecondsRealtime(time);

        var d = dialogue[dialogueId];
        SetText(d.key);
        actor.Play(d.expression.ToString());

        // force layout refresh
        yield return null;

        // One more anchor is allowed every three sessions: session 2 gives 2.67, so 2, and session
        // 7 gives 4.33, so 4, capped by anchors.Count; the upper bound of the int Random.Range is
        // exclusive.
        float maxAnchors = 2 + sessions / 3f;
        int anchorHi = Mathf.Min(anchors.Count, (int) maxAnchors);

        var anchor = anchors[Random.Range(0, anchorHi)];
        var t = (RectTransform) transform;
        t.SetParent(anchor);
        t.localPosition = Vector3.zero;

        pulse.Pulse();

        t.localScale = Vector3.zero;
        LeanTween.scale(t, Vector3.one, scaleUpTime).setEase(LeanTweenType.easeOutBack);

        MasterAudio.PlaySoundAndForget(appearSound);
    }

    int GetSessionCount() {
        if(PlayerData.instance)
            return PlayerData.instance.GetPlayerStats().sessions;
        else
            return 0;
    }

    // when the player tries to follow the dialogue
    public void OnPress() {
        // Once the count is reached, further presses are ignored, so Dismiss starts only once;
        // with the default 5, the fifth press starts it.
        if(presses >= pressToDismissCount) {
            return;
        }

        presses++;
        pulse2.Pulse();

        if(presses >= pressToDismissCount) {
            StartCoroutine(Dismiss());
        }
    }

    IEnumerator Dismiss() {
        var d = dialogue[dialogue.Count - 1];
        SetText("TextBoxDismiss");
        actor.Play(Expressions.FrownSquared.ToString());

        yield return new WaitForSecondsRealtime(1);

        var t = (RectTransform) transform;
        LeanTween.scale(t, Vector3.zero, scaleUpTime).setEase(LeanTweenType.easeInBack);

        yield return new WaitForSecondsRealtime(scaleUpTime);
        gameObject.SetActive(false);
    }

    private void SetText(string key) {
        textKey = key;
        RefreshText();
    }

    private void RefreshText() {
        // No key is set before Show or Dismiss, so a language change before then leaves the text
        // unchanged.
        if(textKey != null)
            textBox.text = GameManager.GetString(textKey, true);
    }

    IEnumerator RebuildLayout() {
        LayoutRebuilder.ForceRebuildLayoutImmediate(textBox.rectTransform);

        // The text is rebuilt at once and its parent one frame later, so the parent's layout runs
        // after the text's size is updated.
        var parentRect = textBox.rectTransform.parent.GetComponent<RectTransform>();
        if(parentRect) {
            yield return null;
            LayoutRebuilder.ForceRebuildLayoutImmediate(parentRect);
        }
    }
}
