using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour {
	public static LevelManager instance;

	public event System.Action Event_LevelManager_LoadComplete;

	[Tooltip("the scene's level roots, inactive until loaded")]
	public List<GameObject> levels;

	GameObject currentLevel;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The challenge starts only after every LoadComplete handler has run, so handlers can subscribe
	/// to it there.
	/// </summary>
	public void LoadLevel(int index) {
		if (currentLevel) {
			RenderRigManager.instance.OnUnloadingLevel();
			currentLevel.SetActive(false);
		}

		currentLevel = levels[index];
		currentLevel.SetActive(true);

		RenderRigManager.instance.OnNewLevel();

		Event_LevelManager_LoadComplete?.Invoke();

		ChallengeManager.instance.StartChallenge();
	}
}
