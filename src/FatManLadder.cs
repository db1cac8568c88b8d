/*
 * Flies the current player from its current stair to its target stair. ClimbLadder builds a list
 * of stair points and starts AnimationStarter, which runs a take-off, a flight through the points
 * and a timed landing. Afterwards it re-enables the CharacterMotor, raises the turn-over event and
 * destroys the setup object. Awake must run before InitializeLadder, and InitializeLadder before
 * ClimbLadder, because the climb reads the helper transform and template those steps create.
 * Several fields are shared between coroutines: one coroutine writes values each frame that
 * another reads, as with distance and displacementRate.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class FatManLadder : BaseLadder , ILadder {

	/*
	 * Variables
	 */
	public FatManLadderTemplete template;

	//animator initialization
	private bool isStart =  false;    
	int currentWaypoint;

	//helicopter position
	Transform ladderAnimationHelper;
	
	//ladder climb variables
	float displacementRate;	
	/// <summary>
	/// LadderClimbAnimation2 sets initDistance and maxDistance, and ClimbHelperAnimator blends
	/// between them by distance. The helper starts level with the first point, so initDistance is
	/// the horizontal reach to it. maxDistance is the reach to that point raised 8 units, so an
	/// initDistance of 6 gives a maxDistance of 10.
	/// </summary>
	float initDistance;
	float maxDistance;
	/// <summary>
	/// Latest ladderDistanceCurve value, written each frame by CurvedTimeAnimator.
	/// ClimbHelperAnimator uses it for the helper's height offset (distance × 8) and for the reach
	/// blend.
	/// </summary>
	float distance;
	
	//particles
	GameObject fatManTakeOffParticles;
	GameObject blastOffParticles;

	//camera variables
	Transform cameraViewVector;
	/// <summary>
	/// fromVector and toVector are the turn-specific slots at the current and target stairs,
	/// captured in Awake. CinematicMovement aims its camera helper at toVector.
	/// </summary>
	Transform fromVector;
	Transform toVector;
	
	/// <summary>
	/// Ordered flight points from the current stair to the target stair. Index 0 is the start, and
	/// the last entry is the landing slot.
	/// </summary>
	List<Vector3> wayPoints = new List<Vector3>();
	/// <summary>
	/// Seconds per waypoint in CurvedTimeAnimator, so 6 points give a 1.2 s run.
	/// </summary>
	float eachStepAnimationTime = 0.2f;

	//propertie[s]
	public Transform CurrentStairsPosition{
		get{
			// Reads the player's stair list on every access, so it follows later changes to
			// currentStairPosition.
			return GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].middlePoint.transform;
		}
	}
	public Transform TargetStairsIndex{
		get{
			// Returns the target stair's middle-point transform, not an index.
			return GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].middlePoint.transform;
		}
	}
	public override void Awake(){
		
		//set prefab path
		setupPrefabName = "LaddersSetup/DefaultLadderSetup";

		//call base awake
		base.Awake();

		//fetch particle
		fatManTakeOffParticles = Resources.Load("LaddersSetup/AllCharacters/FatMan/Fat-Man-Particles") as GameObject;
		blastOffParticles = Resources.Load("LaddersSetup/AllCharacters/FatMan/Fat-Man-Blast-Effect") as GameObject;

		//create aiiow
		cameraViewVector = new GameObject("FatManLadderHelper").transform;

		// turnCounter picks which per-turn slot of each stair is used. The player's current and
		// target stair positions must already be valid when this component wakes.
		fromVector = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].differentStairPosParent[GameManager.Instance.turnCounter];
		toVector = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].differentStairPosParent[GameManager.Instance.turnCounter];
	}
	
	/*
	 *  Ladder initialization
	 */
	public void InitializeLadder (object prop = null) {

		//instantiate setup object
		setupObject = Instantiate(setupPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        //create aiiow
        ladderAnimationHelper = new GameObject("FatManLadderHelper").transform;
        //set template
        if (prop != null){
			// The cast throws if prop is not a FatManLadderTemplete. The landing phase and
			// CinematicMovement read curves from template, so it must be set here or already
			// assigned on the component.
			template = (FatManLadderTemplete )prop;
    	}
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
	
	void SetSmoothLook(int point,Transform character,float speed){
		
		// Index 0 is the start point the character already stands on, so the look target is
		// waypoint 1 or later.
		point = Mathf.Clamp(point,1,100);
		Vector3 currentWaypoint = wayPoints[point];
		Vector3 relativePos = currentWaypoint - character.position;
		var rotation = Quaternion.LookRotation (relativePos);
		// Slerping by deltaTime × speed turns a fraction of the remaining angle each frame. At
		// speed 6 and 60 fps that is 10% per frame, so the turn eases in instead of snapping.
		character.rotation = Quaternion.Slerp(character.rotation,rotation,Time.deltaTime * speed);
	}

    //new method for handlig the ladder climb animation
    private void InitializeLadderFixtures(){
			
		//Create the Helicopter way
		CreateHelicopterPath1();
	}

	//Create the helicopterPath/Create the intermediate waypoints
	void CreateHelicopterPath(){
		
		// Clearing first means this path always holds exactly four points.
		wayPoints.Clear();
		
		GameObject target = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		target.transform.position = GameManager.Instance.currentPlayer.transform.position;
		target.transform.rotation = GameManager.Instance.currentPlayer.transform.rotation;
		// Each sphere's transform carries a position, and this first one also supplies the
		// player's right, up and forward axes as AA.
		Transform AA = target.transform;

		wayPoints.Add(GameManager.Instance.currentPlayer.transform.position);

		//Create the way point above the fixture
		target = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		// The offset is in the player's own frame: 10 right, 10 up and 15 forward.
		target.transform.position = AA.position + (AA.right * 10f + AA.up * 10f + AA.forward * 15f);

		wayPoints.Add(target.transform.position);

		int turnToWalk = GameManager.Instance.turnCounter;

		var BB = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].differentStairPosParent[turnToWalk];
		target = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		// The same player-frame offset is applied at the target stair, so both airborne points sit
		// at equal height above their stairs: the path rises, crosses and descends.
		target.transform.position = BB.position + (AA.right * 10f + AA.up * 10f + AA.forward * 15f);

		wayPoints.Add(target.transform.position);

		//Way point the stair destination
		target = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		target.transform.position = BB.position;

		wayPoints.Add(target.transform.position);

		currentWaypoint = 1;

	}

	/// <summary>
	/// Adds one point per stair from the current stair to the target stair inclusive. For stairs 4
	/// to 8 that is five points: the start slot, the middle points of stairs 5–7 raised 3 units,
	/// and the target slot raised 0.1. snlTargetPosition must be at least currentStairPosition, or
	/// no points are added.
	/// </summary>
	void CreateHelicopterPath1(){
		
		currentWaypoint = 1;
		//Ge base transform to set up point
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
		
		//Sets the charactor motor component as disable
		GameManager.Instance.currentPlayer.GetComponent<CharacterMotor>().enabled = false;
		StartCoroutine(AnimationStarter());
	}

	//Get Total distance to cover	
	float GetTotalDistanceToCover(){
		
		float totalDistance = 0;        
		// Sums the segment lengths and returns 0 for fewer than two points. For points (0,0,0),
		// (3,4,0), (3,4,12) the result is 5 + 12 = 17.
		for (int i = 0;i < wayPoints.Count - 1; i++){
			
			totalDistance+= Vector3.Distance(wayPoints[i],wayPoints[i+1]);
		}
		
		return totalDistance;
	}

	//Functions used by the heli animation controller
	IEnumerator FlapOn(){
		
		// At rate 2 per second the loop yields each frame for about 0.5 s after the log line.
		float rate = 2.0f;
		float i = 0.0f;
        
		Debug.Log("START");
		
		while (i < 1.0f) {
			
			i += rate * Time.deltaTime;
			yield return 0;
		}
	}

	IEnumerator FlapOff(){
		
		float rate = 2.0f;
		float i = 0.0f;
        Debug.Log("STOP");
        
        while (i < 1.0f) {
			
			i += rate * Time.deltaTime;
			yield return 0;
		}
		
	}
	
	//Starts the animation after some delay
    private IEnumerator AnimationStarter(){

        // Waiting on the nested coroutine means the motor re-enable and the turn-over event happen
        // only after take-off, flight and landing have finished.
        yield return StartCoroutine (LadderClimbAnimation2());

		yield return new WaitForSeconds (0.5f);

		//Enables charactor motor component
		GameManager.Instance.currentPlayer.GetComponent<CharacterMotor>().enabled = true;

		PlayerControl.RaiseTurnOver();

        //Destroys the setup object
        Destroy(setupObject);
    }

    //Fat man ladder Animator
    private IEnumerator LadderClimbAnimation2(){

		// The helper sits on the world Y axis at the first point's height and faces that point.
		ladderAnimationHelper.position = new Vector3(0,wayPoints[0].y,0);
		ladderAnimationHelper.rotation = Quaternion.LookRotation((wayPoints[0] - ladderAnimationHelper.position).normalized);
		initDistance = Vector3.Distance(ladderAnimationHelper.position,wayPoints[0]);
		maxDistance = Vector3.Distance(ladderAnimationHelper.position,wayPoints[0]+Vector3.up * 8);

        //change animator state
        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.FlyTake);

        //take off particles
        GameObject ob = Instantiate(fatManTakeOffParticles,wayPoints[0]+Vector3.up*1f,Quaternion.Euler(270,0,0)) as GameObject;

		//wait for some time
		yield return new WaitForSeconds (1.35f);


		// The take-off effect lives for the 1.35 s wait.
		Destroy (ob);

		//call event CAMERASCENEMATICS
		PlayerControl.RaiseOnChangeCameraMode (CameraScenematic.CameraMode.FatManLadder);

		//animate
		GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.TakeOff);

		//Blastoff particles
		GameObject ob2 = Instantiate(blastOffParticles,wayPoints[0]+Vector3.up*1f,Quaternion.Euler(270,0,0)) as GameObject;

        // The flight is timed at 0.15 s per waypoint. Five points over a 30-unit path give 0.75 s
        // and a speed of 40 units per second.
        float totalDistToCover = GetTotalDistanceToCover();
        float totalTime = wayPoints.Count * 0.15f;
        float speed = totalDistToCover / totalTime;

        //horizontaland verticel movement
        yield return StartCoroutine (FatManLadderAnimation(wayPoints,speed));

        //on animation over
        GameManager.Instance.currentPlayer.thisCharacterController.enabled = true;

		//wait for some time
		yield return new WaitForSeconds (2f);
    }

	/// <summary>
	/// Flight phase: the character moves along its own forward axis while SetSmoothLook turns it
	/// toward the current waypoint, so it flies in curves rather than straight lines. The wayPoints
	/// parameter shadows the field. Index 1 is read before the loop, so at least two points are
	/// needed. The loop stops once the second-to-last point is reached, which leaves the final
	/// point to the landing phase.
	/// </summary>
	IEnumerator FatManLadderAnimation(List<Vector3> wayPoints,float speed){

        //set position to target position
		int currentIteration = 1;
		Transform character = GameManager.Instance.currentPlayer.thisTransform;
		
		Vector3 fromPosition = character.position;
		Vector3 toPosition = wayPoints[currentIteration];

		float speedMagnitude = 0;

		//fly along the waypoints
		while (currentIteration < wayPoints.Count - 1) {

			speedMagnitude = speed * Time.deltaTime;
			character.position += character.forward * speedMagnitude;

			//rotate towards the current waypoint
			SetSmoothLook(currentIteration,character,6f);

			// A point within 5 units counts as passed, and the target moves to the next index.
			if (Vector3.Distance(character.position,wayPoints[currentIteration]) < 5f) {

				currentIteration++;
				toPosition = wayPoints[currentIteration];
			}
			yield return 0;
		}

		//landing
		GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.FlyLand);

		fromPosition = character.position;
		toPosition = wayPoints[wayPoints.Count - 1];

		Quaternion fromAngle = character.rotation;
		// Only yaw is kept, so the character ends upright and facing its flight heading.
		Quaternion toAngle = Quaternion.Euler(0,character.eulerAngles.y,0);

		float time = 1.0f;
		float i = 0.0f;
		float rate = 1.0f/time;

		AnimationCurve curve = template.fatManAnimationCurve;
		AnimationCurve speedCurve = template.cameraLookCurve;

		// Lasts about 1 second (rate = 1 / time); the speed eases toward 0.01 per frame as set by
		// cameraLookCurve, then the character is placed exactly on the final stair point.
		while (i < 1.0f) {

			i += rate * Time.deltaTime;

			speedMagnitude = Mathf.Lerp(speedMagnitude,0.01f,speedCurve.Evaluate(i));
			// Direction is recomputed every frame toward the final slot, so the character keeps
			// homing in as it slows.
			Vector3 direction = (toPosition - character.position).normalized;
			character.position += direction * speedMagnitude;
			character.rotation = Quaternion.Slerp(fromAngle,toAngle,curve.Evaluate(i));

			yield return 0;
		}

		// The eased speed need not cover the remaining gap within the second, so the character is
		// snapped onto the slot and its upright rotation.
		character.position = toPosition;
		character.rotation = toAngle;
	}

	/// <summary>
	/// Moves the character in a straight line from its position to wayPoints[1] over time seconds;
	/// time 0.5 at 60 fps is about 30 frames. The rotation eases toward the travel direction.
	/// Because i is tested after each lerp, the final frame leaves the character just short of the
	/// target.
	/// </summary>
	IEnumerator PerformClimbLadderAnimation2(List<Vector3> wayPoints,float time){
		
		//set position to target position
		int currentIteration = 1;
		
		float i = 0.0f;
		float rate = 1.0f/time;
		
		Transform character = GameManager.Instance.currentPlayer.thisTransform;
		Animator boyAnim = GameManager.Instance.currentPlayer.thisAnimator;
		
		Vector3 fromPosition = character.position;
		Vector3 toPosition = wayPoints[currentIteration];
		
		float height = 1.0f;
		
		while (i < 1.0f) {

			character.position = Vector3.Lerp(fromPosition,toPosition,i);
			Vector3 relativePos = toPosition - character.position;
			Quaternion rotation = Quaternion.LookRotation(relativePos);
			character.rotation = Quaternion.Lerp(character.rotation,rotation,Time.deltaTime*7);
			// Zeroing pitch and roll keeps the character upright when the target is higher or
			// lower.
			character.eulerAngles = new Vector3(0,character.eulerAngles.y,0);
			
			i += Time.deltaTime * rate;
			yield return 0;
		}

		
	}

	/// <summary>
	/// Raises the helper from its position to waypoint iter's height plus distance × 8. It swings
	/// the helper to face the waypoint from that raised point on the Y axis and pulls the player
	/// toward a point in front of it. CurvedTimeAnimator must run alongside, because it supplies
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
			
			
			// i advances per frame, not per second, so the step count depends on displacementRate.
			// Its 0.02 floor ends the loop within 50 frames.
			i += displacementRate;
			
			targetPosition.y =  targetPoint.y + distance *8f;
			
			ladderAnimationHelper.position = Vector3.Lerp(initPos,targetPosition,i);
			
			targetRot = Quaternion.LookRotation((wayPoints[iter] - new Vector3(0,wayPoints[iter].y+distance *8f,0)).normalized);
			
			ladderAnimationHelper.rotation = Quaternion.Lerp(initRot,targetRot,i);
			
			// Each frame the player moves 10 × deltaTime of the way toward the helper's forward
			// point. The reach is blended from initDistance to maxDistance by distance, so with
			// distance 0.5, reaches of 6 and 10 give 8 units.
			GameManager.Instance.currentPlayer.thisTransform.position 	= Vector3.Lerp(GameManager.Instance.currentPlayer.thisTransform.position,ladderAnimationHelper.position + ladderAnimationHelper.forward* Mathf.Lerp(initDistance,maxDistance,distance), Time.deltaTime * 10);
			
			// toRot is the horizontal movement since the last frame, so the player turns to face
			// where it is going.
			Vector3 toRot = GameManager.Instance.currentPlayer.thisTransform.position - new Vector3(prevPos.x,GameManager.Instance.currentPlayer.thisTransform.position.y,prevPos.z);
			
			GameManager.Instance.currentPlayer.thisTransform.rotation = Quaternion.Lerp(GameManager.Instance.currentPlayer.thisTransform.rotation,Quaternion.LookRotation(toRot),Time.deltaTime * 15);
			
			prevPos = GameManager.Instance.currentPlayer.thisTransform.position;
			
			
			
			yield return 0;
		}
	}

	//Coroutine for smoothing the animation
	IEnumerator CurvedTimeAnimator(){


		float i = 0.0f;
		
		// The run lasts wayPoints.Count × 0.2 s. Each frame, displacementRate is the change in
		// ladderClimbCurve × point count. With 6 points and the curve moving from 0.40 to 0.42,
		// displacement goes from 2.40 to 2.52, a rate of 0.12.
		float totalStairsToClimb = wayPoints.Count;
		float totalAnimationTime = totalStairsToClimb * eachStepAnimationTime;
		float rate = 1.0f/totalAnimationTime;
		
		float prevDisplace = 0;
		float currDisplace = 0;
		
		Vector3 toAngles = new Vector3(0,0,0);
		
		while (i < 1.0f) {
			
			i += rate * Time.deltaTime;
			
			distance = LadderController.instance.ladderDistanceCurve.Evaluate(i);
			currDisplace = LadderController.instance.ladderClimbCurve.Evaluate(i) * totalStairsToClimb;
			
			GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.Lerp(Vector3.zero,toAngles,distance*3);
			// The 0.02 floor keeps ClimbHelperAnimator advancing where the curve is flat. The 1
			// cap lets it finish in one frame at most.
			displacementRate = Mathf.Clamp(Mathf.Abs(currDisplace - prevDisplace),0.02f,1f);
			
			prevDisplace = currDisplace;
			
			
			yield return 0;
			
		}
		
		// Reset after the loop, so the climb controller's local rotation ends at zero whatever the
		// last blend was.
		GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.zero;
		
	}
	
	/// <summary>
	/// Sets CameraScenematic's mode to None, waits one frame, then drives the camera itself. A
	/// helper slides from walkCycleVector to the Y axis at toVector's height while turning to face
	/// 6 units above toVector. The camera moves out along the helper's forward axis to a growing
	/// depth and turns to look at the player. All curves come from template.
	/// </summary>
	IEnumerator CinematicMovement(){
		
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		
		yield return 0;
		
		Transform camera = CameraScenematic.instance.thisTransform;
		
		cameraViewVector.position = CameraScenematic.instance.walkCycleVector.position;
		cameraViewVector.rotation = Quaternion.LookRotation((camera.position - cameraViewVector.position).normalized);
		
		Vector3 initPos = cameraViewVector.position;
		Quaternion initRot = cameraViewVector.rotation;
		
		Vector3 targetPos = new Vector3(0,toVector.position.y,0);
		Quaternion targetRot = Quaternion.LookRotation((toVector.position + Vector3.up * 6 - targetPos).normalized);
		
		float initialDepth = Vector3.Distance(cameraViewVector.position,camera.position);
		// Duration is one second per five stairs, kept between 1 and 2 s. Seven stairs give 1.4 s,
		// three give 1 s and twelve give 2 s.
		float animationTime = Mathf.Clamp(Mathf.Abs(GameManager.Instance.currentPlayer.snlTargetPosition - GameManager.Instance.currentPlayer.currentStairPosition)/5f, 1,2);
		// Depth grows with duration but stays between the starting depth and template.maxDistance.
		// With maxDistance 20, a 1.4 s run gives 14.
		float maxDepth = Mathf.Clamp(animationTime * (template.maxDistance/2f),initialDepth,template.maxDistance);
		
		float rate = 1.0f/animationTime;
		float i = 0.0f;
		
		Quaternion initCameraRotation = camera.rotation;
		Vector3 initCameraPos = camera.position;
		
		while (i < 1.0f) {
			
			i += rate * Time.deltaTime;
			
			cameraViewVector.position = Vector3.Lerp(initPos,targetPos,template.positionCurve.Evaluate(i));
			cameraViewVector.rotation = Quaternion.Slerp(initRot,targetRot,template.rotationCurve.Evaluate(i));
			
			// cameraPositionCurve blends from the starting camera position to the helper-based
			// point, so the camera eases away from where it was instead of jumping.
			camera.position = Vector3.Lerp(initCameraPos,cameraViewVector.position + cameraViewVector.forward * Mathf.Lerp(initialDepth,maxDepth,template.depthCurve.Evaluate(i)),template.cameraPositionCurve.Evaluate(i));
			
			camera.rotation = Quaternion.Lerp(initCameraRotation,Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized),template.cameraLookCurve.Evaluate(i));
			
			yield return 0;
		}
		
	}
}
