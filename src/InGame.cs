/*
 * Drives the in-game UI. It shows one tag and one floating display label per player, and while a
 * player walks, each display label is eased toward the point above its player. It freezes time on
 * pause only in single-player, when no fade view is up and the camera is in one of four modes. It
 * also fills a grid with 100 numbered cells, swapping snake or ladder cells to an icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGame : MonoBehaviour {



	public GameObject numberPrefab;
	public GameObject sideStairPanel;
	
	/// <summary>
	/// Both tag lists are indexed by player index, and createTagLabel touches the first four
	/// entries of each.
	/// </summary>
	public List<UILabel> playerTag=new List<UILabel>();

	public List<UILabel> playerDisplayTag;

	internal List<GameObject> numberObjects;
	internal SpringPanel thisSpring;

	public Transform grid;
	
	
	public Color defaultTop;
	public Color defaultBottom;
	
	void Start()
	{
		if (grid.parent.GetComponent<SpringPanel>() != null) 
		{
			// When a SpringPanel is present, it springs the grid's parent toward y = -5000 with
			// strength 15.
			grid.parent.GetComponent<SpringPanel>().target=new Vector3(0,-5000,0);
			grid.parent.GetComponent<SpringPanel>().enabled=true;

			grid.parent.GetComponent<SpringPanel>().strength=15f;
				
		}
	}


	void Update()
	{
		if(GameManager.Instance.isWalking==true && GameManager.Instance.gameState==GameManager.GameFlow.Playing)
		{
			MaintainPositionDIsplayLabel();
		}
	}



	public void OnPause () {
		if(GameManager.Instance.isFadeViewActivated==false)
		{
		if(CameraScenematic.instance.cameraMode==CameraScenematic.CameraMode.Normal || CameraScenematic.instance.cameraMode==CameraScenematic.CameraMode.None || CameraScenematic.instance.cameraMode==CameraScenematic.CameraMode.DiceTray || CameraScenematic.instance.cameraMode==CameraScenematic.CameraMode.WiningMode)
		{
				if(GlobalProperties.isMultiplayer==false){
					Time.timeScale=0;
				}
			}
		}
	}

	public void MaintainPositionDIsplayLabel()
	{
			for(int i=0;i<GameManager.Instance.Players.Count;i++)
			{

			
				// Projects a point 2.5 units above the player into screen space and drops z. Lerp
				// factor deltaTime*15 moves about a quarter of the gap per frame at 60 fps.
				Vector3 screenPositon=DiceSwipeControl.Instance.dicePlayCam.WorldToScreenPoint(GameManager.Instance.Players[i].transform.position+(Vector3.up*2.5f));
				screenPositon.z=0;
				playerDisplayTag[i].transform.position=Vector3.Lerp(playerDisplayTag[i].transform.position,screenPositon,Time.deltaTime*15);

			}

	}

	public void SetPositionOfDisplayLabel(List<Vector3> positionLabel)
	{
		for(int i=0;i<positionLabel.Count;i++)
		{
			playerDisplayTag[i].transform.position=positionLabel[i];
		}
	}



	public void createTagLabel(int number)
	{
		// Hides all four first, so calling again with a smaller count hides the extra players.
		for(int i=0;i<4;i++)
		{
			playerTag[i].gameObject.SetActive(false);
			playerDisplayTag[i].gameObject.SetActive(false);
		}
		for(int i=0;i<number;i++)
		{
			playerTag[i].gameObject.SetActive(true);
			playerDisplayTag[i].gameObject.SetActive(true);
		}
	}

	public void setTextToLabel(int playerIndex,string name,int postion)
	{
		playerTag[playerIndex].text=name+" : "+postion;
		playerDisplayTag[playerIndex].text=name+" : "+postion;
	}

	
	public void SetStairVerticleView()
	{
		numberObjects = new List<GameObject>();
		for (int i=0; i<100; i++) {
			GameObject asset = Instantiate (numberPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			asset.transform.parent=grid;
			asset.transform.localScale=Vector3.one;
			asset.transform.GetChild(0).GetComponent<UILabel>().text=""+(i+1);
			// The snake check runs first, so a cell that is both snake and ladder shows only the
			// snake icon (child 1), not the ladder icon (child 2).
			if(SandLGenration.Instance.CheckForSnakePostion(i+1)>0)
			{
				asset.transform.GetChild(1).gameObject.SetActive(true);
				asset.transform.GetChild(0).gameObject.SetActive(false);
			}
			else if(SandLGenration.Instance.CheckForLadderPostion(i+1)>0)
			{
				asset.transform.GetChild(2).gameObject.SetActive(true);
					asset.transform.GetChild(0).gameObject.SetActive(false);
			}

			numberObjects.Add (asset);
		}

		// Asks UIGrid to lay out the newly parented cells.
		grid.GetComponent<UIGrid>().repositionNow=true;
		
	}
	
	
	public void SetCurrentStair(int currentStair)
	{
	}

	public void inviteFacebookFriends()
	{
	}






}
