/*
 * Drives one player's seat in the match HUD: name, level, coins, picture, board position, turn
 * timer, turn indicator and a row of power badges. InitializePlayerInfo binds the seat to a
 * PlayerControl. It must run before the power methods because it creates the powerItems list.
 * While the component is enabled, stair-climb and fake-profile events keep the position and name
 * current. Badges are keyed by PowerType, and at most one per type is kept in powerItems.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class PlayerObserver : MonoBehaviour {

	public Text playerNameText;
	public Text playerCoinsText;
	public Text playerLevelText;
	public Image playerProfilePicture;
	public Sprite profilePicBG;
	public RectTransform playerPowerContainer;

	public Image timerImage;
	public Color greenColor;

	public Image turnIndicatorImage;

	public int index;
	public OpponentCoinsObserver coinObserver;
	public AnimationCurve timerCurve;
	public AnimationCurve turnIndicatorCurve;
	public Text playerPosition;

	public GameObject powerPrefab;

	[SerializeField]
	internal PlayerControl thisPlayer;
	internal Sprite[] snlImages;

	internal List<PowerItem> powerItems;


	void OnEnable()
	{
		PlayerControl.stairClimb 		+= PlayerControl_stairClimb;
		FakePlayer.onFakeProfileLoaded 	+= FakePlayer_onFakeProfileLoaded;
	}

	void OnDisable()
	{
		PlayerControl.stairClimb 		-= PlayerControl_stairClimb;
		FakePlayer.onFakeProfileLoaded 	-= FakePlayer_onFakeProfileLoaded;
	}

	public void InitializePlayerInfo(PlayerControl player, Sprite[] snlImg)
	{
		// Resets the picture to the background sprite. A downloaded picture later replaces it only
		// for seats whose index is above zero.
		playerProfilePicture.sprite = profilePicBG;
		timerImage.color = Color.gray;
		thisPlayer = player;
		snlImages = snlImg;

		RefreshPlayerContent ();
		coinObserver.SetPlayer (player.playerId);
		playerPosition.text = player.currentStairPosition.ToString ();
		// Destroys the existing badge objects before the list is recreated, so the container and
		// the new empty list start in step.
		RemovePowerData ();

		powerItems = new List<PowerItem> ();
	}

	public void RefreshPlayerContent()
	{
		// A seat has its turn when GameManager's turn counter equals this player's id.
		TurnIndicator (GameManager.Instance.turnCounter.Equals(thisPlayer.playerId));
		playerPosition.text = thisPlayer.currentStairPosition.ToString ();
	}

	public void SetTimerInfo(int seconds, float i)
	{
		// i is the elapsed fraction of the turn. At 0.25 the ring is 75% full and its colour sits
		// at the timer curve's value between green and red.
		timerImage.fillAmount = 1.0f - i;
		timerImage.color = Color.Lerp (greenColor, Color.red, timerCurve.Evaluate (i));
	}

	public void ShowView(bool show = true)
	{
		timerImage.fillAmount = 1.0f;
		timerImage.color = Color.gray;
	}

	public void SetPlayerInfo(SNLPlayerInfo playerInfo)
	{
		playerNameText.text = playerInfo.name;
		playerLevelText.text = DataManager.Instance.GetLevelInfo (playerInfo).currentLevelNumber.ToString();
		playerCoinsText.text = playerInfo.userCoins.ToString();
		coinObserver.Initialize (playerInfo.userCoins);

		// Seats with index 0 never download a picture here.
		if (index > 0) {
			// Running on DataManager's instance lets the download continue even if this seat's
			// object is deactivated.
			DataManager.Instance.StartCoroutine (FetchProfilePic (playerInfo.profilePic));
		}

		if (thisPlayer != null) {
			thisPlayer.name = playerInfo.name;
		}
	}

	public void TurnIndicator(bool isMyTurn)
	{
		timerImage.color = Color.gray;

		StartCoroutine (FadeTurnIndicator (isMyTurn));
	}

	public void SetPowerOfType(string name, string message, int turn, Vector3 worldPos, PowerType type)
	{
		// If a badge of this type already exists it is refreshed in place; otherwise a new one is
		// spawned under the container.
		if (powerItems.Where (i => i.powerType == type).Count () > 0) {
			int index = powerItems.FindIndex(i => i.powerType == type);
			powerItems[index].RefreshPowerContent(name, message, turn, worldPos);
		} else {
			GameObject item = Instantiate (powerPrefab) as GameObject;
			item.transform.SetParent (playerPowerContainer);
			// Scale is reset after parenting because SetParent keeps world scale by default, which
			// would carry over the container's scaling.
			item.transform.localScale = Vector3.one;
			item.GetComponent<PowerItem> ().SetPowerInfo (name, message, turn, worldPos,type);
			powerItems.Add (item.GetComponent<PowerItem> ());
		}
	}

	public void RemovePowerOfType(PowerType type)
	{
		if (powerItems.Where (i => i.powerType == type).Count () > 0) {
			int index = powerItems.FindIndex(i => i.powerType == type);
			// The badge removes itself and is dropped from the list, keeping the list and the
			// container in step.
			powerItems [index].RemoveThisPower ();
			powerItems.RemoveAt (index);
		}
	}

	public void RefreshPowerOfType(PowerType type, string msg, int turn)
	{
		if (powerItems.Where (i => i.powerType == type).Count () > 0) {
			int index = powerItems.FindIndex (i => i.powerType == type);
			powerItems [index].RefreshPowerContent (msg, turn);
		}
	}

	void PlayerControl_stairClimb (int playerId, int stairNumber)
	{
		// The static event fires for every player, so only a matching player id updates this
		// seat's label.
		if (thisPlayer.playerId == playerId) {
			playerPosition.text = stairNumber.ToString ();
		}
	}

	void RemovePowerData()
	{
		int childrenObj = playerPowerContainer.childCount;

		for (int i = 0; i < childrenObj; i++) {
			Destroy (playerPowerContainer.GetChild (i).gameObject);
		}
	}

	void SetPowerData()
	{
		ChestPowersDataTemplate currentChestPowersDataTemplate = GameManager.Instance.chestPowerDataTemplate;
		RemovePowerData ();
	}

	void FakePlayer_onFakeProfileLoaded ()
	{
		// Only in fake multiplayer, and only for the seat holding player id 1, the loaded fake
		// profile overwrites the HUD info and the board character's name.
		if (GlobalProperties.isFakeMultiplayer && thisPlayer.playerId == 1) {
			SetPlayerInfo (FakePlayer.instance.fakePlayerInfo);
			BoardView.instace.players [1].GetComponent<UICharacterConfig> ().SetPlayerName (FakePlayer.instance.fakePlayerInfo.name);
		}
	}

	IEnumerator FadeTurnIndicator(bool isEnabled)
	{
		// On this player's turn the dark overlay fades from 0.75 alpha to clear and drains from
		// fill origin 1 while the seat pulses. Otherwise the overlay is enabled, fades in and
		// fills, ending enabled.
		if (!isEnabled) {
			turnIndicatorImage.enabled = true;
		} else {
			StartCoroutine (InOutTurnIndicator ());
		}

		float rate = 2.0f;
		float i = 0.0f;

		float from = isEnabled ? 0.75f : 0.0f;
		float to = isEnabled ? 0.0f : 0.75f;

		float fromFill = isEnabled ? 1 : 0 ;
		float toFill = isEnabled ? 0 : 1 ;

		turnIndicatorImage.fillOrigin = isEnabled ? 1 : 0;

		while(i<1.0f)
		{
			i+=Time.deltaTime*rate;
			turnIndicatorImage.color = Color.Lerp (new Color(0.0f, 0.0f, 0.0f, from), new Color(0.0f, 0.0f, 0.0f, to), i);
			turnIndicatorImage.fillAmount = Mathf.Lerp(fromFill, toFill, i);
			yield return 0;
		}
		turnIndicatorImage.enabled = !isEnabled;
	}

	IEnumerator InOutTurnIndicator()
	{
		float rate = 1.0f;
		float i = 0.0f;
		Transform target = GetComponent<Transform>();
		while(i<1.0f)
		{
			i+=Time.deltaTime*rate;
			// turnIndicatorCurve shapes the pulse between normal size and 1.6 times; the curve's
			// end value decides the final scale.
			target.localScale = Vector3.Lerp(Vector3.one, Vector3.one*1.6f, turnIndicatorCurve.Evaluate(i));
			yield return 0;
		}
	}	

	IEnumerator FetchProfilePic(string uri)
	{
		WWW w = new WWW(uri);
		yield return w;
		// When the download fails, the background sprite stays and only a log line is written.
		if( w.error == null)
		{
			Texture2D texture = w.texture;
			if(texture!=null)
			{
				playerProfilePicture.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(texture.width*0.5f, texture.height*0.5f));
			}
		}
		else
		{
			Debug.Log("Profile Pic not fetched..");
		}

	}
}
