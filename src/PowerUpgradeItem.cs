/*
 * A power icon in the upgrades list. Awake loads the power for its upgradeType and shows its icon,
 * and Start tints the border with the power's color. OnEnable shows the lock overlay until enough
 * wins are reached and subscribes to PowerDescription.onPowerSelected. When that event names this
 * item's type, the item plays a scale pulse and then shows its border; for any other type the
 * border is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PowerUpgradeItem : MonoBehaviour
{
    public PowerType upgradeType;
    public Image powerIcon;
    public GameObject powerLock;
    public Image borderImage;
    public AnimationCurve highLightCurve;
    Power power;

    void Awake()
    {
        power = DataManager.Instance.GetPowerOfType(upgradeType);
        powerIcon.sprite = power.icon;
    }

    void Start()
    {
        borderImage.color = DataManager.Instance.GetPowerColorOfType(upgradeType);
    }

    void OnEnable()
    {
        // The power is loaded in Awake, so the lock check is skipped if that lookup returned null.
        if (power != null)
        {
            if (CanUnlockPower())
            {
                powerLock.SetActive(false);
            }
            else
            {
                powerLock.SetActive(true);
            }
        }
        PowerDescription.onPowerSelected += PowerDescription_onPowerSelected;

        // On enable the DiceAddition item highlights itself as if it had been selected, and every
        // other item starts without a border.
        if (upgradeType == PowerType.DiceAddition)
        {
            
            PowerDescription_onPowerSelected(upgradeType);
        }
        else
        {
            borderImage.gameObject.SetActive(false);
        }
    }
   

   

    void OnDisable()
    {
        PowerDescription.onPowerSelected -= PowerDescription_onPowerSelected;
    }

    private void PowerDescription_onPowerSelected(PowerType type)
    {
        if (type == upgradeType)
        {
            StartCoroutine(HighlightPower());
        }
        else
        {
            StartCoroutine(DimlightPower());
        }
    }

    bool CanUnlockPower()
    {
        return DataManager.Instance.totalWon >= DataManager.Instance.GetPowerOfType(upgradeType).unlockedAtLevel;
    }

    IEnumerator HighlightPower()
    {
        float rate = 2;
        float i = 0;
        while (i < 1)
        {
            // At rate 2 the pulse lasts about half a second, growing the scale by 20 percent of
            // the curve value.
            i += rate * Time.deltaTime;
            transform.localScale = (Vector3.one + Vector3.one * highLightCurve.Evaluate(i) * 0.2f);
            yield return 0;
        }
        borderImage.gameObject.SetActive(true);
    }

    IEnumerator DimlightPower()
    {
        borderImage.gameObject.SetActive(false);
        yield return 0;
    }
}
