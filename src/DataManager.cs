/*
 * Keeps the player's profile in one place (currencies, XP and level, power-ups, stats and
 * settings) along with tunables for rooms, ads and the wheel of fortune. The profile lives in an
 * SNLUserData container and is persisted as JSON in ObscuredPrefs through SaveUserData. Setters
 * for coins, XP, gems and trophies write to the container, notify the static observer arrays and
 * push the profile through FirebaseManager when logged in. Awake loads the saved profile and
 * clears the observers. Start loads the cached config lists and then asks FirebaseManager for
 * fresh copies. Coroutines post to HTTP endpoints, parse replies with MiniJSON and report results
 * through static events.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scene singleton: Awake sets the static Instance to the latest instance, and most members read or
/// write userDataContainer, so nothing here works before Awake has run.
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager Instance;

    public bool isPowerTest;

    /// <summary>
    /// Static events for the server get/update flow, raised only through the Raise methods at the
    /// end of the class, which check for no subscribers first.
    /// </summary>
    public static event OnUserDataReceived onUserDataReceived;
    public static event OnFailedToGetUserData onFailedToGetUserData;
    public static event OnUserDataNotFound onUserDataNotFound;
    public static event OnUserDataUpdated onUserDataUpdated;
    public static event OnDefaulDataAdded onDefaulDataAdded;
    public static event OnFailToUpdateData onFailToUpdateData;
    public static event NetworkErrorOnUpdate networkErrorOnUpdate;

    /// <summary>
    /// Observer lists are plain static arrays that grow by one per registration. The bool passed to
    /// coin, trophy and gem observers is true when a setter changed the value, and false on
    /// registration or on RefreshObserver.
    /// </summary>
    public static Action[] xpValueObsrvers = new Action[0];
    public static Action<bool>[] coinsValueObsrvers = new Action<bool>[0];
    public static Action<bool>[] trophiesValueObserver = new Action<bool>[0];
    public static Action<bool>[] userGemsValueObserver = new Action<bool>[0];
    public static Action[] userNameValueObserver = new Action[0];
    public static Action[] profilePicValueObserver = new Action[0];
    public static Action<CurrentLevelIndicator>[] levelObserver = new Action<CurrentLevelIndicator>[0];

    /// <summary>
    /// XP thresholds read by SetLevelInfo and GetLevelInfo; the level math expects at least one
    /// entry, in ascending minXP order.
    /// </summary>
    public List<LevelUpgradeIndex> upgradeLevelIndex = new List<LevelUpgradeIndex>();
    /// <summary>
    /// Rank names by minimum level; SetLevelInfo falls back to element 0, so the list must not be
    /// empty.
    /// </summary>
    public List<LevelDescription> levelDescriptions = new List<LevelDescription>();
    /// <summary>
    /// The live profile. InitializeUserData, GetUserDetail and InitDefaultData replace it, and
    /// nearly every property below reads or writes through it.
    /// </summary>
    public SNLUserData userDataContainer;
    /// <summary>
    /// Local power definitions (icons, colours, upgrade steps). They are also used where no server
    /// entry exists for a power type.
    /// </summary>
    public PowersScriptableObject powerUpgradeData;

    /// <summary>
    /// Room settings used by _multiPlayerRoomProperties when nothing is cached in ObscuredPrefs.
    /// </summary>
    [SerializeField]
    public List<RoomAttributes> defaultNetworkRoomTypes = new List<RoomAttributes>();
    /// <summary>
    /// Static and shared by all instances. SetLevelInfo compares its old number with the new one to
    /// decide whether to show the level-up panel.
    /// </summary>
    public static CurrentLevelIndicator currentLevel;
    /// <summary>
    /// Counts dice throws of the current game. SetTotalDiceCount increments it and
    /// SetTotalDiceThrow folds it into longest and shortest game and resets it.
    /// </summary>
    internal int totalDiceThrow = 0;
    /// <summary>
    /// Per-game counters, filled only on turns where isAllowRegisterInGameState is true.
    /// </summary>
    internal SNLInGameStatistics inGameStatistics = new SNLInGameStatistics();
    [HideInInspector]
    public List<PowerUpgradeData> powerUpgradeServerData = null;
    public int levelUpCoinsRewardsAmount = 50;
    /// <summary>
    /// Set by FetchUserProfilePic after a download succeeds; it stays at its old value when a
    /// download fails.
    /// </summary>
    public Sprite profilePic = null;
    public int inGameCollectedCoins = 0;
    [HideInInspector]
    public List<RoomAttributes> multiPlayerRoomProperties;

    /// <summary>
    /// Fallback used by _adsProperties when no ads data is cached.
    /// </summary>
    [SerializeField]
    private List<AdsProperties> defaultAdsProperties = new List<AdsProperties>();
    /// <summary>
    /// Null until InitializeProperties runs in Start, so GetAdsPropertyOfType cannot be used before
    /// then.
    /// </summary>
    internal List<AdsProperties> adsProperties;


    /// <summary>
    /// Fallback used by _wofProperties when no wheel data is cached.
    /// </summary>
    [SerializeField]
    public List<WheelOfFortuneProperties> defaltWheelOfFortuneData = new List<WheelOfFortuneProperties>();
    /// <summary>
    /// Null until Start, like adsProperties; GetWOFPropertyOfType reads it.
    /// </summary>
    internal List<WheelOfFortuneProperties> wofProperties;

    /// <summary>
    /// Read from URLConstants once, when the component is created; GetUserDetail and
    /// UpdateUserDetail append endpoint paths to it.
    /// </summary>
    private string SNL_URL_PREFIX = URLConstants.SNLServerAddress;

    #region Observer properties
    /// <summary>
    /// Pushes current values to every registered observer, for example after the container has been
    /// replaced.
    /// </summary>
    public void RefreshObserver()
    {
        // Clearing currentLevel makes SetLevelInfo treat this as a first computation, so a rebuilt
        // level never opens the level-up panel here.
        currentLevel = null;
        SetLevelInfo();

        for (int i = 0; i < xpValueObsrvers.Length; i++)
        {
            xpValueObsrvers[i]();
        }
        for (int i = 0; i < coinsValueObsrvers.Length; i++)
        {
            coinsValueObsrvers[i](false);
        }
        for (int i = 0; i < trophiesValueObserver.Length; i++)
        {
            trophiesValueObserver[i](false);
        }
        for (int i = 0; i < userGemsValueObserver.Length; i++)
        {
            userGemsValueObserver[i](false);
        }
        for (int i = 0; i < userNameValueObserver.Length; i++)
        {
            userNameValueObserver[i]();
        }

        // SetLevelInfo has already sent the new indicator to these observers, so they receive it a
        // second time here.
        for (int i = 0; i < levelObserver.Length; i++)
        {
            levelObserver[i](GetLevelInfo());
        }

        for (int i = 0; i < profilePicValueObserver.Length; i++)
        {
            profilePicValueObserver[i]();
        }
        // Downloads the picture again from the stored link. Observers run now and again once the
        // download succeeds.
        StartCoroutine(FetchUserProfilePic(userDataContainer.GetProfilePicLink()));
    }

    public void ResetInGameStatistics()
    {
        inGameStatistics = new SNLInGameStatistics();
    }
    /// <summary>
    /// Tallies one throw by face value. Values outside 1 to 6 fall into the default case and count
    /// as a 1, and nothing is counted unless it is this player's turn in a multiplayer mode.
    /// </summary>
    public void SetTotalDiceCount(int diceCount)
    {

        if (isAllowRegisterInGameState)
        {
            switch (diceCount)
            {
                case 1:
                    inGameStatistics.total1Dice++;
                    break;
                case 2:
                    inGameStatistics.total2Dice++;
                    break;
                case 3:
                    inGameStatistics.total3Dice++;
                    break;
                case 4:
                    inGameStatistics.total4Dice++;
                    break;
                case 5:
                    inGameStatistics.total5Dice++;
                    break;
                case 6:
                    inGameStatistics.total6Dice++;
                    break;
                default:
                    inGameStatistics.total1Dice++;
                    break;
            }
            // Counts every registered throw, including ones that hit the default case, for
            // SetTotalDiceThrow.
            totalDiceThrow++;
        }
    }

    /// <summary>
    /// These counters add the given count as is, including zero or negative values, and only during
    /// this player's turn.
    /// </summary>
    public void UpdateTotalStairsWalkViaWalk(int count)
    {
        if (isAllowRegisterInGameState)
        {
            inGameStatistics.totalStairsClimbViaWalk += count;
        }
    }

    public void UpdateTotalLaddersClimb(int count)
    {
        if (isAllowRegisterInGameState)
        {
            inGameStatistics.totalLaddersClimbed += count;
        }
    }

    public void UpdateTotalStairClimbThroughLadder(int count)
    {
        if (isAllowRegisterInGameState)
        {
            inGameStatistics.totalStairsClimbedThroughLadders += count;
        }
    }

    public void UpdateTotalSnakesBitten(int count)
    {
        if (isAllowRegisterInGameState)
        {
            inGameStatistics.totalSnakesBitten += count;
        }
    }

    public void UpdateTotalStairsCrossSnakes(int count)
    {
        if (isAllowRegisterInGameState)
        {
            inGameStatistics.totalStairsCrossThroughSnakes += count;
        }
    }

    public void UpdateTotalMystryBoxOpened(int count)
    {
        if (isAllowRegisterInGameState)
        {
            inGameStatistics.totalMystryBoxOpened += count;
        }
    }

    public void UpdateTotalTurnsDone(int count)
    {
        if (isAllowRegisterInGameState)
        {
            inGameStatistics.totalTurnsDone += count;
        }
    }

    /// <summary>
    /// Copies this game's statistics into the profile in real or fake multiplayer only; in any
    /// other mode the container keeps its earlier values.
    /// </summary>
    public void SetInGameStatisticsToPlayer()
    {
        if (GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer)
        {
            userDataContainer.SetInGameStates(inGameStatistics);
        }
    }

    /// <summary>
    /// Returns what the container holds, so it reflects the last SetInGameStatisticsToPlayer call
    /// rather than the live inGameStatistics.
    /// </summary>
    public SNLInGameStatistics GetPlayerInGameStates()
    {
        Debug.LogWarning(userDataContainer);
        return userDataContainer.GetInGameStates();
    }

    /// <summary>
    /// True in real multiplayer when the turn counter equals this client's network id, or in fake
    /// multiplayer when it is 0. Outside both modes it is false, so no statistics are counted.
    /// </summary>
    public bool isAllowRegisterInGameState
    {
        get
        {
            return (GlobalProperties.isMultiplayer && GameManager.Instance.turnCounter == MultiPlayerManager.Instance.myID) ||
               (GlobalProperties.isFakeMultiplayer && GameManager.Instance.turnCounter == 0);
        }
    }


    /// <summary>
    /// Audio and effect settings pass straight to the container, so they are saved and uploaded
    /// with the rest of the profile.
    /// </summary>
    public float musicVolume
    {
        get
        {
            return userDataContainer.GetMusicVolume();
        }
        set
        {
            userDataContainer.SetMusicVolume(value);
        }
    }
    public float sfxVolume
    {
        get
        {
            return userDataContainer.GetFxVolume();
        }
        set
        {
            userDataContainer.SetFxVolume(value);
        }
    }
    public float fxSpeed
    {
        get
        {
            return userDataContainer.GetFXSpeed();
        }
        set
        {
            userDataContainer.SetFXSpeed(value);
        }
    }

    /// <summary>
    /// Reads ObscuredPrefs on every get. A missing key or an empty string gives null, which the
    /// power lookups treat as "no server data".
    /// </summary>
    public List<PowerUpgradeData> _powerUpgradeServerData
    {
        get
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("SNL_POWERUPGRADE_DATA"))
            {
                string serverData = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("SNL_POWERUPGRADE_DATA", string.Empty);
                if (serverData.Equals(string.Empty))
                {
                    return null;
                }
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<PowerUpgradeData>>(serverData);
            }
            return null;
        }
        // Setting it also updates the cached field and stores the list as JSON. A null value is
        // saved as the JSON text for null, which reads back as null.
        set
        {
            powerUpgradeServerData = value;
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("SNL_POWERUPGRADE_DATA", Newtonsoft.Json.JsonConvert.SerializeObject(value));

        }
    }

    #endregion

    /// <summary>
    /// Finds the power whose unlock level is the smallest one above totalWon, meaning the next
    /// power the player will unlock. Returns null when every power is already at or below it.
    /// </summary>
    public Power GetNextPowerUpgrade()
    {
        if (powerUpgradeServerData != null)
        {
            // Example: unlock levels 2, 5 and 8 with totalWon 4 leave 5 and 8, and the loop keeps
            // 5. On a tie the earlier entry stays.
            List<PowerUpgradeData> powers = powerUpgradeServerData.Where(x => x.levelUnlcoked > totalWon).ToList();
            if (powers.Count == 0) return null;
            PowerUpgradeData curr = powers[0];
            for (int i = 0; i < powers.Count; i++)
            {
                if (curr.levelUnlcoked > powers[i].levelUnlcoked)
                {
                    curr = powers[i];
                }
            }
            // Server entries hold only numbers, so the result is looked up in the local
            // definitions by type. Single throws unless exactly one local power has that type.
            return GetPowerOfType(curr.powerType);
        }
        else
        {
            // With no server data, the same minimum search runs over the local unlockedAtLevel
            // values.
            List<Power> powers = powerUpgradeData.powers.Where(x => x.unlockedAtLevel > totalWon).ToList();
            if (powers.Count == 0) return null;
            Power curr = powers[0];
            for (int i = 0; i < powers.Count; i++)
            {
                if (curr.unlockedAtLevel > powers[i].unlockedAtLevel)
                {
                    curr = powers[i];
                }
            }
            return curr;
        }
    }

    /// <summary>
    /// Single throws when the type is missing or appears more than once in the local list, as do
    /// the other Single lookups below.
    /// </summary>
    public Color GetPowerColorOfType(PowerType power)
    {
        return powerUpgradeData.powers.Single(x => x.type == power).powerColor;
    }

    public void UnlockPower(PowerType power)
    {
        userDataContainer.UnlockPower(power);
    }

    public void UpgradePower(PowerType power)
    {
        userDataContainer.UpgradePowerState(power);
    }

    /// <summary>
    /// Prefers the server value when the server list has an entry of this type, and otherwise uses
    /// the local one. GetPowerUnlockCoins follows the same rule.
    /// </summary>
    public int GetPowerUnlockLevel(PowerType power)
    {
        if (powerUpgradeServerData != null && powerUpgradeServerData.Count(x => x.powerType == power) > 0)
        {
            return powerUpgradeServerData.Single(x => x.powerType == power).levelUnlcoked;
        }

        return powerUpgradeData.powers.Single(item => item.type == power).unlockedAtLevel;
    }

    public int GetPowerUnlockCoins(PowerType power)
    {
        if (powerUpgradeServerData != null && powerUpgradeServerData.Count(x => x.powerType == power) > 0)
        {
            return powerUpgradeServerData.Single(x => x.powerType == power).unlockCoins;
        }
        return powerUpgradeData.powers.Single(item => item.type == power).coinsToUnlock;
    }

    /// <summary>
    /// Returns the step after the player's current upgrade level, or null at the last step.
    /// </summary>
    public PowerUpgrade GetNextPowerUpgradeState(PowerType power)
    {
        // Example: four steps and current level 3 gives 4 <= 4, so null. Level 2 goes on to read
        // step 3.
        if (powerUpgradeData.powers.Single(item => item.type == power).powerUpgrades.Count <= userDataContainer.GetPowerUpgradeLevel(power) + 1)
        {
            return null;
        }
        PowerUpgrade pu = powerUpgradeData.powers.Single(item => item.type == power).powerUpgrades[(userDataContainer.GetPowerUpgradeLevel(power) + 1)];
        // Server gem costs are stored so that their index is the upgrade level (element 0 is a
        // padding 0), so the same index is used for both lists.
        if (powerUpgradeServerData != null && powerUpgradeServerData.Count(x => x.powerType == power) > 0)
        {
            pu.gems = powerUpgradeServerData.Single(x => x.powerType == power).upgradeGems[(userDataContainer.GetPowerUpgradeLevel(power) + 1)];
        }
        return pu;
    }

    /// <summary>
    /// Reads the step at the current level with no range check; an upgrade level outside the step
    /// list throws.
    /// </summary>
    public PowerUpgrade GetCurrentPowerUpgradeState(PowerType power)
    {
        PowerUpgrade pu = powerUpgradeData.powers.Single(item => item.type == power).powerUpgrades[userDataContainer.GetPowerUpgradeLevel(power)];
        if (powerUpgradeServerData != null && powerUpgradeServerData.Count(x => x.powerType == power) > 0)
        {
            pu.gems = powerUpgradeServerData.Single(x => x.powerType == power).upgradeGems[userDataContainer.GetPowerUpgradeLevel(power)];
        }
        return pu;
    }

    public bool GetPowerLockState(PowerType type)
    {
        return userDataContainer.GetPowerLockState(type);
    }

    /// <summary>
    /// The level as a share of the last step index. Example: five steps at level 2 gives 2 / 4 *
    /// 100 = 50.
    /// </summary>
    public float GetPowerUpgradePercentage(PowerType type)
    {
        return (((float)userDataContainer.GetPowerUpgradeLevel(type)) / ((float)(powerUpgradeData.powers.Single(item => item.type == type).powerUpgrades.Count - 1))) * 100f;
    }

    public int GetCurrentPowerProgress(PowerType type)
    {
        return userDataContainer.GetPowerUpgradeLevel(type);
    }

    public int GetCurrentPowerTotalUpdates(PowerType type)
    {
        return powerUpgradeData.powers.Single(item => item.type == type).powerUpgrades.Count;
    }

    public Power GetPowerOfType(PowerType type)
    {
        return powerUpgradeData.powers.Single(item => item.type == type);
    }

    /// <summary>
    /// Like GetCurrentPowerUpgradeState but for a given level. lvl must be a valid index into both
    /// the local steps and the server gem list.
    /// </summary>
    public PowerUpgrade GetCurrentPowerUpgradeStateWithLevel(PowerType power, int lvl)
    {
        PowerUpgrade pu = powerUpgradeData.powers.First(item => item.type == power).powerUpgrades[(lvl)];
        if (powerUpgradeServerData != null && powerUpgradeServerData.Count(x => x.powerType == power) > 0)
        {
            pu.gems = powerUpgradeServerData.Single(x => x.powerType == power).upgradeGems[(lvl)];
        }
        return pu;
    }

    /// <summary>
    /// First returns the first match and throws only when there is none.
    /// </summary>
    public Sprite GetPowerIconOfType(PowerType type)
    {
        return powerUpgradeData.powers.First(item => item.type == type).icon;
    }

    public string GetPowerNameOfType(PowerType type)
    {
        return powerUpgradeData.powers.First(item => item.type == type).powerName;
    }

    #region Game Data Variables
    /// <summary>
    /// Each of these currency setters writes the container, notifies its observers with true and
    /// then pushes the whole profile through UpdateProfileOnServer.
    /// </summary>
    public double gameCoins
    {
        get
        {
            return userDataContainer.GetUserCoins();
        }
        set
        {
            userDataContainer.SetUserCoins(value);
            for (int i = 0; i < coinsValueObsrvers.Length; i++)
            {
                coinsValueObsrvers[i](true);
            }

            UpdateProfileOnServer();
        }
    }

    /// <summary>
    /// Setting XP recomputes the level before the XP observers run, so they see the new level in
    /// GetLevelInfo. It can also schedule the level-up panel.
    /// </summary>
    public double gameXP
    {
        get
        {
            return userDataContainer.GetUserXP();
        }
        set
        {
            userDataContainer.SetUserXP(value);
            SetLevelInfo();
            for (int i = 0; i < xpValueObsrvers.Length; i++)
            {
                xpValueObsrvers[i]();
            }

            UpdateProfileOnServer();
        }
    }

    public double userGems
    {
        get
        {
            return userDataContainer.GetUserGems();
        }
        set
        {
            userDataContainer.SetUserGems(value);
            for (int i = 0; i < userGemsValueObserver.Length; i++)
            {
                userGemsValueObserver[i](true);
            }

            UpdateProfileOnServer();
        }
    }

    /// <summary>
    /// Negative values are raised to 0 before storing. highestTrophies only grows, and it is
    /// converted to int through its text form, which works only for whole numbers.
    /// </summary>
    public double userTrophies
    {
        get
        {
            return userDataContainer.GetUserTrophies();
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            userDataContainer.SetUserTrophy(value);
            if (value > highestTrophies)
            {
                highestTrophies = (int.Parse(value.ToString()));
            }
            for (int i = 0; i < trophiesValueObserver.Length; i++)
            {
                trophiesValueObserver[i](true);
            }
            UpdateProfileOnServer();
        }
    }

    /// <summary>
    /// These counters go to the container but, unlike coins or XP, do not notify observers or push
    /// to the server when set.
    /// </summary>
    public int coinsDoubleInNextGame
    {
        get
        {
            return userDataContainer.GetCoinsDoubleInNextGame();
        }
        set
        {
            userDataContainer.SetCoinsDoubleInNextGame(value);
        }
    }

    public int gemsDoubleInNextGame
    {
        get
        {
            return userDataContainer.GetGemsDoubleInNextGame();
        }
        set
        {
            userDataContainer.SetGemsDoubleInNextGame(value);
        }
    }


    public int freeSpin
    {
        get
        {
            return userDataContainer.GetFreeSpins();
        }
        set
        {
            userDataContainer.SetFreeSpins(value);
        }
    }

    /// <summary>
    /// The id used for server lookups. UpdateUserDetail replaces it for guest logins with the Id
    /// the server returns.
    /// </summary>
    public string userID
    {
        get
        {
            return userDataContainer.GetUserID();
        }
        set
        {
            userDataContainer.SetUserID(value);
        }
    }
    public UserLoginType userLoginType
    {
        get
        {
            return userDataContainer.GetLoginType();
        }
        set
        {
            userDataContainer.SetLoginType(value);
        }
    }

    /// <summary>
    /// Notifies name observers but does not push to the server.
    /// </summary>
    public string userName
    {
        get
        {
            return userDataContainer.GetUserName();
        }
        set
        {
            userDataContainer.SetUserName(value);
            for (int i = 0; i < userNameValueObserver.Length; i++)
            {
                userNameValueObserver[i]();
            }
        }
    }
    /// <summary>
    /// Starts downloading the new picture before storing the link. The coroutine holds the value
    /// itself, so the order does not change which link is fetched.
    /// </summary>
    public string profilePictureLink
    {
        get
        {
            return userDataContainer.GetProfilePicLink();
        }
        set
        {
            StartCoroutine(FetchUserProfilePic(value));
            userDataContainer.SetProfilePicLink(value);
        }
    }

    public int selectedCharacterIndex
    {
        get
        {
            return userDataContainer.GetSelectedPlayerIndex();
        }
        set
        {
            userDataContainer.SetSelectedPlayerIndex(value);
        }
    }
    /// <summary>
    /// This and the next few values are kept in ObscuredPrefs under their own keys rather than in
    /// the container, so they are not part of the JSON that SaveUserData writes or that gets
    /// uploaded.
    /// </summary>
    public int currentCloth
    {
        get
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SNL_CURRENT_CLOTH", 0);
        }

        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SNL_CURRENT_CLOTH", value);
        }
    }

    public int localWinSteak
    {
        get
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SNLLWSFWSKEY", 0);
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SNLLWSFWSKEY", value);
        }
    }
    public int localLoseSteak
    {
        get
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SNLLLSFLSKEY", 0);
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SNLLLSFLSKEY", value);
        }
    }

    /// <summary>
    /// Profile statistics that pass straight to the container. GetNextPowerUpgrade compares unlock
    /// levels against totalWon.
    /// </summary>
    public double totalWon
    {
        get
        {
            return userDataContainer.GetTotalWin();
        }
        set
        {
            userDataContainer.SetTotalWin(value);
        }
    }
    public double totalLost
    {
        get
        {
            return userDataContainer.GetTotalLost();
        }
        set
        {
            userDataContainer.SetTotalLost(value);
        }
    }
    public double coinsEarned
    {
        get
        {
            return userDataContainer.GetCoinsEarned();
        }
        set
        {
            userDataContainer.SetCoinsEarned(value);
        }
    }
    public int winningSteak
    {
        get
        {
            return userDataContainer.GetWinningSteak();
        }
        set
        {
            userDataContainer.SetWinningSteak(value);
        }
    }
    public int loosingSteak
    {
        get
        {
            return userDataContainer.GetLosingSteak();
        }
        set
        {
            userDataContainer.SetLosingSteak(value);
        }
    }
    public int longestGame
    {
        get
        {
            return userDataContainer.GetLongestGame();
        }
        set
        {
            userDataContainer.SetLongestGame(value);
        }
    }
    public int shortestGame
    {
        get
        {
            return userDataContainer.GetShortestGame();
        }
        set
        {
            userDataContainer.SetShortestGame(value);
        }
    }
    public double gemsEarned
    {
        get
        {
            return userDataContainer.GetGemsEarned();
        }
        set
        {
            userDataContainer.SetGemsEarned(value);
        }
    }
    public int missionCompleted
    {
        get
        {
            return userDataContainer.GetMissionCompleted();
        }
        set
        {
            userDataContainer.SetMissionCompleted(value);
        }
    }
    /// <summary>
    /// Written by the userTrophies setter and SetTrophiesGet, each of which only raises it.
    /// </summary>
    public int highestTrophies
    {
        get
        {
            return userDataContainer.GetHighestTrophies();
        }
        set
        {
            userDataContainer.SetHighestTrophy(value);
        }
    }

    /// <summary>
    /// Tutorial flags stored as ints in ObscuredPrefs, with 0 when never set.
    /// </summary>
    public int diceInstructionStatus
    {
        get
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SNL_GAMES_DICE_INS", 0);
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SNL_GAMES_DICE_INS", value);
        }
    }
    public int characterInstructionStatus
    {
        get
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SNL_GAMES_CHARACTER_INS", 0);
        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SNL_GAMES_CHARACTER_INS", value);
        }
    }

    /// <summary>
    /// Returns the cached JSON list, or defaultNetworkRoomTypes when the key is missing or empty.
    /// The fallback is the serialized list itself, so changing it also changes the defaults.
    /// </summary>
    public List<RoomAttributes> _multiPlayerRoomProperties
    {
        get
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("SNL_ROOM_ATTRIBUTES"))
            {
                string property = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("SNL_ROOM_ATTRIBUTES", string.Empty);
                if (property.Equals(string.Empty))
                {
                    return defaultNetworkRoomTypes;
                }
                // A new list is built from JSON on each read, so callers that keep the result do
                // not see later setter calls.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<RoomAttributes>>(property);
            }
            return defaultNetworkRoomTypes;
        }
        set
        {
            // Keeps the cached field in step with the stored JSON.
            multiPlayerRoomProperties = value;
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("SNL_ROOM_ATTRIBUTES", Newtonsoft.Json.JsonConvert.SerializeObject(value));
        }
    }

    /// <summary>
    /// Same load order as the room list: cached JSON first, then the inspector defaults.
    /// </summary>
    public List<AdsProperties> _adsProperties
    {
        get
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("SNL_ADS_PROPS"))
            {
                string property = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("SNL_ADS_PROPS", string.Empty);
                if (property != string.Empty)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<AdsProperties>>(property);
                }
                else
                {
                    return defaultAdsProperties;
                }
            }
            return defaultAdsProperties;
        }
        set
        {
            adsProperties = value;
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("SNL_ADS_PROPS", Newtonsoft.Json.JsonConvert.SerializeObject(value));
        }
    }

    /// <summary>
    /// Single throws unless exactly one entry has this ad type, and adsProperties must already have
    /// been loaded in Start.
    /// </summary>
    public AdsProperties GetAdsPropertyOfType(AdsType type)
    {
        return adsProperties.Single(x => x.adType == type);
    }

    /// <summary>
    /// Same load order as the other lists: cached wheel JSON first, then the inspector defaults.
    /// </summary>
    public List<WheelOfFortuneProperties> _wofProperties
    {
        get
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("SNL_WOF_PROPS"))
            {
                string property = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("SNL_WOF_PROPS", string.Empty);
                if (property != string.Empty)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<WheelOfFortuneProperties>>(property);
                }
                else
                {
                    return defaltWheelOfFortuneData;
                }
            }
            return defaltWheelOfFortuneData;
        }
        set
        {
            wofProperties = value;
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("SNL_WOF_PROPS", Newtonsoft.Json.JsonConvert.SerializeObject(value));
        }
    }

    /// <summary>
    /// Same rule as GetAdsPropertyOfType: exactly one entry of this type, and only after Start.
    /// </summary>
    public WheelOfFortuneProperties GetWOFPropertyOfType(WheelOfFortuneContentTypes type)
    {
        return wofProperties.Single(x => x.type == type);
    }

    #endregion

    #region in app purchase
    /// <summary>
    /// Unlike the other lists, a stored value is deserialized even if it is empty. With no key, the
    /// defaults come from IAPManager.instance.
    /// </summary>
    public List<InAppItemsData> InAPPItemData
    {
        get
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("SNL_IAP_DEF_DATA"))
            {
                string property = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("SNL_IAP_DEF_DATA");
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<InAppItemsData>>(property);
            }
            return IAPManager.instance.defaultProductDetailsObject.iapDefaultData;

        }
        set
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("SNL_IAP_DEF_DATA", Newtonsoft.Json.JsonConvert.SerializeObject(value));
        }
    }
    /// <summary>
    /// Stored as 1 or 0; a missing key reads as false.
    /// </summary>
    public bool isCharacterPurchased
    {
        get
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("CHARACTER_PACK"))
            {
                if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("CHARACTER_PACK", 0) == 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        set
        {
            if (value)
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CHARACTER_PACK", 1);
            }
            else
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CHARACTER_PACK", 0);
            }
        }
    }
    #endregion

    /// <summary>
    /// Order matters: Instance must be set before anything else touches it, the profile must exist
    /// before the level can be computed from gameXP, and the observers are cleared before the first
    /// level notification.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        // The arguments are fixed here; the profile comes from whatever is saved under the
        // container's prefs key.
        InitializeUserData("Guest", true);
        // Static arrays outlive this component, so resetting them drops observers from earlier
        // instances, and also any added by objects whose Awake ran first.
        InitializeObserverData();
        // currentLevel may still hold a previous instance's value, and then a differing level
        // number here would schedule the level-up panel.
        SetLevelInfo();
    }

    /// <summary>
    /// Runs after the Awake calls of objects loaded with the scene, so other singletons used by
    /// InitializeProperties can be reached.
    /// </summary>
    private void Start()
    {
        InitializeProperties();
    }

    /// <summary>
    /// Keyboard shortcuts that add currency, XP and spins, active only in development builds. They
    /// go through the normal setters, so observers and server pushes fire too.
    /// </summary>
    private void Update()
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            gameCoins += 100;
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            userGems += 5;
        }
        if (Input.GetKeyDown(KeyCode.T))
        {
            userTrophies += 5;
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            gameXP += 100;
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            freeSpin += 1;
        }

    }

    /// <summary>
    /// Turns gameXP into level number, rank name, progress text and percentage, stores the result
    /// in currentLevel, notifies level observers and may schedule the level-up panel.
    /// </summary>
    public void SetLevelInfo()
    {
        int currentUpgradeIndex;
        // -1 means there was no earlier level, so the comparison at the end never opens the panel
        // in that case.
        int currentLevelNumber = -1;
        if (currentLevel != null)
            currentLevelNumber = currentLevel.currentLevelNumber;
        currentLevel = new CurrentLevelIndicator();
        int currentIndex = 0;
        int currentLevelTypeNumber = 0;
        // Keeps the last threshold in list order that the XP reaches. With ascending thresholds
        // this is the highest level reached, and XP below every threshold leaves index 0 and level
        // number 0.
        for (currentUpgradeIndex = 0; currentUpgradeIndex < upgradeLevelIndex.Count; currentUpgradeIndex++)
        {
            if (gameXP >= upgradeLevelIndex[currentUpgradeIndex].minXP)
            {
                currentLevelTypeNumber = upgradeLevelIndex[currentUpgradeIndex].levelNumber;
                currentIndex = currentUpgradeIndex;
            }
        }
        // Example: rank minimums 0, 5 and 10 with level 7 scans from the end and stops at 5. If
        // none match, element 0 is used.
        LevelDescription tempLD = levelDescriptions[0];

        for (currentUpgradeIndex = levelDescriptions.Count - 1; currentUpgradeIndex > -1; currentUpgradeIndex--)
        {
            if (currentLevelTypeNumber >= levelDescriptions[currentUpgradeIndex].minLevel)
            {
                tempLD = levelDescriptions[currentUpgradeIndex];
                break;
            }
        }

        currentLevel.currentLevelName = tempLD.levelName;

        currentLevel.currentLevelNumber = currentLevelTypeNumber;

        // The next threshold index is clamped to the last entry. Example: thresholds 0, 100 and
        // 250 with XP 180 gives "XP : 180/250".
        currentLevel.currentLevelDescriptor = "XP : " + gameXP + "/" + upgradeLevelIndex[Mathf.Clamp(currentIndex + 1, 0, (upgradeLevelIndex.Count - 1))].minXP;

        // Progress within the current band; the float numerator makes this float division.
        // Example: (180 - 100) / (250 - 100) * 100 = 53.3.
        currentLevel.currentLevelProgress = (((float.Parse(gameXP.ToString())) - upgradeLevelIndex[currentIndex].minXP) /
            (upgradeLevelIndex[Mathf.Clamp(currentIndex + 1, 0, (upgradeLevelIndex.Count - 1))].minXP - upgradeLevelIndex[currentIndex].minXP)) * 100;

        for (currentUpgradeIndex = 0; currentUpgradeIndex < levelObserver.Length; currentUpgradeIndex++)
        {
            levelObserver[currentUpgradeIndex](currentLevel);
        }

        // A change in level number opens the panel after a delay: 3 seconds, or 5 in real or fake
        // multiplayer. A drop in level opens it as well.
        if (currentLevelNumber != -1 && currentLevelNumber != currentLevelTypeNumber)
        {
            float wait = 3;
            if (GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer)
            {
                wait = 5;
            }

            StartCoroutine(WaitAndExecuteAction(wait, () => {
                MainUIManager.instance.panelLevelUp.gameObject.SetActive(true);
            }));

        }
    }

    /// <summary>
    /// To get the Level Info for Current player
    /// </summary>
    /// <param name="playerInfo"></param>
    /// <returns></returns>
    public CurrentLevelIndicator GetLevelInfo(SNLPlayerInfo playerInfo)
    {
        // Same threshold and rank search as SetLevelInfo, but for another player's XP. Nothing is
        // stored and no observers are notified.
        CurrentLevelIndicator temp = new CurrentLevelIndicator();

        int levelIndex;
        int currentIndex = 0;
        int currentLevelTypeNumber = 0;
        for (levelIndex = 0; levelIndex < upgradeLevelIndex.Count; levelIndex++)
        {
            if (playerInfo.userXP >= upgradeLevelIndex[levelIndex].minXP)
            {
                currentLevelTypeNumber = upgradeLevelIndex[levelIndex].levelNumber;
                currentIndex = levelIndex;
            }
        }
        LevelDescription tempLD = levelDescriptions[0];

        for (levelIndex = levelDescriptions.Count - 1; levelIndex > -1; levelIndex--)
        {
            if (currentLevelTypeNumber >= levelDescriptions[levelIndex].minLevel)
            {
                tempLD = levelDescriptions[levelIndex];
                break;
            }
        }

        temp.currentLevelName = tempLD.levelName;

        temp.currentLevelNumber = currentLevelTypeNumber;

        // This descriptor uses "current-next" without the "XP : " prefix used in SetLevelInfo.
        temp.currentLevelDescriptor = playerInfo.userXP + "-" + upgradeLevelIndex[Mathf.Clamp(currentIndex + 1, 0, (upgradeLevelIndex.Count - 1))].minXP;

        temp.currentLevelProgress = ((float.Parse(playerInfo.userXP.ToString())) - upgradeLevelIndex[currentIndex].minXP) /
            (upgradeLevelIndex[Mathf.Clamp(currentIndex + 1, 0, (upgradeLevelIndex.Count - 1))].minXP - upgradeLevelIndex[currentIndex].minXP) * 100;

        return temp;
    }

    /// <summary>
    /// To get the Level Info for current user
    /// </summary>
    /// <returns></returns>
    public CurrentLevelIndicator GetLevelInfo()
    {
        // May be null before the first SetLevelInfo, and right after RefreshObserver clears it.
        return currentLevel;
    }

    public void SetMiniGameState(MiniGamesType type, int amount)
    {
        userDataContainer.SetMiniGameState(type, amount);
    }

    public int GetMiniGameState(MiniGamesType type)
    {
        return userDataContainer.GetMiniGameState(type);
    }


    /// <summary>
    /// To get the player statistics for Player Detail Panel
    /// </summary>
    /// <returns></returns>
    public PlayerStatistics GetPlayerStatistics()
    {
        // Returns the container's own object, not a copy made here.
        return userDataContainer.playerStatistics;
    }

    /// <summary>
    /// Called at the end of a game to fold the throw count into longest and shortest game. A stored
    /// shortest of 0 counts as unset, so a first game of 42 throws sets it to 42.
    /// </summary>
    public void SetTotalDiceThrow()
    {
        if (totalDiceThrow > userDataContainer.GetLongestGame())
        {
            userDataContainer.SetLongestGame(totalDiceThrow);
        }
        if (totalDiceThrow < userDataContainer.GetShortestGame() || userDataContainer.GetShortestGame() == 0)
        {
            userDataContainer.SetShortestGame(totalDiceThrow);
        }
        // Resets the count for the next game whether or not a record changed.
        totalDiceThrow = 0;
    }

    /// <summary>
    /// Only raises the stored maximum and never lowers it.
    /// </summary>
    public void SetTrophiesGet(int trophies)
    {
        if (trophies > userDataContainer.GetHighestTrophies())
        {
            userDataContainer.SetHighestTrophy(trophies);
        }
    }

    /// <summary>
    /// Loads the saved profile, or creates a default one with SaveUserData as its saver. It then
    /// starts downloading the profile picture.
    /// </summary>
    private void InitializeUserData(string socialID, bool isFB)
    {
        // A throwaway container, used only to get the prefs key the saved profile is stored under.
        this.userDataContainer = new SNLUserData();
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey(userDataContainer.GetUserPrefsKey()))
        {
            // The deserialized data is passed through the constructor together with the local
            // power list.
            this.userDataContainer = new SNLUserData(
                JsonConvert.DeserializeObject<SNLUserData>(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(userDataContainer.GetUserPrefsKey())), powerUpgradeData.powers);
            // Sets SaveUserData as the container's saver action.
            this.userDataContainer.SetSaverAction(SaveUserData);
            // A pending flag means an earlier upload failed, so the loaded profile is pushed
            // again.
            if (NeedToSyncLastData)
            {
                UpdateProfileOnServer();
            }
        }
        else
        {
            this.userDataContainer = new SNLUserData(SaveUserData, powerUpgradeData.powers);
        }
        // Runs for both the loaded and the new profile.
        StartCoroutine(FetchUserProfilePic(profilePictureLink));
    }

    /// <summary>
    /// Writes the whole container as JSON under its own prefs key.
    /// </summary>
    public void SaveUserData()
    {
        string json = JsonConvert.SerializeObject(userDataContainer);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(userDataContainer.GetUserPrefsKey(), json);
    }

    /// <summary>
    /// Replaces every observer array with an empty one.
    /// </summary>
    private void InitializeObserverData()
    {
        coinsValueObsrvers = new Action<bool>[0];
        xpValueObsrvers = new Action[0];
        trophiesValueObserver = new Action<bool>[0];
        userGemsValueObserver = new Action<bool>[0];
        userNameValueObserver = new Action[0];
        profilePicValueObserver = new Action[0];
        levelObserver = new Action<CurrentLevelIndicator>[0];
    }

    /// <summary>
    /// Fills the cached lists from ObscuredPrefs or the defaults first, so they are usable before
    /// FirebaseManager answers. The four Get calls then ask for fresh data.
    /// </summary>
    private void InitializeProperties()
    {
        multiPlayerRoomProperties = _multiPlayerRoomProperties;
        powerUpgradeServerData = _powerUpgradeServerData;
        adsProperties = _adsProperties;
        wofProperties = _wofProperties;

        FirebaseManager.Instance.GetPowerUpgrades();
        FirebaseManager.Instance.GetRoomData();
        FirebaseManager.Instance.GetAdsData();
        FirebaseManager.Instance.GetWOFData();
    }

    /// <summary>
    /// Runs the action after the delay, on this component's coroutine. The action is lost if this
    /// object is disabled or destroyed first.
    /// </summary>
    private IEnumerator WaitAndExecuteAction(float time, Action axn)
    {
        yield return new WaitForSeconds(time);
        axn();
    }

    /// <summary>
    /// Each Add method grows its array by one and calls the new observer right away with the
    /// current state. The same delegate added twice is called twice.
    /// </summary>
    public static void AddCoinsValueObserver(Action<bool> axn)
    {
        Array.Resize<Action<bool>>(ref coinsValueObsrvers, coinsValueObsrvers.Length + 1);
        coinsValueObsrvers[coinsValueObsrvers.Length - 1] = axn;
        axn(false);
    }

    public static void AddXPValueObserver(Action axn)
    {
        Array.Resize<Action>(ref xpValueObsrvers, xpValueObsrvers.Length + 1);
        xpValueObsrvers[xpValueObsrvers.Length - 1] = axn;
        axn();
    }

    public static void AddTrophiesValueObserver(Action<bool> axn)
    {
        Array.Resize<Action<bool>>(ref trophiesValueObserver, trophiesValueObserver.Length + 1);
        trophiesValueObserver[trophiesValueObserver.Length - 1] = axn;
        axn(false);
    }

    public static void AddGemsValueObserver(Action<bool> axn)
    {
        Array.Resize<Action<bool>>(ref userGemsValueObserver, userGemsValueObserver.Length + 1);
        userGemsValueObserver[userGemsValueObserver.Length - 1] = axn;
        axn(false);
    }

    /// <summary>
    /// Passes the stored currentLevel, which is null if no level has been computed yet.
    /// </summary>
    public static void AddCurrentLevelObserver(Action<CurrentLevelIndicator> axn)
    {
        Array.Resize<Action<CurrentLevelIndicator>>(ref levelObserver, levelObserver.Length + 1);
        levelObserver[levelObserver.Length - 1] = axn;
        axn(currentLevel);
    }

    public static void AddUserNameValueObserver(Action axn)
    {
        Array.Resize<Action>(ref userNameValueObserver, userNameValueObserver.Length + 1);
        userNameValueObserver[userNameValueObserver.Length - 1] = axn;
        axn();
    }

    public static void AddProfilePictureValueObserver(Action axn)
    {
        Array.Resize<Action>(ref profilePicValueObserver, profilePicValueObserver.Length + 1);
        profilePicValueObserver[profilePicValueObserver.Length - 1] = axn;
        axn();
    }

    /// <summary>
    /// Rebuilds the array without every entry equal to the given delegate.
    /// </summary>
    public static void RemoveProfilePictureValueObserver(Action axn)
    {
        profilePicValueObserver = Array.FindAll(profilePicValueObserver, each => each != axn);
    }

    /// <summary>
    /// Posts a form with one placeholder field and, on a "Success" message, turns each entry of
    /// "PowersUpgrade" into PowerUpgradeData.
    /// </summary>
    private IEnumerator FetchUpgradeDataFromServer()
    {
        WWWForm wf = new WWWForm();
        wf.AddField("temp", "temp");

        WWW service = new WWW(URLConstants.UpgradeURL, wf);
        yield return service;
        if (service.error == null)
        {
            // Any reply that is not an object with Message equal to "Success" is only logged, and
            // the cached data stays as it was.
            Dictionary<string, object> data = MiniJSON.Json.Deserialize(service.text) as Dictionary<string, object>;
            if (data != null && data.ContainsKey("Message") && data["Message"].Equals("Success"))
            {
                List<object> lst = data["PowersUpgrade"] as List<object>;
                List<PowerUpgradeData> upgradesData = new List<PowerUpgradeData>();
                foreach (object each in lst)
                {
                    Dictionary<string, object> dict = each as Dictionary<string, object>;
                    PowerUpgradeData item = new PowerUpgradeData();
                    // int.Parse and the dictionary lookups throw on a missing or non-numeric
                    // field, which ends the coroutine with nothing saved.
                    item.id = int.Parse(dict["id"].ToString());
                    item.powerName = dict["powerName"].ToString();
                    item.powerType = (PowerType)Enum.Parse(typeof(PowerType), dict["powerType"].ToString());
                    item.unlockCoins = int.Parse(dict["coins"].ToString());
                    item.levelUnlcoked = int.Parse(dict["level"].ToString());
                    int count = int.Parse(dict["upgradeCount"].ToString());
                    // Element 0 is a padding 0 so that the gem cost for upgrade level n sits at
                    // index n. Example: upgradeCount 3 gives [0, upgrade1, upgrade2, upgrade3].
                    item.upgradeGems = new List<int>();
                    item.upgradeGems.Add(0);
                    for (int i = 1; i <= count; i++)
                    {
                        item.upgradeGems.Add(int.Parse(dict["upgrade" + i].ToString()));
                    }
                    upgradesData.Add(item);
                }
                // Going through the property also updates powerUpgradeServerData and the stored
                // JSON.
                _powerUpgradeServerData = upgradesData;
            }
            else
            {
                Debug.Log("something is wrong");
            }
        }
        else
        {
            Debug.Log("Error..." + service.error);
        }

    }

    /// <summary>
    /// Builds room settings from "Rooms" in the same way, mapping the server's field names onto
    /// RoomAttributes.
    /// </summary>
    private IEnumerator FetchRoomDataFromServer()
    {
        WWWForm wf = new WWWForm();
        wf.AddField("temp", "temp");

        WWW service = new WWW(URLConstants.RoomAttributeURL, wf);
        yield return service;
        if (service.error == null)
        {
            Dictionary<string, object> data = MiniJSON.Json.Deserialize(service.text) as Dictionary<string, object>;
            if (data != null && data.ContainsKey("Message") && data["Message"].Equals("Success"))
            {
                List<object> lst = data["Rooms"] as List<object>;
                List<RoomAttributes> roomData = new List<RoomAttributes>();
                for (int i = 0; i < lst.Count; i++)
                {
                    Dictionary<string, object> dict = lst[i] as Dictionary<string, object>;
                    RoomAttributes item = new RoomAttributes();
                    item.id = int.Parse(dict["id"].ToString());
                    item.roomName = dict["roomName"].ToString();
                    item.roomType = dict["roomType"].ToString();
                    item.entryFee = int.Parse(dict["entryFee"].ToString());
                    item.winAmount = int.Parse(dict["winAmount"].ToString());
                    item.winMinimumGems = int.Parse(dict["gemsIfWonMin"].ToString());
                    item.winMaximumGems = int.Parse(dict["gemsIfWonMax"].ToString());

                    item.winMaxXP = int.Parse(dict["xpIfWonMax"].ToString());
                    item.winMinXP = int.Parse(dict["xpIfWonMin"].ToString());
                    item.lostMaxXP = int.Parse(dict["xpIfLostMax"].ToString());
                    item.lostMinXP = int.Parse(dict["xpIfLostMin"].ToString());

                    item.winMaxTrophy = int.Parse(dict["trophiesIfWonMax"].ToString());
                    item.winMinTrophy = int.Parse(dict["trophiesIfWonMin"].ToString());
                    item.lostMaxTrophy = int.Parse(dict["trophiesIfLostMax"].ToString());
                    item.lostMinTrophy = int.Parse(dict["trophiesIfLostMin"].ToString());

                    item.watchAdMinGems = int.Parse(dict["watchAdGemsMin"].ToString());
                    item.watchAdMaxGems = int.Parse(dict["watchAdGemsMax"].ToString());

                    item.watchAdMinCoins = int.Parse(dict["watchAdCoinsMin"].ToString());
                    item.watchAdMaxCoins = int.Parse(dict["watchAdCoinsMax"].ToString());

                    roomData.Add(item);

                }
                // Updates both the cached room list and its stored JSON.
                _multiPlayerRoomProperties = roomData;
            }
            else
            {
                Debug.Log("something is wrong");
            }
        }
        else
        {
            Debug.Log("Error..." + service.error);
        }

    }

    /// <summary>
    /// Builds ads settings from "AdsData"; adType text must match an AdsType name, or Enum.Parse
    /// throws.
    /// </summary>
    private IEnumerator FetchAdsDataFromServer()
    {
        WWWForm wf = new WWWForm();
        wf.AddField("temp", "temp");

        WWW service = new WWW(URLConstants.AdsAttributeURL, wf);
        yield return service;
        if (service.error == null)
        {
            Dictionary<string, object> data = MiniJSON.Json.Deserialize(service.text) as Dictionary<string, object>;
            if (data != null && data.ContainsKey("Message") && data["Message"].Equals("Success"))
            {
                List<object> lst = data["AdsData"] as List<object>;
                List<AdsProperties> adsData = new List<AdsProperties>();
                for (int i = 0; i < lst.Count; i++)
                {
                    Dictionary<string, object> dict = lst[i] as Dictionary<string, object>;
                    AdsProperties item = new AdsProperties();
                    item.id = int.Parse(dict["id"].ToString());
                    item.adType = (AdsType)Enum.Parse(typeof(AdsType), dict["adType"].ToString());
                    item.gems = int.Parse(dict["gems"].ToString());
                    item.coins = int.Parse(dict["coins"].ToString());

                    adsData.Add(item);

                }
                // Updates adsProperties and its stored JSON in one step.
                _adsProperties = adsData;
            }
            else
            {
                Debug.Log("something is wrong");
            }
        }
        else
        {
            Debug.Log("Error..." + service.error);
        }

    }

    /// <summary>
    /// Builds wheel settings from "WOFData"; type text must match a WheelOfFortuneContentTypes
    /// name.
    /// </summary>
    private IEnumerator FetchWOFDataFromServer()
    {
        WWWForm wf = new WWWForm();
        wf.AddField("temp", "temp");

        WWW service = new WWW(URLConstants.WheelOfFGortuneAttributeURL, wf);
        yield return service;
        Debug.Log(service.text);
        if (service.error == null)
        {
            Dictionary<string, object> data = MiniJSON.Json.Deserialize(service.text) as Dictionary<string, object>;
            if (data != null && data.ContainsKey("Message") && data["Message"].Equals("Success"))
            {
                List<object> lst = data["WOFData"] as List<object>;
                List<WheelOfFortuneProperties> wofData = new List<WheelOfFortuneProperties>();
                for (int i = 0; i < lst.Count; i++)
                {
                    Dictionary<string, object> dict = lst[i] as Dictionary<string, object>;
                    WheelOfFortuneProperties item = new WheelOfFortuneProperties();
                    item.id = int.Parse(dict["id"].ToString());
                    item.type = (WheelOfFortuneContentTypes)Enum.Parse(typeof(WheelOfFortuneContentTypes), dict["type"].ToString());
                    // The server's "x1" field becomes xAmount.
                    item.xAmount = int.Parse(dict["x1"].ToString());
                    item.rarityPercentage = int.Parse(dict["rarityPercentage"].ToString());
                    wofData.Add(item);

                }
                // Saved through the property before the log line below runs.
                _wofProperties = wofData;
                Debug.Log("WOF Data fetch : " + wofData.Count + " | First : " + wofData[0].type);
            }
            else
            {
                Debug.Log("something is wrong");
            }
        }
        else
        {
            Debug.Log("Error..." + service.error);
        }

    }

    /// <summary>
    /// True while a profile upload is still owed. UpdateUserDetail sets it on failure and clears it
    /// on success, and InitializeUserData checks it at start-up.
    /// </summary>
    public bool NeedToSyncLastData
    {
        get
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("SNLNeedServerSync", false);
        }
        set
        {
            Debug.Log("SNLNeedServerSync : " + value);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("SNLNeedServerSync", value);
        }
    }

    /// <summary>
    /// Hands the lookup to FirebaseManager; results reach listeners through the static events.
    /// </summary>
    public void FetchUserDetail(string socialID, UserLoginType loginType)
    {
        FirebaseManager.Instance.GetUser(socialID, loginType);
    }

    private IEnumerator FetchLoadSNLUserData()
    {
        WWWForm fetchForm = new WWWForm();

        WWW fetchRequest = new WWW(SNL_URL_PREFIX, fetchForm);

        yield return fetchRequest;

    }

    /// <summary>
    /// Downloads an image and builds a sprite covering the whole texture, then notifies profile
    /// picture observers. On error it only logs.
    /// </summary>
    private IEnumerator FetchUserProfilePic(string uri)
    {
        WWW w = new WWW(uri);
        yield return w;
        if (w.error == null)
        {
            Texture2D t = w.texture;
            profilePic = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(t.width * 0.5f, t.height * 0.5f));
            for (int i = 0; i < profilePicValueObserver.Length; i++)
            {
                profilePicValueObserver[i]();
            }
        }
        else
        {
            Debug.Log("Profile Pic not fetched..");
        }
    }

    /// <summary>
    /// Asks the server for a profile. The form field name depends on the login type: Facebook,
    /// Google, or guest for any other value.
    /// </summary>
    private IEnumerator GetUserDetail(string socialID, UserLoginType loginType)
    {
        Debug.LogWarning("Get Request asdasdas");
        WWWForm form = new WWWForm();
        if (loginType == UserLoginType.Facebook)
        {
            form.AddField("playerIdFB", socialID);
        }
        else
        if (loginType == UserLoginType.Google)
        {
            form.AddField("playerIdGPlus", socialID);
        }
        else
        {
            form.AddField("playerIdGuest", socialID);
        }

        WWW getUserRequest = new WWW(SNL_URL_PREFIX + "SnakesNLadders/api/player_stats/get", form);

        yield return getUserRequest;

        if (getUserRequest.error == null)
        {
            Debug.Log("Get responce: " + getUserRequest.text);
            Dictionary<string, object> responceData = MiniJSON.Json.Deserialize(getUserRequest.text) as Dictionary<string, object>;
            if (responceData != null && responceData.ContainsKey("Message"))
            {
                // A "User" key means the player exists, and its "data" value is the profile JSON
                // as a string.
                if (responceData.ContainsKey("User"))
                {
                    Dictionary<string, object> userData = responceData["User"] as Dictionary<string, object>;
                    if (userData != null && userData.ContainsKey("data"))
                    {
                        string snlData = userData["data"].ToString();
                        // The stored profile text is deserialized straight into SNLUserData.
                        SNLUserData snlUserData = JsonConvert.DeserializeObject<SNLUserData>(snlData);
                        if (snlUserData != null)
                        {
                            // Replaces the live profile and sets SaveUserData as its saver. It
                            // does not notify observers; a listener can call RefreshObserver.
                            userDataContainer = snlUserData;
                            Instance.userDataContainer.SetSaverAction(Instance.SaveUserData);
                            RaiseOnUserDataReceived(snlUserData);
                        }
                        else
                        {
                            Debug.Log("Data corrupted");
                            RaiseOnFailedToGetUserData("Data corrupted");
                        }
                    }
                    else
                    {
                        Debug.Log("Data corrupted");
                        RaiseOnFailedToGetUserData("Data corrupted");
                    }
                }
                else
                {
                    // Only the exact MessageInfo "Player not exist" counts as not found, and every
                    // other reply without a user is reported as an invalid request.
                    if (responceData.ContainsKey("MessageInfo") && responceData["MessageInfo"].ToString().Equals("Player not exist"))
                    {
                        Debug.Log("User Not Found");
                        RaiseOnUserDataNotFound();

                    }
                    else
                    {
                        Debug.Log("Invalid Request");
                        RaiseOnFailedToGetUserData("Invalid Request");
                    }
                }
            }
            else
            {
                Debug.Log("Invalid Request");
                RaiseOnFailedToGetUserData("Invalid Request");
            }
        }
        else
        {
            // Transport errors are reported through the same failure event, with the text "Network
            // Error".
            Debug.Log("Network Error");
            RaiseOnFailedToGetUserData("Network Error");
        }
    }

    //Add user data to the DB
    public void InitDefaultData(string socialID, string name, string profilePicLink, UserLoginType loginType)
    {
        Debug.Log("Initalize Default data : ");
        // Starts a fresh profile, so any loaded data is dropped. The setters below notify name
        // observers and start the picture download.
        this.userDataContainer = new SNLUserData(SaveUserData, powerUpgradeData.powers);
        userID = socialID;
        userName = name;
        profilePictureLink = profilePicLink;
        userLoginType = loginType;
        // The container is serialized after the fields are set, so the new user's record includes
        // id, name, link and login type.
        FirebaseManager.Instance.AddNewUser(socialID, name, JsonConvert.SerializeObject(userDataContainer), loginType);
    }

    /// <summary>
    /// Returns a new default profile each time, not the live userDataContainer.
    /// </summary>
    public SNLUserData GetSNLUserData()
    {
        return new SNLUserData(SaveUserData, powerUpgradeData.powers);
    }

    //Update player details on server
    public void UpdateProfileOnServer()
    {
        // Each currency setter calls this, but nothing is sent while LoginView reports no login.
        if (LoginView.IsLoggedIn)
        {
            FirebaseManager.Instance.UpdateUserData();
        }
    }

    /// <summary>
    /// Uploads the whole profile as JSON with the same login-type field rules as GetUserDetail. It
    /// records whether the upload still has to be retried.
    /// </summary>
    private IEnumerator UpdateUserDetail(string socialID, UserLoginType loginType)
    {
        string data = Newtonsoft.Json.JsonConvert.SerializeObject(userDataContainer);

        WWWForm updateForm = new WWWForm();
        if (loginType == UserLoginType.Facebook)
        {
            updateForm.AddField("playerIdFB", socialID);
        }
        else
        if (loginType == UserLoginType.Google)
        {
            updateForm.AddField("playerIdGPlus", socialID);
        }
        else
        {
            updateForm.AddField("playerIdGuest", socialID);
        }
        updateForm.AddField("data", data);


        WWW updateRequest = new WWW(SNL_URL_PREFIX + "SnakesNLadders/api/player_stats/update", updateForm);

        yield return updateRequest;

        if (updateRequest.error == null)
        {
            Debug.Log("Update responce : " + updateRequest.text);
            Dictionary<string, object> resultData = MiniJSON.Json.Deserialize(updateRequest.text) as Dictionary<string, object>;
            // Only an object reply with Message "Success" counts; anything else sets the retry
            // flag.
            if (resultData != null && resultData.ContainsKey("Message") && resultData["Message"].ToString().Equals("Success"))
            {
                if (NeedToSyncLastData)
                {
                    NeedToSyncLastData = false;
                }
                // For guest logins, the server's Id replaces the stored userID.
                if (loginType == UserLoginType.Guest)
                {
                    if (resultData.ContainsKey("Id"))
                    {
                        userID = resultData["Id"].ToString();
                    }
                }
                RaiseOnUserDataUpdated();
                Debug.Log("Update : Success");
            }
            else
            {
                // Both failure paths set the retry flag before raising their event, so listeners
                // see it already set.
                NeedToSyncLastData = true;
                RaiseOnFailToUpdateData();
                Debug.Log("Update : Failed");
            }
        }
        else
        {
            NeedToSyncLastData = true;
            RaiseNetworkErrorOnUpdate(updateRequest.error);
            Debug.Log("Network Error : " + updateRequest.error);
        }
    }

    /// <summary>
    /// Each Raise method calls its event only when there are subscribers.
    /// </summary>
    public static void RaiseOnUserDataReceived(SNLUserData userData)
    {
        if (DataManager.onUserDataReceived != null)
        {
            DataManager.onUserDataReceived(userData);
        }
    }

    public static void RaiseOnFailedToGetUserData(string error)
    {
        if (DataManager.onFailedToGetUserData != null)
        {
            DataManager.onFailedToGetUserData(error);
        }
    }

    public static void RaiseOnUserDataNotFound()
    {
        if (DataManager.onUserDataNotFound != null)
        {
            DataManager.onUserDataNotFound();
        }
    }

    public static void RaiseOnUserDataUpdated()
    {
        if (DataManager.onUserDataUpdated != null)
        {
            DataManager.onUserDataUpdated();
        }
    }

    public static void RaiseOnDefaulDataAdded()
    {
        if (DataManager.onDefaulDataAdded != null)
        {
            DataManager.onDefaulDataAdded();
        }
    }

    public static void RaiseOnFailToUpdateData()
    {
        if (DataManager.onFailToUpdateData != null)
        {
            DataManager.onFailToUpdateData();
        }
    }

    public static void RaiseNetworkErrorOnUpdate(string error)
    {
        if (DataManager.networkErrorOnUpdate != null)
        {
            DataManager.networkErrorOnUpdate(error);
        }
    }

    /// <summary>
    /// Signatures for the static events declared at the top of the class.
    /// </summary>
    public delegate void OnUserDataReceived(SNLUserData userData);
    public delegate void OnFailedToGetUserData(string error);
    public delegate void OnUserDataNotFound();
    public delegate void OnUserDataUpdated();
    public delegate void OnDefaulDataAdded();
    public delegate void OnFailToUpdateData();
    public delegate void NetworkErrorOnUpdate(string error);
}
