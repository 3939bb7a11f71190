/*
 * Saves the player's position and rotation when a challenge starts, so that RestartPlayer can put
 * the player back there, standing still. It announces start, restart and finish through events.
 * GameManager.player must be set before StartChallenge or RestartPlayer is called.
 */
using UnityEngine;

public class ChallengeManager : MonoBehaviour {
	public static ChallengeManager instance;

	public event System.Action Event_ChallengeManager_ChallengeActive;
	public event System.Action Event_ChallengeManager_PlayerRestarted;
	public event System.Action Event_ChallengeManager_ChallengeFinished;

	Vector3 startPosition;
	Quaternion startRotation;

	void Awake() {
		instance = this;
	}

	public void StartChallenge() {
		Transform player = GameManager.instance.player.transform;
		startPosition = player.position;
		startRotation = player.rotation;

		Event_ChallengeManager_ChallengeActive?.Invoke();
	}

	/// <summary>
	/// Puts the player back where the challenge started, stopped.
	/// </summary>
	public void RestartPlayer() {
		GameObject player = GameManager.instance.player;
		player.transform.position = startPosition;
		player.transform.rotation = startRotation;

		Rigidbody2D rb = player.GetComponent<Rigidbody2D>();
		// Velocity is cleared as well as the pose, so the player keeps none of its earlier
		// momentum.
		rb.velocity = Vector2.zero;
		rb.angularVelocity = 0;

		Event_ChallengeManager_PlayerRestarted?.Invoke();
	}

	public void FinishChallenge() {
		Event_ChallengeManager_ChallengeFinished?.Invoke();
	}
}
