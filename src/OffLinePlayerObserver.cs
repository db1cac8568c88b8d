/*
 * Drives one player's panel in offline games: name, board position, a turn overlay and a row of
 * power badges. InitializePlayerInfo must run first, because it binds the PlayerControl and
 * creates the powerItems list that the power methods read. Position reaches the label two ways:
 * RefreshPlayerContent polls the player, and the static stairClimb event pushes the new stair
 * while the object is enabled. Badges are looked up by PowerType, and SetPowerOfType creates one
 * only when none of that type exists yet.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class OffLinePlayerObserver : MonoBehaviour
{
    public Text playerNameText;
    public RectTransform playerPowerContainer;
    public Image turnIndicatorImage;
    public int index;
    public AnimationCurve timerCurve;
    public AnimationCurve turnIndicatorCurve;
    public Text playerPosition;
    public GameObject powerPrefab;

    internal PlayerControl thisPlayer;
    internal Sprite[] snlImages;
    /// <summary>
    /// Null until InitializePlayerInfo runs, so the power methods must not be called before it.
    /// </summary>
    internal List<PowerItemOffline> powerItems;

    void OnEnable ()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the static event from reaching
        // this observer while it is disabled.
        PlayerControl.stairClimb += PlayerControl_stairClimb;
    }

    void OnDisable ()
    {
        PlayerControl.stairClimb -= PlayerControl_stairClimb;
    }

    public void InitializePlayerInfo (PlayerControl player, Sprite[] snlImg)
    {
        thisPlayer = player;
        snlImages = snlImg;
        playerNameText.text = thisPlayer.name;
        playerPosition.text =  "0";
		RefreshPlayerContent ();
        playerPosition.text = player.currentStairPosition.ToString ();
        // Destroys badges left in the container from an earlier game before the list is rebuilt
        // empty.
        RemovePowerData ();
        powerItems = new List<PowerItemOffline>();
    }

    public void RefreshPlayerContent ()
    {
        // This player holds the turn when the game's turnCounter equals its player id.
        TurnIndicator (GameManager.Instance.turnCounter.Equals (thisPlayer.playerId));
        playerPosition.text = thisPlayer.currentStairPosition.ToString ();
    }

    public void TurnIndicator (bool isMyTurn)
    {
        // On this player's turn the overlay fades out and the panel pulses. Off turn, the fade
        // back in starts only while the image is disabled, so repeated refreshes while waiting
        // don't restart it.
        if (isMyTurn) {
            StartCoroutine(FadeTurnIndicator(isMyTurn));
        } else {
            if (!turnIndicatorImage.enabled && !isMyTurn) {
                StartCoroutine (FadeTurnIndicator (isMyTurn));
            }
        }
        
    }

    public void SetPowerOfType(string name, string message, int turn, Vector3 worldPos, PowerType type)
    {
        // Count and FindIndex both match on type, so an existing badge of the same type is
        // refreshed in place instead of being duplicated.
        int count = powerItems.Count(i => i.powerType == type);
        if (count > 0) {
            int index = powerItems.FindIndex(i => i.powerType == type);
            powerItems[index].RefreshPowerContent(name, message, turn, worldPos);
        } else {
            GameObject powerIns = Instantiate(powerPrefab) as GameObject;
            powerIns.transform.SetParent(playerPowerContainer);
            // Resets the scale after SetParent, which keeps world scale by default and would
            // otherwise leave the canvas scaling baked into the local scale.
            powerIns.transform.localScale = Vector3.one;
            powerIns.GetComponent<PowerItemOffline>().SetPowerInfo(name, message, turn, worldPos, type);
            powerItems.Add(powerIns.GetComponent<PowerItemOffline>());
        }
    }
    public void RemovePowerOfType(PowerType type)
    {
        int count = powerItems.Count(i => i.powerType == type);
        // Only the first badge of that type is destroyed and dropped from the list; if there is
        // none, nothing happens.
        if (count > 0) {
            int index = powerItems.FindIndex(i => i.powerType == type);
            powerItems[index].RemoveThisPower();
            powerItems.RemoveAt(index);
        }
    }
    public void RefreshPowerOfType(PowerType type, string msg, int turn)
    {
        int count = powerItems.Count(i => i.powerType == type);
        if (count > 0) {
            int index = powerItems.FindIndex(i => i.powerType == type);
            // Updates only the message and turns through the shorter RefreshPowerContent overload;
            // a missing type is ignored rather than creating a badge.
            powerItems[index].RefreshPowerContent(msg, turn);
        }
    }


    void PlayerControl_stairClimb (int playerId, int stairNumber)
    {
        // The static event fires for every player, so only events carrying this player's id change
        // the label.
        if (thisPlayer.playerId == playerId) {
            playerPosition.text = stairNumber.ToString ();
        }
    }

    void RemovePowerData ()
    {
        // The count is read once. Destroy is deferred to the end of the frame, so the children
        // stay indexable throughout the loop.
        int childCount = playerPowerContainer.childCount;
        for (int i=0; i< childCount; i++) {
            Destroy (playerPowerContainer.GetChild (i).gameObject);
        }
    }
	
    void SetPowerData ()
    {
        ChestPowersDataTemplate chestPowerTemplate = GameManager.Instance.chestPowerDataTemplate;
        RemovePowerData ();
    }

	

    /// <summary>
    /// Runs for about half a second (rate 2 per second). With isEnabled true, alpha goes from 0.75
    /// to 0 and fill from 1 to 0 from fill origin 1, and the image is then disabled. With false,
    /// the image is enabled first and the reverse plays.
    /// </summary>
    IEnumerator FadeTurnIndicator (bool isEnabled)
    {
        if (!isEnabled) {
            turnIndicatorImage.enabled = true;
        } else {
            StartCoroutine (InOutTurnIndicator ());
        }
        float rate = 2f;
        float i = 0;

        float from = isEnabled ? 0.75f : 0;
        float to = isEnabled ? 0 : 0.75f;

        float fromFill = isEnabled ? 1 : 0;
        float toFill = isEnabled ? 0 : 1;
        turnIndicatorImage.fillOrigin = isEnabled ? 1 : 0;
        // On the last frame i can pass 1, but Color.Lerp and Mathf.Lerp clamp t, so the final
        // values land exactly on the targets.
        while (i < 1) {
            i += rate * Time.deltaTime;
            turnIndicatorImage.color = Color.Lerp (new Color (0, 0, 0, from), new Color (0, 0, 0, to), i);
            turnIndicatorImage.fillAmount = Mathf.Lerp (fromFill, toFill, i);
            yield return 0;
        }
        turnIndicatorImage.enabled = !isEnabled;
    }

    /// <summary>
    /// Scales this panel between 1 and 1.6 over about one second, shaped by turnIndicatorCurve.
    /// Nothing resets the scale afterwards, so the curve's end value is where it stays.
    /// </summary>
    IEnumerator InOutTurnIndicator ()
    {
        float rate = 1f;
        float i = 0;

        Transform target = GetComponent<Transform> ();

        while (i < 1) {
            i += rate * Time.deltaTime;
            target.localScale = Vector3.Lerp (Vector3.one, Vector3.one * 1.6f, turnIndicatorCurve.Evaluate (i));
            yield return 0;
        }
    }
}
