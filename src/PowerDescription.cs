/*
 * Detail panel for one power. Initialize reads the power's current and next upgrade states from
 * DataManager, fills the texts, icon and gem cost, and picks which lock, unlock and upgrade
 * objects to show. It then draws the progress slider and raises onPowerSelected so list items can
 * highlight the matching power. When no next upgrade exists, the current one stands in and the
 * power counts as fully upgraded. Upgrade and RefreshContent rely on the upgradeType and gem cost
 * stored by an earlier Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class PowerDescription : MonoBehaviour
{
    /// <summary>
    /// Dispatcer when power is selected from the list
    /// </summary>
    public delegate void OnPowerSelected(PowerType type);
    /// <summary>
    /// Raised at the end of every Initialize, including the refresh after an upgrade.
    /// </summary>
    public static event OnPowerSelected onPowerSelected;

    public Text title;
    public Text unlockCoinsLable;
    public GameObject unlockPanel;
    public GameObject lockPanel;
    public Text gemsToUpgradeLable;

    public PowerType upgradeType;
    public int unlockCoins;
    public int upgradeGems;

    public List<GameObject> sliderBackGround;
    public List<GameObject> sliderForeGround;
    public GameObject lockPowerObject;
    public GameObject lockedPowerInformationObject;
    public Text unlockAtLevelText;
    public Text powerCurrentUpgradeDetail;
    public Text powerNextUpdateDetailUpgradeDetail;
    public GameObject unlockPowerObject;
    public GameObject upgradePowerObject;
    public Image powerIcon;
    public GameObject fullyUpgradeText;
    public GameObject upgradeDetails;
    public Text gamesRemainText;
    public GameObject handInstructionAnimation;

    /// <summary>
    /// Holds the next upgrade state, or the current one when the power is fully upgraded.
    /// </summary>
    PowerUpgrade upgrade;
    PowerUpgrade currentUpgrade;
    bool isFullyUpgraded;

    public void Initialize(Power power)
    {
        upgradeType = power.type;
        upgrade = DataManager.Instance.GetNextPowerUpgradeState(upgradeType);
        isFullyUpgraded = false;
        currentUpgrade = DataManager.Instance.GetCurrentPowerUpgradeState(upgradeType);

        if (upgrade == null)
        {
            upgrade = currentUpgrade;
            isFullyUpgraded = true;
        }
        title.text = power.powerName.ToString();

        powerIcon.sprite = power.icon;

        powerCurrentUpgradeDetail.text = FormateString(currentUpgrade.detailedDescription);
        // Both texts come from the current upgrade: its detailed description and its upDesc text.
        powerNextUpdateDetailUpgradeDetail.text = FormateString(currentUpgrade.upDesc);


        gemsToUpgradeLable.text = " " + upgrade.gems;

        unlockCoins = power.coinsToUnlock;
        // Cached so Upgrade can compare it with the user's gems.
        upgradeGems = upgrade.gems;

        unlockPowerObject.gameObject.SetActive(false);
        upgradePowerObject.gameObject.SetActive(false);
        // This can unlock the power in DataManager before GetPowerLockState is read below.
        SetPowerLockedOrUnlocked();
        fullyUpgradeText.SetActive(false);

        // When the lock state is true, the unlock panel shows the coin price. Otherwise the
        // upgrade button is shown, or the fully upgraded text when no next upgrade exists.
        if (DataManager.Instance.GetPowerLockState(power.type))
        {
            lockPanel.SetActive(false);
            handInstructionAnimation.SetActive(false);
            unlockPowerObject.gameObject.SetActive(true);
            unlockPanel.SetActive(true);
            unlockCoinsLable.text = " " + power.coinsToUnlock;
        }

        else
        {
            upgradePowerObject.gameObject.SetActive(true);

            if (isFullyUpgraded)
            {
                upgradePowerObject.SetActive(false);
                fullyUpgradeText.SetActive(true);
                lockPanel.SetActive(false);
                handInstructionAnimation.SetActive(false);
            }
            else
            {
                upgradePowerObject.SetActive(true);
                lockPanel.SetActive(true);
                handInstructionAnimation.SetActive(true);
            }

            unlockPanel.SetActive(false);

        }
        InitializeUpgradeSlider();
        if (onPowerSelected != null)
            onPowerSelected(this.upgradeType);
    }

    public void RefreshContent()
    {
        Initialize(DataManager.Instance.GetPowerOfType(upgradeType));
    }


    public void Upgrade()
    {
        if (DataManager.Instance.userGems >= upgradeGems)
        {
            // The gem animation start point is taken from the cost label before the balance
            // changes.
            GemsObserver.SetGemsAnimationStarterPoint(gemsToUpgradeLable.transform.position);
            DataManager.Instance.UpgradePower(upgradeType);
            DataManager.Instance.userGems -= upgradeGems;

            SoundManager.soundInstance.PlayLevelUp();

            // Refreshing reloads the next upgrade state, so the cost and the slider match the new
            // level.
            RefreshContent();
        }
        else
        {
            MainUIManager.instance.panelNotEnoughCoins.gameObject.SetActive(true);
        }
    }

    public void Unlock()
    {
        DataManager.Instance.UnlockPower(upgradeType);
    }

    /// <summary>
    /// Once totalWon reaches the power's unlockedAtLevel, this calls Unlock every time it runs.
    /// Otherwise the lock overlay shows the win target and how many wins remain: a target of 10
    /// with 7 wins gives "3 Wins Remaining".
    /// </summary>
    void SetPowerLockedOrUnlocked()
    {
        if (CanUnlockPower())
        {
            upgradeDetails.SetActive(true);
            lockPowerObject.gameObject.SetActive(false);
            lockedPowerInformationObject.gameObject.SetActive(false);
            Unlock();
        }
        else
        {
            upgradeDetails.SetActive(false);
            lockPowerObject.gameObject.SetActive(true);
            lockedPowerInformationObject.gameObject.SetActive(true);
            unlockAtLevelText.text = "Unlocks after " + DataManager.Instance.GetPowerOfType(upgradeType).unlockedAtLevel + " Wins";
            // Evaluation runs left to right, so the subtraction happens before the number is
            // joined to the text.
            gamesRemainText.text = DataManager.Instance.GetPowerOfType(upgradeType).unlockedAtLevel - DataManager.Instance.totalWon + " Wins Remaining";
        }
    }

    void InitializeUpgradeSlider()
    {
        ResetSlider();
        // Shows total updates minus two background segments: with 5 total updates, segments 0 to 2
        // appear.
        for (int i = 0; i < (DataManager.Instance.GetCurrentPowerTotalUpdates(upgradeType) - 2); i++)
        {
            sliderBackGround[i].SetActive(true);
        }

        // Fills foreground segments from 0 through the current progress, inclusive. When the index
        // equals total updates minus one, the last list entry is used instead: with a total of 5
        // and progress 4, segments 0 to 3 and then the final segment are lit.
        for (int i = 0; i <= DataManager.Instance.GetCurrentPowerProgress(upgradeType); i++)
        {
            if (i == (DataManager.Instance.GetCurrentPowerTotalUpdates(upgradeType) - 1))
            {
                sliderForeGround[sliderForeGround.Count - 1].SetActive(true);
            }
            else
            {
                sliderForeGround[i].SetActive(true);
            }
        }
    }

    void ResetSlider()
    {
        for (int i = 0; i < sliderBackGround.Count; i++)
        {
            sliderBackGround[i].SetActive(false);
        }
        for (int i = 0; i < sliderForeGround.Count; i++)
        {
            sliderForeGround[i].SetActive(false);
        }
    }

    /// <summary>
    /// True if Can unlock the Power, False if current Power is locked
    /// </summary>
    bool CanUnlockPower()
    {
        return DataManager.Instance.totalWon >= DataManager.Instance.GetPowerOfType(upgradeType).unlockedAtLevel;
    }

    /// <summary>
    /// Splits on '.' and '!' and rebuilds each non-empty part trimmed and ending in '.', joined by
    /// line breaks. Text after the final separator is dropped. "Fast! Strong." becomes
    /// "Fast.\nStrong.", and text with no separator comes back unchanged.
    /// </summary>
    string FormateString(string stringToFormat)
    {
        stringToFormat.Trim();
        string[] seperatedStrings = stringToFormat.Split('.', '!');
        string formatedString = string.Empty;
        if (seperatedStrings.Length == 1)
        {
            formatedString = stringToFormat;
        }
        else
        {
            for (int i = 0; i < (seperatedStrings.Length - 1); i++)
            {
                if (seperatedStrings[i] != string.Empty)
                {
                    seperatedStrings[i] = seperatedStrings[i].Trim();
                    formatedString += seperatedStrings[i] + ".";
                    if (i != seperatedStrings.Length - 2)
                    {
                        formatedString += "\n";
                    }
                }
            }

        }
        return formatedString;
    }
}
