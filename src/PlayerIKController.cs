/*
 * Bends the hands, feet and thighs of a FullBodyBipedIK rig toward target transforms through
 * effector offsets. PlaceLeftWrist or PlaceRightWrist detaches the wrist target and runs a
 * coroutine. Over 1 s it blends that hand's position offset from zero to the target's position in
 * the wrist bone's local space, and its plane rotation offset from identity to a relative
 * rotation. It then chains a coroutine that blends both back over half that time.
 * MainTainBroomPosition instead snaps all targets to AnimationController's broom clone on each
 * call and turns them into offsets at once. Foot targets come from GameManager in Start.
 */
using UnityEngine;
using System.Collections;
using RootMotion.FinalIK;

public class PlayerIKController : MonoBehaviour 
{
	public FullBodyBipedIK playerBipadIK;
	public Transform leftWirstBoneTarget;
	public Transform rightWirstBoneTarget;
	public Transform leftFeetBoneTarget;
	public Transform rightFeetBoneTarget;

	public Transform leftWirstTarget;
	public Transform rightWirstTarget;
	public Transform leftFeetTarget;
	public Transform rightFeetTarget;

	internal bool isIKPosEffector;


	void Start()
	{
		leftFeetTarget = GameManager.Instance.leftFootIkTarget;
		rightFeetTarget = GameManager.Instance.rightFootIKTarget;
	}

	void MaintaintRootAngles()
	{
		leftWirstBoneTarget.eulerAngles = Vector3.zero;
		rightWirstBoneTarget.eulerAngles = Vector3.zero;
	}
	
	/// <summary>
	/// Returns the wrist target's euler angles, turned into the wrist bone's local space, as a
	/// rotation, and sets contactPoint to the target's position in that space.
	/// </summary>
	Quaternion GetRelativeRotation(bool isLeft, ref Vector3 contactPoint)
	{
		Quaternion normalRotation = Quaternion.identity;
		if(isLeft)
		{
			contactPoint = leftWirstBoneTarget.InverseTransformPoint(leftWirstTarget.position);
			normalRotation = Quaternion.Euler(leftWirstBoneTarget.InverseTransformDirection(leftWirstTarget.eulerAngles));
		}
		else 
		{
			contactPoint = rightWirstBoneTarget.InverseTransformPoint(rightWirstTarget.position);
			normalRotation = Quaternion.Euler(rightWirstBoneTarget.InverseTransformDirection(rightWirstTarget.eulerAngles));
		}
		return normalRotation;
	}
	
	public void PlaceLeftWrist()
	{
		if(leftWirstTarget.parent)
		{
			// Unparenting keeps the target at its current world position from then on, so motion
			// of its former parent no longer carries it.
			leftWirstTarget.parent = null;
		}
		StartCoroutine(LerpWristTarget(1f, true));
	}
	
	public void PlaceRightWrist()
	{
		if(rightWirstTarget.parent)
		{
			rightWirstTarget.parent = null;
		}
		StartCoroutine(LerpWristTarget(1f, false));
	}
	public void MainTainBroomPosition()
	{
		// The hand and foot targets are moved first because the offsets below are computed from
		// their new positions.
		leftWirstTarget.position = AnimationController.instance.broomStickCloneReference.lHandTarget.position;
		rightWirstTarget.position = AnimationController.instance.broomStickCloneReference.rHandTarget.position;
		leftFeetTarget.position = AnimationController.instance.broomStickCloneReference.lFeetTarget.position;
		rightFeetTarget.position = AnimationController.instance.broomStickCloneReference.rFeetTarget.position;


		// InverseTransformPoint gives each target's position in its bone target's local frame; a
		// target sitting on the bone gives a zero offset.
		playerBipadIK.solver.leftHandEffector.positionOffset = leftWirstBoneTarget.InverseTransformPoint(leftWirstTarget.position);
		playerBipadIK.solver.rightHandEffector.positionOffset = rightWirstBoneTarget.InverseTransformPoint(rightWirstTarget.position);
		playerBipadIK.solver.leftFootEffector.positionOffset = leftFeetBoneTarget.InverseTransformPoint(leftFeetTarget.position);
		playerBipadIK.solver.rightFootEffector.positionOffset = rightFeetBoneTarget.InverseTransformPoint(rightFeetTarget.position);

		// Knee targets go to the thigh effectors, measured in the frame of each effector's own
		// bone rather than a separate bone target.
		playerBipadIK.solver.leftThighEffector.positionOffset = playerBipadIK.solver.leftThighEffector.bone.InverseTransformPoint(AnimationController.instance.broomStickCloneReference.lKneeTarget.position);
		playerBipadIK.solver.rightThighEffector.positionOffset = playerBipadIK.solver.rightThighEffector.bone.InverseTransformPoint(AnimationController.instance.broomStickCloneReference.rKneeTarget.position);
		// Zeroing every rotation weight leaves only the position offsets set above to drive the
		// pose.
		SetRotationWeight();
	}

	public void SetRotationWeight()
	{
		playerBipadIK.solver.leftHandEffector.rotationWeight = 0;
		playerBipadIK.solver.rightHandEffector.rotationWeight = 0;
		playerBipadIK.solver.leftFootEffector.rotationWeight = 0;
		playerBipadIK.solver.rightFootEffector.rotationWeight = 0;
		playerBipadIK.solver.leftThighEffector.rotationWeight = 0;
		playerBipadIK.solver.rightThighEffector.rotationWeight = 0;
	}
	
	IEnumerator LerpWristTarget(float time, bool isLeft)
	{
		float rate = 1 / time;
		float i = 0f;
		Vector3 contactPoint = Vector3.zero;
		// The contact point and rotation are sampled once here, so target movement during the
		// blend is not followed.
		Quaternion relativeRotation = GetRelativeRotation(isLeft, ref contactPoint);
		
		while(i < 1)
		{
			i += Time.deltaTime * rate;
			if(isLeft)
			{
				playerBipadIK.solver.leftHandEffector.positionOffset = Vector3.Lerp(Vector3.zero, contactPoint, i);
				playerBipadIK.solver.leftHandEffector.planeRotationOffset = Quaternion.Lerp(Quaternion.identity, relativeRotation, i);
			}
			else
			{
				playerBipadIK.solver.rightHandEffector.positionOffset = Vector3.Lerp(Vector3.zero, contactPoint, i);
				playerBipadIK.solver.rightHandEffector.planeRotationOffset = Quaternion.Lerp(Quaternion.identity, relativeRotation, i);
			}
			yield return 0;
		}
		// The return blend gets half the time: with 1 s in, it lasts 0.5 s.
		yield return StartCoroutine(ReverseWristPlacements(time * 0.5f, isLeft, contactPoint));

	}

	IEnumerator ReverseWristPlacements(float time, bool isLeft, Vector3 contactPoint)
	{
		float rate = 1 / time;
		float i = 0f;
		while(i < 1)
		{
			i += Time.deltaTime * rate;
			if(isLeft)
			{
				playerBipadIK.solver.leftHandEffector.positionOffset = Vector3.Lerp(contactPoint, Vector3.zero, i);
				// Each frame lerps from the current offset, so it closes in faster than a linear
				// blend and lands on identity once i reaches 1.
				playerBipadIK.solver.leftHandEffector.planeRotationOffset = Quaternion.Lerp(playerBipadIK.solver.leftHandEffector.planeRotationOffset, Quaternion.identity, i);
				// Quaternion.Euler(Vector3.zero) is the identity, so the effector rotation is
				// eased back to no rotation the same way.
				playerBipadIK.solver.leftHandEffector.rotation = Quaternion.Lerp(playerBipadIK.solver.leftHandEffector.rotation, Quaternion.Euler(Vector3.zero), i);
			}
			else
			{
				playerBipadIK.solver.rightHandEffector.positionOffset = Vector3.Lerp(contactPoint, Vector3.zero, i);
				playerBipadIK.solver.rightHandEffector.planeRotationOffset = Quaternion.Lerp(playerBipadIK.solver.rightHandEffector.planeRotationOffset, Quaternion.identity, i);
				playerBipadIK.solver.rightHandEffector.rotation = Quaternion.Lerp(playerBipadIK.solver.rightHandEffector.rotation, Quaternion.Euler(Vector3.zero), i);
				
			}
			yield return 0;
		}
	}
}
