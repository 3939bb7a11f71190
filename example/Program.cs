// The start: plays Unity's part for the game's scripts. It builds the scene in code as the editor
// would, then runs frames of 1/60 s and plays the player through the title and the tutorial.
using System;
using System.Collections.Generic;
using System.Linq;
using CUL.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program {
	/// <summary>
	/// Every object here gets a RectTransform and then the listed components, in order. As in
	/// Unity, objects under the inactive Scene root do not wake yet, so their fields can still be
	/// wired after AddComponent.
	/// </summary>
	static GameObject Obj(string name, Transform parent, params Type[] types) {
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent);
		foreach (Type t in types) go.AddComponent(t);
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component {
		return Obj(name, parent, typeof(T)).GetComponent<T>();
	}

	/// <summary>
	/// The lambda adapts the plain Action to the listener type that onClick takes.
	/// </summary>
	static Button MakeButton(string name, Transform parent, Action onClick) {
		Button b = Add<Button>(name, parent);
		b.onClick.AddListener(() => onClick());
		return b;
	}

	/// <summary>
	/// Starts inactive; used for the scene root and for things that game code switches on later.
	/// </summary>
	static GameObject Hidden(string name, Transform parent, params Type[] types) {
		GameObject go = Obj(name, parent, types);
		go.SetActive(false);
		return go;
	}

	// A particle effect that deletes itself once its particles are gone.
	static GameObject Effect(string name, Transform parent) {
		GameObject go = Obj(name, parent, typeof(ParticleSystem), typeof(AutoDeleteAfterPFX));
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		// Both are half a second, so the effect is over soon after it plays.
		ps.duration = ps.startLifetime = 0.5f;
		// The deleter watches just this one system.
		go.GetComponent<AutoDeleteAfterPFX>().watchlist = new List<ParticleSystem> { ps };
		return go;
	}

	/// <summary>
	/// The root and its highlight start hidden; labelKey is the string-table key that
	/// Tutorial_RefreshLabels turns into the label text.
	/// </summary>
	static RacingUIController.TutorialPrompt Prompt(string name, Transform parent, string key) {
		GameObject root = Hidden(name, parent);
		return new RacingUIController.TutorialPrompt {
			root = root,
			highlight = Hidden("Highlight", root.transform),
			progress = Add<Image>("Progress", root.transform),
			label = Add<TextMeshProUGUI>("Label", root.transform),
			labelKey = key
		};
	}

	static TurnButton Turn(string name, Transform parent, TurnButton.Control control) {
		TurnButton b = Add<TurnButton>(name, parent);
		b.control = control;
		b.visual = Obj("Visual", b.transform, typeof(CanvasGroup));
		return b;
	}

	static void Say(string line) {
		Console.WriteLine("== " + line);
	}

	/// <summary>
	/// Checks done before each frame, so a condition that is already met costs no frame; otherwise
	/// frames run until it holds.
	/// </summary>
	static void RunUntil(Func<bool> done, string step) {
		for (int frame = 0; !done(); frame++) {
			// After 3601 frames of 1/60 s, about a minute of game time, with no sign, the run
			// stops with an error.
			if (frame > 60 * 60) throw new TimeoutException("no sign of: " + step);
			Host.Frame(1 / 60f);
		}
		// The time is unscaled, so the stamp keeps counting while the game is paused.
		Say(string.Format("{0,6:F2}s  {1}", Time.unscaledTime, step));
	}

	// Prints a line repeated frame after frame (a sound played every frame) once, with its count.
	class Collapse : System.IO.TextWriter {
		readonly System.IO.TextWriter output = Console.Out;
		string last;
		int count;

		public override System.Text.Encoding Encoding { get { return output.Encoding; } }

		/// <summary>
		/// Holds each line instead of writing it. For example, a, a, b prints "a (x2)" only when b
		/// arrives, and b then waits for the next different line or for Flush.
		/// </summary>
		public override void WriteLine(string line) {
			if (line != last) Flush();
			last = line;
			count++;
		}

		public override void Flush() {
			// A single occurrence prints bare; a repeated line prints with its count.
			if (count > 0) output.WriteLine(count > 1 ? last + " (x" + count + ")" : last);
			count = 0;
		}
	}

	static void Main() {
		// All Console.WriteLine output from here on passes through Collapse.
		Console.SetOut(new Collapse());
		Transform scene = Hidden("Scene", null).transform;

		// Prefabs stays inactive, so these templates never play by themselves; only copies made
		// from them run.
		Transform prefabs = Hidden("Prefabs", scene).transform;
		GameObject shockwave = Effect("Shockwave", prefabs);
		GameObject burst = Effect("SpawnBurst", prefabs);

		// One object carries all the managers; each one's Awake stores its static instance, which
		// the others look up later.
		GameObject managers = Obj("Managers", scene, typeof(GameManager), typeof(PlayerData), typeof(ThemeManager),
			typeof(LevelManager), typeof(ChallengeManager), typeof(RenderRigManager), typeof(CutsceneManager));
		// RenderRigManager.Awake reads the camera's position, so the camera must be assigned
		// before the scene wakes.
		managers.GetComponent<RenderRigManager>().cameraTransform = Obj("Camera", managers.transform).transform;

		// InputHandler writes into this Racer's controls, and RestartPlayer and TeleportRacer both
		// need the Rigidbody2D.
		Racer racer = Obj("Racer", scene, typeof(Racer), typeof(InputHandler), typeof(Rigidbody2D)).GetComponent<Racer>();
		racer.spawnBurstPrefab = burst;
		// ChallengeManager and FollowRacer find the player through this field.
		managers.GetComponent<GameManager>().player = racer.gameObject;

		GameObject cutsceneView = Hidden("CutsceneUI", scene);
		CutsceneManager cutscenes = managers.GetComponent<CutsceneManager>();
		cutscenes.view = cutsceneView;
		cutscenes.text = Add<TextMeshProUGUI>("Text", cutsceneView.transform);
		// There are three answer labels, so RunQuiz shows at most three answers.
		cutscenes.answers = Enumerable.Range(0, 3).Select(i => Add<TextMeshProUGUI>("Answer" + i, cutsceneView.transform)).ToList();
		// Tapping this ends the cutscene that PlayCutscene is waiting on; the button is kept for
		// the taps further down.
		Button tapOn = MakeButton("Continue", cutsceneView.transform, cutscenes.Continue);

		UINavigationController nav = Add<UINavigationController>("UI", scene);
		// Awake pushes this view, so it must be set before the scene wakes.
		nav.firstView = "TitleUI";

		TitleUIController title = Obj("TitleUI", nav.transform, typeof(TitleUIController), typeof(Animator)).GetComponent<TitleUIController>();
		title.anim = title.GetComponent<Animator>();
		title.buttons = Obj("Buttons", title.transform);
		// Kept so that the run can tap Start itself.
		Button start = MakeButton("Start", title.buttons.transform, title.StartGameCallback);
		MakeButton("Settings", title.buttons.transform, title.SettingsCallback);
		MakeButton("Credits", title.buttons.transform, title.CreditsCallback);
		MakeButton("Exit", title.buttons.transform, title.ExitCallback);

		TextBoxController box = Add<TextBoxController>("TextBox", title.transform);
		title.textBoxController = box;
		box.textBox = Add<TextMeshProUGUI>("Text", box.transform);
		box.actor = Obj("Actor", box.transform, typeof(Animator), typeof(ActorAnimator)).GetComponent<ActorAnimator>();
		box.pulse = Add<FeedbackPulse>("Pulse", box.transform);
		box.pulse2 = Add<FeedbackPulse>("Pulse2", box.transform);
		box.appearSound = "BubbleAppear";
		box.delay = 0.5f;
		box.dialogue = new List<TextBoxController.Dialogue> {
			new TextBoxController.Dialogue { key = "TextBox_Welcome", expression = TextBoxController.Expressions.SmileBig },
			new TextBoxController.Dialogue { key = "TextBox_Again", expression = TextBoxController.Expressions.SmileWink },
			new TextBoxController.Dialogue { key = "TextBox_Legend", expression = TextBoxController.Expressions.Surprise }
		};
		// One index per dialogue entry, in the same order.
		box.dialogueRemap = new List<int> { 0, 1, 2 };
		// Three anchors placed under the title view.
		box.anchors = Enumerable.Range(0, 3).Select(i => (RectTransform)Obj("Anchor" + i, title.transform).transform).ToList();

		Transform settings = Obj("SettingsUI", nav.transform, typeof(UIViewController)).transform;
		// One toggle each for SFX and Music, each with on and off graphics and a button that calls
		// its Toggle.
		foreach (AudioToggleButton.ButtonType type in new[] { AudioToggleButton.ButtonType.SFX, AudioToggleButton.ButtonType.Music }) {
			GameObject toggle = Obj(type + "Toggle", settings, typeof(ToggleButton), typeof(AudioToggleButton));
			toggle.GetComponent<ToggleButton>().onGraphic = Obj("On", toggle.transform);
			toggle.GetComponent<ToggleButton>().offGraphic = Obj("Off", toggle.transform);
			toggle.GetComponent<AudioToggleButton>().buttonType = type;
			MakeButton("Button", toggle.transform, toggle.GetComponent<AudioToggleButton>().Toggle);
		}
		// Back pops the navigation stack, returning to the view below.
		MakeButton("Back", settings, nav.Pop).gameObject.AddComponent<AndroidBackButtonListener>();
		MakeButton("Back", Obj("CreditsUI", nav.transform, typeof(UIViewController)).transform, nav.Pop).gameObject.AddComponent<AndroidBackButtonListener>();

		// This CanvasGroup is the one that RacingUIController.SetIgnoreInput switches.
		RacingUIController racing = Obj("RacingUI", nav.transform, typeof(RacingUIController), typeof(CanvasGroup)).GetComponent<RacingUIController>();
		racing.turnLeft = Prompt("TurnLeftPrompt", racing.transform, "Tutorial_TurnLeft");
		racing.turnRight = Prompt("TurnRightPrompt", racing.transform, "Tutorial_TurnRight");
		racing.brake = Prompt("BrakePrompt", racing.transform, "Tutorial_Brake");
		TurnButton left = Turn("TurnLeft", racing.transform, TurnButton.Control.Left);
		TurnButton right = Turn("TurnRight", racing.transform, TurnButton.Control.Right);

		// Stays hidden until LevelManager.LoadLevel(0) switches it on.
		GameObject level = Hidden("TutorialLevel", scene);
		managers.GetComponent<LevelManager>().levels = new List<GameObject> { level };
		TutorialLogic tutorial = Add<TutorialLogic>("Tutorial", level.transform);
		tutorial.exit = Obj("Exit", level.transform, typeof(TutorialExit));
		tutorial.exit.GetComponent<TutorialExit>().navShockwave = shockwave;
		Obj("Portal", tutorial.exit.transform, typeof(Rigidbody2D));
		tutorial.FXMaterialise = Obj("Materialise", level.transform, typeof(MeshRenderer));
		tutorial.ps = Obj("MaterialiseParticles", level.transform, typeof(ParticleSystem));
		tutorial.ct = Add<CutsceneTrigger>("CutsceneTrigger", level.transform);
		tutorial.materialiseSound = "Materialise";
		tutorial.materialise2Sound = "Materialise2";
		tutorial.tutorialPressSound = "TutorialPress";
		tutorial.tutorialProgressSound = "TutorialProgress";
		tutorial.tutorialCompleteSound = "TutorialComplete";

		// The scene is loaded: everything wakes, managers first.
		scene.gameObject.SetActive(true);
		Host.Frame(1 / 60f);
		Say(string.Format("view on top: {0}; title animation: {1}; buttons shown: {2}", nav.TopView.name, title.anim.state, title.buttons.activeSelf));

		Host.Run(1);
		// SendMessage calls the method named Trigger on every component of the title object that
		// has one.
		title.gameObject.SendMessage("Trigger");
		Host.Run(2);
		// A null text prints as the fallback.
		Say(string.Format("buttons shown: {0}; earlier sessions: {1}; speech bubble: {2} ({3} at {4})", title.buttons.activeSelf,
			PlayerData.instance.GetPlayerStats().sessions, box.textBox.text ?? "none this session", box.actor.GetComponent<Animator>().state, box.transform.parent.name));

		// Invoking onClick runs its listeners just as a tap would.
		start.onClick.Invoke();
		Say("Start tapped; view on top: " + nav.TopView.name + "; level loaded: " + level.activeSelf);

		RunUntil(() => racing.turnLeft.root.activeSelf, "tutorial: turn prompts shown");
		Say("theme: " + ThemeManager.instance.GetCurrentTheme().themeName + "; prompts: " + racing.turnLeft.label.text + " / " + racing.turnRight.label.text);
		// One pointer event serves every press and release below.
		var touch = new PointerEventData();
		// The left button stays held until its prompt goes away, and is let go before the right
		// button is pressed.
		left.OnPointerDown(touch);
		RunUntil(() => !racing.turnLeft.root.activeSelf, "tutorial: left turn held long enough");
		left.OnPointerUp(touch);
		right.OnPointerDown(touch);
		RunUntil(() => !racing.turnRight.root.activeSelf, "tutorial: right turn held long enough");
		right.OnPointerUp(touch);
		// No button is pressed for the brake step; the run only waits for its prompt to appear and
		// then to go.
		RunUntil(() => racing.brake.root.activeSelf, "tutorial: brake prompt shown: " + racing.brake.label.text);
		RunUntil(() => !racing.brake.root.activeSelf, "tutorial: braked long enough");

		RunUntil(() => tutorial.exit.activeSelf, "tutorial: exit appears");
		Vector3 offset = tutorial.exit.transform.position - racer.transform.position;
		// Atan2(-x, y) is the direction to the exit in degrees, counterclockwise from +y; an exit
		// straight to the left gives atan2(5, 0) = 90. The racer's Euler z lies between 0 and 360,
		// so the difference can fall outside -180 to 180, as in 10 - 350 = -340.
		float angle = (float)(Math.Atan2(-offset.x, offset.y) * 180 / Math.PI) - racer.transform.rotation.eulerAngles.z;
		Say(string.Format("exit at {0}, {1:F1} units from the player, {2:F1} degrees off its heading", tutorial.exit.transform.position, offset.magnitude, angle));

		RunUntil(() => cutsceneView.activeSelf, "cutscene shown");
		Say("cutscene text: " + cutscenes.text.text);
		// Tap on, ending the first cutscene.
		tapOn.onClick.Invoke();
		RunUntil(() => !cutsceneView.activeSelf, "cutscene tapped on");
		RunUntil(() => cutsceneView.activeSelf, "hint shown");
		Say("cutscene text: " + cutscenes.text.text);
		tapOn.onClick.Invoke();

		// Raises ChallengeFinished for whatever has subscribed to it.
		ChallengeManager.instance.FinishChallenge();
		Host.Run(25);
		Say("challenge finished; hint shown since: " + cutsceneView.activeSelf);
		// Collapse holds the last line until this Flush prints it.
		Console.Out.Flush();
	}
}
