/*
 * Carries out the tile-reverse power. It swaps the two digits of the current player's square
 * number, shows the result in a chest message, and animates the board figure jumping to that
 * square. It then commits and checks the new square. Execute starts the chain, first moving the
 * camera to the dice view when the chest was not opened on the board. The reversed number is
 * worked out once, and both ends of the jump are read from BoardView before the message wait. A
 * camera path toward toVector follows the same pattern as the swap power but with a shorter timing
 * range.
 */
using UnityEngine;
using System.Collections;

public class TileReverse : MonoBehaviour, IPower
{
	private Transform cameraViewVector;
	
	private int targetStair;
	private int currentStair;
	private Transform fromVector;
	private Transform toVector;
	
	private GameObject setupObject;
	
	/// <summary>
	/// Makes the mid-path teleport in CinematicMovement happen only once.
	/// </summary>
	private bool isJumped=false;

    private Vector3 from;
    private Vector3 to;

    /// <summary>
    /// The figure waits 0.75 s after Climbing before the arc starts, and DisMount fires at 80
    /// percent of the arc.
    /// </summary>
    private float waitBeforeJumpTime = 0.75f;
    private float timeToLand = 0.8f;
    private bool isLand = false;

    private Animator characterAnimator;

	
    public DarkSpellTemplate template
    {
        get{return ChestManager.Instance.directJumpTemplate;}
    }


	private void TeleportPlayerToTarget()
	{
        // The figure is disabled while it is moved and rotated, then re-enabled; it ends up facing
        // opposite to toVector's yaw because 180 degrees are subtracted.
        GameManager.Instance.currentPlayer.gameObject.SetActive(false);
        GameManager.Instance.currentPlayer.thisTransform.position = toVector.position;
        GameManager.Instance.currentPlayer.thisTransform.eulerAngles = toVector.eulerAngles - Vector3.up * 180;
        GameManager.Instance.currentPlayer.gameObject.SetActive(true);
	}
	
	
	private void DoPostTeleportStuff()
	{
	}
	
	private void SetCameraState()
	{
		CameraScenematic.instance.walkCycleVector.position = cameraViewVector.position;
		CameraScenematic.instance.walkCycleVector.rotation = cameraViewVector.rotation;
	}

    private int GetReverse(int no)
    {
        // Swaps tens and units: 23 gives 3 * 10 + 2 = 32, 40 gives 4, and 7 gives 70; for 100 the
        // hundreds digit is lost, giving 0 * 10 + 10 = 10.
        return (no % 10) * 10 + (no/10);
    }


	
	
	/////////////////////////////////////////////
	/// Implementation of IPower Interface////////
	///////////////////////////////////////////
	public void Execute()
	{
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
        // Destroys the camera helper created in Execute, then this component.
        Destroy(cameraViewVector.gameObject);
        Destroy(this);
	}

    private IEnumerator ExecutePowerByDelay()
    {
        GameManager.Instance.DicePlayCameraPosition();
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(ExecutePowerOnBoardByDelay());
    }

    private IEnumerator ExecutePowerOnBoardByDelay()
    {
        // Square 0 reverses to 0, which has no waypoint, so the player stays where they are.
        int reverseNo = GetReverse(GameManager.Instance.currentPlayer.currentStairPosition);

        DiceSwipeControl.Instance.isDiceThrowable = false;
        BoardView.instace.uiChest.ShowChest(GameManager.Instance.currentPlayer.playerId, "Reverse to : " + reverseNo, PowerType.DirectJump);
        // from is the figure's current world position rather than a waypoint, so the arc starts
        // where the figure stands.
        from = BoardView.instace.players[GameManager.Instance.turnCounter].transform.position;
        to = reverseNo > 0 ? BoardView.instace.wayPoints[reverseNo - 1].position : from;
        // The animator is taken from the figure object itself.
        characterAnimator = BoardView.instace.players[GameManager.Instance.turnCounter].GetComponent<Animator>();

        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);

        BoardView.instace.uiChest.HideChest();

        yield return new WaitForSeconds(1f);

        // Waits powerDisplayTime with the message shown and one more second after hiding it, then
        // jumps to reverseNo.
        StartCoroutine(JumpOnBoard(1.5f, reverseNo));
    }

    private IEnumerator JumpOnBoard(float time, int jumpTo)
    {
        // Faces the jump direction and resets the figure to from before the Climbing trigger.
        BoardView.instace.players[GameManager.Instance.turnCounter].transform.rotation = Quaternion.LookRotation(to - from);
        BoardView.instace.players[GameManager.Instance.turnCounter].transform.position = from;
        float i = 0;
        float rate = 1 / time;

        characterAnimator.SetTrigger("Climbing");

        yield return new WaitForSeconds(waitBeforeJumpTime);
        isLand = false;


        // With time 1.5 the arc lasts 1.5 s; the position follows jumpPositionCurve between from
        // and to, and the height adds 2.2 times jumpCurve.
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            BoardView.instace.players[GameManager.Instance.turnCounter].transform.position = Vector3.Lerp(from, to, BoardView.instace.jumpPositionCurve.Evaluate(i));
            BoardView.instace.players[GameManager.Instance.turnCounter].transform.position += Vector3.up * 2.2f * BoardView.instace.jumpCurve.Evaluate(i);

            if (!isLand && i >= timeToLand)
            {
                isLand = true;
                characterAnimator.SetTrigger("DisMount");
            }

            yield return null;
        }

        // Commits the square after landing, waits two seconds, then checks it; the first flag is
        // false in both branches, and the second is true unless the chest was opened manually.
        GameManager.Instance.currentPlayer.SetPosition(jumpTo, 0.5f);

        yield return new WaitForSeconds(2);

        if (!ChestManager.Instance.isManualOpenChest)
        {
            BoardView.instace.CheckForElementsOnStep(jumpTo, false, true);
        }
        else
        {
            BoardView.instace.CheckForElementsOnStep(jumpTo, false,false);
        }
    }
	
	private IEnumerator TeleportStartup()
	{
		yield return StartCoroutine(CinematicMovement());
		DoPostTeleportStuff();
	}
	
	private IEnumerator CinematicMovement()
	{
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		yield return 0;

        Transform camera = CameraScenematic.instance.thisTransform;
		cameraViewVector.position = CameraScenematic.instance.walkCycleVector.position;
		cameraViewVector.rotation = Quaternion.LookRotation((camera.position - cameraViewVector.position).normalized);
		
		Vector3 initPos = cameraViewVector.position;
		Quaternion initRot = cameraViewVector.rotation;

        Vector3 targetPos = new Vector3(0, toVector.position.y,0);
        Quaternion targetRot = Quaternion.LookRotation(((toVector.position + Vector3.up * 6)-targetPos).normalized);

        float initialDepth = Vector3.Distance(cameraViewVector.position, camera.position);
        // Timing is one fifth of a second per square crossed, clamped to 0.5–1 s, so 3 squares
        // gives 0.6 s. maxDepth is capped at template.maxDistance itself rather than four times
        // it.
        float animationTime = Mathf.Clamp((Mathf.Abs(currentStair - targetStair) / 5f), 0.5f, 1f);
        float maxDepth = Mathf.Clamp(animationTime * ((float)template.maxDistance / 2), initialDepth, template.maxDistance);

        float rate = 1 / animationTime;
        float i = 0;
        Quaternion initCameraRotation = camera.rotation;
        Vector3 initCameraPos = camera.position;


        while (i < 1f)
		{
			i += rate * Time.deltaTime;

            // Halfway through, once, the player is teleported while the camera keeps moving
            // without a pause.
            if (i >= 0.5f && !isJumped)
            {
                isJumped = true;
                TeleportPlayerToTarget();
            }
			
			
			cameraViewVector.position = Vector3.Lerp(initPos,targetPos,template.positionCurve.Evaluate(i));
			cameraViewVector.rotation = Quaternion.Slerp(initRot,targetRot,template.rotationCurve.Evaluate(i));
			camera.position = Vector3.Lerp(initCameraPos,cameraViewVector.position + ( cameraViewVector.forward * Mathf.Lerp(initialDepth,maxDepth,template.depthCurve.Evaluate(i) )),template.cameraPositionCurve.Evaluate(i));
            camera.position = new Vector3(camera.position.x, Mathf.Clamp(camera.position.y, 12, 150), camera.position.z);
            camera.rotation = Quaternion.Lerp(initCameraRotation, Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized), template.cameraLookCurve.Evaluate(i));
			


			yield return 0;
		}


        // Applies the pose for the final i once more after the loop.
        cameraViewVector.position = Vector3.Lerp(initPos, targetPos, template.positionCurve.Evaluate(i));
        cameraViewVector.rotation = Quaternion.Slerp(initRot, targetRot, template.rotationCurve.Evaluate(i));
        camera.position = Vector3.Lerp(initCameraPos, cameraViewVector.position + (cameraViewVector.forward * Mathf.Lerp(initialDepth, maxDepth, template.depthCurve.Evaluate(i))), template.cameraPositionCurve.Evaluate(i));
        camera.position = new Vector3(camera.position.x, Mathf.Clamp(camera.position.y, 12, 150), camera.position.z);
        camera.rotation = Quaternion.Lerp(initCameraRotation, Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized), template.cameraLookCurve.Evaluate(i));
	}
	
    public PowerType GetPowerType()
    {
        return PowerType.TileReverse;
    }
}
