/*
 * Forwards chest power announcements to the UI panel, and holds controls for a 3D chest model:
 * animator triggers for opening and closing, a method that parents the viewer to the main camera,
 * and a coroutine that fades a black backdrop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class UIChestViewer : MonoBehaviour {


    public Transform chest;
    public Animator chestMomentumAnimator;
    public Animator chestAnimator;
    public ParticleSystem chestInnerParticles;
    public ParticleSystem[] iconParticles;
    public TextMesh info;
    public SpriteRenderer bgFade;
    public SpriteRenderer  powerIcon;
    public TextMesh playerName;
    /// <summary>
    /// The argument order changes on the way through: ShowChestView takes type, message, name, then
    /// player id.
    /// </summary>
    public void ShowChest(int playerId, string msg,PowerType type,string name ="")
    {
        MainUIManager.instance.uiChestPowerPanel.ShowChestView(type, msg,name,playerId);
    }

    public void HideChest()
    {
    }

    public void OpenChestForPower()
    {
        // Fires the "Open" trigger and starts the inner particles in the same frame.
        chestAnimator.SetTrigger("Open");
        chestInnerParticles.Play();
    }

    public void CloseChestPower()
    {

        chestAnimator.SetTrigger("Close");
    }

    public void ChestEnd()
    {
        gameObject.SetActive(false);
    }



    /// <summary>
    /// Places the viewer 12 units ahead of and 1 unit below the camera, in camera space, turned 180
    /// degrees about y and tilted 25 degrees about x.
    /// </summary>
    void SetPlace()
    {
        transform.parent = Camera.main.transform;
        transform.localEulerAngles = new Vector3(25f, 180f, 0f);
        transform.localPosition = Vector3.forward * 12f + Vector3.down;

        chest.gameObject.SetActive(true);
        chestMomentumAnimator.SetTrigger("Show");
    }







    PowerUpgrade GetPowerUpgradeInfoOfPlayer(int playerid, PowerType type)
    {
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(playerid, type);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(type, powerLevel.upgradeLevel);
        return upgrade;
    }

    IEnumerator WaitAndShowMeInfo(int playerId, string msg, PowerType type)
    {
        yield return new WaitForSeconds(3f);
        // After 3 s, hands the info to the gameplay UI with a white tint and the icon sprite's
        // world position.
        MainUIManager.instance.gamePlayMutliplayer.ShowPowerInfo(playerId, DataManager.Instance.GetPowerNameOfType(type), msg,GetPowerUpgradeInfoOfPlayer(playerId,type).turnCounter, powerIcon.transform.position, Color.white, type);
    }



    /// <summary>
    /// Fades the backdrop between clear and 0.8-alpha black; the reverse runs at rate 2, so it
    /// takes about 0.5 s against 1 s forward.
    /// </summary>
    IEnumerator FadeOnEnable(bool isRev)
    {
        float rate = 1f;

        if (isRev)
            rate = 2f;

        float i = 0;
        Color fromColor = Color.black; fromColor.a = 0f;
        Color toColor = Color.black; toColor.a = 0.8f;
        while (i < 1f)
        {
            i += rate * Time.deltaTime;
            if (!isRev)
            {
                bgFade.color = Color.Lerp(fromColor,toColor,i);
            }
            else
            {
                bgFade.color = Color.Lerp(toColor, fromColor, i);
            }
            yield return 0;
        }

    }





}
