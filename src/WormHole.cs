/*
 * Sends the player through a wormhole once. Start hides the particle object and begins a shockwave
 * loop. When the player enters the trigger, TeleportSequence stops the shockwaves, overrides
 * input, and slows both the player and time. It then shows the effect, moves the racer to
 * teleportTarget, clears the input flags and eases time back to normal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WormHole : MonoBehaviour {
	[Header("teleport target")]
	public GameObject teleportTarget;

	[Header("Shockwaves")]
	public GameObject navShockwave;
	Coroutine shockwaveCo;

	[Header("misc")]
	public GameObject PS;

	bool fired;

	public float shockwaveFrequency = 1;

	void Start() {
		PS.SetActive(false);
		
		StartShockwaves();
	}

	public void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject == GameManager.instance.player && !fired) {
			// StartCoroutine runs the sequence up to its first yield at once, so fired is set
			// before any further trigger event.
			StartCoroutine(TeleportSequence());
		}
	}

	void StartShockwaves() {
		shockwaveCo = StartCoroutine(SpawnShockwaves());
	}

	void StopShockwaves() {
		StopCoroutine(shockwaveCo);
	}

	IEnumerator SpawnShockwaves() {
		while (true) {
			GameObject go = Instantiate(navShockwave);
			go.transform.position = transform.position;
			go.transform.parent = transform.parent;

			// The wait is in real time, so spawning keeps pace while the teleport lowers the time
			// scale.
			yield return new WaitForSecondsRealtime(shockwaveFrequency);
		}
	}

	IEnumerator TeleportSequence() {
		fired = true;

		StopShockwaves();

		DisablePlayer(false);

		GameManager.instance.player.GetComponent<Rigidbody2D>().velocity *= 0.4f;

		//effects
		PS.SetActive(true);

		PS.GetComponent<FollowRacer>().enabled = true;

		// The time scale eases from 1 to 0.3 over 0.5 real seconds; the tween ignores time scale
		// because it is the thing changing it.
		LeanTween.value(gameObject, 1, 0.3f, 0.5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutCubic).setOnUpdate((float v) => {
			GameManager.instance.SetTimeScale(v);
		});

		// Timeline in real seconds: the teleport happens at 2.2, the input flags are cleared at
		// 3.2, and time is restored from 3.7 to 7.2.
		yield return new WaitForSecondsRealtime(2.2f);

		PS.GetComponent<FollowRacer>().enabled = false;

		GameManager.instance.player.GetComponent<Racer>().TeleportRacer(teleportTarget.transform.position, teleportTarget.transform.rotation);

		yield return new WaitForSecondsRealtime(1);

		DisablePlayer(true);

		yield return new WaitForSecondsRealtime(0.5f);

		// The tween starts from the current time scale, which is 0.3 once the first tween has
		// finished.
		LeanTween.value(gameObject, Time.timeScale, 1, 3.5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeInCubic).setOnUpdate((float v) => {
			GameManager.instance.SetTimeScale(v);
		});
	}

	/// <summary>
	/// With brake false both input flags are set, so the racer accelerates; with true both are
	/// cleared. Input stays ignored in both cases.
	/// </summary>
	void DisablePlayer(bool brake) {
		Racer racer = GameManager.instance.player.GetComponent<Racer>();

		InputHandler input = racer.GetComponent<InputHandler>();

		RacingUIController ui = CUL.UI.UINavigationController.Instance.CachedUIViews["RacingUI"].GetComponent<RacingUIController>();

		input.SetIgnoreInput(true);
		input.SetInputState(!brake, !brake);

		ui.SetIgnoreInput(true);
	}
}
