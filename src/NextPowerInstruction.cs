/*
 * Each time the object is enabled, shows how many more wins are needed to unlock the next power,
 * and hides the object when DataManager reports no next power.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextPowerInstruction : MonoBehaviour
{

	public Image nextPowerImage;
    public Text nextPowerUpgradeText;
	
    void OnEnable ()
	{
		ShowNextPowerInstruction();
    }
    void ShowNextPowerInstruction()
    {
        Power power = DataManager.Instance.GetNextPowerUpgrade();
        if (power == null) { gameObject.SetActive(false); return; }
        nextPowerImage.sprite = power.icon;
        // Example: with unlockedAtLevel 10 and totalWon 7, the label shows a green 3 followed by
        // the power name in capitals.
        nextPowerUpgradeText.text = "<color=#00ff00>" + (power.unlockedAtLevel - DataManager.Instance.totalWon )+ "</color> more wins to unlock "+  power.powerName.ToUpper() + " power!";
    }
}
