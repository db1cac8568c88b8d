using UnityEngine;

/// <summary>
/// Base of the components that the game reaches through a static Instance. Instance is the
/// object of type T in the scene; when there is none, a new GameObject named after T is made to
/// hold one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null) {
					GameObject singleton = new GameObject(typeof(T).Name);
					instance = singleton.AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
