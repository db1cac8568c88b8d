/*
 * Moves the feet of a FullBodyBipedIK rig onto the ground and back. PlaceLeftFoot or
 * PlaceRightFoot casts a ray up to 5 units straight down from that foot's bone target. If the ray
 * hits something, a coroutine carries the ground target from the bone target to the hit point over
 * 0.1 s, shaped by footPlacementCurve, and copies it into the foot effector each frame. It then
 * chains a second coroutine that eases the target back. The ground targets come from GameManager
 * in Start, so the place calls need Start to have run first.
 */
using UnityEngine;
using System.Collections;
using RootMotion.FinalIK;

public class FootPlacement : MonoBehaviour
{
	public FullBodyBipedIK playerBipadIK;
	public Transform leftFootBoneTarget;
	public Transform rightFootBoneTarget;
	public Transform leftFootGroundTarget;
	public Transform rightFootGroundTarget;
	public AnimationCurve footPlacementCurve;
	
	

	void Start()
	{
		leftFootGroundTarget = GameManager.Instance.leftFootIkTarget;
		rightFootGroundTarget = GameManager.Instance.rightFootIKTarget;
	}

	void LateUpdate ()
	{
		// LateUpdate runs after animation, so these zeroed rotations are what the rest of the
		// frame sees.
		MaintaintRootAngles();	
	}

	
	
	void MaintaintRootAngles()
	{
		leftFootBoneTarget.eulerAngles = Vector3.zero;
		rightFootBoneTarget.eulerAngles = Vector3.zero;
	}
	
	public void PlaceLeftFoot()
	{
		RaycastHit hit;
		Physics.Raycast(leftFootBoneTarget.position, Vector3.down, out hit, 5f);
		// The Raycast return value is not read; when nothing is hit, hit stays default and
		// hit.transform is null, so no coroutine starts.
		if(hit.transform)
		{
			Vector3 contactPoint = hit.point;
			StartCoroutine(LerpFootTarget(0.1f, contactPoint, true));
		}
	}
	
	public void PlaceRightFoot()
	{
		RaycastHit hit;
		Physics.Raycast(rightFootBoneTarget.position, Vector3.down, out hit, 5f);
		if(hit.transform)
		{
			Vector3 contactPoint = hit.point;
			StartCoroutine(LerpFootTarget(0.1f, contactPoint, false));
		}
	}
	
	IEnumerator LerpFootTarget(float time, Vector3 target, bool isLeft)
	{
		Animator aim = GameManager.Instance.currentPlayer.thisAnimator;
		// rate scales frame time so i goes from 0 to 1 over time seconds: with 0.1 s at 60 fps,
		// about six frames.
		float rate = 1 / time;
		float i = 0f;
		while(i < 1)
		{
			i += Time.deltaTime * rate;
			if(isLeft)
			{
				leftFootGroundTarget.position = Vector3.Lerp(leftFootBoneTarget.position, target, footPlacementCurve.Evaluate(i));
				playerBipadIK.solver.leftFootEffector.position = leftFootGroundTarget.position;
			}
			else
			{
				rightFootGroundTarget.position = Vector3.Lerp(rightFootBoneTarget.position, target, footPlacementCurve.Evaluate(i));
				playerBipadIK.solver.rightFootEffector.position = rightFootGroundTarget.position;
			}
			
			yield return 0;
		}
	// Yielding the started coroutine makes this one finish only after the return motion ends.
	yield return StartCoroutine(ReverseFootPlacements(time, isLeft));	
	}

	IEnumerator ReverseFootPlacements(float time, bool isLeft)
	{
		Animator aim = GameManager.Instance.currentPlayer.thisAnimator;
		float rate = 1 / time;
		float i = 0f;
		while(i < 1)
		{
			i += Time.deltaTime * rate;
			if(isLeft)
			{
				// Each frame lerps from the current position, not the start, so the gap shrinks by
				// the fraction i per frame; once i reaches 1, Lerp clamps and the target sits on
				// the bone target.
				leftFootGroundTarget.position = Vector3.Lerp(leftFootGroundTarget.position, leftFootBoneTarget.position, i);
				playerBipadIK.solver.leftFootEffector.position = leftFootGroundTarget.position;
			}
			else
			{
				rightFootGroundTarget.position = Vector3.Lerp(rightFootGroundTarget.position, rightFootBoneTarget.position, i);
				playerBipadIK.solver.rightFootEffector.position = rightFootGroundTarget.position;
			}
			
			yield return 0;
		}
	}
}
