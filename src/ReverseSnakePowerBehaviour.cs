/*
 * Jumps the current player's board character to the stair stored in
 * currentPlayer.snlTargetPosition, the value ReverseSnake writes when a snake tail lies under the
 * player. Execute creates a helper transform and starts the board sequence, either directly or
 * after moving the camera to the dice view for 0.2 seconds. The sequence disables dice throwing,
 * records the start and end positions, waits a second and starts JumpOnBoard. JumpOnBoard animates
 * the jump, places the player on the target stair and checks that stair for elements. Dispose
 * destroys the helper and then this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReverseSnakePowerBehaviour : MonoBehaviour, IPower 
{
	/// <summary>
	/// Reads through to ChestManager.directJumpTemplate on each access, so any change to that
	/// template is seen here.
	/// </summary>
	public DarkSpellTemplate template{
		get { return ChestManager.Instance.directJumpTemplate; }
	}
	Transform cameraViewVector;

    float waitBeforeJumpTime = 0.75f;

    float timeToLand = 0.8f;

    int targetStair;

    int currentStair;

    private Transform fromVector;
		
	private Transform toVector;

	private GameObject setupObject;

	bool isJumped
		;
	
	void TeleportPlayerToTarget(){
		GameManager.Instance.currentPlayer.gameObject.SetActive (false);
		GameManager.Instance.currentPlayer.thisTransform.position = toVector.position;
		GameManager.Instance.currentPlayer.thisTransform.eulerAngles = toVector.eulerAngles - Vector3.up * 180;
		GameManager.Instance.currentPlayer.gameObject.SetActive (true);

	}
	void DoPostTeleportStuff(){
	
	}
	
	void SetCameraState(){
		CameraScenematic.instance.walkCycleVector.position = cameraViewVector.position;
		CameraScenematic.instance.walkCycleVector.rotation = cameraViewVector.rotation;
	}
	
    public void Execute()
    {
        // This component owns the helper and releases it in Dispose, so Dispose expects Execute to
        // have run first.
        cameraViewVector = new GameObject("DarkSpellCameraHelper").transform;

        if (!ChestManager.Instance.chestOpenOnBoard)
        {
            StartCoroutine(ExecutePowerByDelay());
        }
        else
        {
            StartCoroutine(ExecutePowerOnBoardByDelay());
        }
    }

    public void Dispose()
    {
        Destroy(cameraViewVector.gameObject);
        Destroy(this);
    }

    IEnumerator ExecutePowerByDelay()
    {
        GameManager.Instance.DicePlayCameraPosition();

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(ExecutePowerOnBoardByDelay());
    }

	Vector3 from;
	Vector3 to;
	bool isLand;
	Animator characterAnimator;

	IEnumerator ExecutePowerOnBoardByDelay()
	{
		// snlTargetPosition is a 1-based stair number, which is why the wayPoints index is
		// randomNo - 1.
		int randomNo = GameManager.Instance.currentPlayer.snlTargetPosition;
		DiceSwipeControl.Instance.isDiceThrowable = false;
		
		from = BoardView.instace.character.position;
		to = BoardView.instace.wayPoints[randomNo - 1].position;
		
		characterAnimator = BoardView.instace.players[GameManager.Instance.turnCounter].GetComponent<Animator>();
		
		// from and to are captured before this one-second wait, so the jump starts from where the
		// character stood when the sequence began.
		yield return new WaitForSeconds(1);
		
		StartCoroutine (JumpOnBoard (1.5f, randomNo));
	}

	IEnumerator JumpOnBoard(float time , int jumpTo){
		
		// The character turns to face the flight direction and is snapped back to from before the
		// first frame.
		BoardView.instace.character.rotation = Quaternion.LookRotation((to - from));
		BoardView.instace.character.position = from;
		float i = 0;
		// i advances by deltaTime/time each frame, so the jump lasts about time seconds. With time
		// 1.5 at 60 frames per second, i grows by about 0.011 per frame over roughly 90 frames.
		float rate = 1 / time;
		
		isLand = false;
		
		while (i < 1) {
			
			i += Time.deltaTime * rate;
			// jumpPositionCurve maps progress to the blend between from and to, so the curve's
			// shape sets the easing. On the last frame i may end slightly beyond 1.
			BoardView.instace.character.position = Vector3.Lerp (from, to, BoardView.instace.jumpPositionCurve.Evaluate(i));
			if (!isLand) {
				if (i >= timeToLand) {
					isLand = true;
				}
			}
			yield return null;
		}
		
		// Once the flight ends, the player's logical position is set to the target stair.
		GameManager.Instance.currentPlayer.SetPosition (jumpTo, 0.50f);
		
		// After two seconds the target stair is checked for elements; the third argument is false
		// when the chest was opened manually.
		yield return new WaitForSeconds(2);
		
		if(!ChestManager.Instance.isManualOpenChest){
			BoardView.instace.CheckForElementsOnStep (jumpTo, true, true);
		}
		else{
			BoardView.instace.CheckForElementsOnStep (jumpTo, true, false);
		}

	}

	IEnumerator TeleportStartup(){
		
		yield return StartCoroutine(CinematicMovement());		
		DoPostTeleportStuff();
	}
	
	IEnumerator CinematicMovement(){
		
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		yield return 0;
		
		Transform camera = CameraScenematic.instance.thisTransform;
		cameraViewVector.position = CameraScenematic.instance.walkCycleVector.position;
		cameraViewVector.rotation = Quaternion.LookRotation ( (camera.position - cameraViewVector.position).normalized );
		
		Vector3 initPos = cameraViewVector.position;
		Quaternion initRot = cameraViewVector.rotation;
		
		Vector3 targetPos = new Vector3(0,toVector.position.y, 0);
		Quaternion targetRot = Quaternion.LookRotation ( (toVector.position + Vector3.up*6 - targetPos).normalized );
		
		float initialDepth = Vector3.Distance (cameraViewVector.position, camera.position);
		float animationTime = Mathf.Clamp((Mathf.Abs (currentStair - targetStair)/ 5f),0.5f,1);
		float maxDepth = Mathf.Clamp (animationTime*(template.maxDistance/2),initialDepth,template.maxDistance);
		
		float rate = 1 / animationTime;
		float i = 0;
		
		Quaternion initCameraRotation = camera.rotation;
		Vector3 initCameraPos = camera.position;
		
		while (i < 1) {
			i += rate * Time.deltaTime;
			
			if(i >= 0.5f){
				if(!isJumped)
				{
					isJumped = true;
				
					TeleportPlayerToTarget();
				}
			}
			
			cameraViewVector.position = Vector3.Lerp (initPos, targetPos, template.positionCurve.Evaluate (i));
			cameraViewVector.rotation = Quaternion.Slerp (initRot, targetRot, template.rotationCurve.Evaluate (i));
			
			camera.position = Vector3.Lerp(initCameraPos, 
			                            cameraViewVector.position + 
			                            cameraViewVector.forward * Mathf.Lerp(initialDepth, maxDepth,  template.depthCurve.Evaluate (i)), 
			                            template.cameraPositionCurve.Evaluate (i));

			camera.position = new Vector3(camera.position.x, Mathf.Clamp(camera.position.y, 12, 150),camera.position.z);
			camera.rotation = Quaternion.Lerp(initCameraRotation, Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized),  template.cameraLookCurve.Evaluate (i));
			yield return 0;
		}
		cameraViewVector.position = Vector3.Lerp (initPos, targetPos, template.positionCurve.Evaluate (i));
		cameraViewVector.rotation = Quaternion.Slerp (initRot, targetRot, template.rotationCurve.Evaluate (i));
		
		camera.position = Vector3.Lerp(initCameraPos,
		                               cameraViewVector.position + cameraViewVector.forward* Mathf.Lerp(initialDepth, maxDepth, template.depthCurve.Evaluate (i)),
		                               template.cameraPositionCurve.Evaluate (i));
		
		camera.position = new Vector3(camera.position.x, Mathf.Clamp(camera.position.y, 12, 150),camera.position.z);
		camera.rotation = Quaternion.Lerp(initCameraRotation, Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized),  template.cameraLookCurve.Evaluate (i));
	}
	
	public PowerType GetPowerType(){
		return PowerType.ReverseSnake;
	}
}
