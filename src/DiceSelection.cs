/*
 * Runs a carousel of UI dice. On enable it gathers the children of diceParent, slides each one in
 * from a shared start point to a staggered slot, and records each slot as its slide ends. Left and
 * right slides move every die one slot through the recorded positions, then record them again in
 * die order. SelectDice reads the die nearest the front slot and passes its prefab and kind to
 * DiceSwipeControl. It then slides all dice away, as MainMenu also does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class DiceSelection : MonoBehaviour {

	public Transform diceParent;
	public Color fogColor;
	public AnimationCurve moveCurve;
	public GameObject[] dicePrefabs;

	/// <summary>
	/// Dice in the child order of diceParent, rebuilt by InitDices on each enable.
	/// </summary>
	private List<Transform>uiDice;
	private int totalDice;
	private int currentSelectedDice;

	/// <summary>
	/// Slot positions the carousel rotates through. Each finished SlideDice fills it, and each
	/// SlidePanel rebuilds it in uiDice order. The slide buttons wait until it holds at least one
	/// entry per die.
	/// </summary>
	private List<Vector3>objectPrevPositions;
	/// <summary>
	/// Stays true for the whole of a SlidePanel run, so the slide buttons cannot start a second
	/// slide on top of it.
	/// </summary>
	private  bool  isPanelRunning;

	void OnEnable()
	{
		InitDices();
	}

	public void MainMenu()
	{
		for (int i = 0; i < uiDice.Count; i++) {
			StartCoroutine(SlideDice(uiDice[i],uiDice[i].localPosition,new Vector3(800,0,-3000),0.7f));
		}

	}
	
	public void SlideRight()	{
		if(!isPanelRunning && objectPrevPositions.Count >= uiDice.Count)
		{
			// Takes SlidePanel's isLeft branch, where each die moves to the slot of the die before
			// it in uiDice order and the first die wraps to the last.
			StartCoroutine(SlidePanel(1,true));	
		}

	}
	
	public void SlideLeft()	{
		if(!isPanelRunning && objectPrevPositions.Count >= uiDice.Count)
		{
			// Takes the other branch, where each die moves to the slot of the next die and the
			// last die wraps to the first.
			StartCoroutine(SlidePanel(1,false));
		}
		
	}
	

	public void SelectDice()
	{
		// Needs at least one die; with none, this stays null and the GetComponent call below
		// throws. A type that matches no case leaves DiceSwipeControl unchanged, but the dice
		// still slide out.
		Transform selectedDice = null;
		
		// Picks the die whose z is nearest the -1500 front slot, so a die is found even mid-slide.
		for (int i = 0; i < uiDice.Count; i++) {
			if(selectedDice == null || Mathf.Abs(uiDice[i].localPosition.z + 1500) < Mathf.Abs(selectedDice.localPosition.z + 1500))
			{
				selectedDice = uiDice[i];
			}
		}
		
		// Uses the die nearest the front slot at z = -1500.
		switch(selectedDice.GetComponent<RandomRotation>().typeOfDice)
		{
		case DiceType.regularDice:
			DiceSwipeControl.Instance.isTriangularDice=false;
			DiceSwipeControl.Instance.orignalDice = dicePrefabs[0];
			break;
		case DiceType.Octagonal:
			DiceSwipeControl.Instance.isTriangularDice=false;
			DiceSwipeControl.Instance.orignalDice = dicePrefabs[1];
			break;
		case DiceType.TriangularDice:
			DiceSwipeControl.Instance.isTriangularDice=true;
			DiceSwipeControl.Instance.orignalDice = dicePrefabs[2];
			break;
		}
		// Every die goes to the same point (800, 0, -3000), and each finished slide appends that
		// point to objectPrevPositions.
		for (int i = 0; i < uiDice.Count; i++) {
			
			StartCoroutine(SlideDice(uiDice[i],uiDice[i].localPosition,new Vector3(800,0,-3000),0.7f));
		}
	}
	
	
	
	public void InitDices()
	{
		// Rebuilt on every enable, so dice added to or removed from diceParent are picked up.
		uiDice = new List<Transform>();
		uiDice.Clear();
		for (int i = 0; i < diceParent.childCount; i++) {
			uiDice.Add(diceParent.GetChild(i));
		}
			
		SetDicesAtPositions();
	
	}
	
	private void SetDicesAtPositions()
	{
		// A fresh list that refills as each intro slide below finishes, so the slide buttons stay
		// blocked until every die has landed.
		objectPrevPositions = new List<Vector3>();
		objectPrevPositions.Clear();
		
		
		float zPos =-1500;
		float xPos = 0;
		
		for (int i = 0; i < uiDice.Count; i++) {
			
			if(i!=0)
			{
				// The gap grows by 200 each step, so x runs 0, -350, -900, -1650 for the first
				// four dice.
				xPos -= 350*i - (150)*(i-1);	
			}
			
			
			// Every die starts from (-1100, 0, 1000). The z targets run -1500, -500, 500, and so
			// on, so die 0 takes the front slot.
			StartCoroutine(SlideDice(uiDice[i],new Vector3(-1100,0,1000),new Vector3(xPos, 0,zPos),0.7f));

			zPos += 1000;
		}
	
	}
	
	private IEnumerator SlidePanel(float time,bool isLeft)
	{
	
		isPanelRunning = true;
		float rate = 1f/time;
		float t = 0;		
		
		Transform selectedObject = null;
		
		if(!isLeft)
		{
			// Picks the rearmost die, the one with the largest z; a tie keeps the earlier die.
			for (int i = 0; i < uiDice.Count; i++) {
				if(selectedObject==null)
				{
					selectedObject = uiDice[i];
				}
				if(uiDice[i].localPosition.z >  selectedObject.localPosition.z)
				{
					selectedObject = uiDice[i];
				}
			} 
			
			
			
			while(t<1)
			{
								
				t += Time.deltaTime * rate; 	// Increamenting the time variable 			
				
				for (int i = 0; i < uiDice.Count; i++) {
					
					if(uiDice[i] == selectedObject)
					{
						// The picked die uses Slerp, which interpolates around the origin and so
						// follows a curved path, while the rest use Lerp. Each step blends from
						// the current position toward the target, so a die lands exactly once the
						// curve value reaches 1.
						selectedObject.localPosition = Vector3.Slerp(selectedObject.localPosition,i==uiDice.Count-1?objectPrevPositions[0]:objectPrevPositions[i+1],moveCurve.Evaluate(t));
					}
					else
					{
						uiDice[i].localPosition = Vector3.Lerp(uiDice[i].localPosition,i==uiDice.Count-1?objectPrevPositions[0]:objectPrevPositions[i+1],moveCurve.Evaluate(t));
					}
					
				}
				
				
				yield return 0;
			}
			
		}
		else
		{
			for (int i = 0; i < uiDice.Count; i++) {
				// Needs an exact float match on the front z. If no die sits exactly at -1500,
				// selectedObject stays null and every die takes the Lerp path.
				if(uiDice[i].localPosition.z == -1500)
				{
					selectedObject = uiDice[i];
					break;
				}
			}	
			
			
			while(t<1)
			{
				
				t += Time.deltaTime * rate; 	// Increamenting the time variable 
				
				for (int i = 0; i < uiDice.Count; i++) {
					
					if(uiDice[i] == selectedObject)
					{
						selectedObject.localPosition = Vector3.Slerp(selectedObject.localPosition,i==0?objectPrevPositions[uiDice.Count-1]:objectPrevPositions[i-1],moveCurve.Evaluate(t));
					}
					else
					{
						uiDice[i].localPosition = Vector3.Lerp(uiDice[i].localPosition,i==0?objectPrevPositions[uiDice.Count-1]:objectPrevPositions[i-1],moveCurve.Evaluate(t));
					}
					
				}	
								
				yield return 0;
			}			
		}
		
		
		// Records the slots again in uiDice order, so index i holds die i's position for the next
		// slide.
		objectPrevPositions.Clear();
		
		for (int i = 0; i < uiDice.Count; i++) {
			objectPrevPositions.Add(uiDice[i].localPosition);
		}
		
					
		// Waits one more frame before releasing the guard.
		yield return 0;
	
		isPanelRunning = false;

	}
	
	/// <summary>
	/// Places the die at fromPos, then eases it toward toPos over roughly time seconds using
	/// moveCurve.
	/// </summary>
	private IEnumerator SlideDice(Transform dice,Vector3 fromPos , Vector3 toPos,float time)
	{
		float rate = 1f/time;
		float t = 0;
		
		dice.localPosition = fromPos;
		
		
		while(t<1)
		{
			t += rate*Time.deltaTime;
			dice.localPosition = Vector3.Lerp (dice.localPosition,toPos,moveCurve.Evaluate (t));
			
			yield return 0;	
		}
		
		
		// Appends the landing point, one entry per finished slide, including the slides started by
		// MainMenu and SelectDice.
		objectPrevPositions.Add(dice.localPosition);	
		yield return 0;
		
		
	}
}
