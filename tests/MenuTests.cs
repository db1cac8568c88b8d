// The boot and menu jobs (1-6, 19-21) through the host's scenes, then the rules they rest on.
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Simulation;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The commands run in the order given, each as one command of the run.
        /// </summary>
        static void Do(GameRun run, params string[] commands)
        {
            foreach (string c in commands) run.Do(c);
        }

        /// <summary>
        /// Matches the text anywhere in any log line, which begins with the log type.
        /// </summary>
        static bool Logged(GameRun run, string text) { return run.Log.Any(l => l.Contains(text)); }

        static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

        /// <summary>
        /// Opens the guest login, fills in the name field without raising its change event,
        /// confirms, and waits 2 s for the menu.
        /// </summary>
        static void GuestLogin(GameRun run, string name)
        {
            Do(run, "wait 1", "LoginView OnGuestLogin", "GuestNameInput SetTextWithoutNotify " + name, "LoginView GuestLogin", "wait 2");
        }

        // Job 1: the menu comes up; a guest's profile is made, saved and loaded by the next start.
        [Fact]
        public void GuestProfileIsCreatedAndKeptAcrossRuns()
        {
            string dir;
            using (GameRun run = new GameRun())
            {
                // The data folder is kept so that the second run starts on the same saved data.
                dir = run.DataPath;
                GuestLogin(run, "Alice");
                Assert.True(Logged(run, "Analytics screen: MainMenu"));
                Assert.True(AudioController.IsPlaying("MenuMusic"));
                Assert.True(Logged(run, "GuestLogin"));
                // The profile is saved as JSON under SNL-USER-PREFS, and the check looks for the
                // name field in that text.
                Assert.Contains("\"name\":\"Alice\"", PlayerPrefs.GetString("SNL-USER-PREFS"));
            }
            // The second start, on the same data, loads the guest profile without any login: the
            // login view is absent and the player selection is shown.
            using (GameRun run = new GameRun(dir))
            {
                run.Do("wait 1");
                Assert.Equal("Alice", DataManager.Instance.userName);
                Assert.Equal(UserLoginType.Guest, DataManager.Instance.userLoginType);
                Assert.Equal("Alice", Text("TopBarNameText"));
                Assert.Null(GameObject.Find("LoginView"));
                Assert.NotNull(GameObject.Find("PlayerSelection"));
            }
        }

        // Job 2: a Facebook login takes the account's first name and picture.
        [Fact]
        public void FacebookLoginTakesNameAndPicture()
        {
            using (GameRun run = new GameRun())
            {
                // No name is typed: the account's name, ID and picture come back from the login
                // itself.
                Do(run, "wait 1", "LoginView Login", "wait 2");
                Assert.True(Logged(run, "FBLogin"));
                Assert.Equal("Alex", DataManager.Instance.userName);
                Assert.Equal("10001", DataManager.Instance.userID);
                Assert.Equal(UserLoginType.FaceBook, DataManager.Instance.userLoginType);
                Assert.NotNull(DataManager.Instance.profilePic);
                // The top bar shows the very sprite object that was stored as the profile picture.
                Assert.Same(DataManager.Instance.profilePic, GameObject.Find("TopBarPictureImage").GetComponent<Image>().sprite);
                Assert.Equal("yes", PlayerPrefs.GetString("FETCHFBID"));
            }
        }

        // Job 3: the carousel moves; the paid character (0) offers the shop and stays locked.
        [Fact]
        public void CharacterCarouselMovesAndPaidCharacterStaysLocked()
        {
            using (GameRun run = new GameRun())
            {
                GuestLogin(run, "Alice");
                // One step right moves the carousel from character 0 to character 1, whose button
                // reads Select.
                Do(run, "PlayerSelection OpenSelectionPanel", "wait 1", "PlayerSelection MoveRight", "wait 1");
                Assert.Equal(1, DataManager.Instance.selectedCharacterIndex);
                Assert.Equal("Select", Text("SelectButtonText"));
                // Moving back to the paid character 0 turns the button into BUY.
                Do(run, "PlayerSelection MoveLeft", "wait 1");
                Assert.Equal("BUY", Text("SelectButtonText"));
                Do(run, "PlayerSelection OnSelectCharacter", "wait 1");
                Assert.True(Logged(run, "Special Character"));
                Assert.NotNull(GameObject.Find("CharacterPurchase"));
                // Choosing it opens the purchase screen, but the character is still not bought.
                Assert.False(DataManager.Instance.isCharacterPurchased);

                Do(run, "MainScreen SetTotalPlayers 1", "UIRoot OpenPlayerEditingScreen", "wait 1", "PlayerNameScreen OnLeftButtonPressed 0");
                // One press left on player 0's character ends on the last index, Length - 1,
                // rather than on the paid character 0.
                Assert.Equal(Host.BootScene.CharacterNames.Length - 1, PlayerManager.instance.playerCharacters[0]);
            }
        }

        // Job 4: the dice and tower choices move their lists and keep the one chosen.
        [Fact]
        public void DiceAndTowerChoiceKeepTheChosenOnes()
        {
            using (GameRun run = new GameRun())
            {
                // One step right in the dice list is kept as the chosen die after the view is
                // closed.
                Do(run, "wait 1", "MenuCamera OpenDiceSelectionView", "DiceChoice OnRightButtonPressed", "wait 1", "MenuCamera CloseDiceSelectionView");
                // Two steps right in the tower list are kept as the chosen tower.
                Do(run, "MenuCamera OpenTowerSelectionView", "TowerChoice OnRightButtonPressed", "TowerChoice OnRightButtonPressed", "wait 1", "MenuCamera CloseTowerSelectionView", "wait 1");
                Assert.Equal("DiceOctagonal", UIController.instance.currentDice.name);
                Assert.Equal("Tower2", UIController.instance.currentTower.name);
                // The first die in the list is no longer shown once another one is chosen.
                Assert.False(UIController.instance.diceListParent.GetChild(0).gameObject.activeSelf);
            }
        }

        // Job 5: the volumes are saved; pause stops time and resume brings it back.
        [Fact]
        public void SettingsSaveVolumesAndPauseResumes()
        {
            using (GameRun run = new GameRun())
            {
                // The slider values are set without notifying, so the screen's change handlers are
                // then called by name to save them.
                Do(run, "wait 1", "MainScreen OpenSettingsPanel", "wait 1",
                    "MusicSlider SetValueWithoutNotify 0.25", "MainScreen OnChangeMusicValue",
                    "SoundScrollbar SetValueWithoutNotify 0.5", "SettingsPanel OnChangeSoundValue", "MainScreen CloseSettingsPanel");
                // Both volumes are written into the saved profile JSON, e.g. music 0.25 and
                // effects 0.5.
                Assert.Contains("\"musicVolume\":0.25,\"fxVolume\":0.5", PlayerPrefs.GetString("SNL-USER-PREFS"));
                Assert.Equal(0.5f, AudioController.Instance._GetCategory("SFX").Volume);
                Do(run, "UIManager2 PauseGame", "wait 1");
                Assert.Equal(0f, Time.timeScale);
                Assert.NotNull(GameObject.Find("PauseGameScreen"));
                Do(run, "UIManager2 ResumeGame");
                Assert.Equal(1f, Time.timeScale);
                // Two pauses and one resume still bring the time scale back to 1, so pausing twice
                // does not need two resumes.
                Do(run, "UIManager2 PauseGame", "UIManager2 PauseGame", "UIManager2 ResumeGame");
                Assert.Equal(1f, Time.timeScale);
            }
        }

        // Job 6 (menu part): one player named, the BOT added, the gameplay scene loaded.
        [Fact]
        public void LocalMatchSetupLoadsGameplayWithNamesAndBot()
        {
            using (GameRun run = new GameRun())
            {
                // One player is chosen and named Alice; the second place is filled by the BOT.
                Do(run, "wait 1", "MainScreen OpenPlayerSelectionPanel", "MainScreen SetTotalPlayers 1", "UIRoot OpenPlayerEditingScreen", "wait 1",
                    "Player1Name SetTextWithoutNotify Alice", "PlayerNameScreen OnGameStart", "UIRoot LoadGamePlay", "wait 2");
                Assert.True(Logged(run, "One Player Button Click"));
                Assert.Equal(new[] { "Alice", "BOT" }, MainUIManager.instance.playerEditingScreen.GetComponent<PlayerNameScreen>().playerNames);
                Assert.Equal(1, GlobalProperties.totalPlayers);
                Assert.Equal(Host.Scenes.Gameplay, Engine.LoadedScene);
            }
        }

        // Job 19: the profile panel shows the player's statistics.
        [Fact]
        public void ProfileShowsStatistics()
        {
            using (GameRun run = new GameRun())
            {
                // A new data folder shows the starting values: 1000 coins, 25 gems, the Rookie
                // level and no games played.
                Do(run, "wait 1", "PanelTopBar OnShowProfile", "wait 1");
                Assert.Equal("1000", Text("ProfileCoins"));
                Assert.Equal("25", Text("ProfileGems"));
                Assert.Equal("Rookie", Text("ProfileLevelName"));
                Assert.Equal("0", Text("ProfileGamesPlayed"));
                Assert.Equal("1000", Text("TopBarCoinsText"));
            }
        }

        // Job 20: rate us is remembered; the internet check fails over to its panel; quit ends.
        [Fact]
        public void RateUsInternetCheckAndQuit()
        {
            using (GameRun run = new GameRun())
            {
                // Rate us stores 1 under its key and opens the app's store link; the first
                // internet check, with the default address, succeeds.
                Do(run, "wait 1", "MainScreen OnRateUs", "UIRoot ReCheckInternetConnetcion", "wait 1");
                Assert.Equal("1", PlayerPrefs.GetString(GlobalProperties.RateUsPrefKey));
                Assert.Equal(GlobalProperties.androidAppLink, Application.lastOpenedURL);
                Assert.True(MainUIManager.instance.isConnectedToInternet);
                // Escape on the settings panel returns to the main screen and does not open the
                // quit box.
                Do(run, "MainScreen OpenSettingsPanel", "wait 1", "key Escape", "wait 1");
                Assert.Equal(UIScreens.MainScreen, UIManager2.instance.currentScreen);
                Assert.Null(GameObject.Find("QuitBox"));

                // Binding to port 0 gives a free local port; stopping the listener leaves nothing
                // on it, so the check's request to that address fails.
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                URLConstants.InternetCheckURL = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
                free.Stop();
                // The 6 s wait lets the failed request finish before the error panel is checked.
                Do(run, "UIRoot ReCheckInternetConnetcion", "wait 6");
                Assert.False(MainUIManager.instance.isConnectedToInternet);
                Assert.NotNull(GameObject.Find("InternetConnectionError"));

                // Escape on the main screen now brings up the quit box, whose quit button asks the
                // engine to quit.
                Do(run, "key Escape", "QuitBox OnQuit");
                Assert.True(Engine.QuitRequested);
            }
        }

        // Job 21: the remote config is fetched; a login's record is kept in the database.
        [Fact]
        public void RemoteConfigFetchedAndUserRecordSynced()
        {
            using (GameRun run = new GameRun())
            {
                GuestLogin(run, "Alice");
                Assert.True(Logged(run, "Remote config powerUpgrades fetched"));
                Assert.True(Logged(run, "Remote config wheelOfFortune fetched"));
                // The user's record is read back from the database under the login's unique key,
                // and its name and social ID are compared.
                JObject record = Record(LoginView.FirebaseUniqueKey);
                Assert.Equal("Alice", (string)record["name"]);
                Assert.Equal(DataManager.Instance.userID, (string)record["socialID"]);
            }
        }

        /// <summary>
        /// Reads the record with a plain GET on the key's JSON address and blocks on Result until
        /// the answer arrives.
        /// </summary>
        static JObject Record(string key)
        {
            using (HttpClient client = new HttpClient())
                return JObject.Parse(client.GetStringAsync(URLConstants.FirebaseURL + "users/" + key + ".json").Result);
        }

        // Rules: the level follows the XP table, on the main screen too.
        [Fact]
        public void LevelFollowsXP()
        {
            using (GameRun run = new GameRun())
            {
                run.Do("wait 1");
                // XP 99 stays on level 1; XP 260 reaches level 3, whose descriptor shows 260
                // against the next threshold 450.
                DataManager.Instance.gameXP = 99;
                Assert.Equal(1, DataManager.Instance.GetLevelInfo().currentLevelNumber);
                DataManager.Instance.gameXP = 260;
                Assert.Equal(3, DataManager.Instance.GetLevelInfo().currentLevelNumber);
                // The main screen's level label follows the same change of XP.
                Assert.Equal("3", Text("LevelNumber"));
                Assert.Equal("XP : 260/450", DataManager.Instance.GetLevelInfo().currentLevelDescriptor);
            }
        }

        // Rules: the remote config's values replace DataManager's defaults (video ad: 50 coins).
        [Fact]
        public void RemoteConfigOverridesDefaults()
        {
            // A fresh data folder gets a copy of the default remote config, with the first ad
            // entry's coins set to 77, before the game starts on it.
            string dir = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            JObject db = JObject.Parse(File.ReadAllText(Path.Combine(GameDataDefaults.Folder, GameDataDefaults.RemoteConfigFile)));
            db["config"]["ads"][0]["coins"] = 77;
            File.WriteAllText(Path.Combine(dir, "firebase.json"), db.ToString());
            using (GameRun run = new GameRun(dir))
            {
                run.Do("wait 1");
                // The video ad's reward then reads 77 instead of the default, and the saved ad
                // properties hold the same value.
                Assert.Equal(77, DataManager.Instance.GetAdsPropertyOfType(AdsType.Video).coins);
                Assert.Contains("\"coins\":77", PlayerPrefs.GetString("SNL_ADS_PROPS"));
            }
        }

        // Rules: a change of coins is written to the user's record, and a returning Facebook player
        // on a new device gets the stored profile back.
        [Fact]
        public void ReturningFacebookPlayerGetsStoredProfile()
        {
            string dir;
            using (GameRun run = new GameRun())
            {
                dir = run.DataPath;
                Do(run, "wait 1", "LoginView Login", "wait 2");
                // After the coin change, one more second lets the update reach the user's record.
                DataManager.Instance.gameCoins = 1234;
                run.Do("wait 1");
                Assert.Equal(1234, (double)Record(LoginView.FirebaseUniqueKey)["data"]["playerConfig"]["userCoins"]);
            }
            // Deleting the saved preferences makes the second start look like a new device.
            File.Delete(Path.Combine(dir, "playerprefs.txt"));
            using (GameRun run = new GameRun(dir))
            {
                // Before logging in, the coins are the default 1000.
                Assert.Equal(1000, DataManager.Instance.gameCoins);
                Do(run, "wait 1", "LoginView Login", "wait 2");
                Assert.True(Logged(run, "Logged In Successfully"));
                // The Facebook login restores the stored 1234 coins, and the top bar shows them.
                Assert.Equal(1234, DataManager.Instance.gameCoins);
                Assert.Equal("1234", Text("TopBarCoinsText"));
            }
        }
    }
}
