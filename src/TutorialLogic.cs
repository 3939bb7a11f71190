/*
 * Runs the tutorial as one scripted coroutine. After the level loads, it hides the exit and
 * particles and waits for the challenge to become active. Logic then takes over player input,
 * plays a materialise effect and hands control back. It walks the player through turning left and
 * right and then braking, each step with on-screen progress and sounds. Finally it reveals and
 * triggers the exit, plays the find-exit cutscene and starts a hint loop that stops when the
 * challenge finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using CUL.UI;

public class TutorialLogic : MonoBehaviour {
    public GameObject exit;

    public GameObject FXMaterialise;
    public GameObject ps;

    public CutsceneTrigger ct;

    [SoundGroup]
    public string materialiseSound;
    [SoundGroup]
    public string materialise2Sound;
    [SoundGroup]
    public string tutorialPressSound;
    [SoundGroup]
    public string tutorialProgressSound;
    [SoundGroup]
    public string tutorialCompleteSound;

    IEnumerator hintCo;

    void OnEnable() {
        // LevelManager.instance must exist when this object is enabled.
        LevelManager.instance.Event_LevelManager_LoadComplete += OnLoadComplete;
	}

    void OnDisable() {
        if (LevelManager.instance)
            LevelManager.instance.Event_LevelManager_LoadComplete -= OnLoadComplete;
    }

	void OnLoadComplete() {
        // Both handlers remove themselves, so setup and Begin each run only once.
        LevelManager.instance.Event_LevelManager_LoadComplete -= OnLoadComplete;

        ChallengeManager.instance.Event_ChallengeManager_ChallengeActive += Begin;

        exit.SetActive(false);
        ps.SetActive(false);
    }

    void Begin() {
        ChallengeManager.instance.Event_ChallengeManager_ChallengeActive -= Begin;

        StartCoroutine(Logic());
    }

    IEnumerator Logic() {
        // The setting is read once, so changing it mid-tutorial has no effect here.
        bool reverseControls = PlayerData.instance.GetSettings().reverseControls;

        DisablePlayer();

        Racer racer = GameManager.instance.player.GetComponent<Racer>();

        ControlState controls = racer.controls;

        RacingUIController c = UINavigationController.Instance.CachedUIViews["RacingUI"].GetComponent<RacingUIController>();

        c.Tutorial_RefreshLabels();

        yield return null;

        racer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        ps.SetActive(true);

        MasterAudio.PlaySoundAndForget(materialiseSound);

        // Timeline from the materialise sound: the effect starts at 0.9 s and runs for 3.5 s. At
        // 3.1 s the racer bursts in and control returns, while the effect keeps fading out until
        // 4.4 s.
        yield return new WaitForSeconds(0.9f);

        StartCoroutine(MaterialiseAnim(3.5f));

        yield return new WaitForSeconds(2.2f);

        racer.CreateFXPSpawnBurst();

        MasterAudio.PlaySoundAndForget(materialise2Sound);

        EnablePlayer();

        yield return new WaitForSeconds(0.75f);//wait for power up

        ThemeManager.instance.LerpToTheme("tutFlash", 0.2f);

        yield return new WaitForSeconds(0.2f);

        // The flash lasts 0.2 s, then a 3-second blend begins; the turn prompts appear 2.75 s into
        // that blend.
        ThemeManager.instance.LerpToTheme("tut", 3f);

        yield return new WaitForSeconds(2.75f);

        //////////////////////////////////

        float turnLeftTimer = 0.9f,
            turnRightTimer = 0.9f;

        c.Tutorial_ShowTurnLeft(true);
        c.Tutorial_ShowTurnRight(true);

        bool leftLastFrame = false;
        bool rightLastFrame = false;
        bool brakeLastFrame = false;

        MasterAudio.PlaySoundAndForget(tutorialProgressSound);

        // The loop ends once both timers are below zero. Each side counts down only on frames
        // where accelerate is held and that side is steered, and both sides may progress together.
        while (turnLeftTimer >= 0 || turnRightTimer >= 0) {
            // With reverseControls on, the left prompt is met by controls.Right, and the right
            // prompt below is met by controls.Left.
            if (turnLeftTimer >= 0 && controls.Accelerate && (reverseControls ? controls.Right : controls.Left)) { //not left done, acceling and turning
                // The press sound plays only on the first frame of a hold; the progress sound
                // below plays on every held frame.
                if (!leftLastFrame) {
                    MasterAudio.PlaySoundAndForget(tutorialPressSound);
                }

                turnLeftTimer -= Time.deltaTime;
                c.Tutorial_TurnLeftHighlight(true);
                leftLastFrame = true;

                // The bar falls from 1 toward 0: after 0.45 s held, it shows 0.5. Time already
                // held is not lost on release.
                c.Tutorial_SetProgressL(turnLeftTimer / 0.9f);

                MasterAudio.PlaySoundAndForget(tutorialProgressSound);

                // Once this side is done, the condition fails on later frames, so the else branch
                // clears the highlight.
                if (turnLeftTimer < 0) {
                    c.Tutorial_ShowTurnLeft(false);
                }
            }
            else {
                c.Tutorial_TurnLeftHighlight(false);
                // Resetting this flag makes a fresh press play the press sound again.
                leftLastFrame = false;
            }
            //////////
            if (turnRightTimer >= 0 && controls.Accelerate && (reverseControls ? controls.Left : controls.Right)) {
                if (!rightLastFrame) {
                    MasterAudio.PlaySoundAndForget(tutorialPressSound);
                }

                turnRightTimer -= Time.deltaTime;
                c.Tutorial_TurnRightHighlight(true);
                rightLastFrame = true;

                c.Tutorial_SetProgressR(turnRightTimer / 0.9f);

                MasterAudio.PlaySoundAndForget(tutorialProgressSound);

                if (turnRightTimer < 0) {
                    c.Tutorial_ShowTurnRight(false);
                }
            }
            else {
                c.Tutorial_TurnRightHighlight(false);
                rightLastFrame = false;
            }
            yield return null;
        }

        MasterAudio.PlaySoundAndForget(tutorialCompleteSound);

        yield return new WaitForSeconds(2.5f);

        /////////////////

        float totalBrakeTime = 1.35f;

        float brakeTimer = totalBrakeTime;

        c.Tutorial_ShowBrake(true);

        MasterAudio.PlaySoundAndForget(tutorialProgressSound);

        // Braking here means letting go of accelerate, held for 1.35 seconds in total.
        // brakeLastFrame only marks the frame the brake began.
        while (brakeTimer >= 0) { //left accel
            if (!controls.Accelerate) {
                if (!brakeLastFrame) {
                    MasterAudio.PlaySoundAndForget(tutorialPressSound);
                }

                brakeTimer -= Time.deltaTime;
                c.Tutorial_BrakeHighlight(true);
                brakeLastFrame = true;

                // After 0.675 s released in total, the bar shows 0.5.
                c.Tutorial_SetProgressBrake(brakeTimer / totalBrakeTime);

                MasterAudio.PlaySoundAndForget(tutorialProgressSound);
            }
            else {
                c.Tutorial_BrakeHighlight(false);
                brakeLastFrame = false;
            }

            yield return null;
        }

        MasterAudio.PlaySoundAndForget(tutorialCompleteSound);

        c.Tutorial_ShowBrake(false);

        ////////////////

        yield return new WaitForSeconds(1);

        exit.SetActive(true);

        // The exit is activated first because Trigger starts a coroutine on it, which Unity does
        // not allow on an inactive object.
        exit.GetComponent<TutorialExit>().Trigger();

        //////////////////

        ct.Reset();
        // The trigger is reset before each reuse, then awaited, so the hint timer starts only
        // after the cutscene ends.
        ct.cutscene = "Tutorial_FindExit";
        yield return StartCoroutine(ct.TriggerCo());

        // The coroutine is kept so KillHint can stop this exact one when the challenge finishes.
        hintCo = Hint();
        StartCoroutine(hintCo);
        ChallengeManager.instance.Event_ChallengeManager_ChallengeFinished += KillHint;
    }

    /// <summary>
    /// Plays three follow-up cutscenes, each one 20 s after the previous one finished, then ends.
    /// </summary>
    IEnumerator Hint() {
        string[] cutscenes = { "Tutorial_FindExit2", "Tutorial_FindExit3", "Tutorial_FindExit4" };

        foreach (string cutscene in cutscenes) {
            yield return new WaitForSeconds(20f);

            ct.Reset();
            ct.cutscene = cutscene;
            yield return StartCoroutine(ct.TriggerCo());
        }
    }

    void KillHint() {
        ChallengeManager.instance.Event_ChallengeManager_ChallengeFinished -= KillHint;

        if (hintCo != null)
            StopCoroutine(hintCo);
    }

    /// <summary>
    /// Makes both the racer's input handler and the racing UI ignore player input, and forces both
    /// input-state flags on; EnablePlayer undoes each call with the opposite values.
    /// </summary>
    void DisablePlayer() {
        Racer racer = GameManager.instance.player.GetComponent<Racer>();

        InputHandler input = racer.GetComponent<InputHandler>();

        RacingUIController ui = UINavigationController.Instance.CachedUIViews["RacingUI"].GetComponent<RacingUIController>();

        input.SetIgnoreInput(true);
        input.SetInputState(true, true);

        ui.SetIgnoreInput(true);
    }

    void EnablePlayer() {
        Racer racer = GameManager.instance.player.GetComponent<Racer>();

        InputHandler input = racer.GetComponent<InputHandler>();

        RacingUIController ui = UINavigationController.Instance.CachedUIViews["RacingUI"].GetComponent<RacingUIController>();

        input.SetIgnoreInput(false);
        input.SetInputState(false, false);

        ui.SetIgnoreInput(false);
    }

    /// <summary>
    /// Ramps the effect material's _Strength from 0 toward 1 over time seconds while scrolling its
    /// texture, so it reads 0.5 at 1.75 s of 3.5. It then destroys the effect object and the
    /// material instance that renderer.material created.
    /// </summary>
    IEnumerator MaterialiseAnim(float time) {
        Material mat = FXMaterialise.GetComponent<MeshRenderer>().material;

        float timer = 0;

        while (timer < time) {
            mat.SetFloat("_Strength", timer / time);

            timer += Time.deltaTime;

            // The texture offset moves by (-0.25, 0.15) per second.
            mat.SetTextureOffset("_MainTex", new Vector2(timer * -0.25f, timer * 0.15f));

            yield return null;
        }

        Destroy(FXMaterialise);
        Destroy(mat);
    }
}
