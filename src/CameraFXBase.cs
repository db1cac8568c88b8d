/*
 * Base for camera effects that, on Awake, loads a GameObject from Resources by the configured
 * name.
 */
using UnityEngine;

public abstract class CameraFXBase: MonoBehaviour {
	public	string	setupPrefabName;
	internal GameObject setupPrefab;
	internal GameObject	setupObject;
	public	virtual	void Awake() {
		// A failed load or a resource that is not a GameObject leaves setupPrefab null.
		if (setupPrefabName != string.Empty) {
			try {
				setupPrefab = Resources.Load (setupPrefabName) as GameObject;
			} catch (System.Exception) {
				setupPrefab = null;
			}
		}
	}
}
