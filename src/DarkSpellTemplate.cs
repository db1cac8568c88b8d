/*
 * Inspector settings for DarkSpell's camera move: five curves sampled by 0-to-1 progress, plus a
 * cap on camera depth.
 */
using UnityEngine;

[System.Serializable]
public class DarkSpellTemplate {
	public AnimationCurve depthCurve;
	public AnimationCurve positionCurve;
	public AnimationCurve rotationCurve;
	public AnimationCurve cameraLookCurve;
	public AnimationCurve cameraPositionCurve;
	
	public float maxDistance;
}
