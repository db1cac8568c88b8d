using UnityEngine;

/// <summary>
/// One stair of the tower, holding the points and parts of that stair that the players, snakes
/// and camera use. Data only.
/// </summary>
public class StairConfig : MonoBehaviour {

	/// <summary>
	/// One standing slot per player, indexed by playerId, so pieces sharing a stair do not overlap.
	/// </summary>
	public Transform[] differentStairPosParent;
	/// <summary>
	/// Centre of the stair, where a piece walks when a snake waits there.
	/// </summary>
	public Transform middlePoint;
	/// <summary>
	/// The stair's sign; cutscene rigs and the spark marker are placed from it.
	/// </summary>
	public Transform signageBoard;
	/// <summary>
	/// Animator of the stair's door; its "IsOpen" bool opens and closes the door.
	/// </summary>
	public Animator doorAnimator;
	/// <summary>
	/// Receives the door's animation events and reports when the door is open.
	/// </summary>
	public DorrAnimationController thisDoorAnimation;
}
