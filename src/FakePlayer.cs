/*
 * Builds a computer-controlled opponent for a fake multiplayer match. It copies the user's power
 * states, then randomly offsets XP, trophies, unlocks and upgrade levels around the user's own
 * values. It then sets the global flags for a two-player AI match and loads gameplay. A name and
 * picture are fetched from a random-profile service at the same time, and listeners are told
 * through onFakeProfileLoaded. The server is also told whether the opponent is fake or real.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class FakePlayer : MonoBehaviour {
    /// <summary>
    /// Set in Awake; other code reaches the component through it.
    /// </summary>
    static public FakePlayer instance;

    [HideInInspector]
    public SNLPlayerInfo fakePlayerInfo;

    [HideInInspector]
    public List<PowerUpgradesState> fakePlayerPowerState;

    public delegate void OnFakeProfileLoaded();
    /// <summary>
    /// Raised only after a name and picture are parsed from the profile response; the error path
    /// does not raise it.
    /// </summary>
    public static event OnFakeProfileLoaded onFakeProfileLoaded;

    void Awake()
    {
        instance = this;
    }

    public void CreateFakePlayer()
    {
        ConfigureFakePlayer();
    }

    public void PlayerFakeOrRealAPiCall(bool isFake)
    {
        Debug.LogError("==================> " + isFake);

        StartCoroutine(FakePlayerSyncApi(isFake));
    }

    void ConfigureFakePlayer()
    {
        // Each call replaces any previous fake profile.
        fakePlayerInfo = new SNLPlayerInfo();
        fakePlayerPowerState = new List<PowerUpgradesState>();

        int total = (int)DataManager.Instance.userDataContainer.powerState.Count;

        // Copies field by field into new objects, so the random changes below do not alter the
        // user's own power list.
        for (int i = 0; i < total; i++)
        {
            PowerUpgradesState fakePowerState = new PowerUpgradesState();
            fakePowerState.isLocked = DataManager.Instance.userDataContainer.powerState[i].isLocked;
            fakePowerState.powerType = DataManager.Instance.userDataContainer.powerState[i].powerType;
            fakePowerState.upgradeLevel = DataManager.Instance.userDataContainer.powerState[i].upgradeLevel;
            fakePlayerPowerState.Add(fakePowerState);
        }

        // The name request runs alongside the rest of setup, so gameplay may load before the name
        // and picture arrive.
        StartCoroutine(ApplyFakeNames());
        PlayerFakeOrRealAPiCall(true);

        int applyXP;
        int applyTrophy;
        
        int currentLevelNumber = DataManager.Instance.GetLevelInfo().currentLevelNumber;

        // The int overload of Range excludes the upper bound, which gives an index from 0 to Count
        // - 1.
        fakePlayerInfo.selectedCharacterIndex = UnityEngine.Random.Range(0, PlayerManager.instance.inGameCharacters.Count);

        // The int offset runs from -500 to 499 and the result is clamped at 0. For example, 300 XP
        // with an offset of -450 gives 0. Trophies below use the same scheme with -200 to 199.
        applyXP = (int)UnityEngine.Random.Range(-500, 500);
        fakePlayerInfo.userXP = Mathf.Clamp((int)DataManager.Instance.gameXP + applyXP, 0, int.MaxValue);
       
        applyTrophy = (int)UnityEngine.Random.Range(-200, 200);
        fakePlayerInfo.userTrophies = Mathf.Clamp((int)DataManager.Instance.userTrophies + applyTrophy, 0, int.MaxValue);

        // Level info comes from the fake profile, so the unlock checks below follow the fake
        // player rather than the user.
        CurrentLevelIndicator _currentLevel = DataManager.Instance.GetLevelInfo(fakePlayerInfo);
        for (int i = 0; i < fakePlayerPowerState.Count; i++)
        {
            
            // Range(0, 2) yields 0 or 1, so a locked power that the fake level allows is unlocked
            // half the time.
            if (fakePlayerPowerState[i].isLocked && (DataManager.Instance.GetPowerUnlockLevel(fakePlayerPowerState[i].powerType) <= _currentLevel.currentLevelNumber) && UnityEngine.Random.Range(0, 2) > 0)
            {
                fakePlayerPowerState[i].isLocked = false;
            }

            Vector2 upgradeLevel = new Vector2(0, 0);
            // Takes a window of 3 either side of the user's level, clamped to 0 and to
            // GetCurrentPowerTotalUpdates. With level 5 and a limit of 6 this gives 2 to 6. The
            // float Range result is truncated, so 6 comes only from an exact draw of 6.
            upgradeLevel.x = Mathf.Clamp(fakePlayerPowerState[i].upgradeLevel - 3, 0, DataManager.Instance.GetCurrentPowerTotalUpdates(fakePlayerPowerState[i].powerType));
            upgradeLevel.y = Mathf.Clamp(fakePlayerPowerState[i].upgradeLevel + 3, 0, DataManager.Instance.GetCurrentPowerTotalUpdates(fakePlayerPowerState[i].powerType));
            fakePlayerPowerState[i].upgradeLevel = (int)UnityEngine.Random.Range(upgradeLevel.x, upgradeLevel.y);
            
        }

        //-------------------------------
        GlobalProperties.isOnePlayerAI = true;
        // Together with the AI flag above, these flags mark a two-player fake multiplayer match
        // before gameplay loads.
        GlobalProperties.isMultiplayer = false;
        GlobalProperties.isFakeMultiplayer = true;
        GlobalProperties.totalPlayers = 2;
        PlayerManager.instance.playerCount = 2;


        MainUIManager.instance.LoadGamePlay();
    }

    IEnumerator ApplyFakeNames()
    {
        string url = URLConstants.randomProfileApi;
        WWW w = new WWW(url);
        yield return w;

        if (w.error == null)
        {
            
            Dictionary<string, object> outerData = Json.Deserialize(w.text) as Dictionary<string, object>;

            // Expects a JSON object with a results array; only the first entry's name.first and
            // picture.thumbnail are used.
            if(outerData!=null && outerData.ContainsKey("results"))
            {
                List<object> lst = outerData["results"] as List<object>;

                if (lst.Count > 0)
                {
                    Dictionary<string, object> dict = lst[0] as Dictionary<string, object>;

                    Dictionary<string, object> name = dict["name"] as Dictionary<string, object>;
                    fakePlayerInfo.name = name["first"].ToString();

                    Dictionary<string, object> pic = dict["picture"] as Dictionary<string, object>;
                    fakePlayerInfo.profilePic = pic["thumbnail"].ToString();

                    if (onFakeProfileLoaded != null)
                    {
                        onFakeProfileLoaded();
                    }

                }   
            }
            Debug.Log(w.text);
        }
        else
        {
            // If the request fails, a fixed name is used and the profile picture is left as it
            // was.
            fakePlayerInfo.name = "John Carson";
            Debug.Log("Random name not fetched..");
        }
    }


    IEnumerator FakePlayerSyncApi(bool isFake)
    {
         
        // Sent as oponentStat together with the user's name as emailId; the result is only logged.
        string term = isFake ? "FAKE" : "REAL";

        string url = URLConstants.FakeOrRealOpponentApi;
        WWWForm wF = new WWWForm();
        wF.AddField("emailId", DataManager.Instance.userName);
        wF.AddField("oponentStat", term);

        WWW w = new WWW(url, wF);
        yield return w;

        if (w.error == null)
        {
            Debug.Log("Success syn fake or realm player done.......");
        }
        else
        {
            Debug.Log("Fail");
        }
    }

}
