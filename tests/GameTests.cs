/*
 * Drives the title screen, speech bubble, sound toggles, turn buttons and tutorial through their
 * public callbacks and pointer handlers, advancing the host clock and checking views, controls,
 * prefs, text and the captured log. Game builds the whole scene in order: prefs first, then
 * PlayerData, the player before the GameManager that is given it, the managers, the inactive level
 * objects, the speech bubble and last the navigation controller with its views. Objects made by
 * Inactive never wake, and anything placed under the level waits until the game start switches the
 * level on.
 */
using System.Collections.Generic;
using System.Linq;
using CUL.UI;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Expression = TextBoxController.Expressions;
using Align = TMPro.TextAlignmentOptions;
using SoundType = AudioToggleButton.ButtonType;

public class GameTests : Scene {
	GameObject player, level;
	TitleUIController title;
	RacingUIController ui;
	TurnButton left, right;
	TextBoxController box;
	ControlState Controls => player.GetComponent<Racer>().controls;
	UINavigationController Nav => UINavigationController.Instance;
	const string Legend = "Keep racing and you'll be a legend.";

	static GameObject Inactive(params System.Type[] t) { var g = new GameObject("", t); g.SetActive(false); return g; }

	static TextBoxController Box() {
		// Built inactive so dialogue, remap and anchors are all set before the bubble wakes.
		var b = Inactive(typeof(RectTransform)).AddComponent<TextBoxController>();
		b.textBox = new GameObject("", typeof(RectTransform), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
		b.textBox.transform.parent = b.transform;
		b.actor = Make<ActorAnimator>(a => a.gameObject.AddComponent<Animator>());
		b.pulse = Make<FeedbackPulse>();
		b.pulse2 = Make<FeedbackPulse>();
		b.appearSound = "pop";
		b.dialogue = new() { new() { key = "TextBox_Welcome", expression = Expression.Smile }, new() { key = "TextBox_Again", expression = Expression.Meh },
			new() { key = "TextBox_Legend", expression = Expression.Surprise } };
		b.dialogueRemap = new() { 2, 0, 1 };
		b.anchors = Enumerable.Range(0, 3).Select(i => (RectTransform)new GameObject("", typeof(RectTransform)).transform).ToList();
		b.gameObject.SetActive(true);
		return b;
	}

	static string Face(TextBoxController b) => b.actor.GetComponent<Animator>().state;

	void Game() {
		// A stored count of 2 sessions makes the title show the legend line once PlayerData reads
		// it.
		PlayerPrefs.SetInt("sessions", 2);
		Make<PlayerData>();
		player = new GameObject("", typeof(Racer), typeof(InputHandler), typeof(Rigidbody2D));
		player.GetComponent<Racer>().spawnBurstPrefab = Inactive();
		Make<GameManager>(g => g.player = player);
		Make<ChallengeManager>(); Make<ThemeManager>();
		Make<RenderRigManager>(r => r.cameraTransform = r.transform);
		Make<CutsceneManager>(c => { c.view = Inactive(); c.text = Make<TextMeshProUGUI>(); c.answers = new(); });
		level = Inactive();
		Make<LevelManager>(l => l.levels = new() { level, Inactive() });
		box = Box();
		T View<T>(Component n, string name, System.Action<T> s = null) where T : Component { T v = Make(s, n.transform); v.name = name; return v; }
		// Turn buttons hang under the racing view, so ui must already be assigned when Turn runs.
		TurnButton Turn(TurnButton.Control c) => Make<TurnButton>(b => { b.visual = Make<CanvasGroup>().gameObject; b.control = c; }, ui.transform);
		RacingUIController.TutorialPrompt Prompt() => new() { root = Inactive(), highlight = Inactive(), progress = Make<Image>(), label = Make<TextMeshProUGUI>(), labelKey = "" };
		Make<UINavigationController>(n => {
			n.firstView = "TitleUI";
			title = View<TitleUIController>(n, "TitleUI", t => { t.buttons = new GameObject(); t.anim = t.gameObject.AddComponent<Animator>(); t.anim.enabled = false; t.textBoxController = box; });
			ui = View<RacingUIController>(n, "RacingUI", r => {
				r.gameObject.AddComponent<CanvasGroup>();
				r.turnLeft = Prompt(); r.turnRight = Prompt(); r.brake = Prompt();
			});
			left = Turn(TurnButton.Control.Left); right = Turn(TurnButton.Control.Right);
			View<UIViewController>(n, "SettingsUI");
			View<UIViewController>(n, "CreditsUI");
		});
	}

	/// <summary>
	/// Placed under the level, which is inactive, so the tutorial first runs when StartGameCallback
	/// switches the level on.
	/// </summary>
	TutorialLogic Tutorial() => Make<TutorialLogic>(t => {
		t.exit = Make<TutorialExit>(e => { e.navShockwave = Inactive(); new GameObject("", typeof(Rigidbody2D)).transform.parent = e.transform; }, level.transform).gameObject;
		t.FXMaterialise = Make<MeshRenderer>().gameObject;
		t.ps = new GameObject();
		t.ct = t.gameObject.AddComponent<CutsceneTrigger>();
	}, level.transform);

	static AudioToggleButton Toggle(SoundType type) => Make<AudioToggleButton>(a => {
		a.buttonType = type;
		var t = a.gameObject.AddComponent<ToggleButton>();
		t.onGraphic = Inactive(); t.offGraphic = Inactive();
	});

	static bool On(AudioToggleButton a) => a.GetComponent<ToggleButton>().onGraphic.activeSelf;
	static float Alpha(TurnButton b) => b.visual.GetComponent<CanvasGroup>().alpha;
	/// <summary>
	/// Presses, lets s seconds of game time pass, then releases.
	/// </summary>
	static void Hold(TurnButton b, float s) { b.OnPointerDown(null); Host.Run(s); b.OnPointerUp(null); }

	[Fact]
	public void TitleScreen() {
		Game();
		Host.Frame(1 / 60f);
		// Before the trigger the intro animation runs and the buttons are hidden; the trigger
		// reveals them and the bubble with the legend line.
		Assert.True(!title.buttons.activeSelf && title.anim.enabled && title.anim.state == "Intro");
		title.gameObject.SendMessage("Trigger");
		Host.Frame(1 / 60f);
		Assert.True(title.buttons.activeSelf);
		Assert.Equal(Legend, box.textBox.text);
	}

	[Fact]
	public void TitleButtons() {
		Game();
		Host.SetPlatform(RuntimePlatform.Android);
		title.SettingsCallback();
		// Only the first call takes effect: with Settings on top the later title callbacks, exit
		// included, are ignored, as the hidden level and the absent Android log confirm.
		title.SettingsCallback(); title.CreditsCallback(); title.StartGameCallback(); title.ExitCallback();
		Assert.Equal("SettingsUI", Nav.TopView.name);
		Nav.Pop();
		title.CreditsCallback();
		Assert.Equal("CreditsUI", Nav.TopView.name);
		Assert.True(!level.activeSelf && !log.ToString().Contains("Android"));
		Nav.Pop();
		title.ExitCallback();
		// On Android, exit is logged as a moveTaskToBack(True) call.
		Assert.Contains("moveTaskToBack(True)", log.ToString());
		title.StartGameCallback();
		Assert.Same(ui, Nav.TopView);
		Assert.True(level.activeSelf);
	}

	[Fact]
	public void SpeechBubble() {
		Game();
		box.delay = 1;
		title.Trigger();
		// With delay 1 the text is still unset at 0.9 s and filled by 1.1 s, with the Surprise
		// face and the bubble and pulse still scaling.
		Host.Run(0.9f);
		Assert.Null(box.textBox.text);
		Host.Run(0.2f);
		Assert.Equal(Legend, box.textBox.text);
		Assert.Equal("Surprise", Face(box));
		Assert.True(box.transform.localScale.x < 1 && box.pulse.transform.localScale.x > 1);
		// Showing again while open does not replay the appear sound; the log holds exactly one
		// pop.
		box.Show();
		Host.Run(1.2f);
		Assert.Equal(1, box.transform.localScale.x);
		Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("Sound: pop"));
		// Changing language re-localises the current line.
		GameManager.SetLanguage("ar");
		Assert.Equal(GameManager.GetString("TextBox_Legend", true), box.textBox.text);
		GameManager.SetLanguage("en");
		// Four presses bring the legend back; the fifth gives the dismissal line, after which the
		// bubble shrinks and is deactivated between 1.9 and 2.1 s.
		for (int i = 0; i < 4; i++) box.OnPress();
		Assert.Equal(Legend, box.textBox.text);
		box.OnPress();
		Assert.Equal("Fine, I'll leave you alone.", box.textBox.text);
		Host.Run(1.9f);
		Assert.True(box.gameObject.activeSelf && box.transform.localScale.x < 1);
		Host.Run(0.2f);
		Assert.False(box.gameObject.activeSelf);
		// Once destroyed, the bubble no longer reacts to language changes, so its text stays in
		// English.
		Object.Destroy(box.gameObject);
		Host.Frame(1 / 60f);
		GameManager.SetLanguage("ar");
		Assert.Equal("Fine, I'll leave you alone.", box.textBox.text);
	}

	[Fact]
	public void ArabicText() {
		var t = Make<ArabicTextWizard>(w => w.gameObject.AddComponent<TextMeshProUGUI>().alignment = Align.Left).GetComponent<TextMeshProUGUI>();
		var c = Make<ArabicTextWizard>(w => w.gameObject.AddComponent<TextMeshProUGUI>().alignment = Align.Center).GetComponent<TextMeshProUGUI>();
		GameManager.SetLanguage("ar");
		// Left alignment flips to Right in Arabic and back in English; Center stays Center.
		Assert.Equal(Align.Right, t.alignment);
		Assert.Equal(Align.Center, c.alignment);
		Assert.True(t.isRightToLeftText);
		GameManager.SetLanguage("en");
		Assert.Equal(Align.Left, t.alignment);
		Assert.False(t.isRightToLeftText);
	}

	[Fact]
	public void SoundToggles() {
		Game();
		var b = Toggle(SoundType.SFX);
		Host.Frame(1 / 60f);
		Assert.True(On(b));
		b.Toggle();
		Assert.True(!On(b) && b.GetComponent<ToggleButton>().offGraphic.activeSelf);
		// Turning SFX off stores 0 in sfxVolume and mutes the master volume; turning it on
		// restores 1.
		Assert.Equal(0, PlayerPrefs.GetFloat("sfxVolume", 1));
		Assert.Equal(0, MasterAudio.MasterVolumeLevel);
		b.Toggle();
		Assert.True(On(b));
		Assert.Equal(1, MasterAudio.MasterVolumeLevel);
		var onGraphic = b.GetComponent<ToggleButton>().onGraphic;
		Object.Destroy(b.gameObject);
		Host.Frame(1 / 60f);
		// After the button is destroyed, a volume change no longer updates its graphics.
		PlayerData.instance.SetSfxVolume(0);
		Assert.True(onGraphic.activeSelf);
	}

	[Fact]
	public void TurnButtons() {
		Game();
		title.StartGameCallback();
		left.OnPointerDown(null);
		// Pressing left sets Left and Accelerate and shows its visual.
		Assert.True(Controls.Left && Controls.Accelerate && !Controls.Right);
		Assert.Equal(1, Alpha(left));
		// Sliding onto the right button while held adds Right; Accelerate lasts until neither
		// button is held.
		right.OnPointerEnter(null);
		Assert.True(Controls.Right);
		left.OnPointerUp(null);
		Assert.False(Controls.Left);
		Assert.Equal(0, Alpha(left));
		right.OnPointerExit(null);
		Assert.False(Controls.Right || Controls.Accelerate);
	}

	[Fact]
	public void BackKey() {
		Game();
		var back = Make<Button>(b => b.gameObject.AddComponent<AndroidBackButtonListener>(), Nav.CachedUIViews["SettingsUI"].transform);
		back.onClick.AddListener(Nav.Pop);
		title.SettingsCallback();
		// Escape pops the settings view only while its back button is interactable: disabled, the
		// view stays; enabled, it returns to the title.
		foreach (bool on in new[] { false, true }) {
			back.interactable = on;
			Host.PressKey(KeyCode.Escape);
			Host.Frame(1 / 60f);
			Assert.Equal(on ? "TitleUI" : "SettingsUI", Nav.TopView.name);
		}
	}

	[Fact]
	public void TutorialLevel() {
		Game();
		var t = Tutorial();
		var rb = player.GetComponent<Rigidbody2D>();
		var cg = ui.GetComponent<CanvasGroup>();
		rb.velocity = Vector2.up;
		title.StartGameCallback();
		Host.Frame(1 / 60f);
		// Starting the level stops the player and blocks UI input while the intro plays; a tap
		// then leaves Left set.
		Assert.Equal(Vector2.zero, rb.velocity);
		Assert.True(t.ps.activeSelf && !cg.blocksRaycasts);
		left.OnPointerDown(null); left.OnPointerUp(null);
		Assert.True(Controls.Left);
		Host.Run(6.9f);
		// By 6.9 s the materialise effect is destroyed and the UI takes input again.
		Assert.True(!t.FXMaterialise && cg.blocksRaycasts);
		// The left prompt needs a full second of holding: 0.8 s leaves it shown and another 0.2 s
		// completes it; the right one takes 1 s in one go.
		Hold(left, 0.8f);
		Assert.True(ui.turnLeft.root.activeSelf);
		Hold(left, 0.2f);
		Hold(right, 1);
		Assert.False(ui.turnLeft.root.activeSelf || ui.turnRight.root.activeSelf);
		// The exit turns on between 4.6 and 4.9 s after the turn prompts, with the brake prompt
		// gone, and opens the first cutscene line.
		Host.Run(4.6f);
		Assert.False(t.exit.activeSelf);
		Host.Run(0.3f);
		Assert.True(t.exit.activeSelf && !ui.brake.root.activeSelf);
		var cm = CutsceneManager.instance;
		Assert.Equal("Now find the exit!", cm.text.text);
		cm.Continue();
		// After continuing, the next line comes between 19.8 and 20.2 s.
		Host.Run(19.8f);
		Assert.False(cm.view.activeSelf);
		Host.Run(0.4f);
		Assert.Equal("Follow the shockwaves to the exit.", cm.text.text);
		cm.Continue();
		Host.Run(0.1f);
		// After the challenge is finished, the cutscene view is closed again 21 s later.
		ChallengeManager.instance.FinishChallenge();
		Host.Run(21);
		Assert.False(cm.view.activeSelf);
	}

	[Fact]
	public void TurnButton_ReversedAndLevels() {
		Game();
		title.StartGameCallback();
		PlayerData.instance.SetReverseControls(true);
		// With reversed controls the left button drives Right.
		left.OnPointerEnter(null);
		Assert.True(Controls.Right && !Controls.Left);
		// Unloading hides the visuals; until the next level loads, a press shows the visual but
		// sets no control.
		RenderRigManager.instance.OnUnloadingLevel();
		Assert.Equal(0, Alpha(left));
		right.OnPointerDown(null);
		Assert.True(Alpha(right) == 1 && !Controls.Left);
		// Loading a level clears the controls, and presses work again, still reversed.
		LevelManager.instance.LoadLevel(1);
		Assert.False(Controls.Left || Controls.Right);
		left.OnPointerDown(null);
		Assert.True(Controls.Right);
	}

	[Fact]
	public void SoundToggle_PartialIsOff() {
		PlayerPrefs.SetFloat("sfxVolume", 0.5f);
		PlayerPrefs.SetFloat("musicVolume", 0.5f);
		Game();
		var bs = new[] { Toggle(SoundType.SFX), Toggle(SoundType.Music) };
		Host.Frame(1 / 60f);
		foreach (var b in bs) {
			// A stored volume of 0.5 counts as off; toggling turns it on.
			Assert.False(On(b));
			b.Toggle();
			Assert.True(On(b));
		}
	}

	[Fact]
	public void SpeechBubble_BySessionCount() {
		// Seed 1 makes the random anchor choices repeatable across the 140 bubbles.
		Random.InitState(1);
		var shown = new List<(int s, TextBoxController b)>();
		for (int s = 0; s < 7; s++) {
			// Each new PlayerData starts the next session, so group s holds the bubbles shown in
			// session s.
			Make<PlayerData>();
			for (int k = 0; k < 20; k++) { var b = Box(); b.Show(); shown.Add((s, b)); }
		}
		Host.Run(0.1f);
		// Sessions 0 and 1 show no bubble (no face, and −1 as anchor index since the parent is no
		// anchor); from session 2 the face follows dialogue[dialogueRemap[(s − 2) % 3]].
		string[] faces = { null, null, "Surprise", "Smile", "Meh", "Surprise", "Smile" };
		// Session 2 uses only anchors 0 and 1, later sessions all three; 20 bubbles per session
		// are enough for each allowed anchor to appear.
		int[] anchors = { 0, 0, 2, 3, 3, 3, 3 };
		foreach (var g in shown.GroupBy(x => x.s, x => x.b)) {
			Assert.All(g, b => Assert.Equal(faces[g.Key], Face(b)));
			Assert.Equal(Enumerable.Range(0, anchors[g.Key]).DefaultIfEmpty(-1), g.Select(b => b.anchors.IndexOf((RectTransform)b.transform.parent)).Distinct().Order());
		}
	}

	[Fact]
	public void Tutorial_TurnOnlyAcceleratingBrakeOnlyNot() {
		// Stored before Game so PlayerData reads reversed controls on waking.
		PlayerPrefs.SetInt("reverseControls", 1);
		Game();
		Tutorial();
		title.StartGameCallback();
		Host.Run(7);
		Controls.Left = Controls.Right = true;
		Host.Run(0.5f);
		Controls.Right = false; Controls.Accelerate = true;
		Host.Run(0.5f);
		Assert.Equal(1, ui.turnLeft.progress.fillAmount);
		Assert.InRange(ui.turnRight.progress.fillAmount, 0.42f, 0.47f);
		Controls.Right = true;
		// After 4.5 s more, the turn prompts are gone and the brake prompt shows full; releasing
		// the throttle then lowers it to 0.55–0.7 within 0.5 s.
		Host.Run(4.5f);
		Assert.True(!ui.turnLeft.root.activeSelf && ui.brake.root.activeSelf);
		Assert.Equal(1, ui.brake.progress.fillAmount);
		Controls.Accelerate = false;
		Host.Run(0.5f);
		Assert.InRange(ui.brake.progress.fillAmount, 0.55f, 0.7f);
	}

	[Fact]
	public void ArabicText_CustomAndStrings() {
		// Arabic is on before the wizard wakes, so it applies the custom Center at once.
		GameManager.isArabic = true;
		var t = Make<ArabicTextWizard>(w => { w.gameObject.AddComponent<TextMeshProUGUI>(); w.useCustomAlignment = true; w.customAlignment = Align.Center; }).GetComponent<TextMeshProUGUI>();
		Assert.Equal(Align.Center, t.alignment);
		Assert.True(t.isRightToLeftText);
		Assert.Equal("ارفع إصبعك للفرملة", GameManager.GetString("Tutorial_Brake", true));
		GameManager.SetLanguage("en");
		// Back in English the text takes TopLeft, not the custom Center.
		Assert.Equal(Align.TopLeft, t.alignment);
	}
}
