/*
 * Exercises the game's effect and utility components one at a time: each test builds its objects
 * with Make, NewObject or Prefab, advances the host clock with Frame or Run, and checks
 * transforms, materials, time scale, child counts or the captured log. Scene resets the scene,
 * prefs and static events before each test, so no state carries over between them. Prefab parks
 * its template under an inactive holder, so the template's components do not run while its own
 * active flag stays on. Player also hands its object to a new GameManager before that manager
 * wakes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Host;
using static Xunit.Assert;
using static SRDebugger.Internal.BugReportScreenshotUtil;
using Random = UnityEngine.Random;

public class EffectTests : Scene {
	static GameObject NewObject(string n, Transform p = null, params Type[] t) { var g = new GameObject(n, t); g.transform.parent = p; return g; }
	static GameObject Prefab(params Type[] t) { var h = NewObject("H"); h.SetActive(false); return NewObject("P", h.transform, t); }
	static GameObject Player(params Type[] t) { var p = NewObject("Pl", null, t); Make<GameManager>(g => g.player = p); return p; }
	static T Get<T>(Component c) where T : class => c.GetComponent<T>();
	/// <summary>
	/// Reads width and height from a PNG's IHDR chunk, which stores them big-endian at bytes 16–19
	/// and 20–23; only the low two bytes of each are taken, so sizes must stay below 65536.
	/// </summary>
	static (int, int) Png(byte[] b) => (b[18] << 8 | b[19], b[22] << 8 | b[23]);
	static string Text(string k) => GameManager.GetString(k, true);

	[Fact]
	public void AnimateScale_SwingsAroundTheOriginalAndRestoresIt() {
		AnimateScale s = Make<AnimateScale>(a => a.transform.localScale = Vector3.one * 2);

		Host.Run(0.5f);
		// With base scale 2 the expected size is 2 × (1 + sin t × 0.2); at t = 0.5, sin ≈ 0.479
		// gives about 2.19.
		Assert.Equal(2 * (1 + Mathf.Sin(Time.time) * 0.2f), s.transform.localScale.x, 4);

		// Disabling must put back the scale held at start, not leave the last swung value.
		s.enabled = false;
		Assert.Equal(2, s.transform.localScale.x);
	}

	[Fact] public void TutorialExit_PlacedSpinsPulsesKeptNear() {
		Transform p = Player().transform;
		p.rotation = Quaternion.Euler(0, 0, 180);
		var e = Make<TutorialExit>(x => { x.navShockwave = Prefab(); x.shockwaveFrequency = .5f; NewObject("S", x.transform, typeof(Rigidbody2D)); });
		Frame(.1f); e.Trigger();
		Vector3 d = e.transform.position;
		// The exit is placed 150 units from the player at the origin; with the player turned 180°
		// its up is −y, so Atan2(x, −y) measures the angle from the player's facing, which must
		// lie between 20° and 80° either side.
		Equal(150, d.magnitude, 3);
		InRange(Math.Abs(Math.Atan2(d.x, -d.y)) * 180 / Math.PI, 19.99, 80.01);
		Equal(-35, Get<Rigidbody2D>(e.transform.GetChild(0)).angularVelocity);
		// Time is frozen, yet the exit gains three children beside the spinning one and does not
		// move, so its spawning keeps going with timeScale 0.
		Time.timeScale = 0; Run(1.2f);
		Equal(4, e.transform.childCount);
		Equal(d, e.transform.position);
		// Moving the player to −2d leaves the exit 450 units away; the expected −2d/3 is the point
		// on the line between them 200 units from the player.
		p.position = d * -2;
		Frame(.1f); Equal(0, (e.transform.position - d * -2 / 3).magnitude, 3);
	}

	[Fact] public void WormHole_TeleportsOnce() {
		GameObject p = Player(typeof(Racer), typeof(InputHandler), typeof(Rigidbody2D), typeof(Collider2D));
		Make<CUL.UI.UINavigationController>(n => { n.firstView = "RacingUI"; NewObject("RacingUI", n.transform, typeof(RacingUIController), typeof(CanvasGroup)); });
		var t = NewObject("T");
		t.transform.position = new Vector3(5, 6);
		var w = Make<WormHole>(x => { x.teleportTarget = t; x.navShockwave = Prefab(); x.PS = NewObject("PS", null, typeof(FollowRacer)); });
		ControlState c = p.GetComponent<Racer>().controls;
		w.OnTriggerEnter2D(p.GetComponent<Collider2D>());
		p.GetComponent<InputHandler>().LeftPressed(false);
		True(c.Left);
		// Expected timeline: time slows to 0.3 within the first second, the player reaches the
		// target by 2.5 s, and normal speed returns by 7.5 s with acceleration off.
		Run(1); Equal(.3f, Time.timeScale, 3);
		Run(1.5f); Equal(t.transform.position, p.transform.position);
		Run(5); Equal(1, Time.timeScale, 3);
		False(c.Accelerate);
		p.transform.position = default;
		// A second entry leaves the player where it is, so the wormhole fires only once.
		w.OnTriggerEnter2D(p.GetComponent<Collider2D>()); Run(3);
		Equal(default, p.transform.position);
	}

	static float Alpha(Component c) => Get<MeshRenderer>(c).material.color.a;

	[Fact] public void Lock_UnlocksFlickersRelocksOnRestart() {
		Player(typeof(Rigidbody2D));
		Make<RenderRigManager>(r => r.cameraTransform = r.transform);
		Make<ChallengeManager>();
		Make<LevelManager>(l => l.levels = new List<GameObject> { NewObject("L") });
		Lock k = Make<Lock>(l => {
			l.gameObject.AddComponent<ParticleSystem>();
			l.col = l.gameObject.AddComponent<Collider2D>();
			l.lockLine = NewObject("L", l.transform, typeof(EdgeCollider2D), typeof(LineRenderer), typeof(LockLineFlicker));
			l.lockLine.transform.localScale = new Vector3(10, 1);
			l.lockIcon = NewObject("I", l.transform, typeof(MeshRenderer));
			var f = Prefab(typeof(MeshRenderer), typeof(LockLineFragment)).GetComponent<LockLineFragment>();
			f.fade = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
			f.pushVel = Vector3.one; f.rotSpeed = 90;
			l.lockLineFragment = f.gameObject;
			l.unlock = "unlock";
		});
		LevelManager.instance.LoadLevel(0);
		// After one frame the line's two end colours differ, which is the flicker running.
		Frame(.1f); var g = Get<LineRenderer>(k.lockLine.transform);
		NotEqual(g.startColor, g.endColor);
		k.Unlock();
		False(k.col.enabled || k.lockLine.activeSelf);
		Equal(10, Get<ParticleSystem>(k).particleCount);
		Contains("Sound: unlock", log.ToString());
		// The two children before unlocking are the line and the icon; the three added are
		// fragments, and child 4 is the last of them.
		Equal(5, k.transform.childCount);
		Transform f = k.transform.GetChild(4), i = k.lockIcon.transform;
		Vector3 at = f.position; Run(.5f);
		NotEqual(at, f.position);
		// Half a second in, the fragment has moved, turned and faded while the icon fades and
		// grows.
		True(f.rotation.z != 0 && Alpha(f) < 1 && Alpha(i) < 1 && i.localScale.x > 1);
		// restarted mid-fade: the cancelled fade must not hide the icon
		ChallengeManager.instance.RestartPlayer(); Run(1);
		True(k.col.enabled && k.lockLine.activeSelf && i.gameObject.activeSelf && Alpha(i) == 1 && i.localScale.x == 1);
		// Restarting removes the fragments, leaving only the line and icon.
		Equal(2, k.transform.childCount);
		// Left to run 1.1 s, the fade ends by deactivating the icon.
		k.Unlock(); Run(1.1f);
		False(i.gameObject.activeSelf);
	}

	[Fact] public void HackQuiz_RunsPausedAndAsksAgainOnAWrongAnswer() {
		Make<GameManager>();
		CutsceneManager c = Make<CutsceneManager>(x => {
			x.view = NewObject("V");
			x.text = Make<TextMeshProUGUI>();
			x.answers = Enumerable.Range(0, 3).Select(_ => Make<TextMeshProUGUI>()).ToList();
		});
		// Picks the answer whose label matches, then runs 0.1 s so the next line can appear.
		void Answer(string a) { c.Answer(c.answers.FindIndex(x => x.text == a)); Run(.1f); }
		Make<RunRogueHack>().gameObject.SendMessage("Trigger");
		Equal(Text("Escape_HackIntro"), c.text.text);
		c.Continue(); Run(.1f);
		for (int q = 1; q <= 9; q++) {
			// Each quiz string holds the question, the right answer and two wrong ones, split by
			// '|'; q % 2 + 2 picks index 3 on odd q and 2 on even q, so both wrong answers get
			// tried.
			string[] s = Text("Quiz_" + q).Split('|');
			Equal(s[0], c.text.text);
			Answer(s[q % 2 + 2]);
			// A wrong answer keeps the same question; only the right one moves on.
			Equal(s[0], c.text.text);
			Answer(s[1]);
		}
		Equal(Text("Escape_HackOutro"), c.text.text);
		// Time stays frozen for the whole quiz and is restored only once the outro is dismissed.
		Equal(0, Time.timeScale);
		c.Continue(); Run(.1f);
		Equal(1, Time.timeScale);
	}

	[Fact] public void Shake_SettlesBack() {
		Transform cam = NewObject("C").transform;
		cam.localPosition = new Vector3(0, 0, -10);
		Make<RenderRigManager>(r => r.cameraTransform = cam);
		// Seeding 7 and drawing as the test expects the trigger to draw predicts its magnitude m
		// in [1, 2), duration t in [0.4, 0.6) and first x offset; reseeding replays that sequence
		// for the trigger.
		Random.InitState(7);
		float m = 1 + Random.value, t = .4f + .2f * Random.value, x = Random.Range(-m, m);
		Random.InitState(7);
		Make<CameraShakeTrigger>().gameObject.SendMessage("Trigger");
		Equal(x, cam.localPosition.x, 4);
		int n = 0;
		for (; cam.localPosition.x != 0 && n < 99; n++) Frame(1 / 60f);
		// At 60 frames a second the shake should end within a frame of t × 60, so between 23 and
		// 37 frames; the loop stops at 99 frames.
		InRange(n, t * 60 - 1, t * 60 + 1);
		Equal(new Vector3(0, 0, -10), cam.localPosition);
	}

	[Fact] public void Dummies_SpawnBehind() {
		Transform tr = NewObject("T").transform, p = Player(typeof(Rigidbody2D)).transform;
		p.parent = tr;
		p.rotation = Quaternion.Euler(0, 0, 90);
		Make<DummySpawner>(d => { d.prefab = Prefab(typeof(Rigidbody2D)); d.count = 3; d.spawnDelay = .5f; }).gameObject.SendMessage("Trigger");
		Rigidbody2D d = Get<Rigidbody2D>(tr.GetChild(1));
		// Turned 90° about z, the player's up is −x, so behind it is +x and the first dummy lands
		// at x = 80; it is child 1 because dummies go under the player's parent after the player.
		Equal(80, d.transform.position.x, 3);
		Get<Rigidbody2D>(p).velocity = new Vector2(1, 2);
		Frame(.1f); Equal(0, d.velocity.y);
		Frame(.1f); Equal(10, d.velocity.y);
		// With a 0.5 s delay over 3 dummies, only the first has joined at 0.4 s; by 1.4 s all
		// three have.
		Run(.2f); Equal(2, tr.childCount);
		Run(1); Equal(4, tr.childCount);
	}

	[Fact] public void Wall_FlickersThenGoes() {
		var w = Make<CollapseWall>(c => { c.gameObject.AddComponent<Rigidbody2D>(); c.initialVelocity = 30; NewObject("E", c.transform, typeof(EdgeCollider2D)); NewObject("R", c.transform, typeof(MeshRenderer)); });
		Equal(30, Get<Rigidbody2D>(w).angularVelocity);
		False(Get<EdgeCollider2D>(w.transform.GetChild(0)).enabled);
		// The set spin applies as given and the edge collider starts off; a random spin stays
		// within ±90 even with initialVelocity 500.
		InRange(Get<Rigidbody2D>(Make<CollapseWall>(c => { c.gameObject.AddComponent<Rigidbody2D>(); c.randomVelocity = true; c.initialVelocity = 500; })).angularVelocity, -90, 90);
		var r = Get<MeshRenderer>(w.transform.GetChild(1));
		Frame(.1f);
		// A hit hides the renderer at once and shows it again a frame later; the wall still exists
		// 0.4 s after the hit and is destroyed by 0.6 s.
		w.OnCollisionEnter2D(null); w.OnCollisionEnter2D(null);
		False(r.enabled);
		Frame(.1f); True(r.enabled);
		Run(.3f); True(w);
		Run(.2f); False(w);
	}

	[Fact] public void Boost_ThemeAndScroll() {
		var tm = Make<ThemeManager>();
		var b = Make<BoostZone>(z => {
			z.gameObject.AddComponent<MeshRenderer>();
			z.gameObject.AddComponent<VectLineRenderer>().material = new Material();
			z.gradient = new Gradient();
			// Three blank colour keys give the zone a middle key for the theme to tint.
			z.gradient.SetKeys(new GradientColorKey[3], z.gradient.alphaKeys);
		});
		tm.LerpToTheme("neon", 0);
		ThemeDefinition n = tm.GetCurrentTheme();
		Equal(Color.Lerp(n.racerEngineCol, n.racerAccentCol, .65f), b.gradient.colorKeys[1].color);
		Equal(Color.Lerp(n.trackSegmentStandard, n.racerEngineCol, .5f).OverrideAlpha(.5f), Get<VectLineRenderer>(b).line.material.color);
		Material m = Get<MeshRenderer>(b).sharedMaterial;
		for (int i = 0; i < 4; i++) Frame(.1f);
		// Four 0.1 s frames scroll the texture to an offset of 0.3 while the material takes the
		// engine colour's red.
		Equal(.3f, m.GetTextureOffset("_MainTex").y, 4);
		Equal(n.racerEngineCol.r, m.color.r, 4);
	}

	[Fact] public void Themes_CycleReplacingARunningLerp() {
		var tm = Make<ThemeManager>();
		tm.LerpToTheme("tut", 5);
		Make<AutoThemeAnimator>(a => { a.themes = new List<string> { "neon", "sunset" }; a.transTime = a.delayTime = 1; });
		// A 5 s lerp to tut is already running; the animator replaces it, so 0.6 s in the engine
		// colour already matches neon.
		Run(.6f); Equal(tm.GetTheme("neon").racerEngineCol, tm.GetCurrentTheme().racerEngineCol);
		// At 3 s the theme is mid-transition, a blended definition with an empty name.
		Run(2.4f); Equal("", tm.GetCurrentTheme().themeName);
		// From there the cycle repeats every 2 s, 1 s of transition plus 1 s of delay, and each
		// settled theme is the stored definition itself.
		foreach (var (t, n) in new[] { (1, "sunset"), (2, "neon"), (2, "sunset") }) {
			Run(t); Same(tm.GetTheme(n), tm.GetCurrentTheme());
		}
	}

	[Fact] public void Spawner_Spawns() {
		var s = Make<AutoSpawner>(a => { a.spawnPrefab = Prefab(); a.frequency = .5f; a.transform.position = new Vector3(3, 4); });
		// With frequency 0.5 one copy exists before 0.5 s, and by 1.05 s the copies from 0, 0.5
		// and 1.0 s; each sits at the spawner's position.
		Run(.45f); Equal(1, s.transform.childCount);
		Run(.6f); Equal(3, s.transform.childCount);
		Equal(new Vector3(3, 4), s.transform.GetChild(2).position);
	}

	/// <summary>
	/// Builds a deleter watching n particle systems on its own object.
	/// </summary>
	static AutoDeleteAfterPFX Pfx(int n) => Make<AutoDeleteAfterPFX>(a => a.watchlist = Enumerable.Range(0, n).Select(_ => a.gameObject.AddComponent<ParticleSystem>()).ToList());

	[Fact] public void Pfx_GoesWhenAllDeadOrDisabledOrEmpty() {
		var d = Pfx(2);
		d.watchlist[0].duration = 1;
		// With one system lasting 1 s, the deleter still exists at 8 s but is gone by 11 s.
		Run(8); True(d);
		Run(3); False(d);
		d = Pfx(1);
		// A disabled deleter and one with an empty list, which logs a message, are both gone after
		// one frame.
		d.enabled = false;
		var e = Pfx(0);
		Contains("watchlist is empty", log.ToString());
		Frame(.1f); False(d || e);
	}

	[Fact] public void Scrollbar_FadesOutAndInFromTheCurrentAlpha() {
		var a = Make<AutoHideScrollbar>(x => { x.gameObject.AddComponent<Scrollbar>(); x.gameObject.AddComponent<CanvasGroup>(); });
		var s = Get<Scrollbar>(a);
		var c = Get<CanvasGroup>(a);
		// Size 0.95 hides the bar, fading alpha to 0 within 1.1 s and blocking input; 0.94 shows
		// it again, reaching about 0.5 after half a second.
		s.size = .95f; Run(1.1f);
		Equal(0, c.alpha);
		False(s.interactable || c.blocksRaycasts);
		s.size = .94f; Run(.5f);
		Equal(.5f, c.alpha, 1);
		True(s.interactable && c.blocksRaycasts);
		// Hiding again mid-fade starts from the current alpha near 0.5, not from 1, so one frame
		// leaves it between 0.45 and 0.5 and half a second takes it to 0.
		s.size = 1; Frame(1 / 60f);
		InRange(c.alpha, .45f, .5f);
		Run(.5f); Equal(0, c.alpha);
	}

	[Fact] public void Scanlines_FollowScreenAndScroll() {
		var a = Make<AnimateScanlines>(s => s.gameObject.AddComponent<MeshRenderer>());
		Material m = Get<Renderer>(a).sharedMaterial;
		// With timeScale 0 the offset still moves, so the scroll runs on unscaled time; the screen
		// switch after the frame checks that the scale follows the current screen.
		Time.timeScale = 0;
		SetScreen(800, 1200); Frame(.3f); SetScreen(1280, 720);
		Equal(150000, m.GetTextureScale("_MainTex").y);
		InRange(m.GetTextureOffset("_MainTex").y, .3f, .37f);
		// Disabling resets the offset to zero.
		a.enabled = false;
		Equal(Vector2.zero, m.GetTextureOffset("_MainTex"));
	}

	[Fact] public void Screenshot_F12() {
		string dir = Directory.CreateTempSubdirectory().FullName, cwd = Directory.GetCurrentDirectory();
		// The screenshot is written to the working directory, so the test moves into a fresh
		// temporary folder and, in finally, moves back and deletes it.
		Directory.SetCurrentDirectory(dir);
		try {
			Make<CaptureScreenshot>(c => c.superSample = 2);
			Frame(.1f); PressKey(KeyCode.F12); Frame(.1f);
			string f = Path.GetFileName(Single(Directory.GetFiles(dir)));
			Matches(@"^Screenshot\d{4}\.png$", f);
			// superSample 2 doubles each side: 1280 × 720 becomes 2560 × 1440.
			Equal((Screen.width * 2, Screen.height * 2), Png(File.ReadAllBytes(f)));
		} finally {
			Directory.SetCurrentDirectory(cwd);
			Directory.Delete(dir, true);
		}
	}

	[Fact] public void BugReportScreenshot_EndOfFrame() {
		ScreenshotData = null;
		var m = Make<Image>();
		// Waits one frame before starting the capture, so the capture begins inside a frame.
		IEnumerator C() { yield return null; yield return ScreenshotCaptureCo(); }
		m.StartCoroutine(C());
		Frame(.1f); Equal((Screen.width, Screen.height), Png(ScreenshotData));
		DoesNotContain("Warning", log.ToString());
		// Capturing again while data is still held logs an override message.
		m.StartCoroutine(ScreenshotCaptureCo());
		Contains("overriding existing screenshot data", log.ToString());
	}

	[Fact] public void Benchmark_SpiralAndReset() {
		var b = Make<BenchmarkTrail>(t => { t.trailPrefab = Prefab(); t.steps = 10; t.stepRotation = 90; });
		Run(1 / 6f); Equal(-11, b.transform.position.x, 3);
		False(b.YaDone()); Frame(.1f); True(b.YaDone());
		var r = Make<RectRotator>(x => x.transform.localRotation = Quaternion.Euler(0, 0, 10));
		var c = Make<ImageColourCycler>(x => { x.gameObject.AddComponent<Image>(); x.colours = new List<Color> { Color.white, default }; });
		Run(.5f);
		Make<BenchmarkUI>(x => { x.rects = new List<RectRotator> { r }; x.cyclers = new List<ImageColourCycler> { c }; }).PrepareVisuals();
		// PrepareVisuals puts the rotator back to the 10° it started with.
		Equal(10, r.transform.localRotation.eulerAngles.z, 3);
		Frame(.25f); Equal(.75f, Get<Image>(c).color.r, 3);
	}

	[Fact] public void Extensions_AsTheGameUsesThem() {
		Transform r = NewObject("R").transform, b = NewObject("B", NewObject("A", r).transform).transform;
		Same(b, r.FindInHierarchy("B"));
		// SetX, SetY and SetZ change single world coordinates, and the Override calls return
		// vectors with one component replaced.
		b.SetX(1); b.SetY(2); b.SetZ(3);
		Equal(new Vector3(1, 2, 3), b.position);
		Equal(new Vector3(7, 8, 9), default(Vector3).OverrideX(7).OverrideY(8).OverrideZ(9));
		var m = Make<Image>();
		bool tw = false, end = false;
		int id = LeanTween.value(m.gameObject, 0, 1, .1f).id;
		IEnumerator W() { yield return Extensions.WaitForLeanTween(id); tw = true; }
		m.StartCoroutine(W());
		m.StartCoroutine(Extensions.InvokeActionOnEndOfFrame(() => end = true));
		// The end-of-frame action has not run before any frame and has run after the first; the
		// 0.1 s tween is still going at 0.05 s and done after 0.15 s.
		False(end);
		Frame(.05f); True(end && !tw);
		Run(.1f); True(tw);
	}
}
