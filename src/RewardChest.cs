/*
 * Rolls random rewards each time the chest is enabled and applies the coin and mini-game rewards
 * to DataManager right away. The rewards become parallel lists of text and sprite index.
 * ShowAllRewards walks these lists, waiting for a mouse click between entries, then fades the
 * panel and deactivates the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardChest : MonoBehaviour
{
		public Transform motionParent;

		public CanvasGroup panel;

		public Image iconImage;

		public Text descText;

		public Sprite[] rewardImages;

		public AnimationCurve alphaCurve;
		public AnimationCurve motionCurve;
		public AnimationCurve scaleCurve;

		/// <summary>
		/// Set by any left click in Update and cleared before each reward is shown; ShowAllRewards
		/// waits on it to advance.
		/// </summary>
		internal bool isNext;

		void OnEnable ()
		{
				OpenRewardChest ();
		}

		void Update ()
		{
				if (Input.GetMouseButtonDown (0)) {
						isNext = true;
				}
		}

		public void OpenRewardChest ()
		{
				Dictionary<TypeOfReward,int> rewardObjects = GetRewardObjects ();
				List<string> rewardsText = new List<string> ();
				List<int> rewardSprites = new List<int> ();
				foreach (KeyValuePair<TypeOfReward, int> item in rewardObjects) {
						int val = item.Value;
						switch (item.Key) {
						case TypeOfReward.Coins:
								rewardsText.Add (val + " Free coins ");
								// Sprite indices map into rewardImages: 0 coins, 1 magic chest, 2
								// mini games, 3 gems.
								rewardSprites.Add (0);
								DataManager.Instance.gameCoins += val;
								break;
						case TypeOfReward.MagicChest:
								rewardsText.Add (val + " Free Magical chest ");
								rewardSprites.Add (1);
								break;
						case TypeOfReward.MiniGames:
								string minigameText = val + " Free Mini Games to play ";
								rewardSprites.Add (2);
								for (int i = 0; i < val; i++) {
										// Integer Range excludes its upper bound, so index runs
										// from 0 to the count of MiniGamesType values minus one,
										// and the same game can be drawn twice.
										int index = UnityEngine.Random.Range (0, Enum.GetValues (typeof(MiniGamesType)).Length);
										MiniGamesType type = (MiniGamesType)index;
										minigameText += "\n" + type.ToString ();

										DataManager.Instance.SetMiniGameState (type, 1);
								}
								rewardsText.Add (minigameText);

								break;

						case TypeOfReward.Gems:
								rewardsText.Add (val + " Free Gems");
								rewardSprites.Add (3);
								break;
						}
				}


				StartCoroutine (ShowAllRewards (rewardsText, rewardSprites));
		}

		Dictionary<TypeOfReward, int> GetRewardObjects ()
		{
				Dictionary<TypeOfReward, int> rward = new Dictionary<TypeOfReward, int> ();

				foreach (TypeOfReward item in Enum.GetValues(typeof(TypeOfReward))) {

						// Each enum value doubles as its percent chance; a type with value 30 is
						// added when the 0 to 99 roll is below 30.
						if (UnityEngine.Random.Range (0, 100) < (int)item) {
								switch (item) {
								case TypeOfReward.Coins:
										// Range(50, 75) yields 50 to 74, scaled by level; at level
										// 3 coins range from 150 to 222.
										rward.Add (item, UnityEngine.Random.Range (50, 75) * DataManager.currentLevel.currentLevelNumber);
										break;
								case TypeOfReward.MagicChest:
										rward.Add (item, UnityEngine.Random.Range (1, 4));
										break;
								case TypeOfReward.MiniGames:
										rward.Add (item, UnityEngine.Random.Range (1, 4));
										break;
								case TypeOfReward.Gems:
										rward.Add (item, UnityEngine.Random.Range (1, 4));
										break;
								}
						}
				}

				// Guarantees at least one reward, so the chest never opens empty.
				if (rward.Count == 0) {
						rward.Add (TypeOfReward.Coins, UnityEngine.Random.Range (50, 75) * DataManager.currentLevel.currentLevelNumber);
				}

				return rward;

		}

		IEnumerator ShowAllRewards (List<string> rewardTexts, List<int> rewardSprites)
		{
				int totalRewards = rewardTexts.Count;
				int counter = 0;


				for (int i = 0; i < rewardTexts.Count; i++) {
						descText.text = rewardTexts [i];
						iconImage.sprite = rewardImages [rewardSprites [i]];
						counter++;
						// Restarting by name stops the previous reward's animation, so only one
						// animation drives the panel.
						StopCoroutine ("AnimateEach");
						StartCoroutine ("AnimateEach");

				
						isNext = false;
						if (counter <= totalRewards) {
								while (!isNext) {
										yield return 0;
								};
						}
				}
			
				StartCoroutine (HidePanel ());
		}

		IEnumerator AnimateEach ()
		{
				isNext = false;
				float rate = 2f;
				float i = 0;
				while (i < 1f) {
						i += rate * Time.deltaTime;
						panel.alpha = alphaCurve.Evaluate (i);
						motionParent.localScale = Vector3.Lerp (Vector3.one * 0.5f, Vector3.one, scaleCurve.Evaluate (i));
						motionParent.localPosition = Vector3.Lerp (Vector3.down * 300f, Vector3.zero, motionCurve.Evaluate (i));

						yield return 0;
				}

		}

		IEnumerator HidePanel ()
		{
				// At rate 2.5 the fade takes about 0.4 seconds; disabling afterwards means the
				// next enable rolls fresh rewards.
				float rate = 2.5f;
				float i = 1f;
				while (i > 0f) {
						i -= rate * Time.deltaTime;
						panel.alpha = alphaCurve.Evaluate (i);
						yield return 0;
				}

				gameObject.SetActive (false);
		}
}
