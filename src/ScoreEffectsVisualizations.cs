/*
 * Plays a timed score overlay. DoFadeInOutInTime activates the object and starts FadePanel.
 * FadePanel sets the labels and the start pose from the target and runs the start actions. It then
 * fades the panel in while the count label spins, grows and flies to the centre, then waits,
 * toggles objects and runs the middle actions. Last, it fades out, runs the end actions and hides
 * itself. isDiceEffect, set on each call, picks the curve and decides whether the camera shakes.
 * The start pose lives in shared fields, so overlapping calls overwrite each other's setup.
 */
using System;
using UnityEngine;
using System.Collections;

public class ScoreEffectsVisualizations : MonoBehaviour
{
	public FrostEffect cameraEffects;
	public UIPanel thisPanel;
	public UILabel diceCountLabel;
	public UILabel playerNameLabel;
	public Camera diceViewCamera;
	public Camera thisUiCamera;

	public AnimationCurve animCurve;
	public AnimationCurve lightningAnimCurve;
	private Vector3 initrotation;
	private Vector3 initScale;
	private Vector3 initPosition;
	private bool isDiceEffect = true;

	void Start()
	{
		
	}

	void OnEnable()
	{

	}

	public void DoFadeInOutInTime (GameObject[] activateObjects, GameObject[] deactivateObjects, Action[] startActions, Action[] midActions, Action[] endActions, Transform target, int diceCount, bool isDice, float time, float waitTime)
	{
		// The coroutine needs an active object to run on, so the overlay is switched on before
		// FadePanel starts.
		if (!gameObject.activeSelf)
			gameObject.SetActive (true);
		isDiceEffect = isDice;
		StartCoroutine (FadePanel (activateObjects, deactivateObjects, startActions, midActions, endActions, target, diceCount,time,waitTime));
	}

	private void InitVars (Transform target)
	{
		// The int overload of Random.Range excludes its maximum, so a die starts at the same spin
		// of 180 to 599 degrees on every axis. Other targets start from their own orientation.
		float rotatetVal = UnityEngine.Random.Range (180,600);
		if (target.CompareTag ("Dice"))
			initrotation = new Vector3 (rotatetVal, rotatetVal, rotatetVal);
		else
			initrotation = target.eulerAngles;

		initScale = new Vector3 (0.05f, 0.05f, 0.1f);
	}
	
	private void MaintainValues (float i)
	{
		float evaluateVal;
		if(isDiceEffect)
		 evaluateVal = animCurve.Evaluate(i);
		else
		 evaluateVal = lightningAnimCurve.Evaluate(i);

		// Rotation always reads animCurve, at i × 1.2, which runs ahead of scale and position. At
		// i = 0.5 it samples 0.6.
		diceCountLabel.transform.eulerAngles = Vector3.Lerp (initrotation, Vector3.zero, animCurve.Evaluate (i * 1.2f));
		diceCountLabel.transform.localScale = Vector3.Lerp (initScale, Vector3.one, evaluateVal);
		// Moves the label from the target's projected point toward the UI world origin.
		diceCountLabel.transform.position = Vector3.Lerp (initPosition, Vector3.zero, evaluateVal);
	}

	private void SetInitialSettingsForFadePanel (Transform target, int diceCount)
	{
		SoundManager.soundInstance.PlayScoreRumble ();
		thisPanel.gameObject.SetActive(true);
		diceCountLabel.text = string.Empty + diceCount;
		playerNameLabel.text = GameManager.Instance.currentPlayer.playerTag + " : " + GameManager.Instance.currentPlayer.currentStairPosition;
		InitVars (target);
		// The dice view camera projects the target to the screen, and the UI camera maps that
		// point into its own world space at depth 0.
		initPosition = GameManager.Instance.diceViewCamera.WorldToScreenPoint (target.position);
		initPosition = thisUiCamera.ScreenToWorldPoint (new Vector3 (initPosition.x, initPosition.y, 0));
	}

	private void PerformStartActions (Action[] startActions)
	{
		// A null or empty array skips the step. The same guard is used for the object arrays and
		// for the middle and end actions.
		if (startActions != null && startActions.Length > 0) {
			for (int j = 0; j < startActions.Length; j++) {
				startActions [j]();
			}
		}
	}

	private void ActiveNeededObjects (GameObject[] activateObjects)
	{
		if (activateObjects != null && activateObjects.Length > 0) {
			for (int j = 0; j < activateObjects.Length; j++) {
				activateObjects [j].SetActive (true);
			}
		}
	}

	private void DeactiveAllObjects (GameObject[] deactivateObjects)
	{
		if (deactivateObjects != null && deactivateObjects.Length > 0) {
			for (int j = 0; j < deactivateObjects.Length; j++) {
				deactivateObjects [j].SetActive (false);
			}
		}
	}

	private void PerformMiddleActions (Action[] midActions)
	{
		if (midActions != null && midActions.Length > 0) {
			for (int j = 0; j < midActions.Length; j++) {
				midActions [j]();
			}
		}
	}

	private void PerformEndActions (Action[] endActions)
	{
		if (endActions != null && endActions.Length > 0) {
			for (int j = 0; j < endActions.Length; j++) {
				endActions [j]();
			}
		}
	}

	IEnumerator ShakeCamera (float time)
	{
		bool isShaking = false;
		float rate = 1f / time;
		float i = 0f;
		while (i < 1) {
			// The fade-in runs twice as fast as time. With time 1, alpha reaches 1 after about 0.5
			// s.
			i += rate * Time.deltaTime * 2;
			thisPanel.alpha = i;
			// The shake starts once alpha passes 0.65, only for dice effects. isShaking limits it
			// to one call per fade.
			if(i > 0.65f && !isShaking && isDiceEffect)
			{
				CameraScenematic.instance.ShakeCameraFor(2.0f, 0.8f);
				isShaking = true;
			}
			MaintainValues (i);
			yield return 0;
		}
		yield return 0;
	}

	IEnumerator PerformEndAnimation (float time, Action[] endActions)
	{
		float i = 1;
		float rate = 1f / time;
		while (i > 0) {
			// The fade-out runs three times as fast as time. With time 1 it takes about a third of
			// a second.
			i -= rate * Time.deltaTime * 3;
			thisPanel.alpha = i;
			yield return 0;
		}
		// End actions run only after alpha has reached zero or below. Then both this object and
		// the panel are hidden.
		PerformEndActions (endActions);
		gameObject.SetActive (false);
		thisPanel.gameObject.SetActive (false);
		yield return 0;
	}

	IEnumerator FadePanel (GameObject[] activateObjects, GameObject[] deactivateObjects, Action[] startActions, Action[] midActions, Action[] endActions, Transform target, int diceCount, float time, float waitTime)
	{
		SetInitialSettingsForFadePanel(target,diceCount);
		PerformStartActions(startActions);
		yield return StartCoroutine( ShakeCamera(time));
		yield return new WaitForSeconds(waitTime);
		// Objects are activated before deactivation, so an object listed in both arrays ends up
		// inactive.
		ActiveNeededObjects(activateObjects);
		DeactiveAllObjects(deactivateObjects);
		PerformMiddleActions(midActions);
		yield return StartCoroutine( PerformEndAnimation(time,endActions));
	}
}
