/*
 * Drives the power-upgrade screen. Each time it is enabled, it jumps the scroll list to the
 * bottom, shows the shared top panel and fills the description with the dice-addition power. After
 * 0.3 s it scrolls the list up over another 0.3 s. Item clicks refill the description, and OnBack
 * returns to the screen stored through SetPreviousScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PanelPowerUpgrades : MonoBehaviour 
{
    public ScrollRect                   powerScroller;
    public PowerDescription             descriptionPanel;
    // non-inspector
    internal GameObject                 prevScreen;
    
    void Start () 
    {
        
    }

    void OnEnable()
    {
        // A vertical normalized position of 0 is the bottom; ScrollerAnimation then raises it
        // toward 1, the top.
        powerScroller.verticalNormalizedPosition = 0f;
        StartCoroutine(ScrollerAnimation());
        MainUIManager.instance.topPanel.gameObject.SetActive(true);
        MainUIManager.instance.powerUpgradesPanel.descriptionPanel.Initialize (DataManager.Instance.GetPowerOfType(PowerType.DiceAddition));
    }

    public void ShowPowerDetails(PowerUpgradeItem power)
    {
        // Shows the stored power that matches the clicked item's upgradeType.
        MainUIManager.instance.powerUpgradesPanel.descriptionPanel.Initialize(DataManager.Instance.GetPowerOfType(power.upgradeType));
    }

    public void OnBack()
    {
        // prevScreen must be set through SetPreviousScreen first, since it is passed on as the
        // screen to open.
        MainUIManager.instance.OpenTargetScreen (this.gameObject, prevScreen);
    }

    public void SetPreviousScreen(GameObject screen)
    {
        prevScreen = screen;
    }

    IEnumerator ScrollerAnimation(float time = 0.3f)
    {
        yield return new WaitForSeconds (time);
        
        float i = 0;
        while(i<1)
        {
            // Dividing by time makes the scroll last that long; with 0.3 s, each frame adds
            // deltaTime / 0.3.
            i+= Time.deltaTime/time;
            powerScroller.verticalNormalizedPosition = i;
            yield return 0;
        }
    }
}
