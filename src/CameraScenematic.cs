/*
 * Drives the scene camera through a set of modes: LateUpdate reads cameraMode each frame and runs
 * the matching handler, and the other classes switch modes through the PlayerControl events or by
 * calling ChangeCameraMode. Most handlers share one rig. walkCycleVector is a pivot that turns
 * toward the player, camPosVector is pushed out to a distance along its local z axis, and
 * cameraTarget or camPosVector gives the point the camera copies. Coroutines run the timed moves
 * (stair sweeps, the tower ladder sweep, shakes and the dice board view) by writing the same
 * transforms. InitializeDistance must run before the tower handlers, because they index the
 * minDistance list it builds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CameraScenematic : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently woken instance, so other classes reach the camera without
	/// a reference.
	/// </summary>
	public static CameraScenematic instance;
    /// <summary>
    /// Every value except AfterBroom and None has a case in LateUpdate. FatManSnake's case is
    /// empty, so in that mode, as with AfterBroom and None, the camera keeps its last pose.
    /// </summary>
    public enum CameraMode
    {
        walkCycle,
        SnakeScene,
        LadderScene,
		WiningMode,
		DiceTray,
		TowerScenematics,
		LookArroundMode,
		BroomEntry,
		BroomMoving,
		AfterBroom,
		HelicopterLadder,
		MeteorShower,
		FatManLadder,
		FatManSnake,
		BoyLadder,
		MonkLadder,
		SkipAnimMode,
		None
    }

    public Transform targetBoy;
	public float height= 5.0f;
	public float heightDamping= 2.0f;
	public float rotationDamping= 3.0f;
    public float distance;
	/// <summary>
	/// Selects the walkCycle handler: 1 runs WalkCycle and any other value runs WalkCycle3. The
	/// values 2 and 3 also change how SetFromAndToPosOfWalkCycleVector offsets the stair range and
	/// how fast WalkCycle3 turns.
	/// </summary>
	internal int walkCycleMechanism=1;
    public Transform cameraTarget;
    public float cameraTargetforward;
    public Transform snakeTarget;
    public Transform snakeLookTarget;
    public Transform walkCycleVector;
	public Transform camPosVector;
    public Transform cinematicAnimator;
    public AnimationCurve towerScenematicCurve;
    public AnimationCurve towerDistanceCurve;
    public AnimationCurve walkCycleMovementCurve;
    public AnimationCurve towerCinematicDistanceCurve;
    public AnimationCurve diceBoardRotationCurve;
    public AnimationCurve diceBoardPositionCurve;
    public CameraMode cameraMode;
    public Transform trails;
    public ScreenOverlay thunderEffectsOverlay;
    public Transform lightningStrike;
	public Transform diceBoardWalkVector;
    public Camera thisCamera;
    internal Transform thisTransform;
    /// <summary>
    /// Index into the current player's wayPoints that the tower cinematic is aiming at.
    /// TowerCinematicWaypointHandler, TowerCinematicsThread and EndTowerCinematicsThread advance or
    /// reset it.
    /// </summary>
    internal int wayPointCam;
    internal int targetWayPointCam;
    internal Quaternion startRotationOfWayPoint;
    /// <summary>
    /// Holds two values in turn. TowerCinematicInitialize first stores the span from oldTarget to
    /// the target for the progress ratio, then overwrites it with the span left from the current
    /// stair, and TowerCinematicRotationHandler uses that second value.
    /// </summary>
    private int actualDist;
    private float maintainDist;
    private float crv;
    /// <summary>
    /// Grows by 0.05 per DiceMode frame, so the dice approach speeds up over time. It is never
    /// reset here, so it must be set before DiceTray mode starts.
    /// </summary>
    internal float timeCounter;
    private Vector3 targetLook;
    private float speed;
    /// <summary>
    /// Guards the one-shot starts in WalkCycle2 and TowerScenematicsUpSide2. Once it is true,
    /// neither method starts another coroutine.
    /// </summary>
    internal bool isTowerScenematics;
    internal float distanceBetweenStairs;
    internal int fromStairPos;
    internal int toStairPos;
    internal int towerCinematicMechanism;
    /// <summary>
    /// Camera speed in units per second, from CalculateSpeed. CheckForPole compares it against 10.
    /// </summary>
    internal float cameraSpeed;
    internal Vector3 prevCamPosition;
    /// <summary>
    /// One entry per player slot (0 to 3). Each entry is indexed by GameManager.turnCounter when
    /// the trails are placed.
    /// </summary>
    private List<float> minDistance;
    internal Transform broomStickCameraTarget;
    private float timeSinceLastWoosh;
    /// <summary>
    /// Camera position at the start of the current MeteorShowerWalk frame, before that frame's
    /// move.
    /// </summary>
    private Vector3 prevPos;

    /// <summary>
    /// Caches the transform and seeds prevCamPosition so the first CalculateSpeed call measures a
    /// real frame's motion rather than a jump from the origin.
    /// </summary>
    void Awake()
    {
        instance = this;
        thisTransform = transform;
		prevCamPosition=thisTransform.position;
    }
    void Start()
    {
        InitializeDistance();
    }
    /// <summary>
    /// Subscriptions are paired with the removals in OnDisable, so a disabled camera receives no
    /// target, mode or skip events.
    /// </summary>
    void OnEnable()
    {
        PlayerControl.changeCameraTraget += ChangeCameraStatics;
        PlayerControl.changeCamera +=ChangeCameraMode;
        GamePlayView.skipAnimation+=GamePlayView_skipAnimation;
    }
    /// <summary>
    /// Snaps the rig straight to the pose WalkCycle would ease toward, aimed at the current
    /// player's slot on its snlTargetPosition waypoint. The mode is set to None first so no
    /// LateUpdate handler moves the camera afterwards.
    /// </summary>
    void GamePlayView_skipAnimation ()
    {
        cameraMode=CameraMode.None;
       Transform lastWayPoint= GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].differentStairPosParent[GameManager.Instance.currentPlayer.playerId];
       Vector3 targetPoint=lastWayPoint.position+lastWayPoint.up*height;
		// Only the pivot's height changes. Its x and z stay fixed, so the pivot acts as a vertical
		// axis that slides up and down the tower.
		walkCycleVector.position=new Vector3(walkCycleVector.position.x,lastWayPoint.position.y,walkCycleVector.position.z);
       walkCycleVector.rotation=Quaternion.LookRotation((targetPoint-walkCycleVector.position).normalized);
		camPosVector.localPosition=new Vector3(0,0,40);
       camPosVector.rotation=Quaternion.LookRotation((walkCycleVector.position-targetPoint).normalized,camPosVector.up);
		// The camera offset is cameraTargetforward along camPosVector's local x axis, not along
		// its forward axis.
		cameraTarget.position=camPosVector.TransformPoint(cameraTargetforward,0,0);
		Vector3 temp=cameraTarget.position;
		// Height is clamped to 0.1 through 1000, which keeps the camera above ground level. The
		// same clamp appears in every cameraTarget-based handler.
		thisTransform.position=new Vector3(temp.x,Mathf.Clamp(temp.y,0.1f,1000),temp.z);
        thisTransform.rotation=Quaternion.LookRotation((lastWayPoint.position-thisTransform.position).normalized);
    }

    void OnDisable()
    {
        PlayerControl.changeCameraTraget -= ChangeCameraStatics;
        PlayerControl.changeCamera -=ChangeCameraMode;
        GamePlayView.skipAnimation-=GamePlayView_skipAnimation;
        
    }

    /// <summary>
    /// Runs after the frame's Update calls, so the handlers see where the players and animated
    /// objects ended up this frame. Pressing K switches to the look-around orbit from any mode.
    /// </summary>
    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            cameraMode = CameraMode.LookArroundMode;
        }
        switch (cameraMode)
        {
            case CameraMode.LadderScene:
                CameraModeLadder();
                break;
            case CameraMode.walkCycle:
			if (walkCycleMechanism == 1)
			{
				WalkCycle();
			}
			else
			{
				WalkCycle3();
			}
                break;
            case CameraMode.SnakeScene:
                CameraModeSnake();
                break;
            case CameraMode.WiningMode:
                WinningPlayerMode();
                break;
            case CameraMode.DiceTray:
                DiceMode();
                break;
            case CameraMode.TowerScenematics:
			if (towerCinematicMechanism == 0)
			{
				TowerScenematicsUpSide();
			}
			else
			{
				TowerScenematicsUpSide2();
			}
                break;
            case CameraMode.LookArroundMode:
                LookAroundScenematic();
                break;
            case CameraMode.BroomEntry:
                BroomEntry();
                break;
            case CameraMode.BroomMoving:
                BroomMovements();
                break;
            case CameraMode.HelicopterLadder:
            	HeliCopterRoundLadder();
                break;
            case CameraMode.MeteorShower:
                MeteorShowerWalk();
                break;
            case CameraMode.SkipAnimMode:
                SkipAnim();
                break;
            case CameraMode.FatManLadder:
                FatManRoundLadder();
                break;
            case CameraMode.FatManSnake:

                break;
            case CameraMode.BoyLadder:
                BoyRoundLadder();
                break;
            case CameraMode.MonkLadder:
                MonkLadder();
                break;

        }
        // Runs after every mode, including the empty ones, so cameraSpeed is always the distance
        // moved over the last frame.
        CalculateSpeed();
    }

   


    /// <summary>
    /// Builds one distance per player slot on the first stair (children 0 to 3 of
    /// differentStairPosParent), from the pivot to that slot, padded by 8, 6, 4 and 2. Outer slots
    /// get larger pads.
    /// </summary>
    void InitializeDistance()
    {
        minDistance = new List<float>();
        minDistance.Add(Vector3.Distance(walkCycleVector.position, GameManager.Instance.stairs.transform.GetChild(0).GetComponent<StairConfig>().differentStairPosParent[0].position) + 8);
        minDistance.Add(Vector3.Distance(walkCycleVector.position, GameManager.Instance.stairs.transform.GetChild(0).GetComponent<StairConfig>().differentStairPosParent[1].position) + 6);
        minDistance.Add(Vector3.Distance(walkCycleVector.position, GameManager.Instance.stairs.transform.GetChild(0).GetComponent<StairConfig>().differentStairPosParent[2].position) + 4);
        minDistance.Add(Vector3.Distance(walkCycleVector.position, GameManager.Instance.stairs.transform.GetChild(0).GetComponent<StairConfig>().differentStairPosParent[3].position) + 2);
    }
    /// <summary>
    /// Frame-rate-dependent easing. At 60 fps a step covers about a third of the remaining gap in
    /// position (20 × 0.0167) and a sixth in rotation.
    /// </summary>
    void SmoothFollow(Transform target)
    {
        thisTransform.position = Vector3.Lerp(thisTransform.position, target.position, Time.deltaTime * 20);
        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, target.rotation, Time.deltaTime * 10);
    }
    /// <summary>
    /// Places the camera 5 units behind the target along the target's yaw, then points it at the
    /// target. It does nothing when the target is null.
    /// </summary>
    void SmoothFollow2(Transform target)
    {
        if (!target) return;

        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;

        float currentRotationAngle = target.eulerAngles.y;
        float currentHeight = thisTransform.position.y;

        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		thisTransform.position=target.position;
		thisTransform.position -= currentRotation * Vector3.forward * 5.0f;

		thisTransform.LookAt(target);
    }
	/// <summary>
	/// Same rig as WalkCycle, but the pivot aims at half height, moves and turns faster (rates 2
	/// and 5), and the camera sits 30 units out.
	/// </summary>
	void HeliCopterRoundLadder()
    {
        if (!targetBoy) return;
        Vector3 targetPoint = targetBoy.position + targetBoy.up * height * 0.5f;
        walkCycleVector.position = Vector3.Lerp(walkCycleVector.position, new Vector3(walkCycleVector.position.x,targetBoy.position.y,walkCycleVector.position.z), Time.deltaTime *2f);
        walkCycleVector.rotation=Quaternion.Lerp(walkCycleVector.rotation,Quaternion.LookRotation((targetPoint-walkCycleVector.position).normalized), Time.deltaTime *5);
        camPosVector.localPosition=Vector3.Lerp(camPosVector.localPosition,new Vector3(0,0,30),Time.deltaTime);
        camPosVector.rotation=Quaternion.Lerp(camPosVector.rotation,Quaternion.LookRotation((walkCycleVector.position-targetPoint).normalized,camPosVector.up), Time.deltaTime *2);
        cameraTarget.position=Vector3.Lerp(cameraTarget.position,camPosVector.TransformPoint(cameraTargetforward,0,0),Time.deltaTime);
		Vector3 temp=cameraTarget.position;
		thisTransform.position=new Vector3(temp.x,Mathf.Clamp(temp.y,0.1f,1000),temp.z);
        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation((targetBoy.position - thisTransform.position).normalized), Time.deltaTime * 2);
    }
	/// <summary>
	/// The pivot aims 2 units below the player, and the camera is offset 25 units along
	/// camPosVector's negative local x axis.
	/// </summary>
	void MeteorShowerWalk()
    {
        if (!targetBoy) return;
      
        Vector3 targetPoint = targetBoy.position + targetBoy.up  * -2f;
        prevPos = thisTransform.position;
        walkCycleVector.position = Vector3.Lerp(walkCycleVector.position, new Vector3(walkCycleVector.position.x,targetBoy.position.y,walkCycleVector.position.z), Time.deltaTime *0.5f);
        walkCycleVector.rotation=Quaternion.Lerp(walkCycleVector.rotation,Quaternion.LookRotation((targetPoint-walkCycleVector.position).normalized), Time.deltaTime);
        camPosVector.localPosition=Vector3.Lerp(camPosVector.localPosition,new Vector3(0,0,30),Time.deltaTime);
        camPosVector.rotation=Quaternion.Lerp(camPosVector.rotation,Quaternion.LookRotation((walkCycleVector.position-targetPoint).normalized,camPosVector.up), Time.deltaTime );
        cameraTarget.position=Vector3.Lerp(cameraTarget.position,camPosVector.TransformPoint(-25f,0,0),Time.deltaTime *2f);
		Vector3 temp=cameraTarget.position;
		thisTransform.position=new Vector3(temp.x,Mathf.Clamp(temp.y,0.1f,1000),temp.z);
        // prevPos was taken before this frame's move, so the camera turns toward where it was,
        // which is back along its own path.
        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation((prevPos - thisTransform.position).normalized), Time.deltaTime);
    }
    /// <summary>
    /// Main walking follow. The pivot slowly matches the player's height and turns toward a point
    /// height above the player. camPosVector eases out to 40 units, and the camera eases to
    /// cameraTarget and turns toward the player. The small rates (0.5 to 2 × deltaTime) give a
    /// lagging, drifting shot.
    /// </summary>
    void WalkCycle()
    {
        if (!targetBoy) return;
        Vector3 targetPoint = targetBoy.position + targetBoy.up * height;
        walkCycleVector.position = Vector3.Lerp(walkCycleVector.position, new Vector3(walkCycleVector.position.x,targetBoy.position.y,walkCycleVector.position.z), Time.deltaTime *0.5f);
        walkCycleVector.rotation=Quaternion.Lerp(walkCycleVector.rotation,Quaternion.LookRotation((targetPoint-walkCycleVector.position).normalized), Time.deltaTime);
        camPosVector.localPosition=Vector3.Lerp(camPosVector.localPosition,new Vector3(0,0,40),Time.deltaTime);
        camPosVector.rotation=Quaternion.Lerp(camPosVector.rotation,Quaternion.LookRotation((walkCycleVector.position-targetPoint).normalized,camPosVector.up), Time.deltaTime );
        cameraTarget.position=Vector3.Lerp(cameraTarget.position,camPosVector.TransformPoint(cameraTargetforward,0,0),Time.deltaTime *2f);
		Vector3 temp=cameraTarget.position;
		thisTransform.position=new Vector3(temp.x,Mathf.Clamp(temp.y,0.1f,1000),temp.z);
        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation((targetBoy.position - thisTransform.position).normalized), Time.deltaTime);
    }
    /// <summary>
    /// Same as WalkCycle, but the pivot follows at rates 10 and 8, so the shot catches up with the
    /// player in a few frames.
    /// </summary>
    void SkipAnim()
    {
        if (!targetBoy) return;
        Vector3 targetPoint = targetBoy.position + targetBoy.up * height;
        walkCycleVector.position = Vector3.Lerp(walkCycleVector.position, new Vector3(walkCycleVector.position.x,targetBoy.position.y,walkCycleVector.position.z), Time.deltaTime *10);
        walkCycleVector.rotation=Quaternion.Lerp(walkCycleVector.rotation,Quaternion.LookRotation((targetPoint-walkCycleVector.position).normalized), Time.deltaTime * 8);
        camPosVector.localPosition=Vector3.Lerp(camPosVector.localPosition,new Vector3(0,0,40),Time.deltaTime);
        camPosVector.rotation=Quaternion.Lerp(camPosVector.rotation,Quaternion.LookRotation((walkCycleVector.position-targetPoint).normalized,camPosVector.up), Time.deltaTime * 8);
        cameraTarget.position=Vector3.Lerp(cameraTarget.position,camPosVector.TransformPoint(cameraTargetforward,0,0),Time.deltaTime *2f);
        Vector3 temp=cameraTarget.position;
        thisTransform.position=new Vector3(temp.x,Mathf.Clamp(temp.y,0.1f,1000),temp.z);
        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation((targetBoy.position - thisTransform.position).normalized), Time.deltaTime);
    }
    /// <summary>
    /// Caches the pivot's distance to waypoint 2 on first use, since zero means not yet measured.
    /// It then starts one MoveFromToStairs sweep, guarded by isTowerScenematics.
    /// </summary>
    void WalkCycle2()
    {
        if (distanceBetweenStairs == 0)
        {
            distanceBetweenStairs = Vector3.Distance(walkCycleVector.position,GameManager.Instance.currentPlayer.wayPoints[2].middlePoint.position);
        }

        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation((targetBoy.position - thisTransform.position).normalized), Time.deltaTime * 2);

        if (!targetBoy)
        {
            return;
        }
        if (isTowerScenematics)
        {
            return;
        }
        isTowerScenematics = true;
        // The sweep runs from one stair below the current one to one stair short of toStairPos (or
        // one past it when toStairPos is 1), both clamped to 1 through 99. Duration is stairs left
        // × 40 × deltaTime. For example, 3 stairs at 60 fps gives about 2 seconds.
        StartCoroutine(MoveFromToStairs(Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition - 1, 1, 99), Mathf.Clamp(toStairPos == 1 ? toStairPos + 1 : toStairPos - 1, 1, 99), false, (toStairPos - GameManager.Instance.currentPlayer.currentStairPosition) * 40 * Time.deltaTime));
    }
    /// <summary>
    /// Follow used when walkCycleMechanism is not 1. The pivot rises toward the toStairPos
    /// waypoint, raised by height in that waypoint's local space, and turns at a rate scaled by the
    /// stair span. The camera is snapped to camPosVector and eased to look at the player.
    /// </summary>
    void WalkCycle3()
    {
        
		Vector3 targetPoint = GameManager.Instance.currentPlayer.wayPoints[toStairPos].middlePoint.TransformPoint(0,height,0);
        Vector3 archivePoint =new Vector3( walkCycleVector.position.x,targetPoint.y, walkCycleVector.position.z);
        walkCycleVector.position =Vector3.Lerp(walkCycleVector.position, archivePoint, Time.deltaTime *0.6f);
        Quaternion rotateTo=Quaternion.LookRotation( targetPoint- walkCycleVector.position);
		if (walkCycleMechanism == 2)
		{
			// Mode 2 turns faster over longer spans: a span of 4 gives 0.03 × 5 = 0.15 ×
			// deltaTime.
			walkCycleVector.rotation = Quaternion.Lerp(walkCycleVector.rotation,
			                                           rotateTo, Time.deltaTime * 0.03f * ( 1+(toStairPos <fromStairPos? fromStairPos-toStairPos:toStairPos-fromStairPos)));
		}
		else
		{
			// Other modes turn slower over longer spans. A span of 4 gives 0.5 × 9 = 4.5 ×
			// deltaTime. At a span of 13 or more the factor is zero or negative, Lerp clamps it to
			// 0, and the pivot stops turning.
			walkCycleVector.rotation = Quaternion.Lerp(walkCycleVector.rotation,
				rotateTo, Time.deltaTime * 0.5f * (13f-(toStairPos <fromStairPos? fromStairPos-toStairPos:toStairPos-fromStairPos)));
		}
        // Pitch and roll are removed so the pivot only yaws, which keeps camPosVector's offset
        // level.
        walkCycleVector.eulerAngles = new Vector3(0, walkCycleVector.eulerAngles.y, 0);

		camPosVector.localPosition = Vector3.Lerp(camPosVector.localPosition, new Vector3(0, 0, distance), Time.deltaTime);
		thisTransform.position = camPosVector.position;


        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation((targetBoy.position - thisTransform.position).normalized), Time.deltaTime * 2);
    }
    /// <summary>
    /// Per-frame tower sweep. It runs when there is a target or the player is climbing. The steps
    /// must run in this order: Initialize refreshes crv, speed and targetLook; the look point is
    /// raised; the pivot waypoint may advance; the pivot eases toward it; then the camera is
    /// placed.
    /// </summary>
    void TowerScenematicsUpSide()
    {
        if (!targetBoy && !GameManager.Instance.currentPlayer.climbController.IsClimbing) return;
        TowerCinematicInitialize();
        // Raises the aim point by crv × 5 × height + height, clamped to 4 through 25. With height
        // 5 and crv 0.5 that is 17.5. With crv 1 the raw value of 30 is cut to 25.
        targetLook.y += Mathf.Clamp(crv * 5 * height+height, 4, 25);

        TowerCinematicWaypointHandler();
        TowerCinematicRotationHandler();
        TowerCinematicsVectorPositionHandler();
		// Uses a fixed factor of 0.8 per frame, not scaled by time, so the camera turns almost
		// fully onto the pivot every frame.
		thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation(walkCycleVector.position - thisTransform.position), 8 *0.1f);
    }
    /// <summary>
    /// Progress is 1 − wayPointCam / span. A zero span is replaced by 0.01 to avoid dividing by
    /// zero. For example, wayPointCam 10 with span 40 gives 25, then 0.75. The curve maps that
    /// value to crv, clamped to 0 through 1.
    /// </summary>
    void TowerCinematicInitialize()
    {
        actualDist = GameManager.Instance.currentPlayer.snlTargetPosition - GameManager.Instance.currentPlayer.oldTarget;
        maintainDist = (wayPointCam * 100) / (actualDist == 0 ? 0.01f : (float)actualDist);
        maintainDist = (100 - maintainDist) / 100;
        crv = towerCinematicDistanceCurve.Evaluate(maintainDist);
        crv = Mathf.Clamp(crv, 0, 1f);
        actualDist = GameManager.Instance.currentPlayer.snlTargetPosition - GameManager.Instance.currentPlayer.currentStairPosition;
        targetLook = GameManager.Instance.currentPlayer.wayPoints[wayPointCam].middlePoint.position;
        // With crv between 0 and 1, crv / 8 is at most 0.125, so the clamp always returns 0.15.
        speed = Mathf.Clamp(crv / 8, 0.15f, 0.8f);
    }
    /// <summary>
    /// Moves the camera waypoint forward once the pivot faces the current one's aim point. It stops at
    /// snlTargetPosition, and on reaching it records the pivot's rotation.
    /// </summary>
    void TowerCinematicWaypointHandler()
    {
		// A dot product above 0.995 means the pivot faces within about 5.7 degrees of the aim
		// point.
		if (Vector3.Dot(walkCycleVector.forward, (targetLook - walkCycleVector.position).normalized) > 0.995f)
        {
            // At the final waypoint the index stays put, and the pivot's rotation is recorded
            // again on every aligned frame.
            if (wayPointCam < GameManager.Instance.currentPlayer.snlTargetPosition)
            {
                wayPointCam++;
            }
            else
            {
                startRotationOfWayPoint = walkCycleVector.rotation;
            }
        }
    }
    /// <summary>
    /// Within 6 waypoints of the target, the camera pulls out to 48 units. Otherwise the distance
    /// grows with crv: with distance 40 and crv 0.5 the target is 0.5 × 1.5 × 40 + 40 = 70.
    /// </summary>
    void TowerCinematicsVectorPositionHandler()
    {
        if (GameManager.Instance.currentPlayer.snlTargetPosition - 6 <= wayPointCam)
        {
            camPosVector.localPosition = Vector3.Lerp(camPosVector.localPosition, new Vector3(0, 0, 48), Time.deltaTime);
			// Only once the final waypoint is reached and the pivot faces its middle point (dot
			// above 0.993, about 6.8 degrees) does the camera ease in. Before that it snaps to
			// camPosVector every frame.
			if (GameManager.Instance.currentPlayer.snlTargetPosition == wayPointCam && Vector3.Dot(walkCycleVector.forward, (GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].middlePoint.position - walkCycleVector.position).normalized) > 0.993f)
            {
                camPosVector.LookAt(walkCycleVector);
                thisTransform.position = Vector3.Lerp(thisTransform.position, camPosVector.position, Time.deltaTime);
            }
            else
            {
                camPosVector.LookAt(walkCycleVector);
                thisTransform.position = camPosVector.position;
            }
        }
        else
        {
            camPosVector.localPosition = Vector3.Lerp(camPosVector.localPosition, new Vector3(0, 0, crv * 1.5f * distance + distance), Time.deltaTime*2);
            camPosVector.LookAt(walkCycleVector);
            thisTransform.position = camPosVector.position;
        }
		// Trails sit 35 units ahead of the pivot. Mathf.Clamp raises this to the current player's
		// minDistance entry when that entry is larger, so turnCounter must stay within 0 to 3.
		trails.position = walkCycleVector.position + walkCycleVector.forward * Mathf.Clamp(35, minDistance[GameManager.Instance.turnCounter], 100);
    }
    /// <summary>
    /// Eases the pivot's height and aim toward the current waypoint. With speed fixed at 0.15, a
    /// short span (under 30, including negative spans) uses 2.25 × deltaTime.
    /// </summary>
    void TowerCinematicRotationHandler()
    {
        if (actualDist < 30)
        {

			walkCycleVector.position = Vector3.Lerp(walkCycleVector.position, new Vector3(walkCycleVector.position.x, GameManager.Instance.currentPlayer.wayPoints[wayPointCam].middlePoint.position.y, walkCycleVector.position.z), speed * 15 * Time.deltaTime);
			walkCycleVector.rotation = Quaternion.Lerp(walkCycleVector.rotation, Quaternion.LookRotation((targetLook - walkCycleVector.position).normalized), speed * 15 * Time.deltaTime);
        }
        else
        {
			// actualDist / 30 is integer division: spans 30 to 59 give 1 and 60 to 89 give 2. A
			// span of 45 therefore moves at 1.5 × deltaTime and turns at 3 × deltaTime.
			walkCycleVector.position = Vector3.Lerp(walkCycleVector.position, new Vector3(walkCycleVector.position.x, GameManager.Instance.currentPlayer.wayPoints[wayPointCam].middlePoint.position.y, walkCycleVector.position.z), speed * ((actualDist/30) * Time.deltaTime) *  10);
			walkCycleVector.rotation = Quaternion.Lerp(walkCycleVector.rotation, Quaternion.LookRotation((targetLook - walkCycleVector.position).normalized), speed * ((2 * (actualDist/30)) * Time.deltaTime) *  10);
        }
    }
	/// <summary>
	/// One-shot alternative to the per-frame tower sweep. It starts the timed TowerCinematicsThread
	/// once and then returns on every later frame while isTowerScenematics is set.
	/// </summary>
	void TowerScenematicsUpSide2()
	{
        if ((!targetBoy && !CharacterControl.Instance.playerClimbController.IsClimbing)||isTowerScenematics)
        {
            return;
        }
       
        CallTowerCinematicsThread();
        isTowerScenematics = true;
	}
    /// <summary>
    /// Takes a snapshot of the starting pivot and camera poses, and of the final look target at
    /// snlTargetPosition, so the coroutine can interpolate from fixed endpoints rather than from
    /// moving values.
    /// </summary>
    void CallTowerCinematicsThread()
    {
        Vector3 targetLook = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].middlePoint.position;
        Vector3 targetPosition =new Vector3(walkCycleVector.position.x,targetLook.y, walkCycleVector.position.z);
        Quaternion targetRotation = Quaternion.LookRotation(targetLook - walkCycleVector.position);
        Vector3 initPosition = walkCycleVector.position;
        Quaternion initRotation = walkCycleVector.rotation;
        Quaternion thisInitRotation = thisTransform.rotation;
        // The coroutine's rate is 1 / 5 and it runs until its counter reaches 1.1, so the sweep
        // lasts about 5.5 seconds.
        StartCoroutine(TowerCinematicsThread(5, targetLook, targetPosition, targetRotation, initPosition, initRotation, thisInitRotation));

    }
	/// <summary>
	/// Hands the camera to an animated transform: position follows at 10 × deltaTime and rotation
	/// at 5 × deltaTime.
	/// </summary>
	void CameraModeSnake()
	{
        thisTransform.position = Vector3.Lerp(thisTransform.position, cinematicAnimator.position, Time.deltaTime * 10);
        thisTransform.rotation=Quaternion.Lerp(thisTransform.rotation,cinematicAnimator.rotation,Time.deltaTime*5);
	}
	/// <summary>
	/// Follows the character's position, drawn back against its forward direction by an amount
	/// scaled by time scale. During a snake cinematic it pushes forward in slow motion (time scale
	/// below 0.2) and backward otherwise. It then eases to a height 0.3 above the snake target.
	/// </summary>
	void CameraModeSnake2()
	{
		float wantedRotationAngle = 0;
		float wantedHeight = snakeTarget.position.y + 0.3f;

		float currentRotationAngle = thisTransform.eulerAngles.y;
		float currentHeight = thisTransform.position.y;
		
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, Time.deltaTime * 0.1f);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime * 10);
		
		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		thisTransform.position = Vector3.Lerp(thisTransform.position, CharacterControl.Instance.thisTransform.position, Time.deltaTime * 5);
		thisTransform.position = Vector3.Lerp(thisTransform.position, thisTransform.position -CharacterControl.Instance.thisTransform.forward *2* Time.timeScale, Time.deltaTime * 5);
		if (SankeAnimationControl.Instance.isScenematic)
		{
			if (Time.timeScale < 0.2f)
			{
				thisTransform.position = Vector3.Lerp(thisTransform.position, thisTransform.position + thisTransform.forward * 50 * Time.timeScale, Time.deltaTime * 5);
			}
			else
			{
				thisTransform.position = Vector3.Lerp(thisTransform.position, thisTransform.position - thisTransform.forward * 10 * Time.timeScale, Time.deltaTime);
			}
		}
		thisTransform.position = Vector3.Lerp(thisTransform.position, new Vector3(thisTransform.position.x, currentHeight, thisTransform.position.z), Time.deltaTime * 50);
		thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, currentRotation, Time.deltaTime );
		// LookAt replaces the rotation eased on the line above, so snakeLookTarget alone decides
		// the final facing.
		thisTransform.LookAt(snakeLookTarget);
	}
    /// <summary>
    /// Orbit: the pivot eases to (0, 90, 0) and keeps yawing by a 3 degree step target each frame,
    /// camPosVector moves out to 65, and the field of view eases to 40. The camera looks at a point
    /// 70 units below the pivot along its up axis and 30 to the camera's right.
    /// </summary>
    void LookAroundScenematic()
    {
        thisTransform.position = Vector3.Lerp(thisTransform.position, camPosVector.position, Time.deltaTime * 2);
        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation(walkCycleVector.position + walkCycleVector.up * -70f + thisTransform.right * 30f - thisTransform.position), Time.deltaTime * 2f);
		camPosVector.localPosition=Vector3.Lerp(camPosVector.localPosition,new Vector3(0,0,65),Time.deltaTime);
        walkCycleVector.position=Vector3.Lerp(walkCycleVector.position, new Vector3(0, 90, 0) + Vector3.zero ,Time.deltaTime *2);
        walkCycleVector.rotation = Quaternion.Lerp(walkCycleVector.rotation, Quaternion.Euler(0, walkCycleVector.eulerAngles.y + 3, 0), Time.deltaTime * 2);
        thisCamera.fieldOfView = Mathf.Lerp(thisCamera.fieldOfView, 40, Time.deltaTime * 2);
    }
    /// <summary>
    /// Waypoint 50 is fixed as the finish. The camera eases to 3.5 units behind the player's slot
    /// there and 0.3 up, aiming 1 unit up and 1.7 to the slot's right.
    /// </summary>
    void WinningPlayerMode()
    {
        Transform lastWayPoint = GameManager.Instance.currentPlayer.wayPoints[50].differentStairPosParent[GameManager.Instance.currentPlayer.playerId];
        thisTransform.position = Vector3.Lerp(thisTransform.position, lastWayPoint.position+lastWayPoint.forward*-3.5f+Vector3.up*0.3f, Time.deltaTime *2f);
        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation((lastWayPoint.position+Vector3.up-thisTransform.position+lastWayPoint.right*1.7f)), Time.deltaTime * 2f); 
    }
    /// <summary>
    /// The pivot aims 5 world units above the player, and the camera trails camPosVector at 42
    /// units. Rotation eases at only 0.5 × deltaTime.
    /// </summary>
    void CameraModeLadder()
    {
        if (!targetBoy) return;
		Vector3 targetPoint = targetBoy.position;
		targetPoint.y += 5;
		walkCycleVector.position = Vector3.Lerp(walkCycleVector.position, new Vector3(walkCycleVector.position.x,targetBoy.position.y,walkCycleVector.position.z), Time.deltaTime *0.5f);
		walkCycleVector.rotation=Quaternion.Lerp(walkCycleVector.rotation,Quaternion.LookRotation((targetPoint-walkCycleVector.position).normalized), Time.deltaTime);
		camPosVector.localPosition = Vector3.Lerp(camPosVector.localPosition, new Vector3(0, 0, 42), Time.deltaTime * 2);
		thisTransform.position = Vector3.Lerp(thisTransform.position, camPosVector.position, Time.deltaTime);
		thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation((targetBoy.position - thisTransform.position).normalized), Time.deltaTime * 0.5f);
    }
	/// <summary>
	/// Only turns the camera toward the broomstick clone. Its position is left where the previous
	/// mode put it.
	/// </summary>
	void BroomEntry()
	{
		Quaternion turnTo = Quaternion.LookRotation(AnimationController.instance.broomStickCloneReference.thisTransform.position - thisTransform.position);
		thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation,turnTo,Time.deltaTime);
	}
	void BroomMovements()
	{
		// broomStickCameraTarget must be assigned before BroomMoving mode is set. SmoothFollow
		// does not check for null.
		SmoothFollow(broomStickCameraTarget);
	}
    /// <summary>
    /// Public, but also called at the end of every LateUpdate. When deltaTime is zero the float
    /// division gives infinity, or NaN if the camera did not move.
    /// </summary>
    public void CalculateSpeed()
    {
        cameraSpeed =Vector3.Distance(prevCamPosition,thisTransform.position)/Time.deltaTime;
        prevCamPosition=thisTransform.position;
    }
    /// <summary>
    /// Hides the trails, the ladder and the ladder particles, changing only objects that are
    /// currently active.
    /// </summary>
    public void CheckForParticles()
    {
		if (trails.gameObject.activeSelf)
		{
			trails.gameObject.SetActive(false);
		}
		if (AnimationController.instance.ladder.activeSelf)
		{
			AnimationController.instance.ladder.SetActive(false);
		}
		if (AnimationController.instance.ladderParticles.activeSelf)
		{
			AnimationController.instance.ladderParticles.SetActive(false);
		}
    }
    /// <summary>
    /// Target of the PlayerControl.changeCamera event. It only sets the mode, so the matching
    /// handler starts on the next LateUpdate.
    /// </summary>
    public void ChangeCameraMode(CameraMode mode)
    {
        cameraMode = mode;
    }
    /// <summary>
    /// Snaps the pivot to the look transform's height and aims it at a point height above that
    /// transform along the transform's up axis. camPosVector takes a single eased step toward the
    /// current distance, and the camera is snapped to it.
    /// </summary>
    public void SetLook(Transform lookPos)
    {
		walkCycleVector.position = new Vector3(walkCycleVector.position.x, lookPos.position.y, walkCycleVector.position.z);
        walkCycleVector.LookAt(lookPos.position + lookPos.up * height);
		camPosVector.localPosition = Vector3.Lerp(camPosVector.localPosition, new Vector3(0, 0, distance), Time.deltaTime * 2);
		thisTransform.position = camPosVector.position;
    }
    /// <summary>
    /// Offsets the stair range by mechanism. Mode 2 widens the range: from 10, to 14 becomes 4 and
    /// 16. Mode 3 reverses it: from 10, to 14 becomes from 20, to 10. Both are clamped to 1 through
    /// 99. The pivot is then placed 10 units above the from waypoint and turned, yaw only, toward
    /// the player.
    /// </summary>
    public void SetFromAndToPosOfWalkCycleVector(int from,int to)
    {
		if (walkCycleMechanism == 2)
		{
			fromStairPos = Mathf.Clamp(from - 6,1,99);
			toStairPos=Mathf.Clamp(to + 2,1,99);
		}
		else if (walkCycleMechanism == 3)
		{
			fromStairPos =Mathf.Clamp( to+ 6,1,99);
			toStairPos=Mathf.Clamp(from ,1,99);
		}
		else
		{
			fromStairPos = from;
			toStairPos=to;
		}


		Vector3 targetPoint = GameManager.Instance.currentPlayer.wayPoints[fromStairPos].middlePoint.position+Vector3.up * 10f;
        Vector3 archivePoint =new Vector3( walkCycleVector.position.x,targetPoint.y, walkCycleVector.position.z);
        walkCycleVector.position = archivePoint;
        Quaternion rotateTo = Quaternion.LookRotation(targetBoy.position+targetBoy.up * height - walkCycleVector.position);
        walkCycleVector.rotation = rotateTo;
        walkCycleVector.eulerAngles = new Vector3(0, walkCycleVector.eulerAngles.y, 0);

		// Only one eased step toward 50, then the camera is snapped there and aimed at the pivot
		// rather than at the player.
		camPosVector.localPosition = Vector3.Lerp(camPosVector.localPosition, new Vector3(0, 0, 50), Time.deltaTime);
        thisTransform.position = camPosVector.position;

		thisTransform.LookAt(walkCycleVector);
    }
    public void ShakeCameraFor(float shakeThreshold, float time)
    {
        StartCoroutine(ShakeCamera(shakeThreshold, time));
    }

    /// <summary>
    /// The interpolation factor is deltaTime × timeCounter, and timeCounter rises each frame. From
    /// 0, after 20 frames the factor equals deltaTime, and the approach keeps speeding up. Position
    /// is interpolated in the parent's local space, so the camera needs a parent.
    /// </summary>
    public void DiceMode()
    {
        float rate = Time.deltaTime * timeCounter;
        Vector3 targetPosition = Dice.Instance.transform.position + Vector3.up * 15;
        Quaternion targetRotation = Quaternion.LookRotation(Vector3.down);
		thisTransform.localPosition = Vector3.Slerp(thisTransform.localPosition, thisTransform.parent.InverseTransformPoint(targetPosition), rate);
		// Looks straight down with Vector3.back as up, which fixes the board's orientation on
		// screen.
		thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation(Vector3.down, Vector3.back), rate * 0.8f);
        timeCounter += 0.05f;
    }

    /// <summary>
    /// Handler for PlayerControl.changeCameraTraget. It also makes the given transform's
    /// PlayerControl the GameManager's current player, which every waypoint lookup here reads. Walk
    /// mode is entered only when that player plays in the tower.
    /// </summary>
    public void ChangeCameraStatics(Transform trans, int from, int to)
    {
        targetBoy = trans;
        GameManager.Instance.currentPlayer = trans.GetComponent<PlayerControl>();
        if (GameManager.Instance.currentPlayer.wannaPlayInTower)
        {
            SetFromAndToPosOfWalkCycleVector(from, to);
          cameraMode = CameraMode.walkCycle;
        }

    }
    /// <summary>
    /// Enables the overlay with an intensity of GlobalProperties.random.Next(2, 60) divided by 10
    /// and moves the strike object. Activating the strike object is left to the caller.
    /// </summary>
    public void SetLightningStrike(Vector3 pos)
    {
        thunderEffectsOverlay.enabled = true;
        thunderEffectsOverlay.intensity = GlobalProperties.random.Next(2, 60) / 10f;
        lightningStrike.position = pos;
    }
    public void DoBoardViewAnimationAtTarget(int targetStair, float time, Transform targetPlayer)
    {
		StartCoroutine(AnimateDiceBoardCamera( targetStair, time,targetPlayer));
    }
	/// <summary>
	/// Same rig as HeliCopterRoundLadder, but with camPosVector at 60 units. The camera aims 1 unit
	/// above the player's position and turns at 4 × deltaTime.
	/// </summary>
	void FatManRoundLadder()
	{
		  
		  if (!targetBoy) return;
		  Vector3 targetPoint = targetBoy.position + targetBoy.up * height * 0.5f;
		  walkCycleVector.position = Vector3.Lerp(walkCycleVector.position, new Vector3(walkCycleVector.position.x,targetBoy.position.y,walkCycleVector.position.z), Time.deltaTime *2f);
		  walkCycleVector.rotation=Quaternion.Lerp(walkCycleVector.rotation,Quaternion.LookRotation((targetPoint-walkCycleVector.position).normalized), Time.deltaTime *5);
		  camPosVector.localPosition=Vector3.Lerp(camPosVector.localPosition,new Vector3(0,0,60),Time.deltaTime);
		  camPosVector.rotation=Quaternion.Lerp(camPosVector.rotation,Quaternion.LookRotation((walkCycleVector.position-targetPoint).normalized,camPosVector.up), Time.deltaTime *2);
		  cameraTarget.position=Vector3.Lerp(cameraTarget.position,camPosVector.TransformPoint(cameraTargetforward,0,0),Time.deltaTime);
		  Vector3 temp=cameraTarget.position;
		  thisTransform.position=new Vector3(temp.x,Mathf.Clamp(temp.y,0.1f,1000),temp.z);
		  thisTransform.rotation=Quaternion.Lerp(thisTransform.rotation,Quaternion.LookRotation(targetBoy.position+Vector3.up-thisTransform.position),Time.deltaTime*4);
	}
	/// <summary>
	/// Drifts cameraTarget backward along its own forward axis at deltaTime per frame. The camera
	/// copies it with the usual height clamp and turns toward 1 unit above the player.
	/// </summary>
	void FatManSnakeScenematics()
	{
        Vector3 targetPoint = targetBoy.position + targetBoy.up * height * 0.5f;
        cameraTarget.position = Vector3.Lerp(cameraTarget.position,cameraTarget.position-cameraTarget.forward, Time.deltaTime);
		Vector3 temp=cameraTarget.position;
		thisTransform.position=new Vector3(temp.x,Mathf.Clamp(temp.y,0.1f,1000),temp.z);
		thisTransform.rotation=Quaternion.Lerp(thisTransform.rotation,Quaternion.LookRotation(targetBoy.position+Vector3.up-thisTransform.position),Time.deltaTime);
	}
	/// <summary>
	/// Walking-style rig at 40 units, with the pivot turning at 2 × deltaTime and the camera aiming
	/// 1 unit above the player.
	/// </summary>
	void BoyRoundLadder()
	{
		if (!targetBoy) return;
		Vector3 targetPoint = targetBoy.position + targetBoy.up * height * 0.5f;
		walkCycleVector.position = Vector3.Lerp(walkCycleVector.position, new Vector3(walkCycleVector.position.x,targetBoy.position.y,walkCycleVector.position.z), Time.deltaTime *2f);
		walkCycleVector.rotation=Quaternion.Lerp(walkCycleVector.rotation,Quaternion.LookRotation((targetPoint-walkCycleVector.position).normalized), Time.deltaTime *2);
		camPosVector.localPosition=Vector3.Lerp(camPosVector.localPosition,new Vector3(0,0,40),Time.deltaTime);
		camPosVector.rotation=Quaternion.Lerp(camPosVector.rotation,Quaternion.LookRotation((walkCycleVector.position-targetPoint).normalized,camPosVector.up), Time.deltaTime *2);
		cameraTarget.position=Vector3.Lerp(cameraTarget.position,camPosVector.TransformPoint(cameraTargetforward,0,0),Time.deltaTime);
		Vector3 temp=cameraTarget.position;
		thisTransform.position=new Vector3(temp.x,Mathf.Clamp(temp.y,0.1f,1000),temp.z);
		thisTransform.rotation=Quaternion.Lerp(thisTransform.rotation,Quaternion.LookRotation(targetBoy.position+Vector3.up-thisTransform.position),Time.deltaTime*2);
	}
    /// <summary>
    /// Slowest of the ladder follows: the pivot moves and turns at 0.5 × deltaTime at 40 units, so
    /// the shot lags well behind the climb.
    /// </summary>
    void MonkLadder()
    {
        if (!targetBoy) return;
        Vector3 targetPoint = targetBoy.position + targetBoy.up * height * 0.5f;
        walkCycleVector.position = Vector3.Lerp(walkCycleVector.position, new Vector3(walkCycleVector.position.x, targetBoy.position.y, walkCycleVector.position.z), Time.deltaTime * 0.5f);
        walkCycleVector.rotation = Quaternion.Lerp(walkCycleVector.rotation, Quaternion.LookRotation((targetPoint - walkCycleVector.position).normalized), Time.deltaTime*0.5f);
        camPosVector.localPosition = Vector3.Lerp(camPosVector.localPosition, new Vector3(0, 0, 40), Time.deltaTime);
        camPosVector.rotation = Quaternion.Lerp(camPosVector.rotation, Quaternion.LookRotation((walkCycleVector.position - targetPoint).normalized, camPosVector.up), Time.deltaTime*1);
        cameraTarget.position = Vector3.Lerp(cameraTarget.position, camPosVector.TransformPoint(cameraTargetforward, 0, 0), Time.deltaTime);
        Vector3 temp = cameraTarget.position;
        thisTransform.position = new Vector3(temp.x, Mathf.Clamp(temp.y, 0.1f, 1000), temp.z);
        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation(targetBoy.position + Vector3.up - thisTransform.position), Time.deltaTime * 2);
    }
    /// <summary>
    /// Only checks when the camera moves faster than 10 units per second. It records the current
    /// time in timeSinceLastWoosh as soon as any collider within 10 units is not named
    /// "Spiral_Stair".
    /// </summary>
    void CheckForPole()
    {
        if (cameraSpeed>10)
        {
          Collider[] poles=  Physics.OverlapSphere(thisTransform.position,10f);
            for(int i=0;i<poles.Length;i++)
            {
                if(!poles[i].name.Equals("Spiral_Stair"))
                {
                    timeSinceLastWoosh=Time.time;
                    return;                                     
                }
            }   
        }
    }
    /// <summary>
    /// Returns the collider closest to the camera among those within 100 units, or poles[0] if none
    /// is that close. The array must not be empty.
    /// </summary>
    Collider GetNearestpole(Collider [] poles)
    {
        Collider nearestPole=poles[0];
        float distance=100;
        for(int i=0;i<poles.Length;i++)
        {
            if(Vector3.Distance(poles[i].transform.position,thisTransform.position)<distance)
            {
                nearestPole=poles[i];
                distance=Vector3.Distance(poles[i].transform.position,thisTransform.position);
            }
        }
        return nearestPole;
    }      
    
    #region coroutines
    /// <summary>
    /// Returns an offset in world space along the camera's own axes, not a position. It is mostly
    /// 550 units forward or back plus a random sideways amount, and less often a sideways offset
    /// plus a random forward amount.
    /// </summary>
    Vector3 GetPosition()
    {
        if(GlobalProperties.random.Next(0,5)==0)
        {
            return thisTransform.right * (float)GlobalProperties.random.Next(-1, 1) * 500f + thisTransform.forward * (float)GlobalProperties.random.Next(-450, 450);
        }
        else
        {
            return thisTransform.forward * (GlobalProperties.random.Next(-1, 5) > 0 ? 550f : -550f) + thisTransform.right * (float)GlobalProperties.random.Next(-450, 450);
        }
    }
   /// <summary>
   /// Called when TowerCinematicsThread finishes. It restores the distance the sweep inflated,
   /// moves the waypoint index to the new ladder target, and hands control to the ladder follow.
   /// </summary>
   void EndTowerCinematicsThread(float defaultDistance)
    {
        wayPointCam = CharacterControl.Instance.newLadderTargetPos;
        distance = defaultDistance;
        cameraMode = CameraMode.LadderScene;
    }
   /// <summary>
   /// Strikes only when GlobalProperties.random.Next(0, 3) returns 0.
   /// </summary>
   void PlayThunderBoltStrikeWhenOpen(Vector3 position)
    {
        bool isRandomStrike = GlobalProperties.random.Next(0, 3) == 0 ? true : false;
		if (isRandomStrike)
		{
			SetLightningStrike(position);
			lightningStrike.gameObject.SetActive(true);
		}
    }
    /// <summary>
    /// Each axis is drawn independently within maxEffect / 2 of the start position.
    /// </summary>
    Vector3 GetRandomPositionForShakeCamera(Vector3 initPosition,float maxEffect)
    {
        return new Vector3()
        {
            x = Random.Range(initPosition.x - maxEffect / 2, initPosition.x + maxEffect / 2),
            y = Random.Range(initPosition.y - maxEffect / 2, initPosition.y + maxEffect / 2),
            z = Random.Range(initPosition.z - maxEffect / 2, initPosition.z + maxEffect / 2)
        };
    }
    /// <summary>
    /// Roll gets the widest range (±maxEffect), pitch half of that and yaw a quarter. For example,
    /// maxEffect 4 gives ±2, ±1 and ±4 degrees for x, y and z.
    /// </summary>
    Vector3 GetRandomRotationForShakeCamera(Vector3 initRotation,float maxEffect)
    {
        return new Vector3()
        {
            x = Random.Range(initRotation.x - maxEffect / 2, initRotation.x + maxEffect / 2),
            y = Random.Range(initRotation.y - maxEffect / 4, initRotation.y + maxEffect / 4),
            z = Random.Range(initRotation.z - maxEffect, initRotation.z + maxEffect)
        };
    }
    /// <summary>
    /// Timed ladder sweep. The pivot and camera interpolate from the snapped start poses to the
    /// targets through towerDistanceCurve, while the distance swells in the middle of the sweep.
    /// </summary>
    IEnumerator TowerCinematicsThread(float time,Vector3 targetLook, Vector3 targetPosition, Quaternion targetRotation,Vector3 initPosition,Quaternion initRotation,Quaternion thisInitRotation)
    {
        wayPointCam = CharacterControl.Instance.currentPos;
        float defaultDistance = distance;
        float rate = 1 / time;
        float i=0.0f;
        // Running to 1.1 instead of 1 evaluates the curves slightly past their end before control
        // passes back.
        while (i < 1.1f)
        {
            i += rate * Time.deltaTime;
            // From halfway on, the waypoint index points 3 below the new ladder target.
            if (i >= 0.5f)
            {               
                wayPointCam =  CharacterControl.Instance.newLadderTargetPos-3;
            }
            // Distance becomes default × (1 + 3 × curve(|0.5 − i|)), so it is shaped symmetrically
            // around the midpoint. With default 40 and a curve value of 0.2, it is 40 + 40 × 0.6 =
            // 64.
            distance = defaultDistance + defaultDistance * (towerScenematicCurve.Evaluate(Mathf.Abs(0.5f - i)) * 3);
            walkCycleVector.position = Vector3.Lerp(initPosition, targetPosition, towerDistanceCurve.Evaluate(i));
            walkCycleVector.rotation=Quaternion.Lerp(initRotation,targetRotation,towerDistanceCurve.Evaluate(i));
            walkCycleVector.eulerAngles = new Vector3(0, walkCycleVector.eulerAngles.y, 0);
            camPosVector.localPosition = Vector3.Lerp(camPosVector.localPosition, new Vector3(0, 0, distance), Time.deltaTime);
            thisTransform.position = Vector3.Lerp(thisTransform.position, camPosVector.position, towerDistanceCurve.Evaluate(i));
            thisTransform.rotation = Quaternion.Lerp(thisInitRotation, Quaternion.LookRotation(targetLook - thisTransform.position), towerDistanceCurve.Evaluate(i));
            yield return 0;
        }
        EndTowerCinematicsThread(defaultDistance);
        yield return 0;
    }
    /// <summary>
    /// Public sweep between two stairs over time seconds. It snaps the pivot to the from stair,
    /// then interpolates toward a point 2 × height above the to stair. The camera turns toward the
    /// point height above that stair. It ends when the counter passes 1, without a final snap.
    /// </summary>
    public IEnumerator MoveFromToStairs(int from, int to, bool isSnakeEffect, float time)
    {
        float rate = 1 / time;
        float i = 0.0f;
        SetDefaultValuesForMoveFromToStairs(from);

        Vector3 targetPositionAccordingWayPoints = GameManager.Instance.currentPlayer.wayPoints[to].middlePoint.TransformPoint(0, height * 2f, 0);
        Vector3 targetCamLook = GameManager.Instance.currentPlayer.wayPoints[to].middlePoint.TransformPoint(0, height, 0);
        Vector3 targetPosition = new Vector3(walkCycleVector.position.x, targetPositionAccordingWayPoints.y, walkCycleVector.position.z);     
        Quaternion targetRotation =Quaternion.LookRotation(targetPositionAccordingWayPoints - walkCycleVector.position);
        Vector3 initPosition = walkCycleVector.position;
        Quaternion initRotation = walkCycleVector.rotation;
        Quaternion thisInitRotation = thisTransform.rotation;
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            walkCycleVector.position = Vector3.Lerp(initPosition, targetPosition, towerDistanceCurve.Evaluate(i));
            walkCycleVector.rotation = Quaternion.Lerp(initRotation, targetRotation, walkCycleMovementCurve.Evaluate(i));
            walkCycleVector.eulerAngles = new Vector3(0, walkCycleVector.eulerAngles.y, 0);
            camPosVector.localPosition = Vector3.Lerp(camPosVector.localPosition, new Vector3(0, 0, distance), Time.deltaTime);
            // The factor is the curve value times 2, and Lerp clamps it to 1, so once the curve
            // passes 0.5 the camera sits exactly on camPosVector.
            thisTransform.position =Vector3.Lerp(thisTransform.position,camPosVector.position,walkCycleMovementCurve.Evaluate(i)*2f);
            thisTransform.rotation = Quaternion.Lerp(thisInitRotation, Quaternion.LookRotation(targetCamLook - thisTransform.position), walkCycleMovementCurve.Evaluate(i));
            yield return 0;
        }
    }
    /// <summary>
    /// Stair 0 stands for the player's own position. Any other stair uses a point 2 units up in
    /// that waypoint's middle-point space.
    /// </summary>
    void SetDefaultValuesForMoveFromToStairs(int from)
    {
        Vector3 archivePoint = from == 0 ? targetBoy.position : GameManager.Instance.currentPlayer.wayPoints[from].middlePoint.TransformPoint(0, 2, 0);
        walkCycleVector.position = new Vector3(walkCycleVector.position.x, archivePoint.y, walkCycleVector.position.z);
        walkCycleVector.rotation = Quaternion.LookRotation((archivePoint - walkCycleVector.position).normalized);
        walkCycleVector.eulerAngles = new Vector3(0, walkCycleVector.eulerAngles.y, 0);
        thisTransform.rotation = Quaternion.LookRotation((targetBoy.position - thisTransform.position).normalized);
    }
    /// <summary>
    /// Jitter fades linearly from shakeThresh to zero over time seconds. Afterwards the exact
    /// starting position and angles are restored, so the shake leaves no drift.
    /// </summary>
    IEnumerator ShakeCamera(float shakeThresh,float time)
    {
        float rate = 1 / time;
        float i=1.0f;
        Vector3 initRotation = thisTransform.eulerAngles;
        Vector3 initPosition = thisTransform.position;
        while(i>0)
        {
            i -= rate * Time.deltaTime;
            float maxEffect = i * shakeThresh;
            thisTransform.position = Vector3.Lerp(thisTransform.position, GetRandomPositionForShakeCamera(initPosition, maxEffect), Time.deltaTime * 10);
            thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.Euler(GetRandomRotationForShakeCamera(initRotation, maxEffect)), Time.deltaTime * 10);
            yield return 0;
        }
        thisTransform.eulerAngles = initRotation;
        thisTransform.position = initPosition;    
        yield return 0;
    }   
    /// <summary>
    /// In one call out of ten, from Random.Range(0, 10), it waits 3 to 7 whole seconds. Either way
    /// it then ends after one more frame.
    /// </summary>
    IEnumerator PlayThunderRumble()
    {
        if (Random.Range(0, 10) == 0)
        {
            yield return new WaitForSeconds(Random.Range(3, 8));
        }
        yield return 0;
    }   
    /// <summary>
    /// Moves the camera from its current spot to 5 units forward and 4 up from the board waypoint,
    /// and aims it at 1 unit above that waypoint. Position follows diceBoardPositionCurve, and
    /// rotation moves a curve-sized fraction of the remaining turn each frame.
    /// </summary>
    IEnumerator AnimateDiceBoardCamera(int targetStair, float time,Transform targetPlayer)
    {
        float rate = 1 / time;
        float i = 0.0f;
        Vector3 fromPos = thisTransform.position;
        Vector3 targetPos = BoardView.instace.wayPoints[targetStair].position + Vector3.forward * 5 + Vector3.up * 4;
        Quaternion toRotation = Quaternion.LookRotation((BoardView.instace.wayPoints[targetStair].position + Vector3.up -targetPos).normalized);
        while (i < 1f)
        {
            i += rate * Time.deltaTime;
            thisTransform.position = Vector3.Lerp(fromPos, targetPos, diceBoardPositionCurve.Evaluate(i));
            thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation,toRotation, diceBoardRotationCurve.Evaluate(i));
            // Recomputed from 43 every frame, so the field of view stays just under 43. At 60 fps
            // the factor is about 0.083, which gives about 42.75.
            thisCamera.fieldOfView = Mathf.Lerp(43, 40, Time.deltaTime * 5);
            yield return 0;
        }
    }

   #endregion

}
