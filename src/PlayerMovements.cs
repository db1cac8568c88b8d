/*
 * Moves a board player along stair waypoints. InititalizeWayPoints builds the waypoint list from a
 * stair parent, and the position setters and look helpers read this player's slot on each stair by
 * playerId. PerformForwardPlayerMovement picks a walking coroutine by character type. Each one
 * walks forward, turning toward the next stair, until currentStairPosition reaches the target, so
 * something else must advance that field during the walk. ThrowOuttaDoor drops the player onto
 * snlTargetPosition along curves, then restores the animator offset and the character controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerMovements : PlayerAnimator {
	
	public float walkSpeed;
	public AnimationCurve jumpCurve;
	public AnimationCurve throwCurve;
	public CharacterType characterType;
	/// <summary>
	/// Stair components in board order; the position and look helpers index it by stair number.
	/// </summary>
	internal List<StairConfig> wayPoints;
	
	internal int currentStairPosition;
	internal int targetStairPosition;
	
	/// <summary>
	/// Stair the player is sent to by a snake or ladder; SetPositionAtTarget and ThrowOuttaDoor
	/// read it.
	/// </summary>
	public int snlTargetPosition;
	internal int oldTarget;
	
	
	internal CharacterController thisCharacterController;
	
	/// <summary>
	/// Selects this player's slot among each stair's differentStairPosParent entries, and staggers
	/// stop timing in the monk walk.
	/// </summary>
	[SerializeField] internal int playerId;
	
	#region INITIALIZATION
	
	public void InititalizeWayPoints (Transform stairParent) {
		
		wayPoints = new List<StairConfig>();
		// Child 0 is added first, so after the loop wayPoints[n] holds child n-1 for n from 1 to
		// totalGameplayStair. A stair number can therefore be used directly as an index.
		wayPoints.Add(stairParent.GetChild(0).GetComponent<StairConfig>());
		
		for(int i = 0; i < GlobalProperties.totalGameplayStair; i++) {
			wayPoints.Add(stairParent.GetChild(i).GetComponent<StairConfig>());
		}
	}
	
	public void SetPosition (int stairPos,float height) {
		
		Debug.LogWarning("Changed....");
		currentStairPosition = stairPos;
		
		// Height is added along world up, and the player then faces the following stair.
		thisTransform.position = wayPoints[stairPos].differentStairPosParent[playerId].position + Vector3.up * height;
		
		SetLook(stairPos + 1);	
	}
	
	public void SetPositionAtTarget (float height) {
		
		currentStairPosition = snlTargetPosition;
		// TransformPoint applies the height in the slot's own space, so it follows the slot's
		// rotation and scale, unlike SetPosition.
		thisTransform.position = 
		wayPoints[snlTargetPosition].differentStairPosParent[playerId].TransformPoint(0,height,0);
		
		SetLook(snlTargetPosition + 1);	
	}
	
	#endregion
	
	public void SetLook (int point) {
		
		// Clamping keeps the index within 1 to totalGameplayStair, so looking past the last stair
		// faces the last one instead.
		point = Mathf.Clamp(point,1,GlobalProperties.totalGameplayStair);
		
		Vector3 forward = wayPoints[point].differentStairPosParent[playerId].position;

		Vector3 direction = (forward) - thisTransform.position; 
		Quaternion targetRotation = Quaternion.LookRotation(direction);
		thisTransform.rotation = targetRotation;
		// Keeps only yaw, so the player stays upright even when the next slot is higher or lower.
		thisTransform.eulerAngles = new Vector3(0f,thisTransform.eulerAngles.y,0f);
		
	}
	
	public void SetSmoothLook (int point) {
		
		point = Mathf.Clamp(point,1,GlobalProperties.totalGameplayStair);
		
		Vector3 forward = wayPoints[point].differentStairPosParent[playerId].position;

		Vector3 direction = (forward) - thisTransform.position; 
		Quaternion targetRotation = Quaternion.LookRotation(direction);
		// Turns a fraction of Time.deltaTime * walkSpeed of the way each frame, so a larger
		// walkSpeed also turns faster.
		thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation,targetRotation,Time.deltaTime * walkSpeed);
		thisTransform.eulerAngles = new Vector3(0f,thisTransform.eulerAngles.y,0f);		
	}
	
	public void SetSmoothLookAtMiddleStair (int point) {
		
		point = Mathf.Clamp(point,1,GlobalProperties.totalGameplayStair);
		
		Vector3 forward = wayPoints[point].middlePoint.position;
		
		Vector3 direction = (forward) - thisTransform.position; 
		Quaternion targetRotation = Quaternion.LookRotation(direction);
		// Same as SetSmoothLook, but aims at the stair's middle point with a fixed turn factor of
		// 20 per second.
		thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation,targetRotation,Time.deltaTime * 20f);	
		thisTransform.eulerAngles = new Vector3(0f,thisTransform.eulerAngles.y,0f);
	}
	
	public void ThrowPlayerOuttaDoor (float time) {
		// Started by name, so StopCoroutine with the same string can stop it.
		StartCoroutine("ThrowOuttaDoor",time);
	}
	
	float GetLerpValue (float inititalDistance, float currentDistance, int stairDifference) {
		// Fraction of the initial distance already covered: starting 10 away and now 4 away gives
		// 0.6.
		float lerpValue = (inititalDistance - currentDistance) / inititalDistance;	
		return lerpValue;
	}
	
	public IEnumerator PerformForwardPlayerMovement (int toStair) {
		
		// Fatman gets its own movement; Monk, Ninja, WarriorGirl, NinjaGirl and Pirate share the
		// monk variant; every other type uses MovePlayer.
		switch (characterType) {
			
			case CharacterType.SkeletonKing:
				yield return StartCoroutine(MovePlayer(toStair));
				break;
			case CharacterType.Fatman:
				yield return StartCoroutine(FatManTypeMovement(toStair));
				break;
			case CharacterType.Normal:
				yield return StartCoroutine(MovePlayer(toStair));
				break;
			case CharacterType.SlimGirl:
				yield return StartCoroutine(MovePlayer(toStair));
				break;
			case CharacterType.BoyCharacter:
				yield return StartCoroutine(MovePlayer(toStair));
				break;
			case CharacterType.Monk:
				yield return StartCoroutine(MoveMonk_Ninja_WarriorGirl_Pirate_Player(toStair));
				break;
			case CharacterType.Ninja:
				yield return StartCoroutine(MoveMonk_Ninja_WarriorGirl_Pirate_Player(toStair));
				break;
			case CharacterType.WarriorGirl:
				yield return StartCoroutine(MoveMonk_Ninja_WarriorGirl_Pirate_Player(toStair));
				break;		
			case CharacterType.NinjaGirl:
				yield return StartCoroutine(MoveMonk_Ninja_WarriorGirl_Pirate_Player(toStair));
				break;
				
			case CharacterType.Pirate:
				yield return StartCoroutine(MoveMonk_Ninja_WarriorGirl_Pirate_Player(toStair));
				break;
				
			default:
				yield return StartCoroutine(MovePlayer(toStair));
				break;
		} 
		
	}

	public IEnumerator FatManTypeMovement (int toStair) {
		
		// Moves of more than 10 stairs skip walking. The game manager's current player is placed
		// 0.5 above the target slot, and the coroutine then waits 4 seconds.
		if(toStair - currentStairPosition > 10) {
			GameManager.Instance.currentPlayer.SetPosition(toStair,0.5f);
			yield return new WaitForSeconds(4f);
			yield break;
		}

		// A positive result from CheckForSnakePostion means the target stair holds a snake, which
		// changes where the last step aims.
		bool isSnakeAtPosition = SandLGenration.Instance.CheckForSnakePostion(toStair) > 0 ? true : false;
			
		bool isPlayerStop = false;
		float speed = walkSpeed * Time.deltaTime;
		
		Vector3 toPos = wayPoints[toStair].differentStairPosParent[playerId].position; 
		
		float initialDistance = Vector3.Distance(thisTransform.position, toPos); 
		
		// The motor component is found by type name and switched off, so this coroutine alone
		// drives the transform; it is switched back on at the end.
		MonoBehaviour characterMotor = thisTransform.GetComponent("CharacterMotor") as MonoBehaviour;
		characterMotor.enabled = false;
		float yPositionController = .5f;
		
		int stairDifference = toStair - currentStairPosition;
		
		
		float startYPos = thisTransform.position.y; 
		if(toStair != currentStairPosition) {
			ChangeAnimatorState(AnimatorState.walk);
			
			// The loop exits only when currentStairPosition reaches toStair, and nothing in this
			// method changes that field.
			while(currentStairPosition < toStair) {
				
				if(toStair - currentStairPosition == 1) {
					if(!isPlayerStop) {
						isPlayerStop = IsPlayerStop();
					}
					
					if(isSnakeAtPosition) {
						SetSmoothLookAtMiddleStair(currentStairPosition + 1);
						// With a snake ahead, the height blend targets the stair's middle point
						// instead of the player slot.
						toPos = wayPoints[currentStairPosition + 1].middlePoint.position;
					}
					else {
						SetSmoothLook(currentStairPosition + 1);
					}	
				} else {
					SetSmoothLook(currentStairPosition + 1);
				}
				
				speed = walkSpeed * Time.deltaTime;
				
				// Moves the transform directly, without collision, and then overwrites its height.
				thisTransform.position += thisTransform.forward * speed;
				
				// Height rises from the start height to 0.5 above the target as the distance
				// shrinks. With 60% of the distance covered, the player sits 60% of the way up.
				float newYPos = Mathf.Lerp(startYPos, toPos.y + yPositionController,
					GetLerpValue(initialDistance,Vector3.Distance(toPos,thisTransform.position),stairDifference)); 

				thisTransform.position = new Vector3(thisTransform.position.x,newYPos,thisTransform.position.z);
				yield return 0;
			}
			
			ChangeAnimatorState(AnimatorState.stopIdel);		
		} else {
			yield return 0;
		}
		
		characterMotor.enabled = true;
	}

	public IEnumerator MoveMonk_Ninja_WarriorGirl_Pirate_Player (int toStair) {
		bool isSnakeAtPosition = SandLGenration.Instance.CheckForSnakePostion(toStair) > 0 ? true : false;
		
        bool isPlayerStop = false;
        float speed = walkSpeed * Time.deltaTime;
        if(toStair != currentStairPosition) {
            ChangeAnimatorState(AnimatorState.walk);
             
            while(currentStairPosition < toStair) {
                
                if(toStair - currentStairPosition == 1) {
                    
                    if(!isPlayerStop) {
                    	// The stop animation is delayed by 0.6 s plus 0.05 s per player id, for
                    	// example 0.7 s for player 2. The flag keeps it to a single scheduled
                    	// stop.
                    	StartCoroutine(StopMonkAfterSeconds(0.6f + playerId * 0.05f));
                        isPlayerStop = true;
                    }
                    

                    if(isSnakeAtPosition) {
                        SetSmoothLookAtMiddleStair(currentStairPosition + 1);
                    }
                    else {
                        SetSmoothLook(currentStairPosition + 1);
                    }
                } else {
                    SetSmoothLook(currentStairPosition + 1);
                }
                
                speed = walkSpeed * Time.deltaTime;
                
                // CharacterController.Move applies collisions, unlike the Fatman path.
                thisCharacterController.Move(thisTransform.forward * speed);
                
                yield return 0;
            }
        
        } else {
            yield return 0;
        }
        
        // Idle is set half a second after the walk ends.
        yield return new WaitForSeconds(0.5f);
        ChangeAnimatorState(AnimatorState.stopIdel);
    }
	
	private IEnumerator StopMonkAfterSeconds (float time) {
		yield return new WaitForSeconds(time);
		ChangeAnimatorState(AnimatorState.stop);
	}
	
	/// <summary>
	/// Default walk: faces the next stair each frame and moves through the CharacterController
	/// until currentStairPosition reaches toStair. On the last step it plays stop once and, if a
	/// snake is there, aims at the stair's middle point.
	/// </summary>
	public IEnumerator MovePlayer (int toStair) {
		
		
		bool isSnakeAtPosition = SandLGenration.Instance.CheckForSnakePostion(toStair) > 0 ? true : false;
		bool isPlayerStop = false;
		float speed = walkSpeed * Time.deltaTime;
		if(toStair != currentStairPosition) {
			ChangeAnimatorState(AnimatorState.walk);
			
			while(currentStairPosition < toStair) {
				
				if(toStair - currentStairPosition == 1) {
					if(!isPlayerStop) {
						isPlayerStop = IsPlayerStop();
					}
					
					if(isSnakeAtPosition) {
						SetSmoothLookAtMiddleStair(currentStairPosition + 1);
					}
					else {
						SetSmoothLook(currentStairPosition + 1);
					}	
				} else {
					SetSmoothLook(currentStairPosition + 1);
				}
				
				
				speed = walkSpeed * Time.deltaTime;
				
				thisCharacterController.Move(thisTransform.forward * speed);
				
				yield return 0;
			}
			
			ChangeAnimatorState(AnimatorState.stopIdel);
			
		} else {
			yield return 0;
		}
		
	}
	
	/// <summary>
	/// Mirror of MovePlayer for moving down: faces the previous stair and walks while
	/// currentStairPosition is above toStair.
	/// </summary>
	public IEnumerator MovePlayerReverse (int toStair) {
		
		bool isSnakeAtPosition = SandLGenration.Instance.CheckForSnakePostion(toStair) > 0 ? true : false;
		bool isPlayerStop = false;
		float speed = walkSpeed * Time.deltaTime;
		if(toStair != currentStairPosition) {
			
			ChangeAnimatorState(AnimatorState.walk);
			
			while(currentStairPosition > toStair) {
				
				if(currentStairPosition - toStair == 1) {
					if(!isPlayerStop) {
						isPlayerStop = IsPlayerStop();
					}
					
					if(isSnakeAtPosition) {
						SetSmoothLookAtMiddleStair(currentStairPosition - 1);
					}
					else {
						SetSmoothLook(currentStairPosition - 1);
					}	
				} else {
					SetSmoothLook(currentStairPosition - 1);
				}
				
				speed = walkSpeed * Time.deltaTime;
				
				thisCharacterController.Move(thisTransform.forward * speed);
				
				yield return 0;
			}
			
			ChangeAnimatorState(AnimatorState.stopIdel);
			
		} else {
			yield return 0;
		}
		
	}
	
	/// <summary>
	/// Plays the stop state and returns true, so callers set their flag and trigger it only once.
	/// </summary>
	bool IsPlayerStop () {
		ChangeAnimatorState(AnimatorState.stop);
		return true;
	}
	
	#region SNL
	
	public IEnumerator ThrowOuttaDoor (float time) {

		float rate = 1f / time;
		float i = 0;
		
		// The drop starts 8 units to the right of the target stair's middle point and 4 units up.
		Vector3 initPosition = 
			wayPoints[snlTargetPosition].middlePoint.position + 
				wayPoints[snlTargetPosition].middlePoint.right * 8f+ 
					Vector3.up *4f;
		Vector3 targetPosition = wayPoints[snlTargetPosition].differentStairPosParent[playerId].position;
		Debug.Log("Target Position : " + targetPosition);
		SetLook(snlTargetPosition);
		
		Vector3 initLocalStayPoint = thisAnimator.transform.localPosition;
		
		// The stair position is updated before the fall starts, not when the player lands.
		currentStairPosition = snlTargetPosition;
		ChangeAnimatorState(AnimatorState.fall);
		
		thisTransform.position = initPosition;
		
		while(i < 1) {
			i += rate * Time.deltaTime;	
			
			// Interpolate and set player transform
			Vector3 reachTarget = Vector3.Lerp(initPosition, targetPosition, throwCurve.Evaluate(i));	
			// Horizontal travel follows throwCurve and height follows jumpCurve separately, which
			// together give an arc.
			reachTarget.y = Mathf.Lerp(initPosition.y,targetPosition.y,jumpCurve.Evaluate(i));	
			
			thisTransform.position = reachTarget;
			
			// Past 95% progress, each frame also turns toward the next stair, plays the impact
			// sound and plays dust.
			if(i > 0.95f) {
				SetSmoothLook(snlTargetPosition + 1);
				SoundManager.soundInstance.FallImpact();
				climbController.PlayDust();
			}
			yield return 0;
		}
		


		yield return StartCoroutine(SetPlayerToTargetPositionAfterThrowing(time, initLocalStayPoint));
	}
	
	IEnumerator SetPlayerToTargetPositionAfterThrowing (float time, Vector3 initLocalStayPoint) {

		// Waits 150 times the current frame time, about 2.5 s at 60 frames per second.
		yield return new WaitForSeconds(Time.deltaTime * 150f);
		float rate = 1f / time;
		float i = 0;
		
		while(i < 1) {
			i += rate * 2 * Time.deltaTime;
			SetSmoothLook(snlTargetPosition + 1);
		}
		// Restores the animator's local offset captured before the throw, then re-enables the
		// character controller.
		thisAnimator.transform.localPosition = initLocalStayPoint;
		
		thisCharacterController.enabled = true;
		
		yield return 0;
	}
	
    #endregion
}
