/*
 * Runs a barrier that starts locked and opens when Unlock is called. Awake fixes the line's scale,
 * sizes its line-renderer children, records the icon's scale and locks the barrier. Once the level
 * has loaded, a player restart calls Reset to lock it again. Unlocking turns off the collider and
 * line, scatters fragments, tweens the icon up and out, emits particles along the line and plays a
 * sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Lock : MonoBehaviour {
	public enum State {
		Locked,
		Unlocked
	}

	State state;

	public Collider2D col;

	public GameObject lockLine;
	public GameObject lockIcon;

	public GameObject lockLineFragment;

	[Header("Sound")]
	[SoundGroup]
	public string unlock;

	Vector3 lockIconOrigScale;

    void OnEnable() {
        if (LevelManager.instance)
            LevelManager.instance.Event_LevelManager_LoadComplete += SubscribeEvents;
	}

	void SubscribeEvents() {
		// The handler removes itself, so the restart handler is added once per load event.
		LevelManager.instance.Event_LevelManager_LoadComplete -= SubscribeEvents;

		if (ChallengeManager.instance)
			ChallengeManager.instance.Event_ChallengeManager_PlayerRestarted += Reset;
	}

	void Awake() {
		transform.localScale = Vector3.one;

		// Y is forced to 1 while the x scale keeps the line's length, which both
		// RefreshLineRenderers and SpawnFragments read.
		lockLine.transform.localScale = new Vector3(lockLine.transform.localScale.x, 1, 1);

		RefreshLineRenderers();

		// This is recorded before Reset runs, because Reset restores the icon to this scale.
		lockIconOrigScale = lockIcon.transform.localScale;

		Reset();
	}

	void OnDisable() {
        if (LevelManager.instance)
            LevelManager.instance.Event_LevelManager_LoadComplete -= SubscribeEvents;
        if (ChallengeManager.instance)
            ChallengeManager.instance.Event_ChallengeManager_PlayerRestarted -= Reset;
	}

	void Reset() {
		state = State.Locked;

		//col
		col.enabled = true;

		//line
		lockLine.SetActive(true);

		//overlay
		LeanTween.cancel(lockIcon);
		// The cancel above stops an unfinished unlock tween, so its completion callback cannot
		// hide the icon after this reset.
		lockIcon.SetActive(true);
		lockIcon.transform.localScale = lockIconOrigScale;
		lockIcon.GetComponent<MeshRenderer>().material.color = Color.white;
	}

	public void Unlock() {
		state = State.Unlocked;

		//col
		col.enabled = false;

		//line
		lockLine.SetActive(false);
		SpawnFragments();

		//overlay
		LeanTween.cancel(lockIcon);
		LeanTween.scale(lockIcon, lockIconOrigScale * 3, 1).setEase(LeanTweenType.easeOutQuint);
		LeanTween.color(lockIcon, new Color(1, 1, 1, 0), 1).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
			lockIcon.SetActive(false);
		});

		//particles
		ParticleSystem ps = GetComponent<ParticleSystem>();

		EdgeCollider2D lockCol = lockLine.GetComponent<EdgeCollider2D>();

		Vector2 start = lockLine.transform.TransformPoint(lockCol.points[0]);
		Vector2 end = lockLine.transform.TransformPoint(lockCol.points[1]);

		// One particle is emitted per world unit of line length, truncated: a 7.6-unit line emits
		// 7.
		int particleCount = (int)Vector2.Distance(start, end);

		ParticleSystem.EmitParams emitOverride = new ParticleSystem.EmitParams();

		for (int i = 0; i < particleCount; i++) {
			emitOverride.position = Vector2.Lerp(start, end, Random.value);

			emitOverride.velocity = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)) * ps.startSpeed;

			ps.Emit(emitOverride, 1);
		}

		//sound
		MasterAudio.PlaySoundAndForget(unlock);
	}

	void SpawnFragments() {
		// One fragment is made per 3 units of line scale, rounded: a scale of 10 gives 3.
		int fragments = (int)Mathf.Round(lockLine.transform.localScale.x / 3.0f);

		for (int i = 0; i < fragments; i++) {
			Transform t = Instantiate(lockLineFragment).transform;

			// Fragments are spaced from -0.5 along the line's local x: with 3 fragments, they sit
			// at -0.5, -0.17 and 0.17. The world point is set as localPosition while the copy has
			// no parent, and setting the parent afterwards keeps that position.
			t.localPosition = lockLine.transform.TransformPoint(new Vector3((float)i / fragments - 0.5f, 0, 0));

			t.rotation = lockLine.transform.rotation;

			t.parent = transform;
		}
	} 

	void RefreshLineRenderers() {
		// Child renderers lose 2.5 units of the parent's x scale: a scale of 10 gives 0.75.
		float desiredWidth = (lockLine.transform.localScale.x - 2.5f) / lockLine.transform.localScale.x;

		foreach (Transform t in lockLine.transform.GetChildren()) {
			if (t.GetComponent<LineRenderer>()) {
				t.localScale = new Vector3(desiredWidth, 1, 1);
			}
		}
	}
}
