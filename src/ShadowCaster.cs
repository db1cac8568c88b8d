/*
 * While the game has started and the player is walking, keeps this object on the world vertical
 * axis 25 units above the current player and aims it at them.
 */
using UnityEngine;

public class ShadowCaster : MonoBehaviour {

	internal Transform thisTransform;
	
	void Awake () 
	{
		thisTransform = transform;
	}
	
	void Update () {
		
		if(GameManager.Instance && GameManager.Instance.gameStart && GameManager.Instance.isWalking)
		{			
			thisTransform.position = new Vector3(0f ,(GameManager.Instance.currentPlayer.thisTransform.position
					 + Vector3.up * 25f).y, 0f);
			
			thisTransform.LookAt(GameManager.Instance.currentPlayer.thisTransform.position);
		}
	}
}
