/*
 * Plays the named state on the Animator that sits on the same object.
 */
using UnityEngine;

public class ActorAnimator : MonoBehaviour {
	public void Play(string state) {
		GetComponent<Animator>().Play(state);
	}
}
