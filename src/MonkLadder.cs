/*
 * Moves the current player to its target stair for the Monk character. Like the flight ladder,
 * ClimbLadder builds a stair point list and starts AnimationStarter. The timed sequence plays the
 * take-off state, attaches a smoke effect to the character and switches the camera to its tower
 * mode. It then plays the landing state and has the player place itself at the target. After a
 * final pause the turn-over event is raised and the setup object destroyed.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class MonkLadder : BaseLadder , ILadder {

	/*
	 * Variables
	 */
	//animator initialization
	private bool isStart =  false;    
	int currentWaypoint;

	//helicopter position
	Transform ladderAnimationHelper;
	
	//ladder climb variables
	float displacementRate;	
	/// <summary>
	/// Set in LadderClimbAnimation2 and read by ClimbHelperAnimator, together with distance and
	/// displacementRate, which CurvedTimeAnimator writes each frame.
	/// </summary>
	float initDistance;
	float maxDistance;
	float distance;
	
	//particles
	GameObject blastOffParticles;
	GameObject smokeParticles;
	GameObject cloudReference;

	public AnimationCurve rateCurve;

    /// <summary>
    /// Stair points from the current stair to the target stair. Index 0 is the start, and the last
    /// entry is the landing slot.
    /// </summary>
    List<Vector3> wayPoints = new List<Vector3>();
	float eachStepAnimationTime = 0.2f;

	//propertie[s]
	public Transform CurrentStairsPosition{
		get{
			return GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].middlePoint.transform;
		}
	}
	public Transform TargetStairsIndex{
		get{
			return GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].middlePoint.transform;
		}
	}
	/// <summary>
	/// The prefab path must be set before base.Awake runs, which is why the call comes second.
	/// </summary>
	public override void Awake(){

		//set prefab path
		setupPrefabName = "LaddersSetup/DefaultLadderSetup";

		//call base awake
		base.Awake();

		//fetch particle
		blastOffParticles = Resources.Load("LaddersSetup/AllCharacters/FatMan/Fat-Man-Blast-Effect") as GameObject;
		smokeParticles = Resources.Load("LaddersSetup/AllCharacters/Monk/Monk-Particles-1") as GameObject;
	}

    /*
	 *  Ladder initialization
	 */
    public void InitializeLadder (object prop = null) {

		//instantiate setup object
		setupObject = Instantiate(setupPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        //create aiiow
        ladderAnimationHelper = new GameObject("MonkLadderHelper").transform;
	}

	//starts climb
	public void ClimbLadder(){

		//initialise climbing
		InitializeLadderFixtures();
	}

	public void Destroy(){

		// InitializeLadder must have run first, because it creates ladderAnimationHelper.
		Destroy(ladderAnimationHelper.gameObject);
		Destroy(setupObject);
	}

    //camera
    public void SetLadderCamState(){

		// Sets the tower camera mode together with the start and target stair indices of this
		// move.
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.TowerScenematics;

		//Gets the target position of camera
		CameraScenematic.instance.targetWayPointCam = GameManager.Instance.currentPlayer.snlTargetPosition;
		CameraScenematic.instance.wayPointCam = GameManager.Instance.currentPlayer.currentStairPosition;
	}

	//new method for handlig the ladder climb animation
	private void InitializeLadderFixtures(){
			
		//Create the Helicopter way
		CreateMovementPath1();
	}

	/// <summary>
	/// Adds one point per stair from the current stair to the target stair inclusive. Stairs 2 to 5
	/// give four points: the start slot, the middle points of stairs 3 and 4 raised 3 units, and
	/// the target slot raised 0.1.
	/// </summary>
	void CreateMovementPath1(){
		
		currentWaypoint = 1;
		//Get base transform to set up point
		int turnToWalk = GameManager.Instance.turnCounter;
				
		//Creation of the start and end positions
		for(int i=GameManager.Instance.currentPlayer.currentStairPosition;i<=GameManager.Instance.currentPlayer.snlTargetPosition;i++){
			
			//First position
			if(i == GameManager.Instance.currentPlayer.currentStairPosition){
				
				wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].differentStairPosParent[turnToWalk].position);
				
			}
				//Final Position
			else if(i == GameManager.Instance.currentPlayer.snlTargetPosition){
				
				wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].differentStairPosParent[turnToWalk].position + Vector3.up * 0.1f);
			}
				//Remaining Position
			else{
				
				wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].middlePoint.position + Vector3.up * 3f);
			}
		}
		
		//sets the charactor controller component to off
		GameManager.Instance.currentPlayer.thisCharacterController.enabled = false;
		StartCoroutine (AnimationStarter ());
	}

	private void ClimbLadderToTarget(){
		
		GameManager.Instance.currentPlayer.SetPositionAtTarget (1);
	}

	//resetting character motor
	IEnumerator AnimationStarter(){

        // The nested sequence takes about 2 + 0.5 s before placement plus a 2 s wait. With the
        // further 0.5 s here, the turn-over event comes roughly 5 s after the climb starts.
        yield return StartCoroutine (LadderClimbAnimation2());

		yield return new WaitForSeconds (0.5f);

		PlayerControl.RaiseTurnOver();

        Destroy(setupObject);
    }

    private IEnumerator LadderClimbAnimation2(){
      
		// The helper sits on the world Y axis at the first point's height and faces that point.
		// initDistance is the horizontal reach to the point, and maxDistance is the reach to the
		// point raised 8 units.
		ladderAnimationHelper.position = new Vector3(0,wayPoints[0].y,0);
		ladderAnimationHelper.rotation = Quaternion.LookRotation((wayPoints[0] - ladderAnimationHelper.position).normalized);
		initDistance = Vector3.Distance(ladderAnimationHelper.position,wayPoints[0]);
		maxDistance = Vector3.Distance(ladderAnimationHelper.position,wayPoints[0]+Vector3.up * 8);

        //change state of the monk
        GameManager.Instance.currentPlayer.ChangeAnimatorState (PlayerAnimator.AnimatorState.FlyTake);
		
		Vector3 eularAngles = GameManager.Instance.currentPlayer.thisTransform.eulerAngles + new Vector3(90,-111,0);

        //wait for some time
        yield return new WaitForSeconds(2f);

		//instantiate the efects
		GameObject ob = Instantiate(smokeParticles,GameManager.Instance.currentPlayer.thisTransform.position,Quaternion.identity) as GameObject;
		// Parenting the smoke to the animator's transform makes it follow the character. The local
		// position and angles that follow are then relative to the character.
		ob.transform.parent = GameManager.Instance.currentPlayer.thisAnimator.transform;

		ob.transform.localPosition = new Vector3(0,-0.1f,0);
		ob.transform.localEulerAngles = new Vector3(-90,3.5f,0);

		yield return new WaitForSeconds (0.5f);
		SetLadderCamState ();
		//animate
        GameManager.Instance.currentPlayer.ChangeAnimatorState (PlayerAnimator.AnimatorState.FlyLand);

        ClimbLadderToTarget();

        //on animation over
        GameManager.Instance.currentPlayer.thisCharacterController.enabled = true;

		// The smoke is destroyed right after the placement, so it lasts about 0.5 s.
		Destroy (ob);

		//wait for some time
		yield return new WaitForSeconds (2f);
    }

	/// <summary>
	/// Lifts the helper toward waypoint iter's height plus distance × 8 and pulls the player toward
	/// a point in front of it. It relies on CurvedTimeAnimator running alongside to update
	/// displacementRate and distance.
	/// </summary>
	IEnumerator ClimbHelperAnimator(int iter){


		float i = 0.0f;
		
		Vector3 initPos = ladderAnimationHelper.position;
		Vector3 targetPoint = wayPoints[iter];
		Vector3 targetPosition = ladderAnimationHelper.position;
		targetPosition.y =  targetPoint.y;
		
		Quaternion initRot = ladderAnimationHelper.rotation;
		Quaternion targetRot = Quaternion.LookRotation((wayPoints[iter] - new Vector3(0,wayPoints[iter].y+distance *8f,0)).normalized);
		
		float initZDepth = Vector3.Distance(ladderAnimationHelper.position,GameManager.Instance.currentPlayer.thisTransform.position);
		float zDepth = Vector3.Distance(new Vector3(0,wayPoints[iter].y,0),wayPoints[iter]);
		
		Transform cameraTrans = CameraScenematic.instance.thisTransform;
		
		
		Vector3 prevPos = GameManager.Instance.currentPlayer.thisTransform.position;
		
		while (i < 1.0f) {
			
			
			// i advances by displacementRate per frame, not per second, so the 0.02 floor ends the
			// loop within 50 frames.
			i += displacementRate;
			
			targetPosition.y =  targetPoint.y + distance *8f;
			
			ladderAnimationHelper.position = Vector3.Lerp(initPos,targetPosition,i);
			
			targetRot = Quaternion.LookRotation((wayPoints[iter] - new Vector3(0,wayPoints[iter].y+distance *8f,0)).normalized);
			
			ladderAnimationHelper.rotation = Quaternion.Lerp(initRot,targetRot,i);
			
			GameManager.Instance.currentPlayer.thisTransform.position 	= Vector3.Lerp(GameManager.Instance.currentPlayer.thisTransform.position,ladderAnimationHelper.position + ladderAnimationHelper.forward* Mathf.Lerp(initDistance,maxDistance,distance), Time.deltaTime * 10);
			
			Vector3 toRot = GameManager.Instance.currentPlayer.thisTransform.position - new Vector3(prevPos.x,GameManager.Instance.currentPlayer.thisTransform.position.y,prevPos.z);
			
			GameManager.Instance.currentPlayer.thisTransform.rotation = Quaternion.Lerp(GameManager.Instance.currentPlayer.thisTransform.rotation,Quaternion.LookRotation(toRot),Time.deltaTime * 15);
			
			prevPos = GameManager.Instance.currentPlayer.thisTransform.position;
			
			
			
			yield return 0;
		}
		
	}
	//Coroutine for smoothing the animation
	IEnumerator CurvedTimeAnimator(){
	
		float i = 0.0f;

		float totalStairsToClimb = wayPoints.Count;
		float totalAnimationTime = totalStairsToClimb * eachStepAnimationTime;
		// A 5-point path runs for 5 × 0.2 = 1 s, so rate is 1 per second.
		float rate = 1.0f/totalAnimationTime;

		float prevDisplace = 0;
		float currDisplace = 0;
		
		Vector3 toAngles = new Vector3(0,0,0);

		while (i < 1.0f) {

			i += rate * Time.deltaTime;

			distance = LadderController.instance.ladderDistanceCurve.Evaluate(i);
			currDisplace = LadderController.instance.ladderClimbCurve.Evaluate(i) * totalStairsToClimb;

			GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.Lerp(Vector3.zero,toAngles,distance*3);
			// The 0.02 floor keeps ClimbHelperAnimator advancing where the climb curve is flat.
			// The 1 cap lets it finish within one frame.
			displacementRate = Mathf.Clamp(Mathf.Abs(currDisplace - prevDisplace),0.02f,1f);

			prevDisplace = currDisplace;
		

			yield return 0;

		}
		
		// Reset after the loop, so the climb controller's local rotation ends at zero.
		GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.zero;

	}
}
