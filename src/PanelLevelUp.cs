/*
 * Shows a level-up panel that rolls a random coin amount and one free spin, then presents and
 * credits the rewards one at a time. OpenRewardChest builds parallel text and sprite-index lists
 * and hands them to ShowAllRewards. That coroutine credits each reward through ApplyReward,
 * replays AnimateEach and waits for the isNext flag that Update sets on a click. After the rewards
 * it fades the panel out with HidePanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelLevelUp: MonoBehaviour
{
	public Text levelNumber;
	public Transform motionParent;
	public CanvasGroup panel;
	public Image iconImage;
	public Text descText;
	public Sprite[] rewardImages;
	public AnimationCurve alphaCurve;
	public AnimationCurve motionCurve;
	public AnimationCurve scaleCurve;

	internal bool isNext = false;
	internal Vector3 initialPosition;
	internal Dictionary<LevelUpRewardTypes, int> rewards;


	void Awake()
	{
		// Cached once, before any animation moves motionParent, so every entrance ends at the
		// layout position rather than where the last one stopped.
		initialPosition = motionParent.localPosition;
	}

	void OnEnable ()
	{
		panel.alpha = 1f;
		levelNumber.text = DataManager.Instance.GetLevelInfo ().currentLevelNumber.ToString ();
		OpenRewardChest ();
	}

	void Update ()
	{
		// A click sets isNext and ShowAllRewards polls it to advance, so a click during the
		// entrance animation also counts.
		if (Input.GetMouseButtonDown (0))
		{
			isNext = true;
		}
	}

	public void OpenRewardChest()
	{
		SoundManager.soundInstance.PlayLevelUp ();
		rewards = new Dictionary<LevelUpRewardTypes, int> ();
		// The int overload of Random.Range excludes its upper bound, so the coin reward is 100 to
		// 199.
		rewards.Add (LevelUpRewardTypes.Coins, Random.Range(100, 200));
		rewards.Add (LevelUpRewardTypes.WOF, 1);

		List<string> rewardsText = new List<string>();
		List<int> rewardsImgIdx = new List<int>();

		foreach(KeyValuePair<LevelUpRewardTypes, int> keyValuePair in rewards)
		{
			int rewardValue = keyValuePair.Value;
			switch(keyValuePair.Key)
			{
			case LevelUpRewardTypes.Coins:
				rewardsText.Add (rewardValue + " Coins");
				rewardsImgIdx.Add (0);
				break;
			case LevelUpRewardTypes.WOF:
				rewardsText.Add (rewardValue + "Free Spin ");
				rewardsImgIdx.Add (1);
				break;
			}
		}

		StartCoroutine (ShowAllRewards(rewardsText, rewardsImgIdx));
	}

	/// <summary>
	/// Credits only the entry at position counter in the dictionary walk, the same walk that built
	/// the display lists, so the shown text and the credited reward match.
	/// </summary>
	void ApplyReward(int counter)
	{
		int i = 0;
		foreach(KeyValuePair<LevelUpRewardTypes, int> keyValuePair in rewards)
		{
			int rewardValue = keyValuePair.Value;
			if(counter == i)
			{
				switch(keyValuePair.Key)
				{
				case LevelUpRewardTypes.Coins:
					DataManager.Instance.gameCoins += rewardValue;
					DataManager.Instance.coinsEarned += rewardValue;
					break;
				case LevelUpRewardTypes.WOF:
					DataManager.Instance.freeSpin += rewardValue;
					break;
				}
			}
			i++;
		}
	}

	IEnumerator ShowAllRewards(List<string> rewardTexts, List<int> rewardSprites)
	{
		int totalRewards = rewardTexts.Count;
		int counter = 0;
		motionParent.localScale = Vector3.zero;
		yield return new WaitForSeconds (1.0f);
		for(int i=0; i<rewardTexts.Count; i++)
		{
			descText.text = rewardTexts[i];
			iconImage.sprite = rewardImages[rewardSprites[i]];
			// AnimateEach is started by name so that this name-based stop can cancel an entrance
			// still running from the previous reward.
			StopCoroutine("AnimateEach");
			StartCoroutine ("AnimateEach");
			ApplyReward (counter);
			counter++;
			isNext = false;
			// counter never exceeds totalRewards here, so the panel waits for a click after every
			// reward, including the last, before fading out.
			if(counter <= totalRewards)
			{
				while(!isNext)
				{
					yield return 0;
				}
			}
		}
		StartCoroutine (HidePanel());
	}

	IEnumerator AnimateEach()
	{
		isNext = false;
		float rate = 2;
		float i = 0.0f;
		Vector3 fromPos = initialPosition + Vector3.down * 300f;
		Vector3 toPos = initialPosition;
		while(i<1.0f)
		{
			// At rate 2 the entrance lasts about half a second, scaling from half size while
			// rising 300 units into place.
			i+=(rate*Time.deltaTime);
			motionParent.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one, scaleCurve.Evaluate (i));
			motionParent.localPosition = Vector3.Lerp(fromPos, toPos, motionCurve.Evaluate (i));
			yield return 0;
		}
	}

	IEnumerator HidePanel()
	{
		// At rate 2.5 the fade takes about 0.4 seconds. Deactivating afterwards means the next
		// activation runs OnEnable again and rolls new rewards.
		float rate = 2.5f;
		float i = 1.0f;
		while(i>0.0f)
		{
			i-=(rate*Time.deltaTime);
			panel.alpha = alphaCurve.Evaluate (i);
			yield return 0;
		}
		gameObject.SetActive (false);
	}
}
