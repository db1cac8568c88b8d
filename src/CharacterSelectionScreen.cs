/*
 * Runs a vertical carousel of character models. The list scrolls one 750-unit slot per button
 * press, and children that reach the top or bottom marker wrap to the other end. Whichever child
 * sits at the selected marker becomes the current character, shown as a scaled copy at
 * characterSetPoint. On enable the list is first scrolled to tt, if SetTransform chose one; on
 * disable the current character's ID is written to PlayerManager for the current player. Opening
 * and closing slide the three panels in or out over the given time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CharacterSelectionScreen : MonoBehaviour, IScreenTransition
{
	public Transform charactersList;
	public AnimationCurve animationCurve;
	public Transform currentSelectedCharacter;
	public Transform topCharacterPoint;
	public Transform bottomCharacterPoint;
	public Transform selectedCharacterPoint;
	public Button[] characterButtons;
	public Transform characterSetPoint;
	public Text characterName;
	public Text petAndCharacterName;
	private int characterCount;
	/// <summary>
	/// One slot height; the list moves by this per step, and wrapping uses multiples of it.
	/// </summary>
	private Vector3 displacementAmount = new Vector3 (0f, 750f, 0f);
	
	private Vector3 petDisplacementAmount = new Vector3(0f, 750f, 0f);
	
	
	
	private Vector3 initialCharacterListPosition;
	private int petCount;
	private Vector3 initialPetListPosition;
	/// <summary>
	/// True while a scroll animation runs; both arrow presses are ignored until it clears.
	/// </summary>
	private bool isCharacterSelecting;
	
	public RectTransform topPanel;
	public RectTransform bottomPanel;
	public RectTransform middleLeftPanel;

	private Vector2 initialTopPanelPosition;
	private Vector2 initialBottomPanelPosition;
	private Vector2 initialMiddleLeftPanelPosition;
	private Vector2 initialMiddleRightPanelPosition;

	public void OpenThisScreen(float animationTime)
	{
		gameObject.SetActive (true);
		HandleOpenAnimation (animationTime);
	}
	
	public void CloseThisScreen(float animationTime)
	{
		HandleCloseAnimation (animationTime);
	}
	
	/// <summary>
	/// Target child picked by SetTransform; Loop scrolls until it sits at the selected marker, and
	/// nothing scrolls while it is null.
	/// </summary>
	public Transform tt;
	
	void Awake ()
	{
		initialCharacterListPosition = charactersList.localPosition;
		initialTopPanelPosition = topPanel.anchoredPosition;
		initialBottomPanelPosition = bottomPanel.anchoredPosition;
		initialMiddleLeftPanelPosition = middleLeftPanel.anchoredPosition;
		// Top and bottom markers sit (childCount − 1) slots from the selected one; with 4 children
		// that is 3 × 750 = 2250 units above and below.
		float distance = (charactersList.childCount - 1) * displacementAmount.y;
		Vector3 pos = topCharacterPoint.localPosition;
		pos.y = selectedCharacterPoint.localPosition.y + distance;
		topCharacterPoint.localPosition = pos;
		
		pos = bottomCharacterPoint.localPosition;
		pos.y = selectedCharacterPoint.localPosition.y - distance;
		bottomCharacterPoint.localPosition = pos;
	}
	
	void OnEnable ()
	{
		isCharacterSelecting = false;
		// Loop runs before CheckCharacterPoints so the preview and name reflect the scrolled-to
		// child.
		Loop ();
		CheckCharacterPoints ();
	}
	
	void OnDisable ()
	{
		SetPlayerSelectedSettingsOnDisable ();
	}
	
	public void OnCharacterLeftButtonPressed ()
	{
		if (!isCharacterSelecting) {
			isCharacterSelecting = true;
			// Direction 1 moves the list up by one slot over 0.2 s; the right button passes −1.
			// Buttons stay disabled until AnimateCharacterList finishes.
			StartCoroutine (AnimateCharacterList (0.2f, 1f));
			characterButtons [0].enabled = false;
			characterButtons [1].enabled = false;
		}
	}
	
	public void OnCharacterRightButtonPressed ()
	{
		if (!isCharacterSelecting) {
			isCharacterSelecting = true;
			StartCoroutine (AnimateCharacterList (0.2f, -1f));
			characterButtons [0].enabled = false;
			characterButtons [1].enabled = false;
		}
	}
	
	public Transform GetCurrentCharacter ()
	{
		return currentSelectedCharacter;
	}
	
	public Transform GetCurrentPet ()
	{
		// Returns the same transform as GetCurrentCharacter.
		return currentSelectedCharacter;
	}
	
	void SetPlayerSelectedSettingsOnDisable ()
	{
		// Both the character and pet entries for the current player receive the selected
		// character's ID.
		PlayerManager.instance.playerCharacters [PlayerManager.instance.currentPlayer] = currentSelectedCharacter.GetComponent<UICharacterConfig> ().characterID;
		PlayerManager.instance.playerpets [PlayerManager.instance.currentPlayer] = currentSelectedCharacter.GetComponent<UICharacterConfig> ().characterID;
		Debug.Log (currentSelectedCharacter.GetComponent<UICharacterConfig> ().characterID);
	}
	
	void HandleOpenAnimation (float animationTime)
	{
		// Each panel starts offset and slides to its stored position: the top one from 300 units
		// lower, the bottom one from 300 higher, the left one from 600 to the left.
		StartCoroutine (PerformAnimation (topPanel, initialTopPanelPosition - new Vector2(0f,300f), initialTopPanelPosition, animationTime));
		StartCoroutine (PerformAnimation (bottomPanel, initialBottomPanelPosition - new Vector2(0f,-300f), initialBottomPanelPosition, animationTime));
		StartCoroutine (PerformAnimation (middleLeftPanel, initialMiddleLeftPanelPosition - new Vector2(600f,0f), initialMiddleLeftPanelPosition, animationTime));
	}
	
	void HandleCloseAnimation (float animationTime)
	{
		// The preview is removed at once; CloseAfter deactivates the object itself only after the
		// slides have had animationTime to run.
		DestroyChild (characterSetPoint);
		StartCoroutine (PerformAnimation (topPanel, initialTopPanelPosition, initialTopPanelPosition - new Vector2(0f,-300f),animationTime));
		StartCoroutine (PerformAnimation (bottomPanel, initialBottomPanelPosition, initialBottomPanelPosition - new Vector2(0f,300f), animationTime));
		StartCoroutine (PerformAnimation (middleLeftPanel, initialMiddleLeftPanelPosition, initialMiddleLeftPanelPosition - new Vector2(600f,0f), animationTime));
		StartCoroutine (CloseAfter (animationTime));
	}
	
	void SetCurrentSelectedCharacter (Transform t)
	{
		currentSelectedCharacter = t;
		// Destroy takes effect at the end of the frame, and DestroyChild removes only the first
		// child.
		DestroyChild (characterSetPoint);
		GameObject obj = Instantiate (currentSelectedCharacter.gameObject, characterSetPoint.position, characterSetPoint.rotation) as GameObject;
		obj.transform.localScale = new Vector3 (18f, 18f, 18f);
		obj.transform.parent = characterSetPoint;
		
		
		characterName.text = currentSelectedCharacter.GetComponent<UICharacterConfig> ().characterName;
		petAndCharacterName.text = currentSelectedCharacter.GetComponent<UICharacterConfig> ().characterName;
	}
	
	void DestroyChild (Transform t)
	{
		if(t.childCount > 0)
			Destroy(t.GetChild(0).gameObject);
	}
	
	void CheckCharacterPoints ()
	{
		// A wrap moves a child by the whole loop length, childCount × 750; with 4 children that is
		// 3000 units.
		float distance = charactersList.childCount * displacementAmount.y;
		for (int i = 0; i < charactersList.childCount; i++) {
			Transform t = charactersList.GetChild(i);
			if (DistanceIgnoreX (t.position, bottomCharacterPoint.position) < 10f) {
				t.localPosition += new Vector3 (0f, distance, 0f);
			}
			if (DistanceIgnoreX (t.position, topCharacterPoint.position) < 10f) {
				t.localPosition += new Vector3 (0f, -distance, 0f);
			}
			if (DistanceIgnoreX (t.position, selectedCharacterPoint.position) < 10f) {
				SetCurrentSelectedCharacter (t);
			}
		}
	}
	
	public void SetTransform (int id)
	{
		for (int i = 0; i < charactersList.childCount; i++) {
			Transform t = charactersList.GetChild(i);
			UICharacterConfig config = t.GetComponent<UICharacterConfig>();
			if (config.characterID == id) {
				tt = t;
			}
		}
	}
	
	void Loop ()
	{
		if (tt == null)
			return;
		
		float distance = charactersList.childCount * displacementAmount.y;
		Vector3 pos = charactersList.localPosition;
		int counter = 0;
		// Each pass wraps children at the markers, then steps the list up one slot; the 100-pass
		// cap stops the loop if tt never reaches the selected marker.
		while (DistanceIgnoreX (tt.position, selectedCharacterPoint.position) > 10f && counter < 100) {
			for (int i = 0; i < charactersList.childCount; i++) {
				Transform t = charactersList.GetChild(i);
				if (DistanceIgnoreX (t.position, bottomCharacterPoint.position) < 10f) {
					t.localPosition += new Vector3 (0f, distance, 0f);
				}
				if (DistanceIgnoreX (t.position, topCharacterPoint.position) < 10f) {
					t.localPosition += new Vector3 (0f, -distance, 0f);
				}
				if (DistanceIgnoreX (t.position, topCharacterPoint.position) < 10f) {
					t.localPosition += new Vector3 (0f, -distance, 0f);
				}
			}
			pos = charactersList.localPosition + displacementAmount;
			charactersList.localPosition = pos;
			counter++;
		}
	}
	
	
	IEnumerator AnimateCharacterList (float animationTime, float direction)
	{
		float i = 0f;
		float rate = 1f / animationTime;
		Vector3 initialPosition = charactersList.localPosition;
		Vector3 toPosition = charactersList.localPosition + displacementAmount * direction;
		
		
		while (i<1f) {
			i += rate * Time.deltaTime;
			// The curve reshapes progress for easing; i may pass 1 on the last frame, and Lerp
			// clamps its factor.
			charactersList.localPosition = Vector3.Lerp (initialPosition, toPosition, animationCurve.Evaluate (i));
			yield return 0;
		}
		// Wrapping and reselection run only after the list has settled, then input is re-enabled.
		CheckCharacterPoints ();
		characterButtons [0].enabled = true;
		characterButtons [1].enabled = true;
		isCharacterSelecting = false;
	}
	
	IEnumerator ResetCharacterRotation (Transform character, float time)
	{
		yield return new WaitForSeconds (time);
	}
	
	IEnumerator PerformAnimation(RectTransform target, Vector2 moveFrom, Vector2 moveTo, float animationTime)
	{
		float i = 0f;
		float rate = 1f / animationTime;
		
		while(i < 1f) {
			i += Time.deltaTime * rate;
			target.anchoredPosition = Vector2.Lerp (moveFrom, moveTo, animationCurve.Evaluate (i));
			yield return 0;
		}
	}
	
	IEnumerator CloseAfter (float animationTime)
	{
		yield return new WaitForSeconds (animationTime);
		gameObject.SetActive (false);
	}
	
	float DistanceIgnoreX (Vector3 t1, Vector3 t2)
	{
		// Ignores x so children are matched to markers by height and depth only.
		Vector3 p1 = t1;
		p1.x = 0f;
		Vector3 p2 = t2;
		p2.x = 0f;
		return Vector3.Distance (p1, p2);
	}
}
