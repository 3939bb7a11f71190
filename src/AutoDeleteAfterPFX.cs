/*
 * Destroys its GameObject once every watched particle system has finished, or as soon as the
 * component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoDeleteAfterPFX : MonoBehaviour {
  [Tooltip("Particle systems to monitor")]
  public List<ParticleSystem> watchlist;

  private void Awake() {
    if (watchlist == null || watchlist.Count == 0) {
      Debug.LogError("AutoDeleteAfterPFX: watchlist is empty.");
      return;
    }

    // make sure looping is disabled or this otherwise wont work
    foreach (ParticleSystem pfx in watchlist) {
      pfx.loop = false;
    }
  }

  private void OnDisable() {
    Destroy(gameObject);
  }

  private void Update() {
    // Stays true only if no system is alive, so an empty watchlist deletes the object on the first
    // frame.
    bool delete = true;
    foreach (ParticleSystem pfx in watchlist) {
      if (pfx.IsAlive()) {
        delete = false;
      }
    }

    if (delete) {
      Destroy(gameObject);
    }
  }
}
