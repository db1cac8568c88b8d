/*
 * Throws dice by mouse drag and serves the hand animator. Update reads the player count from
 * GameManager. A press stores the screen point, and on release a copy of orignalDice is spawned at
 * the press point and pushed along the drag. Both points are projected through dicePlayCam at
 * depth 35. GenrateDice instead launches orignalDice itself from the hand's third child with
 * random force and torque. Instance is assigned in Start.
 */
using System;
using UnityEngine;
using System.Collections;

public class HandMotion : MonoBehaviour 
{
	public static HandMotion Instance;

	public Animator thisAnimator;
	public GameObject orignalDice;
	public int diceCount;
	public bool isWalking;
	public Camera dicePlayCam;
	public int totalPlayers;
	public int turnCounter;
	public GameObject diceTray;

	GameObject orignalDiceClone;
	internal Transform thisTransform;
	private Vector3 currentCampPos;
	private float timeRate;
	private bool isShaking;
	private bool moveHand;
	private Vector3 intiPos;
	

	void Awake()
	{
		thisTransform = transform;
	}

	void Start()
	{
		currentCampPos = dicePlayCam.transform.position;
		Instance = this;
	}

	void Update()
	{
		totalPlayers = GameManager.Instance.Players.Count;


		if(!GameManager.Instance.isWalking)
		{
			if(Input.GetMouseButtonDown(0) && totalPlayers > 0 && !isShaking)
			{
				StartCoroutine(getDiceCount());

			}
		}
		// This press capture and the release spawn below run whether or not GameManager reports
		// walking.
		if(Input.GetMouseButtonDown(0))
		{
			intiPos = Input.mousePosition;
			// z is the distance from dicePlayCam at which ScreenToWorldPoint places the point.
			intiPos.z = 35;
		}
		if(Input.GetMouseButtonUp(0))
		{
			Vector3 initPos = dicePlayCam.ScreenToWorldPoint(intiPos);
			GameObject dice = Instantiate(orignalDice, initPos, Quaternion.identity) as GameObject;
			Vector3 endPos = Input.mousePosition;
			endPos.z = 35;
			Vector3 finalPos = dicePlayCam.ScreenToWorldPoint(endPos);
			// Force and torque scale with the world-space drag: a drag of 2 units along x gives
			// force (100,0,0) and torque (2000,0,0).
			dice.rigidbody.AddForce((finalPos - initPos) * 50f);
			dice.rigidbody.AddTorque((finalPos - initPos) * 1000f);
		}
	}

	void OnMouseDrag()
	{
		Debug.Log("Hell");
	}



	IEnumerator getDiceCount()
	{
		yield return 0;
	}

	public void HideDice()
	{
		// GetChild(2) is the third child and throws if the hand has fewer than three children.
		transform.gameObject.transform.GetChild(2).gameObject.SetActive(false);
		moveHand = true;
	}
	
	public void GenrateDice()
	{
		orignalDice.SetActive(true);
		orignalDice.transform.position = transform.gameObject.transform.GetChild(2).transform.position;
		// The integer overload of Random.Range excludes its maximum, so each value lies between
		// 1000 and 1999.
		orignalDice.rigidbody.AddForce(Vector3.right * UnityEngine.Random.Range(1000, 2000));
		orignalDice.rigidbody.AddTorque(UnityEngine.Random.Range(1000, 2000), UnityEngine.Random.Range(1000, 2000), UnityEngine.Random.Range(1000, 2000));
	}
	
	public void turnGenrator()
	{
		turnCounter++;
		// Wraps around: with 3 players the counter goes 0, 1, 2, 0. With 0 players any value
		// resets to 0.
		if(turnCounter > totalPlayers - 1)
		{
			turnCounter = 0;
		}
	}

	public void TakeDice()
	{
		thisAnimator.SetTrigger ("TakeDice");
	}
	
	public void ThrowDice()
	{
		thisAnimator.SetTrigger("ThrowDice");
	}
}
