/*
 * Moves its object to the player's position every frame.
 */
using UnityEngine;

public class FollowRacer : MonoBehaviour {
	void Update() {
		transform.position = GameManager.instance.player.transform.position;
	}
}
