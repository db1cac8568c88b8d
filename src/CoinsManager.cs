/*
 * Places coin pickups on board stairs for multiplayer games and pays them out when a player lands
 * on one. Start fills distributedCoinsList with one entry for stair 50 plus randomly chosen
 * stairs, GenerateCoins attaches a coin object to each entry's waypoint, and CheckForCoins removes
 * the entry for a reached stair and reports its coins through the static event and DataManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CoinsManager : MonoBehaviour
{
	public static CoinsManager instance;
	public delegate void InGameCoinsEarned(int earnedCoins, int playerId);
	public static event InGameCoinsEarned inGameCoinsEarned;
	public GameObject coinPrefab;

	/// <summary>
	/// Each stair appears at most once, so CheckForCoins takes the first match only.
	/// </summary>
	internal List<CoinsDistributor> distributedCoinsList;
	private void Awake()
	{
		distributedCoinsList = new List<CoinsDistributor>();
		instance = this;
	}

	void Start () 
	{
		if(GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer)
		{
			DistributeCoins();
		}
	}

	/// <summary>
	/// Stairs are 1-based, so stair N uses waypoint N-1. The coin is removed and the event fires
	/// even when registration is off; true is returned only when the coins are also added to
	/// DataManager.
	/// </summary>
	public bool CheckForCoins(int stair,int playerId)
	{
		var searchList = from cust in distributedCoinsList where (cust.stairID == stair) select cust;
		List<CoinsDistributor> searchRes = searchList.ToList();
		if(searchRes!=null && searchRes.Count > 0)
		{
			int index = distributedCoinsList.IndexOf(searchRes[0]);
			DestroyImmediate(distributedCoinsList[index].coinObject);
			distributedCoinsList.RemoveAt(index);
			// Converts the waypoint from main-camera world space to screen space, then into
			// UI-camera world space, so the opponent coin animation starts over the stair.
			OpponentCoinsObserver.fromTarget = MainUIManager.instance.gamePlayMutliplayer.uiCamera.ScreenToWorldPoint
			(Camera.main.WorldToScreenPoint(BoardView.instace.wayPoints[stair - 1].position));
			OpponentCoinsObserver.fromTarget.z = -10f;
			if (inGameCoinsEarned != null)
				inGameCoinsEarned(searchRes[0].totalCoins,playerId);
			if (DataManager.Instance.isAllowRegisterInGameState)
			{
				DataManager.Instance.inGameCollectedCoins += searchRes[0].totalCoins;
				return true;
			}

			

		}
		return false;
	}

	void DistributeCoins()
	{
		DataManager.Instance.inGameCollectedCoins = 0;
		// Stair 50 pays 1.5 times the room entry fee, truncated: a fee of 5 gives 7.
		if (MultiPlayerManager.selectedRoom != -1)
				distributedCoinsList.Add(new CoinsDistributor { stairID = 50, totalCoins = (int)(DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].entryFee * 1.5f) });
		else
			distributedCoinsList.Add(new CoinsDistributor { stairID = 50 });
		
		// Integer Random.Range excludes the max, so this gives 2 to 4 stairs, each from 1 to 49.
		int similesToDistribute = Random.Range(2, 5);
		List<int> similyStairIds = new List<int>();
		for (int i = 0; i < similesToDistribute; i++)
		{
			int stairId = Random.Range(1, 50);
			while(similyStairIds.Contains(stairId))
			{
				stairId = Random.Range(1, 50);
			}

			similyStairIds.Add(stairId);
			distributedCoinsList.Add(new CoinsDistributor { stairID = stairId });

		}

		// Gives 2 to 5 stairs, each rerolled until it differs from every stair already chosen.
		int chickenToDistribute = Random.Range(2, 6);
		List<int> chickenStairIds = new List<int>();
		for (int i = 0; i < chickenToDistribute; i++)
		{
			int stairId = Random.Range(1, 50);
			while (similyStairIds.Contains(stairId) || chickenStairIds.Contains(stairId))
			{
				stairId = Random.Range(1, 50);
			}

			chickenStairIds.Add(stairId);
			Debug.Log("Chicken Stair :- " + stairId);
			distributedCoinsList.Add(new CoinsDistributor { stairID = stairId});

		}

	}

	IEnumerator GenerateCoins()
	{
		int i = 0;
		while (i < distributedCoinsList.Count)
		{
			GameObject coins = Instantiate(coinPrefab) as GameObject;
			Transform wayPoint = BoardView.instace.wayPoints[distributedCoinsList[i].stairID - 1];
			coins.transform.SetParent(wayPoint);
			coins.transform.localPosition = new Vector3(0.45f, 0.0f, 0.45f);
			coins.transform.localScale = Vector3.one * 0.5f;
			distributedCoinsList[i].coinObject = coins;
			// Waits two frames per coin, spreading instantiation across frames.
			yield return 0;
			yield return 0;
			i++;
		}
	}
}


[System.Serializable]
public class CoinsDistributor
{
	public int stairID;
	public int totalCoins;
	public GameObject coinObject;
}
