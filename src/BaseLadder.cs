using UnityEngine;

/// <summary>
/// Base of the ladder behaviours, the twin of BaseSnake: loads the setup prefab named by the
/// derived ladder and marks the animation skipped when the player skips it.
/// </summary>
public abstract class BaseLadder : MonoBehaviour {

	/// <summary>
	/// Name of the gameobject prefab in Resources folder
	/// </summary>
	public string setupPrefabName;
	/// <summary>
	/// Holds the Gameobject Prefab Reference
	/// </summary>
	internal GameObject setupPrefab;
	internal GameObject setupObject;

	internal bool isSkipAnimation;

	// Awake
	public virtual void Awake () {
		// An empty name skips loading; a failed load leaves setupPrefab null.
		if(setupPrefabName != string.Empty) {
			try {
				setupPrefab = Resources.Load(setupPrefabName) as GameObject;
			} catch (System.Exception) {
				setupPrefab = null;
			}
		}
	}

	/// <summary>
	/// Subscribe and unsubscribe in pairs so a disabled ladder no longer reacts to skips.
	/// </summary>
	public virtual void OnEnable () {
		GamePlayView.skipAnimation += GamePlayView_skipAnimation;
	}

	public virtual void OnDisable () {
		GamePlayView.skipAnimation -= GamePlayView_skipAnimation;
	}

	/// <summary>
	/// Restores the chosen game speed and marks the animation skipped.
	/// </summary>
	void GamePlayView_skipAnimation () {
		Time.timeScale = GameManager.Instance.gameSpeeds[GameManager.Instance.currentGameSpeedIndex];
		SoundManager.soundInstance.StopBeginOfEnd();
		isSkipAnimation = true;
	}
}
