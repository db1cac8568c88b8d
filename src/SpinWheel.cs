/*
 * Runs a prize wheel. A spin picks a reward by rarity roll, rotates the wheel along a random curve
 * to that reward's slot, then pays the reward into DataManager. OnEnable loads the stored gem
 * price and calls SetWOFConfig, which overwrites each prize's amount, rarity and description from
 * DataManager and rebuilds the rarity buckets. A spin costs one free spin or gemsForSpinWheel
 * gems. A gem spin doubles the price, and a free spin resets it to 10; both save it under
 * SpinGemsPrice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpinWheel : MonoBehaviour
{
    public Transform wheel;
    public List<AnimationCurve> animationCurves;
    private Transform startAngle;
    public float anglePerItem;
    private int randomNumber;
    private int itemNumber;
    public List<Reward> prize;

    private List<Reward> easyReward = new List<Reward>();
    private List<Reward> mediumReward = new List<Reward>();
    private List<Reward> hardReward = new List<Reward>();
    private List<Reward> rareReward = new List<Reward>();
    private int randomNumberForRewardRarity;
    private Reward randomItem;

    public Image rewardedPriceImage;
    public Text rewardedPrizeName;
    public Text rewardedPrizeDescription;

    public Button spinButton;
    public Button backButton;

    public Button spinWithGemsButton;

    public TweenScale scaleAnimation;

    int gemsForSpinWheel = 10;
    public Text gemText;
    public Text spinWheelButtonText;

    void Awake()
    {
        // Sorts the prizes into buckets by the rarity set in the inspector. SetWOFConfig runs
        // later and can change rarityLevel, then rebuilds these buckets.
        for (int i = 0; i < prize.Count; i++)
        {
            if (prize[i].rarityLevel == RarityLevel.Easy)
            {
                easyReward.Add(prize[i]);
                // rewardIndex records the prize's position in prize. That index later picks both
                // the wheel angle and the reward that is paid.
                easyReward[easyReward.Count - 1].rewardIndex = i;
            }
            else if (prize[i].rarityLevel == RarityLevel.Medium)
            {
                mediumReward.Add(prize[i]);
                mediumReward[mediumReward.Count - 1].rewardIndex = i;
            }
            else if (prize[i].rarityLevel == RarityLevel.Hard)
            {
                hardReward.Add(prize[i]);
                hardReward[hardReward.Count - 1].rewardIndex = i;

            }
            else if (prize[i].rarityLevel == RarityLevel.Jackpot)
            {
                rareReward.Add(prize[i]);
                rareReward[rareReward.Count - 1].rewardIndex = i;
            }
        }
    }
    void OnEnable()
    {
        SetButtonsEnableOrDisable();
        // Each time the panel opens, the result popup starts hidden at scale zero and the wheel
        // starts at angle zero.
        scaleAnimation.transform.localScale = Vector3.zero;
        wheel.localEulerAngles = Vector3.zero;
        // A saved price overrides the default 10, so a doubled gem cost survives reopening the
        // panel.
        if (PlayerPrefs.HasKey("SpinGemsPrice"))
            gemsForSpinWheel = PlayerPrefs.GetInt("SpinGemsPrice");
        gemText.text = gemsForSpinWheel.ToString();
        spinWheelButtonText.text = DataManager.Instance.freeSpin.ToString();
        SetWOFConfig();
    }
    void OnDisable()
    {

    }
    /// <summary>
    /// Shows exactly one spin button: the free one while freeSpin &gt; 0, otherwise the gem one.
    /// While free spins remain, it also saves the current price.
    /// </summary>
    void SetButtonsEnableOrDisable()
    {
        if (DataManager.Instance.freeSpin > 0)
        {
            spinButton.gameObject.SetActive(true);
            spinWithGemsButton.gameObject.SetActive(false);
            PlayerPrefs.SetInt("SpinGemsPrice", gemsForSpinWheel);
        }
        else
        {
            spinButton.gameObject.SetActive(false);
            spinWithGemsButton.gameObject.SetActive(true);
        }
    }

    public void SpinTheWheel()
    {
        // A free spin resets the gem price to 10 before freeSpin is decremented.
        gemsForSpinWheel = 10;
        PlayerPrefs.SetInt("SpinGemsPrice", gemsForSpinWheel);
        DataManager.Instance.freeSpin--;
        Spin();
        SetButtonsEnableOrDisable();
        spinWheelButtonText.text = DataManager.Instance.freeSpin.ToString();
    }

    public void SpinWheelWithGems()
    {
        // With too few gems the not-enough panel opens and no spin happens.
        if (DataManager.Instance.userGems >= gemsForSpinWheel)
        {
            DataManager.Instance.userGems -= gemsForSpinWheel;
            // The price doubles after each gem spin: 10, 20, 40 and so on.
            gemsForSpinWheel *= 2;
            PlayerPrefs.SetInt("SpinGemsPrice", gemsForSpinWheel);
            Spin();
            GemsObserver.SetGemsAnimationStarterPoint(spinWithGemsButton.transform.position);
        }
        else
        {
			MainUIManager.instance.panelNotEnoughCoins.gameObject.SetActive(true);
        }
        spinWheelButtonText.text = DataManager.Instance.freeSpin.ToString();
    }

    void Spin()
    {
        SetEnableOrDisableButtons(false);
		MainUIManager.instance.topPanel.HideTopBar();
        // Plays the popup animation in reverse if a previous spin left it showing.
        if (scaleAnimation.transform.localScale != Vector3.zero)
            scaleAnimation.PlayReverse();
        // gemText shows the price for the next gem spin, which is already doubled after a gem
        // payment.
        gemText.text = gemsForSpinWheel.ToString();
        // The roll is 1..100 with the max excluded. 1 picks the first jackpot prize, 71..99 a
        // medium one, 100 a hard one and 2..70 an easy one. That is 1%, 29%, 1% and 69%.
        randomNumberForRewardRarity = Random.Range(1, 101);
        if (randomNumberForRewardRarity == 100)
        {
            randomItem = hardReward[Random.Range(0, hardReward.Count)];
        }
        else if (randomNumberForRewardRarity > 70 && randomNumberForRewardRarity <= 99)
        {
            randomItem = mediumReward[Random.Range(0, mediumReward.Count)];
        }
        else if (randomNumberForRewardRarity == 1)
        {
            randomItem = rareReward[0];
        }
        else
        {
            randomItem = easyReward[Random.Range(0, easyReward.Count)];
        }
        itemNumber = randomItem.rewardIndex;
        // The target angle is 5 to 7 full turns plus the prize's slot, and the spin lasts 4 to 9
        // seconds. For example, with anglePerItem 45 and rewardIndex 3: 360*6 + 135 = 2295
        // degrees.
        randomNumber = UnityEngine.Random.Range(5, 8);
        StartCoroutine(doSpin(UnityEngine.Random.Range(4, 10), 360 * randomNumber + itemNumber * anglePerItem));
    }

    void GiveRewardToTheUser(Reward wonReward)
    {
        MainUIManager.instance.topPanel.ShowTopBar();
        scaleAnimation.PlayForward();
        SetEnableOrDisableButtons(true);
        rewardedPriceImage.sprite = wonReward.rewardImage.sprite;
        // Coins and gems show "+amount type" and add to both the balance and the earned total.
        // Other types show only the type name and add one to the matching counter.
        if (wonReward.rewardType == RewardType.Coins || wonReward.rewardType == RewardType.Gems)
        {
            rewardedPrizeName.text = "+" + wonReward.numberOfRewards + " " + wonReward.rewardType.ToString();
            if (wonReward.rewardType == RewardType.Coins)
            {
                DataManager.Instance.gameCoins += wonReward.numberOfRewards;
                DataManager.Instance.coinsEarned += wonReward.numberOfRewards;
            }
            else if (wonReward.rewardType == RewardType.Gems)
            {
                DataManager.Instance.userGems += wonReward.numberOfRewards;
                DataManager.Instance.gemsEarned += wonReward.numberOfRewards;
            }
        }
        else
        {
            rewardedPrizeName.text = wonReward.rewardType.ToString();
            if (wonReward.rewardType == RewardType.CoinMultiplier)
            {
                DataManager.Instance.coinsDoubleInNextGame += 1;
            }
            else if (wonReward.rewardType == RewardType.GemMultiplier)
            {
                DataManager.Instance.gemsDoubleInNextGame += 1;
            }
            else if (wonReward.rewardType == RewardType.FreeSpin)
            {
                DataManager.Instance.freeSpin += 1;
                // Winning a free spin makes the free spin button visible again right away.
                spinButton.gameObject.SetActive(true);
                spinWithGemsButton.gameObject.SetActive(false);
            }
        }

        spinWheelButtonText.text = DataManager.Instance.freeSpin.ToString();
        rewardedPrizeDescription.text = wonReward.description;
    }
    private void SetEnableOrDisableButtons(bool isEnable) {
        spinButton.interactable = isEnable;
        spinWithGemsButton.interactable = isEnable;
        backButton.interactable = isEnable;
    }
    private void SetWOFConfig()
    {
        WheelOfFortuneProperties config = null;
        for (int i = 0; i < prize.Count; i++)
        {
            config = DataManager.Instance.GetWOFPropertyOfType(prize[i].contentType);
            // An xAmount of -1 maps to zero rewards.
            if (config.xAmount == -1)
            {
                prize[i].numberOfRewards = 0;
            }
            else
            {
                prize[i].numberOfRewards = config.xAmount;
            }
            // rarityPercentage is cast directly to RarityLevel, so its integer value decides the
            // bucket.
            prize[i].rarityLevel = (RarityLevel)config.rarityPercentage;
            prize[i].description = config.desc;
        }
        easyReward.Clear();
        mediumReward.Clear();
        hardReward.Clear();
        rareReward.Clear();
        // Running Awake again re-buckets the prizes with their new rarities. The Clear calls above
        // keep entries from being added twice.
        Awake();
    }

    IEnumerator doSpin(float time, float maxAngle)
    {
        float timer = 0.0f;
        float startAngle = wheel.localEulerAngles.z;
        // The target becomes relative to the wheel's current angle. Later spins therefore subtract
        // the leftover rotation, and the wheel still ends at the absolute target.
        maxAngle = maxAngle - startAngle;

        int animationCurveNumber = Random.Range(0, animationCurves.Count);

        while (timer < time)
        {
            //to calculate rotation
            float angle = animationCurves[animationCurveNumber].Evaluate(timer / time) * maxAngle;
            wheel.localEulerAngles = new Vector3(0.0f, 0.0f, (angle + startAngle));
            timer += Time.deltaTime;
            yield return 0;
        }

        // Snaps to the exact target, because the loop's last frame can stop short of it.
        wheel.localEulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
        // Pays prize[itemNumber], the same entry picked in Spin.
        GiveRewardToTheUser(prize[itemNumber]);
    }
}
