using UnityEngine;

/// <summary>
/// One thrown die. The number it shows is read from its rotation once it rests: the face whose
/// outward normal points closest to world up is the face on top.
/// </summary>
public class Dice : MonoBehaviour {

	/// <summary>
	/// The die set up last; the dice camera follows it and the whip sound is handed to it.
	/// </summary>
	public static Dice Instance;

	/// <summary>
	/// A four-sided die; DiceSwipeControl throws two and flips each over before reading, so the
	/// face it landed on ends up on top.
	/// </summary>
	public bool isTriangularDice;
	/// <summary>
	/// A cowrie shell: it counts 1 when its open side lands up and 0 otherwise.
	/// </summary>
	public bool isCowery;

	/// <summary>
	/// The last number read by GetDiceCount.
	/// </summary>
	public int diceCount;

	AudioObject torqueWhipAudio;

	// A standard die: opposite faces sum to 7. Normals are in the die's local space.
	static readonly Vector3[] cubeFaces = { Vector3.up, Vector3.down, Vector3.forward, Vector3.back, Vector3.right, Vector3.left };
	static readonly int[] cubeValues = { 1, 6, 2, 5, 3, 4 };

	// A tetrahedron resting on face 1 with its local y up; the other three faces lean outwards.
	static readonly Vector3[] triangularFaces = {
		Vector3.down,
		new Vector3(0.9428f, 0.3333f, 0f),
		new Vector3(-0.4714f, 0.3333f, 0.8165f),
		new Vector3(-0.4714f, 0.3333f, -0.8165f)
	};
	static readonly int[] triangularValues = { 1, 2, 3, 4 };

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Keeps the whip sound that plays while the die spins, so it can be stopped once the die is
	/// read.
	/// </summary>
	public void SetAudioObject (AudioObject audioObject) {
		torqueWhipAudio = audioObject;
	}

	public int GetDiceCount () {
		if (isCowery) {
			diceCount = Vector3.Dot(transform.up, Vector3.up) > 0f ? 1 : 0;
		} else if (isTriangularDice) {
			diceCount = triangularValues[GetTopFace(triangularFaces)];
		} else {
			diceCount = cubeValues[GetTopFace(cubeFaces)];
		}

		if (torqueWhipAudio != null) {
			torqueWhipAudio.Stop();
			torqueWhipAudio = null;
		}
		return diceCount;
	}

	/// <summary>
	/// Index of the face whose normal, turned by the die's rotation, is closest to world up.
	/// </summary>
	int GetTopFace (Vector3[] faces) {
		int top = 0;
		float best = float.MinValue;
		for (int i = 0; i < faces.Length; i++) {
			float upness = Vector3.Dot(transform.rotation * faces[i], Vector3.up);
			if (upness > best) {
				best = upness;
				top = i;
			}
		}
		return top;
	}
}
