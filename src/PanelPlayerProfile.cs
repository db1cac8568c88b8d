/*
 * Shows the player's profile and lifetime statistics read from DataManager. Each enable refills
 * the fields and plays a slide-up with a slight scale-in and a fade-in. OnClose plays the reverse,
 * and the movement coroutine deactivates the object once it ends at the lowered start position.
 * The name is kept current by an observer registered in Start rather than by the enable-time
 * refresh.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PanelPlayerProfile : MonoBehaviour {

	public Text playerNameText;
	public Text playerXPLevelNameText;
	public Text playerXPText;
	public Text playerGemsText;
	public Text playerCoinsText;
	public Image playerXpLevelImage;
	public Image playerProfilePicture;

	public Text playerTrophiesText;
	public Text highestTophiesText;
	public Text gamesWonText;
	public Text gamesPlayedText;
	public Text totalDiceRolledText;
	public Text coinsEarnedText;
	public Text gemsEarnedText;
	public Text longestGameText;
	public Text shortestGameText;
	public Text winningGameStreakText;
	public Text loosingGameStreakText;


	public RectTransform mainPanel;
	public AnimationCurve scaleAnimationCurve;
	public CanvasGroup thisCanvasGroup;

	Vector3 panelInitialPosition;

	void Start()
	{
		// Registered only once, in Start. InitializePlayerData does not touch the name, so it
		// changes only through this observer.
		DataManager.AddUserNameValueObserver (ObserveName);
	}

	void OnEnable()
	{
		// Resting point 100 units below centre. MovementAnimation compares its target against this
		// value to tell closing from opening.
		panelInitialPosition = new Vector3 (0, -100, 0);

		StartCoroutine (MovementAnimation (panelInitialPosition, Vector3.zero, Vector3.one * 0.95f, Vector3.one, 0.25f));
		StartCoroutine (AlphaAnimation (0, 1, 0.3f));
		InitializePlayerData();
	}

	public void OnClose()
	{
		StartCoroutine (MovementAnimation (Vector3.zero, panelInitialPosition, Vector3.one, Vector3.one * 0.95f, 0.3f));
		StartCoroutine (AlphaAnimation (1, 0, 0.3f));
	}

	void ObserveName()
	{
		playerNameText.text = DataManager.Instance.userName;
	}

	void InitializePlayerData()
	{
		CurrentLevelIndicator playerLevelIndicator = DataManager.Instance.GetLevelInfo ();
		SNLInGameStatistics snlStats = DataManager.Instance.GetPlayerInGameStates ();

		playerXPLevelNameText.text = playerLevelIndicator.currentLevelName;
		playerXPText.text = playerLevelIndicator.currentLevelDescriptor;
		// currentLevelProgress is read as a percentage, so 40 fills the XP bar to 0.4.
		playerXpLevelImage.fillAmount = playerLevelIndicator.currentLevelProgress / 100.0f;
		playerGemsText.text = DataManager.Instance.userGems.ToString ();
		playerCoinsText.text = DataManager.Instance.gameCoins.ToString ();

		playerTrophiesText.text = DataManager.Instance.userTrophies.ToString ();
		highestTophiesText.text = DataManager.Instance.highestTrophies.ToString ();
		gamesWonText.text = DataManager.Instance.totalWon.ToString ();
		// Games played is derived as wins plus losses; 12 won and 8 lost shows 20.
		gamesPlayedText.text = (DataManager.Instance.totalWon + DataManager.Instance.totalLost).ToString ();
		coinsEarnedText.text = DataManager.Instance.coinsEarned.ToString ();
		gemsEarnedText.text = DataManager.Instance.gemsEarned.ToString ();
		winningGameStreakText.text = DataManager.Instance.winningSteak.ToString ();
		loosingGameStreakText.text = DataManager.Instance.loosingSteak.ToString ();
		// Total dice rolled is the sum of the six per-face counters.
		totalDiceRolledText.text = (snlStats.total1Dice + snlStats.total2Dice + snlStats.total3Dice + snlStats.total4Dice + snlStats.total5Dice + snlStats.total6Dice).ToString ();
		longestGameText.text = DataManager.Instance.longestGame.ToString();
		shortestGameText.text = DataManager.Instance.shortestGame.ToString();
	}

	IEnumerator MovementAnimation(Vector3 fromPosition, Vector3 toPosition, Vector3 fromScale, Vector3 toScale, float time = 0.5f)
	{
		// rate is the reciprocal of the duration. A 0.25 s call advances i by four times the frame
		// time and finishes in about a quarter second.
		float rate = 1 / time;
		float i = 0.0f;
		while (i <1.0f)
		{
			i += Time.deltaTime * rate;
			mainPanel.transform.localPosition = Vector3.Lerp (fromPosition, toPosition, scaleAnimationCurve.Evaluate (i));
			mainPanel.transform.localScale = Vector3.Lerp (fromScale, toScale, scaleAnimationCurve.Evaluate (i));
			yield return 0;
		}

		// Only the closing call ends at panelInitialPosition, so only it deactivates the panel;
		// the opening call ends at Vector3.zero.
		if (toPosition == panelInitialPosition) {
			gameObject.SetActive (false);
		}
	}

	IEnumerator AlphaAnimation(int fromAlpha, int toAlpha, float time = 0.5f)
	{
		float rate = 1 / time;
		float i = 0.0f;
		while (i <1.0f)
		{
			i += Time.deltaTime * rate;
			// The fade is linear, and fromAlpha and toAlpha are ints, so only whole values such as
			// 0 and 1 can be passed.
			thisCanvasGroup.alpha = Mathf.Lerp (fromAlpha, toAlpha, i);
			yield return 0;
		}
	}
}
