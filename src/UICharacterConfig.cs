/*
 * Configures a menu or board character model: it finds its Animator, keeps the name bubble at a
 * fixed facing, and moves its first child up and down for flight. Helicopter and wing take-offs
 * lift the child to helicopterDistance, then hand over to the sine bobbing in Update. Landings
 * stop the bobbing first, lower the child back to zero and fire DisMount halfway. Keys H, E and F
 * toggle the shield and floating directly.
 */
using UnityEngine;
using System.Collections;

public class UICharacterConfig : MonoBehaviour {
	
	public string characterName;
	public int characterID;
	public TextMesh nameTxt;
	public Transform buubleParent;
	public Animator animator;
	
	public float helicopterDistance = 1.5f;
	
	public float airFloatingOffset = 3f;
	public float airFloatingSpeed = 8f;
	public AnimationCurve helicopterStarCurve;
	public AnimationCurve helicopterEndCurve;
	
	public HelicopterCap helicopterCap;
	public Wings wings;
	public PhysicalShield shield;
	
	void Awake ()
	{
		// Searches this object and its children, so the Animator may sit on the model child.
		animator = GetComponentInChildren<Animator> ();
	}
	
	Vector3 floatingVector = Vector3.zero;
	
	Transform childTransform;
	Vector3 originalPosition;
	bool floatInAir;
	float floatStartTime;
	
	void Start ()
	{
		childTransform = transform.GetChild (0);
		StartCoroutine (DelayedStart());
	}
	
	IEnumerator DelayedStart ()
	{
		// Each character waits a random 0–0.5 s before enabling its animator, so several models do
		// not animate in step; the cap and wings start hidden.
		yield return new WaitForSeconds (Random.Range (0f, 0.5f));
		animator.enabled = true;
		if (helicopterCap != null) helicopterCap.gameObject.SetActive (false);
		if (wings != null) wings.gameObject.SetActive (false);
	}
	
	void Update ()
	{
		// Faces the bubble along world forward plus up, independent of the character's own
		// rotation.
		buubleParent.LookAt(buubleParent.transform.position + Vector3.forward + Vector3.up);
		
		if(Input.GetKeyDown(KeyCode.H)) {
			ActivateShield();	
		} 
		
		if(Input.GetKeyDown(KeyCode.E)) {
			DeactivateShield();	
		}  
		
		if(Input.GetKeyDown(KeyCode.F)) {
			StartFloating();	
		}  
		
		
		if (floatInAir) {
			// Only y changes; with the defaults 1.5, 3 and 8, y swings between −1.5 and 4.5 about
			// every 0.79 s. The sine starts at 0, so bobbing begins exactly at helicopterDistance.
			floatingVector.y = helicopterDistance + Mathf.Sin ((Time.time - floatStartTime) * airFloatingSpeed) * airFloatingOffset;
			childTransform.localPosition = floatingVector;
		}
	}
	
	public bool IsInAir ()
	{
		// True only while layer 0's current state is Base Layer.FlyIdle.
		if(animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer.FlyIdle"))  {
			return true;
		}
		return false;
	}
	
	public void SetPlayerName (string name)
	{
		buubleParent.gameObject.SetActive (true);
		nameTxt.text = name;
	}
	
	public void StartHelicopter ()
	{
		StartCoroutine (StartHelicopter (1f));
	}
	
	public void StopHelicopter ()
	{
		StartCoroutine(StopHelicopter(0.25f));
	}
	
	public void StartWings ()
	{
		StartCoroutine (StartWings (1f));
	}
	
	public void StopWings ()
	{
		StartCoroutine (StopWings (0.25f));
	}
	
	public void ActivateShield ()
	{
		shield.EnableShield ();
	}
	
	public void DeactivateShield ()
	{
		// Disabling is skipped when the shield object is already inactive.
		if(shield.gameObject.activeSelf) {
			shield.DisableShield ();
		}
	}
	
	private void StartFloating ()
	{
		// Captures the child's current x and z, which Update keeps while it bobs y.
		floatingVector = childTransform.localPosition;
		floatStartTime = Time.time;
		floatInAir = true;
	}
	
	private void StopFloting ()
	{
		floatInAir = false;
	}
	
	IEnumerator StartHelicopter (float time)
	{
		helicopterCap.StartHelicopter ();
		yield return new WaitForSeconds (0.15f);
		animator.SetTrigger ("FlyTake");
		yield return new WaitForSeconds (0.1f);
		
		
		float i = 0f;
		float rate = 1f / time;
		originalPosition = childTransform.position;
		// The target is straight above in local space, and the lift always starts from local zero
		// rather than from originalPosition.
		Vector3 toPos = Vector3.up * helicopterDistance;
		
		while (i < 1f) {
			 i += Time.deltaTime * rate;
			childTransform.localPosition = Vector3.Lerp (Vector3.zero, toPos, helicopterStarCurve.Evaluate (i));
			yield return null;
		}
		
		StartFloating ();
	}
	
	IEnumerator StartWings (float time)
	{
		wings.StartWings ();
		yield return new WaitForSeconds (0.15f);
		animator.SetTrigger ("FlyTake");
		yield return new WaitForSeconds (0.1f);
		
		
		float i = 0f;
		float rate = 1f / time;
		originalPosition = childTransform.position;
		Vector3 toPos = Vector3.up * helicopterDistance;
		
		while (i < 1f) {
			i += Time.deltaTime * rate;
			childTransform.localPosition = Vector3.Lerp (Vector3.zero, toPos, helicopterStarCurve.Evaluate (i));
			yield return null;
		}
		
		StartFloating ();
	}
	
	IEnumerator StopHelicopter (float time)
	{
		// Floating must stop first, or Update would overwrite the descent each frame.
		StopFloting ();
		helicopterCap.StopHelicopter ();
		
		bool isAnimationPlayed = false;
		float i = 0f;
		float rate = 1f / time;
		Vector3 fromPos = childTransform.localPosition;
		
		while (i < 1f) {
			i += Time.deltaTime * rate;
			childTransform.localPosition = Vector3.Lerp (fromPos, Vector3.zero, helicopterEndCurve.Evaluate (i));
			
			// DisMount fires once, on the first frame past halfway.
			if(!isAnimationPlayed && i >= 0.5f) {
				animator.SetTrigger ("DisMount");
				isAnimationPlayed = true;
			}
			
			yield return null;
		}
	}
	
	IEnumerator StopWings (float time)
	{
		StopFloting ();
		wings.StopWings ();
		
		bool isAnimationPlayed = false;
		float i = 0f;
		float rate = 1f / time;
		Vector3 fromPos = childTransform.localPosition;
		
		while (i < 1f) {
			i += Time.deltaTime * rate;
			childTransform.localPosition = Vector3.Lerp (fromPos, Vector3.zero, helicopterEndCurve.Evaluate (i));
			
			if(!isAnimationPlayed && i >= 0.5f) {
				animator.SetTrigger ("DisMount");
				isAnimationPlayed = true;
			}
			
			yield return null;
		}
	}
}
