/*
 * Shows the panel that announces a chest power. ShowChestView fills its texts and icon from
 * DataManager, tints stripes, title, backgrounds and particles from the power's colour, then
 * activates the object and restarts AnimationHandler. AnimationHandler runs the fade, stripe and
 * icon entry coroutines together, holds for 5 seconds, plays the exits, passes the icon position
 * to the multiplayer gameplay UI, and deactivates the panel once the icon exit ends. Each
 * animation coroutine moves its progress from 0 toward 1 at 1 / time per second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelChestPower : MonoBehaviour {

    public CanvasGroup thisPanel;
    public Image[] stripe;
    /// <summary>
    /// Scaled uniformly between 0.1 and 1 by the stripe coroutines; the stripe images only receive
    /// colour.
    /// </summary>
    public RectTransform stripeParent;
    public Image powerIcon;
    public Image powerGlow;
    public Image titleBG;
    public Image background;
    public Image background2;
    public Text powerName;
    public Text playerName;
    public Text powerDesc;

    [Header("FX Times")]
    public float alphaTime;
    public float stripeTime;
    public float powerTime;
    [Header("FX Particles")]
    public ParticleSystem[] particles;

    [Header("Motion Curves")]
    public AnimationCurve alphaInCurve;
    public AnimationCurve alphaOutCurve;

    public AnimationCurve motionInCurve;
    public AnimationCurve middleMotionCurve;
    public AnimationCurve motionOutCurve;

    public AnimationCurve stripeInCurve;
    public AnimationCurve stripeOutCurve;


    /// <summary>
    /// StopAllCoroutines cancels any sequence already running, including its pending deactivation,
    /// so a second call restarts the show cleanly.
    /// </summary>
    public void ShowChestView(PowerType powerType, string desciption, string name,int playerID)
    {
        SoundManager.soundInstance.PlayLevelUp();

        Color powerColor = DataManager.Instance.GetPowerColorOfType(powerType);
        powerName.text = DataManager.Instance.GetPowerNameOfType(powerType);
        powerIcon.sprite = DataManager.Instance.GetPowerIconOfType(powerType);
        playerName.text =name; 
        powerDesc.text = desciption;


        // At 30%, the lighter shade colours the power name, and the darker shade colours the
        // stripes, the title and the name outline.
        Color ligher = ColorPicker.LighterColor(powerColor, 30f);
        Color darker = ColorPicker.DarkerColor(powerColor, 30f);
        for (int i = 0; i < stripe.Length; i++)
        {
            stripe[i].color = darker;
        }

        titleBG.color = darker;
        powerGlow.color = powerColor;
        // Darkening by 90% leaves a tenth of each channel, giving a near-black tint at 0.8 alpha
        // for both backgrounds.
        background.color = ColorPicker.DarkerColorWithAlpha(powerColor, 90f, 0.8f);
        background2.color = ColorPicker.DarkerColorWithAlpha(powerColor, 90f, 0.8f);
        powerName.color = ligher;
        // Needs an Outline component on the name text; without one, GetComponent returns null and
        // this line throws.
        powerName.GetComponent<Outline>().effectColor = darker;


        SetParticleColor(powerColor);

        // Activation must come before StartCoroutine, because Unity does not start coroutines on
        // an inactive object.
        gameObject.SetActive(true);
        StopAllCoroutines();
        // Passes powerName.text rather than the name parameter, so the follow-up info gets the
        // power's display name, not the player's.
        StartCoroutine(AnimationHandler(playerID ,powerName.text, desciption, powerType,powerColor));
    }


    /// <summary>
    /// RectTransform.rect is in local units, so the size ignores the localScale that the icon
    /// animations change.
    /// </summary>
    public Vector2 GetPowerIconSize()
    {
        return new Vector2(powerIcon.GetComponent<RectTransform>().rect.width, powerIcon.GetComponent<RectTransform>().rect.height);
    }

    /// <summary>
    /// AnimationHandler turns the image back on at the end of its run.
    /// </summary>
    public void DisableIconImage()
    {
        powerIcon.enabled = false;
    }

    void PlayParticles()
    {
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }
    }

    /// <summary>
    /// Set to 1 on entry and to 4 after stopping, so particles already emitted finish four times
    /// faster.
    /// </summary>
    void SetParticlesSpeed(float time)
    {
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].playbackSpeed = time;
        }
    }

    /// <summary>
    /// Start colour affects only newly emitted particles, which is why ShowChestView sets it before
    /// playing.
    /// </summary>
    void SetParticleColor(Color color)
    {
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].startColor = color;
        }
    }

    void StopParticles()
    {
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
        }
    }

    /// <summary>
    /// Reads the player's upgrade level for the power, then the upgrade data for that level; its
    /// turnCounter goes to ShowPowerInfo.
    /// </summary>
    PowerUpgrade GetPowerUpgradeInfoOfPlayer(int playerid, PowerType type)
    {
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(playerid, type);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(type, powerLevel.upgradeLevel);
        return upgrade;
    }

    /// <summary>
    /// Only the icon entry is awaited; the fade and stripe entries run alongside it. With powerTime
    /// 1, the panel stays up for about 1 + 5 + 2 = 8 seconds.
    /// </summary>
    IEnumerator AnimationHandler(int playerId, string name, string msg, PowerType type,Color powerColor)
    {
        StartCoroutine(DoAlphaIn(alphaTime));
        StartCoroutine(DoStripeIn(stripeTime));
        PlayParticles();
        SetParticlesSpeed(1f);
        yield return StartCoroutine(DoPowerIn(powerTime));

        yield return new WaitForSeconds(5f);

        StopParticles();
        SetParticlesSpeed(4f);
        StartCoroutine(DoAlphaOut(alphaTime));
        StartCoroutine(DoStripeOut(stripeTime));
        // The icon's world position is taken as the exit starts, before DoPowerOut moves it.
        MainUIManager.instance.gamePlayMutliplayer.ShowPowerInfo(playerId, name, msg, GetPowerUpgradeInfoOfPlayer(playerId,type).turnCounter, powerIcon.transform.position, powerColor, type);
        // The alpha and stripe exits are not awaited, so deactivation cuts them off if they
        // outlast 2 * powerTime.
        yield return StartCoroutine(DoPowerOut(powerTime * 2f));

        powerIcon.enabled = true;

        gameObject.SetActive(false);

    }


    /// <summary>
    /// Progress can pass 1 on the last frame; Mathf.Lerp clamps its t, so the curve value becomes
    /// the alpha directly.
    /// </summary>
    IEnumerator DoAlphaIn(float time)
    {
        float rate = 1f / time;
        float i = 0;

        while (i < 1f)
        {
            i += rate * Time.deltaTime;
            thisPanel.alpha = Mathf.Lerp(0, 1f, alphaInCurve.Evaluate(i));
            yield return 0;
        }
    }
    /// <summary>
    /// Uses the same 0-to-1 mapping as DoAlphaIn, so whether the panel fades out depends only on
    /// the shape of alphaOutCurve.
    /// </summary>
    IEnumerator DoAlphaOut(float time)
    {
        float rate = 1f / time;
        float i = 0;

        while (i < 1f)
        {
            i += rate * Time.deltaTime;
            thisPanel.alpha = Mathf.Lerp(0, 1f, alphaOutCurve.Evaluate(i));
            yield return 0;
        }
    }


    /// <summary>
    /// Scales from 0.1 to full size along stripeInCurve; Vector3.Lerp clamps its t to 0..1.
    /// </summary>
    IEnumerator DoStripeIn(float time)
    {
        float rate = 1f / time;
        float i = 0;
        float fromScale = 0.1f;
        while (i < 1f)
        {
            i += rate * Time.deltaTime;
            stripeParent.localScale = Vector3.Lerp(Vector3.one * fromScale, Vector3.one, stripeInCurve.Evaluate(i));
            yield return 0;
        }
    }

    IEnumerator DoStripeOut(float time)
    {
        float rate = 1f / time;
        float i = 0;
        float toScale = 0.1f;
        while (i < 1f)
        {
            i += rate * Time.deltaTime;
            stripeParent.localScale = Vector3.Lerp(Vector3.one , Vector3.one * toScale, stripeOutCurve.Evaluate(i));
            yield return 0;
        }
    }

    /// <summary>
    /// Scale goes from 2 toward 1 + middleMotionCurve along motionInCurve; with the middle curve at
    /// 0 and motionIn at 0.5, that is 1.5. Position follows middleMotionCurve alone, from the
    /// anchor toward 200 units down. Rotation unwinds from (50, 50, 20) degrees.
    /// </summary>
    IEnumerator DoPowerIn(float time)
    {
        float rate = 1f / time;
        float i = 0;
        float fromScale = 2f;
        Vector3 middlePos = Vector3.down * 200f;
        Vector3 middleScale = Vector3.one;
        Quaternion fromRotation = Quaternion.Euler(50f, 50f, 20f);

        RectTransform target = powerIcon.GetComponent<RectTransform>();

        while (i < 1f)
        {

            i += rate * Time.deltaTime;
            target.localScale = Vector3.Lerp(Vector3.one * fromScale, Vector3.one + middleScale * middleMotionCurve.Evaluate(i), motionInCurve.Evaluate(i));
            target.localPosition = Vector3.Lerp(Vector3.zero, middlePos , middleMotionCurve.Evaluate(i));
            target.localRotation = Quaternion.Slerp(fromRotation, Quaternion.identity, motionInCurve.Evaluate(i));
            yield return 0;
        }



    }


    /// <summary>
    /// Scale starts at 0.02 + 2 * middleMotionCurve and goes to 1 along motionOutCurve; with middle
    /// 0.5 and out 0 it is 1.02. Rotation stays where DoPowerIn left it.
    /// </summary>
    IEnumerator DoPowerOut(float time)
    {
        float rate = 1f / time;
        float i = 0;
        float fromScale = 0.02f;

        Vector3 middlePos = Vector3.up * 5f;
        Vector3 middleScale = Vector3.one * 2f;



        RectTransform target = powerIcon.GetComponent<RectTransform>();

        while (i < 1f)
        {

            i += rate * Time.deltaTime;
            target.localScale = Vector3.Lerp(Vector3.one * fromScale + middleScale * middleMotionCurve.Evaluate(i), Vector3.one, motionOutCurve.Evaluate(i));
            target.localPosition = Vector3.Lerp(Vector3.zero, middlePos, middleMotionCurve.Evaluate(i));
            yield return 0;
        }



    }








}
