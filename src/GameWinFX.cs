/*
 * Win camera effect that creates a "CameraCrane" object at the origin. Its coroutine only waits
 * one frame.
 */
using UnityEngine;
using System.Collections;
public	class	GameWinFX	: CameraFXBase,ICameraFX {
	Transform cameraCrane;
	Transform	targetPlayer;
	public	override	void Awake() {
		// Clearing the name before base.Awake makes the base class skip the Resources load.
		setupPrefabName = string.Empty;
		base.Awake ();
	}
	public	void	Initialize() {
		cameraCrane = new GameObject ("CameraCrane").transform;
		cameraCrane.position = Vector3.zero;
	}
	public	void	Execute() {
		StartCoroutine (WinAnimationHelper ());
	}
	/// <summary>
	/// Needs Initialize to have run first, since cameraCrane is dereferenced here.
	/// </summary>
	public	void	Destruct() {
		Destroy (cameraCrane.gameObject);
		cameraCrane = null;
	}
	IEnumerator WinAnimationHelper() {
		yield return 0;
	}
}
