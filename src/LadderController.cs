/*
 * Owns the per-character ladder behaviour. When PlayerControl.ladderAtThisPos fires,
 * LadderAtPosition destroys the previous behaviour, adds a component chosen from the current
 * player's character type, initializes it and starts its climb. It also exposes a static instance
 * and the shared climb and distance curves that the flight behaviours sample each frame.
 */
using UnityEngine;

[System.Serializable]
public class FatManLadderTemplete {
	public Transform ladderParent;
	public GameObject rocketLadder;
	public AnimationCurve fatManAnimationCurve;
	public AnimationCurve cameraLookCurve;
	public float maxDistance;
	public AnimationCurve positionCurve;
	public AnimationCurve rotationCurve;
	public AnimationCurve depthCurve;
	public AnimationCurve cameraPositionCurve;
};

public class LadderController : MonoBehaviour {

	/// <summary>
	/// Set in OnEnable and cleared in OnDestroy. The behaviours read the curves through this field,
	/// so the controller must be enabled while a climb runs.
	/// </summary>
	public static LadderController instance;
	[SerializeField]
	public FatManLadderTemplete fatManTemplete;

	private ILadder ladder;

	public AnimationCurve ladderClimbCurve;
	public AnimationCurve ladderDistanceCurve;

	void OnEnable() {
		instance = this;
		PlayerControl.ladderAtThisPos += LadderAtPosition;
    }

	void OnDestroy() {
		instance = null;
		PlayerControl.ladderAtThisPos -= LadderAtPosition;
	}

	public void SetLadderBehaviour<T>() {
		if (ladder != null) {
			ladder.Destroy();
			ladder = null;
		}
		// The cast goes through object, so a T that does not implement ILadder throws
		// InvalidCastException. On an active object, AddComponent runs the new component's Awake
		// before returning, so setupPrefabName is set before InitializeLadder. For FatManLadder,
		// one InitializeLadder call with fatManTemplete comes before the call with null.
		this.ladder = (ILadder)(object)this.gameObject.AddComponent(typeof(T));
		if (typeof(FatManLadder) == typeof(T)) {
			InitializeLadder(fatManTemplete);
		}
		InitializeLadder(null);
    }

	public void InitializeLadder(object param = null) {
		ladder.InitializeLadder(param);
	}

	void HandleLadderBehaviour() {
		CharacterType ladderAction = GameManager.Instance.currentPlayer.characterType;
		switch (ladderAction) {
			case CharacterType.SkeletonKing   : SetLadderBehaviour<SkeletonKingLadder>(); break;
			case CharacterType.Fatman	      : SetLadderBehaviour<FatManLadder>(); break;
			case CharacterType.Normal		  : SetLadderBehaviour<DefaultLadder>();break;
			case CharacterType.SlimGirl		  : SetLadderBehaviour<SlimGirlLadder>(); break;
			case CharacterType.BoyCharacter	  : SetLadderBehaviour<BoyLadder>(); break;
			case CharacterType.Monk			  : SetLadderBehaviour<MonkLadder>(); break;
			case CharacterType.Ninja		  : SetLadderBehaviour<NinjaLadder>(); break;
			case CharacterType.WarriorGirl	  : SetLadderBehaviour<WarriorGirlLadder>(); break;
			case CharacterType.Pirate		  : SetLadderBehaviour<PirateLadder>(); break;
			// NinjaGirl reuses NinjaLadder, and any unlisted type falls back to DefaultLadder.
			case CharacterType.NinjaGirl	  : SetLadderBehaviour<NinjaLadder>(); break;
			default							  : SetLadderBehaviour<DefaultLadder>(); break;
		}
	}

	public void LadderAtPosition()
    {
		if (ladder != null) {
			ladder.Destroy();
		}
		HandleLadderBehaviour();
		ladder.ClimbLadder();
    }
	
}
