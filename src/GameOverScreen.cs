/*
 * Builds the end-of-match screen. Initialize chooses between plain single-player content and an
 * online multiplayer win or lose panel, and it increments a games-played counter stored in
 * PlayerPrefs. The win and lose paths compute trophies, coins, XP and gems from the selected room,
 * apply coin or gem doubling, credit DataManager and its streak statistics, start a staggered
 * reveal coroutine, and call SetGameState by name half a second later. Leaving the screen goes
 * through LoadLevelRoutine, which shows the loading screen and loads scene index 2; disabling the
 * object leaves the network room.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class GameOverScreen : MonoBehaviour
{
    [Header("Win Panel References")] public GameObject winPanel;
    public TrophyWinContainer winTrophyContainer;
    public ValueContainer coinsContainer;
    public ValueContainer gemsContainer;
    public ValueContainer winXPContainer;

    [Header("Lose Panel References")] public GameObject losePanel;
    public ValueContainer loseTrophies;
    public ValueContainer loseCoins;
    public ValueContainer loseXP;
    [Header("Single Player References")] public GameObject singlePlayerObject;
    public Text playerName;
    public Button mainMenuButton;
    public GameObject upgradeButtonHand;

    void OnDisable()
    {
        // Runs whenever this screen is disabled, so leaving the screen also leaves the network
        // room.
        NodeNetworkManager.Instance.LeaveRoom();
    }

    void Update()
    {
        // Escape acts like the main menu button, even on a first game where that button is set
        // non-interactable.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnMainMenu();
        }
    }

    public void Initialize()
    {
        upgradeButtonHand.SetActive(false);
        gameObject.SetActive(true);
        MainUIManager.instance.topPanel.gameObject.SetActive(false);
        // Offline AI games and offline multiplayer get only the single-player content. The win and
        // lose panels, and their rewards, are reached only when isOnlineMultiplayer is set.
        if (GlobalProperties.isOnePlayerAI && !GlobalProperties.isFakeMultiplayer)
        {
            SetSinglePlayerContent();
        }
        else if (GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer)
        {
            if (MultiPlayerManager.Instance.isOnlineMultiplayer)
            {
                // Win test: in real multiplayer the local player wins when the final turnCounter
                // equals myID; in fake multiplayer the local player is turn 0. Example: myID 1
                // with turnCounter 1 gives the win panel, and turnCounter 2 gives the lose panel.
                if ((GlobalProperties.isMultiplayer &&
                     GameManager.Instance.turnCounter == MultiPlayerManager.Instance.myID) ||
                    (GlobalProperties.isFakeMultiplayer && GameManager.Instance.turnCounter == 0))
                {
                    MultiplayerWINState();
                }
                else
                {
                    MultiplayerLoseState();
                }
            }
            else
            {
                SetSinglePlayerContent();
            }
        }
        else
        {
            SetSinglePlayerContent();
        }
        // The counter is read, incremented and written back on every call. On the first result
        // ever (stored 0, so 1 after the increment), the main menu button is locked and the
        // upgrade hint is shown; OnUpgradePanel undoes both.
        int gamesPlayed = GetGamesPlayed();
        gamesPlayed++;
        if (gamesPlayed <= 1)
        {
            mainMenuButton.interactable = false;
            upgradeButtonHand.SetActive(true);
        }
        SetGamesPlayed(gamesPlayed);
    }

    void SetSinglePlayerContent()
    {
         
        singlePlayerObject.SetActive(true);
        winPanel.SetActive(false);
        losePanel.SetActive(false);
        // Single-player results give no rewards, only the camera mode, the winner's name and an
        // analytics event keyed by player count. Player counts outside 1 to 4 log nothing.
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.WiningMode;
        playerName.text = GameManager.Instance.currentPlayer.name;
        switch (PlayerManager.instance.playerCount)
        {
            case 1:
                Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsGameCompleteCategory,
                    "One Player Game Complete", "One Player Game Complete", 1);
                break;
            case 2:
                Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsGameCompleteCategory,
                    "Two Player Game Complete", "Two Player Game Complete", 1);
                break;
            case 3:
                Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsGameCompleteCategory,
                    "Three Player Game Complete", "Three Player Game Complete", 1);
                break;
            case 4:
                Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsGameCompleteCategory,
                    "Four Player Game Complete", "Four Player Game Complete", 1);
                break;
        }
    }

    void SetWinAnimation(int trophies, int coins, int gems, int xp)
    {
        singlePlayerObject.SetActive(false);
        winPanel.SetActive(true);
        losePanel.SetActive(false);
        StartCoroutine(WinAnimationHelper(trophies, coins, gems, xp));
    }

    void SetLoseAnimation(int trophies, int coins, int xp)
    {
        singlePlayerObject.SetActive(false);
        winPanel.SetActive(false);
        losePanel.SetActive(true);
        StartCoroutine(LoseAnimationHelper(trophies, coins, xp));
    }

    void MultiplayerWINState()
    {
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.WiningMode;

        int trophiesWon;
        int coinsWon;
        int xpWon;
        int gemsWon;

        // A value of -1 means no room was selected, and every reward is then 0.
        if (MultiPlayerManager.selectedRoom != -1)
        {
            // The trophy reward is the room's winMaxTrophy plus an SNLRandom.Range(0, 5) bonus.
            // Coins are the amount collected during the match, not a room value.
            trophiesWon = DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].winMaxTrophy +
                          SNLRandom.Range(0, 5);
            coinsWon = DataManager.Instance.inGameCollectedCoins;
            xpWon = DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].winMaxXP;
            // The integer overload of Random.Range excludes its upper bound, hence the +1. With
            // winMinimumGems 2 and winMaximumGems 5, the result is 2, 3, 4 or 5.
            gemsWon = UnityEngine.Random.Range(
                DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].winMinimumGems,
                DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].winMaximumGems + 1);
        }
        else
        {
            trophiesWon = 0;
            coinsWon = 0;
            xpWon = 0;
            gemsWon = 0;
        }
        // Doubling checks only that the counters are positive; they are not decremented here.
        // Example: 40 collected coins become 80.
        if (DataManager.Instance.coinsDoubleInNextGame > 0)
        {
            coinsWon *= 2;
        }
        if (DataManager.Instance.gemsDoubleInNextGame > 0)
        {
            gemsWon *= 2;
        }
        // Rewards are credited before the reveal starts, so the values shown are already in
        // DataManager.
        AddAmountEarned(coinsWon, xpWon, gemsWon, trophiesWon);
        AddWinStates(coinsWon, gemsWon);
        Debug.LogWarning(DataManager.Instance.inGameCollectedCoins);
        SetWinAnimation(trophiesWon, coinsWon, gemsWon, xpWon);
        // Invoked by string name, so SetGameState must keep this exact name to run 0.5 s later.
        Invoke("SetGameState", 0.5f);
        Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsGameCompleteCategory,
            "Multiplayer Game Won", "Multiplayer Game Won", 1);
        Singleton<AnalyticsManager>.Instance.LogScreen("MultiplayerGameWon");
    }

    void MultiplayerLoseState()
    {
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.LookArroundMode;
        int xpWon;
        int coinsWon;
        int trophiesWon;
        if (MultiPlayerManager.selectedRoom != -1)
        {
            xpWon = DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].lostMaxXP;
            coinsWon = DataManager.Instance.inGameCollectedCoins;
            // On a loss, lostMaxTrophy plus the SNLRandom bonus is taken away. Coin doubling
            // applies only when a room is selected.
            trophiesWon = DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].lostMaxTrophy +
                          SNLRandom.Range(0, 5);
            if (DataManager.Instance.coinsDoubleInNextGame > 0)
            {
                coinsWon *= 2;
            }
        }
        else
        {
            xpWon = 0;
            coinsWon = 0;
            trophiesWon = 0;
        }
        // Credited here directly rather than through AddAmountEarned, because trophies go down and
        // no gems are given.
        DataManager.Instance.userTrophies -= trophiesWon;
        DataManager.Instance.gameCoins += coinsWon;
        DataManager.Instance.gameXP += xpWon;
        AddLoseStates(coinsWon);
        // Negated so that the lose panel shows the trophy change as a negative value; for example,
        // 12 lost shows as -12.
        SetLoseAnimation(-trophiesWon, coinsWon, xpWon);
        Invoke("SetGameState", 0.5f);
        Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsGameCompleteCategory,
            "Multiplayer Game Lost", "Multiplayer Game Lost", 1);
        Singleton<AnalyticsManager>.Instance.LogScreen("MultiplayerGameLost");
    }

    void AddAmountEarned(int coins, int xp, int gems, int trophies)
    {
        DataManager.Instance.userGems += gems;
        DataManager.Instance.gameCoins += coins;
        DataManager.Instance.userTrophies += trophies;
        DataManager.Instance.gameXP += xp;
    }

    void AddWinStates(int coinsWon, int gemsWon)
    {
        DataManager.Instance.totalWon += 1;
        // A win extends the current win streak and resets the lose streak. The best streak is only
        // ever raised: a current streak of 4 over a best of 3 makes the best 4.
        DataManager.Instance.localWinSteak += 1;
        DataManager.Instance.localLoseSteak = 0;
        DataManager.Instance.gemsEarned += gemsWon;
        DataManager.Instance.coinsEarned += coinsWon;

        if (DataManager.Instance.localWinSteak > DataManager.Instance.winningSteak)
        {
            DataManager.Instance.winningSteak = DataManager.Instance.localWinSteak;
        }
    }

    void AddLoseStates(int coinsWon)
    {
        // Mirrors AddWinStates for losses; no gem statistic is touched.
        DataManager.Instance.totalLost += 1;
        DataManager.Instance.localLoseSteak += 1;
        DataManager.Instance.localWinSteak = 0;
        DataManager.Instance.coinsEarned += coinsWon;

        if (DataManager.Instance.localLoseSteak > DataManager.Instance.loosingSteak)
        {
            DataManager.Instance.loosingSteak = DataManager.Instance.localLoseSteak;
        }
    }

    int GetGamesPlayed()
    {
        // Seeds the key with 0 on first use so that the first game counts as 1.
        if (!PlayerPrefs.HasKey("SNL_GAMES_PLAYED"))
        {
            PlayerPrefs.SetInt("SNL_GAMES_PLAYED", 0);
        }
        return PlayerPrefs.GetInt("SNL_GAMES_PLAYED");
    }

    void SetGameState()
    {
        DataManager.Instance.SetTotalDiceThrow();
        DataManager.Instance.SetInGameStatisticsToPlayer();
    }

    void SetGamesPlayed(int value)
    {
        PlayerPrefs.SetInt("SNL_GAMES_PLAYED", value);
    }

    public void OnMainMenu()
    {
        // Sets the flag before loading scene 2; OnUpgradePanel loads the same scene with the flag
        // set to false.
        MainUIManager.wantToLoadMainScreen = true;
        StartCoroutine(LoadLevelRoutine(2));
    }

    public void OnUpgradePanel()
    {
        // Upgrade flow: unlocks the main menu button, hides the hint, loads scene 2 without the
        // main-screen flag, and opens the power upgrades panel with the main screen as its
        // previous screen.
        mainMenuButton.interactable = true;
        upgradeButtonHand.SetActive(false);
        MainUIManager.wantToLoadMainScreen = false;
        StartCoroutine(LoadLevelRoutine(2));
        MainUIManager.instance.powerUpgradesPanel.SetPreviousScreen(MainUIManager.instance.mainScreen);
        MainUIManager.instance.OpenTargetScreen(this.gameObject,MainUIManager.instance.powerUpgradesPanel.gameObject);
    }

    public void OnRateUs()
    {
       
    }



    IEnumerator LoadLevelRoutine(int level)
    {
        MainUIManager.instance.loadingScreen.ShowLoadingScreen();
        // Polls the asynchronous load each frame until it reports done, then calls the synchronous
        // LoadLevel with the same index.
        AsyncOperation ayncLevel = Application.LoadLevelAsync(level);
        while (!ayncLevel.isDone)
        {
            yield return 0;    
        }
        Application.LoadLevel(level);
    }

    IEnumerator ShowRateDialog()
    {
        yield return new WaitForSeconds(10f);
    }

    IEnumerator WinAnimationHelper(int trophies, int coins, int gems, int xp)
    {
        winTrophyContainer.SetTrophies(trophies);
        // Staggered reveal: trophies first, coins after 2 s, gems after another 1 s, then XP after
        // another 1 s, about 4 s in all. It runs on this object, so it stops if the screen is
        // disabled.
        yield return new WaitForSeconds(2.0f);
        coinsContainer.SetValue(coins);
        yield return new WaitForSeconds(1.0f);
        gemsContainer.SetValue(gems);
        yield return new WaitForSeconds(1.0f);
        winXPContainer.SetValue(xp);
    }

    IEnumerator LoseAnimationHelper(int trophies, int coins, int xp)
    {
        // The lose reveal uses 1 s gaps: trophies, then coins, then XP.
        loseTrophies.SetValue(trophies);
        yield return new WaitForSeconds(1f);
        loseCoins.SetValue(coins);
        yield return new WaitForSeconds(1.0f);
        loseXP.SetValue(xp);
    }
}
