/*
 * Base for board characters' snake and ladder moves: subclasses override the two start hooks, and
 * when a move ends ChangeTurn resets the animator and raises turn over.
 */
using UnityEngine;

public class BoardCharacterAnimationBase : MonoBehaviour {
	
	public UICharacterConfig config;
	public PlayerControl playerControl;
	
	public virtual void StartLaddernAimation(PlayerControl controler)
	{
		
	}	
	
	public virtual void StartSnakeAnimation(PlayerControl controler)
	{
		
	}
	
	public virtual void ChangeTurn()
	{
		config.animator.SetTrigger ("LadderToIdle");
		if(!playerControl.CheckForMagicalChest(playerControl.currentStairPosition, true))
		{
			PlayerControl.RaiseTurnOver ();
		}
		else
		{
			PlayerControl.RaiseTurnOver ();
		}
		
		
	}
}
