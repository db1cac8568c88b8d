// Online, friends and LAN play (jobs 15-18) through the host's scenes, against the servers' stand-ins;
// the other players are played through the stand-ins' own calls or by a second host process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Servers;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Tests
{
    public class OnlineTests
    {
        const int ViewID = Host.NetworkObjects.MultiPlayerViewID;

        // Runs the game a tenth of a second at a time until the condition holds (network answers
        // arrive in real time); false after `seconds` of game time.
        static bool Until(GameRun run, Func<bool> done, float seconds)
        {
            for (int i = 0; i < seconds * 10 && !done(); i++)
            {
                run.Do("wait 0.1");
                Thread.Sleep(5);
            }
            return done();
        }

        static bool Logged(GameRun run, string line) { return run.Log.Any(l => l.Contains(line)); }

        // Runs this game and the second a tenth of a second at a time until the condition holds.
        static bool Together(GameRun run, SecondHost other, Func<bool> done, float seconds)
        {
            for (int i = 0; i < seconds * 10 && !done(); i++)
            {
                other.Do("wait 0.1");
                run.Do("wait 0.1");
                Thread.Sleep(20);
            }
            return done();
        }

        // A fresh start, with an empty Photon cloud.
        static GameRun Start()
        {
            GameRun run = new GameRun();
            PhotonCloud.Reset();
            run.Do("wait 2");
            return run;
        }

        // Job 15 (and the Node connection): the entry fee of the chosen bet room, a room made on the
        // game server, and with no opponent the fake player after the wait, on a board with coins.
        [Fact]
        public void QuickMatchMakesARoomOnTheGameServerThenPlaysTheFakePlayer()
        {
            using (GameRun run = Start())
            {
                double coins = DataManager.Instance.gameCoins;
                run.Do("UIRoot OpenRoomSelectionScreen");
                run.Do("wait 1");
                run.Do("PanelBet OnSelectRoom");
                Assert.True(Until(run, () => GameServer.EventLog().Any(e => (string)e["event"] == "CreateRoom"), 2));
                JToken created = GameServer.EventLog().First(e => (string)e["event"] == "CreateRoom")["data"];
                Assert.Equal("0", (string)created["customRoomProperties"]["bi"]);

                Assert.False(Until(run, () => Logged(run, "Created Fake Player"), 7.5f));
                Assert.True(Until(run, () => GameManager.Instance != null && GameManager.Instance.Players.Count == 2, 8));
                Assert.Equal(coins - DataManager.Instance.multiPlayerRoomProperties[0].entryFee, DataManager.Instance.gameCoins);
                Assert.Contains(run.Log, l => l.Contains("Chicken Stair :-"));
                Assert.Equal("FAKE", (string)GameServer.OpponentReports().Single()["oponentStat"]);
            }
        }

        // Job 16: a Photon room hosted for the chosen bet; a second game, on the cloud that this one
        // serves, joins it from the room options, the host starts the match from the lobby, and a
        // throw here moves the piece there.
        [Fact]
        public void HostedPhotonRoomIsJoinedByASecondGameAndTheMatchStartsInBoth()
        {
            using (GameRun run = Start())
            using (SecondHost other = new SecondHost())
            {
                SelectFirstRoom(run);
                run.Do("OnlineGameOptionsView OnHostGame");
                Assert.True(Until(run, () => GameObject.Find("OnlineGameJoiningView") != null, 1));
                Assert.Equal(0, PhotonNetwork.room.customProperties["betID"]);

                foreach (string command in new[] { "UIRoot OpenRoomSelectionScreen", "wait 1", "BetCard(Clone) OnSelect", "wait 1", "OnlineGameOptionsView OnJoinGame" }) other.Do(command);
                Assert.True(Together(run, other, () => MainUIManager.instance.onlineGameJoiningView.playerItemParent.childCount == 2, 20), string.Join("\n", other.Output));
                run.Do("StartGameButton Press");
                Assert.True(Together(run, other, () => other.Logged("MultiPlayerManager_onNetworkStartGame") && MultiPlayerManager.Instance.isReadyToPlayGame, 20));
                Assert.Equal(2, MultiPlayerManager.Instance.networkPlayers.Count);

                run.Do("UIManager2 OnDiceHelperDown");
                run.Do("swipe 400 100 400 700");
                Assert.True(Together(run, other, () => other.Logged("[match] threw"), 20), string.Join("\n", other.Output));
            }
        }

        // Job 16: joining a bet that no listed room offers says so and takes the loader down.
        [Fact]
        public void JoiningABetThatNoRoomOffersSaysSo()
        {
            using (GameRun run = Start())
            {
                SelectFirstRoom(run);
                run.Do("OnlineGameOptionsView OnJoinGame");
                run.Do("wait 1");
                Assert.False(MainUIManager.instance.loaderView.gameObject.activeSelf);
                Assert.Contains("No Room Found", MainUIManager.instance.messageView.messageText.text);
            }
        }

        // The Photon connection: a random match joins the open room another player made for the same
        // bet, and their RPCs reach each other.
        [Fact]
        public void RandomMatchJoinsAnotherPlayersRoomAndTheirRpcsMeet()
        {
            using (GameRun run = Start())
            {
                RandomMatch(run);
                PhotonRemotePlayer rival = RivalRoom("Rival", "Room-7-0", 0, DataManager.Instance.GetLevelInfo().currentLevelNumber);
                rival.RpcReceived += rpc =>
                {
                    if (rpc.Method != "OnNetworkName") return;
                    StartAsMaster(rival, rpc);
                };
                Assert.True(Until(run, () => Logged(run, "MultiPlayerManager_onNetworkStartGame"), 5));
                Assert.Equal("Room-7-0", PhotonNetwork.room.name);
                Assert.Equal(JsonConvert.DeserializeObject<NetworkPlayerConfig>((string)rival.ReceivedRpcs[0].Args[0]).vieID, PhotonNetwork.player.ID.ToString());
                Assert.Equal(2, MultiPlayerManager.Instance.networkPlayers.Count);
                Assert.Equal(1, MultiPlayerManager.Instance.myID);
            }
        }

        // Job 17: the Facebook friends, an invite, and a challenge to a friend who is online, who
        // accepts it and starts the match.
        [Fact]
        public void FriendIsInvitedAndChallengedAndTheAcceptedChallengeStarts()
        {
            using (GameRun run = Start())
            using (GameServerClient bea = FriendOnline("10002", "Bea"))
            {
                run.Do("LoginView Login");
                run.Do("wait 2");
                run.Do("MainScreen OnPlayWithFriends");
                FacebookFriendsView friends = GameObject.Find("FacebookFriendsView").GetComponent<FacebookFriendsView>();
                Assert.True(Until(run, () => friends.fbItems.Count == 3 && GameObject.Find("FriendChallenge(Clone)") != null, 3));

                run.Do("InviteButton Press");
                Assert.True(Until(run, () => Logged(run, "Facebook: app request"), 1));

                run.Do("FriendChallenge(Clone) OnChallange");
                string room = (string)bea.WaitFor("challenge request")["data"]["roomName"];
                bea.Emit("SetPlayerCustomProperties", new JObject { ["n"] = "Bea", ["c"] = "2" });
                bea.Emit("JoinRoom", new JObject { ["roomName"] = room });
                bea.Emit("manage request", new JObject { ["status"] = "accept", ["roomName"] = room });
                bea.WaitFor("manage response");
                bea.Emit("MessageToAll", new JObject { ["methodName"] = "StartGame", ["data"] = new JObject { ["s"] = 42, ["roomName"] = room } });

                Assert.True(Until(run, () => Logged(run, "MultiPlayerManager_onNetworkStartGame"), 3));
                Assert.Contains("Bea", MultiPlayerManager.Instance.networkPlayers.Values.Select(p => p.playerName));
            }
        }

        // Job 18 (and the LAN connection): a second host process starts a hotspot and hosts a game; this
        // game finds the hotspot, joins it, finds the game by TAG's discovery and gets the start message.
        [Fact]
        public void LanGameIsFoundAndTheJoiningGameReceivesTheStart()
        {
            using (GameRun run = Start())
            using (SecondHost host = new SecondHost())
            {
                host.Do("WifiStarter OnCreateHotSpot");
                Assert.True(host.WaitFor("Server created..."), string.Join("\n", host.Output));
                run.Do("WifiStarter OnJoinHotSpot");
                Assert.True(Together(run, host, () => Logged(run, "MultiPlayerManager_onNetworkStartGame"), 30), string.Join("\n", host.Output));
                Assert.Contains(run.Log, l => l.Contains("Server Found SnakesAndLadders"));
                Assert.Equal(new[] { "0", "1" }, MultiPlayerManager.Instance.networkPlayers.Keys);
                Assert.Equal(1, MultiPlayerManager.Instance.myID);
            }
        }

        // ---- the rules ----

        // The random match joins a room of the chosen bet only, the one nearest above the player's
        // level first, and never a room of another bet.
        [Fact]
        public void RandomMatchChoosesTheRoomByBetThenNearestLevel()
        {
            using (GameRun run = Start())
            {
                int level = DataManager.Instance.GetLevelInfo().currentLevelNumber;
                RandomMatch(run);
                RivalRoom("A", "Room-1-1", 1, level);
                RivalRoom("B", "Room-2-0", 0, level + 3);
                RivalRoom("C", "Room-3-0", 0, level + 1);
                RivalRoom("D", "Room-4-0", 0, level - 1);
                Assert.True(Until(run, () => PhotonNetwork.inRoom, 3));
                Assert.Equal("Room-3-0", PhotonNetwork.room.name);
            }
        }

        // The other player's turn comes as its dice frames and then the last state with the count:
        // the game moves that player's piece by the count, then the turn is the game's own.
        [Fact]
        public void NetworkDiceMessagesMoveTheOtherPieceThenTheTurnPasses()
        {
            using (GameRun run = Start())
            {
                PhotonRemotePlayer rival = PhotonMatch(run);
                var climbed = new List<int>();
                PlayerControl.stairClimb += (player, stair) => climbed.Add(player * 100 + stair);
                rival.RPC(ViewID, "DiceDataRPC", PhotonTargets.Others, Dice(false, 0));
                rival.RPC(ViewID, "DiceDataRPC", PhotonTargets.Others, Dice(true, 4));
                Assert.True(Until(run, () => GameManager.Instance.turnCounter == 1, 20));
                Assert.Equal(4, climbed.Last());
                Assert.All(climbed, c => Assert.InRange(c, 1, 4));
                Assert.Equal(MultiPlayerManager.Instance.myID, MultiPlayerManager.Instance.currentTurnID);
            }
        }

        // A player who leaves while the match loads is skipped: after the game's own throw the turn
        // comes back to it.
        [Fact]
        public void ADroppedPlayersTurnIsSkipped()
        {
            using (GameRun run = Start())
            {
                HostAndLoseTheGuest(run);
                Assert.Equal(new[] { 1 }, MultiPlayerManager.Instance.dissconnectedPlayersTurdID);

                bool turnOver = false;
                PlayerControl.myTurnOver += () => turnOver = true;
                run.Do("UIManager2 OnDiceHelperDown");
                run.Do("swipe 400 100 400 700");
                Assert.True(Until(run, () => turnOver, 20));
                run.Do("wait 1");
                Assert.Equal(0, GameManager.Instance.turnCounter);
                Assert.True(Until(run, () => MultiPlayerManager.Instance.IsMyTurn(), 5));
            }
        }

        // Jobs 7, 10 and 13 online: a won match pays the room's rewards and counts the win, the
        // throws and the stairs climbed; back in the menu the win has unlocked the next power.
        [Fact]
        public void AWonOnlineMatchPaysItsRewardsCountsThePlayAndUnlocksAPower()
        {
            using (GameRun run = Start())
            {
                HostAndLoseTheGuest(run);
                int throws = 0;
                for (; throws < 30 && !MainUIManager.instance.gameOverPanel.gameObject.activeSelf; throws++)
                {
                    // Each throw from within a roll of the top, where a snake may have taken the player.
                    if (BoardView.instace.CurrentStairsPos < GlobalProperties.totalGameplayStair - 6) GameManager.Instance.currentPlayer.SetPosition(GlobalProperties.totalGameplayStair - 6, 0.5f);
                    run.Do("UIManager2 OnDiceHelperDown");
                    run.Do("swipe 400 100 400 700");
                    Until(run, () => MainUIManager.instance.gameOverPanel.gameObject.activeSelf || (MultiPlayerManager.Instance.IsMyTurn() && DiceSwipeControl.Instance.isDiceThrowable && !GameManager.Instance.isWalking), 30);
                }
                Assert.True(MainUIManager.instance.gameOverPanel.gameObject.activeSelf);
                SNLUserData saved = EconomyTests.Saved();
                Assert.Equal(1, saved.playerStatistics.totalWon);
                Assert.Equal(1, saved.playerStatistics.winningSteak);
                Assert.Contains(run.Log, l => l.Contains("Multiplayer Game Won"));

                run.Do("AchievementManager OnApplicationPause true");
                JArray progress = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "AchievementsStates.json")))["propertiesValue"];
                Assert.Equal(throws, (float)progress.First(p => (int)p["propertyId"] == 1)["value"]);
                Assert.True((float)progress.First(p => (int)p["propertyId"] == 3)["value"] >= 1);

                run.Do("GameOverScreen OnMainMenu");
                run.Do("wait 3");
                Assert.True(MainUIManager.instance.mainScreen.activeInHierarchy);
                run.Do("UIRoot OpenPowerUpgradePanel");
                run.Do("wait 1");
                run.Do("PowerUpgradesPanel ShowPowerDetails PowerItemDiceSubtractor");
                Assert.False(EconomyTests.Saved().GetPowerLockState(PowerType.DiceSubtractor));
            }
        }

        // A hosted Photon room for the first bet: a guest joins and leaves as the match starts, so
        // every turn comes back to this game.
        static void HostAndLoseTheGuest(GameRun run)
        {
            SelectFirstRoom(run);
            run.Do("OnlineGameOptionsView OnHostGame");
            run.Do("wait 1");
            PhotonRemotePlayer guest = new PhotonRemotePlayer("Guest2", "0.9");
            guest.JoinRoom(PhotonNetwork.room.name);
            guest.RpcReceived += rpc => { if (rpc.Method == "StartGame") guest.Disconnect(); };
            guest.RPC(ViewID, "OnNetworkName", PhotonTargets.MasterClient, JsonConvert.SerializeObject(new NetworkPlayerConfig { vieID = guest.ID.ToString(), playerName = "Guest2" }));
            run.Do("wait 1");
            run.Do("StartGameButton Press");
            Assert.True(Until(run, () => MultiPlayerManager.Instance.isReadyToPlayGame && MultiPlayerManager.Instance.IsMyTurn(), 10));
        }

        // ---- the other players ----

        // A random Photon match with another player (the master, whose turn is first), the scene
        // loaded and both ready.
        static PhotonRemotePlayer PhotonMatch(GameRun run)
        {
            RandomMatch(run);
            PhotonRemotePlayer rival = RivalRoom("Rival", "Room-9-0", 0, DataManager.Instance.GetLevelInfo().currentLevelNumber);
            rival.RpcReceived += rpc =>
            {
                if (rpc.Method == "OnNetworkName") StartAsMaster(rival, rpc);
                if (rpc.Method == "SceneLoadedConfirmationRPC") rival.RPC(ViewID, "SceneLoadedConfirmationRPC", PhotonTargets.Others);
            };
            Assert.True(Until(run, () => MultiPlayerManager.Instance.isReadyToPlayGame && GameManager.Instance != null && GameManager.Instance.Players.Count == 2, 10));
            return rival;
        }

        // A throw's network message: dice frames, or the last state with the count.
        static string Dice(bool last, int count)
        {
            CustomVector v = new CustomVector(new Vector3(0, -94, 0));
            return JsonConvert.SerializeObject(new DiceData
            {
                takenTime = 0.2f, isLastState = last, diceCount = count,
                poss = last ? new List<CustomVector>() : new List<CustomVector> { v, v }, angles = new List<CustomVector> { v, v },
                possSecond = new List<CustomVector>(), anglesSecond = new List<CustomVector>(),
            });
        }

        // Another Photon player's open room with the bet and level the random match filters on.
        static PhotonRemotePlayer RivalRoom(string name, string room, int bet, int level)
        {
            PhotonRemotePlayer rival = new PhotonRemotePlayer(name, "0.9");
            rival.CreateRoom(room, new RoomOptions
            {
                maxPlayers = 2,
                customRoomPropertiesForLobby = new[] { "betID", "playerLevel" },
                customRoomProperties = new Hashtable { { "betID", bet }, { "playerLevel", level } },
            });
            return rival;
        }

        // What the master client does when a player sends its name: everyone's names, then the start.
        static void StartAsMaster(PhotonRemotePlayer master, PhotonRemotePlayer.ReceivedRpc nameRpc)
        {
            NetworkPlayerConfig joined = JsonConvert.DeserializeObject<NetworkPlayerConfig>((string)nameRpc.Args[0]);
            var players = new Dictionary<string, NetworkPlayerConfig>
            {
                { master.ID.ToString(), new NetworkPlayerConfig { vieID = master.ID.ToString(), playerName = master.NickName, characterID = 2 } },
                { joined.vieID, joined },
            };
            master.RPC(ViewID, "AllNetworkNames", PhotonTargets.Others, JsonConvert.SerializeObject(players));
            master.RPC(ViewID, "StartGame", PhotonTargets.All, 7);
        }

        // The first bet room's card, which opens the Photon room options (and connects).
        static void SelectFirstRoom(GameRun run)
        {
            run.Do("UIRoot OpenRoomSelectionScreen");
            run.Do("wait 1");
            run.Do("BetCard(Clone) OnSelect");
            run.Do("wait 1");
        }

        // The room options' random match, for the first bet.
        static void RandomMatch(GameRun run)
        {
            SelectFirstRoom(run);
            run.Do("RandomMatchButton Press");
        }

        // A Facebook friend signed in on the game server from another phone, online on its socket.
        static GameServerClient FriendOnline(string facebookId, string name)
        {
            string answer;
            using (HttpClient http = new HttpClient())
                answer = http.PostAsync(GameServer.LoginUrl, new FormUrlEncodedContent(new Dictionary<string, string> { { "facebook_id", facebookId }, { "username", name } }))
                             .Result.Content.ReadAsStringAsync().Result;
            GameServerClient friend = new GameServerClient(GameServer.SocketPort);
            friend.Emit("add user", new JObject { ["user_id"] = JObject.Parse(answer)["data"]["id"] });
            return friend;
        }

        // A second game: the host program in its own process, with its own data, driven line by line.
        sealed class SecondHost : IDisposable
        {
            readonly Process process;
            readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            public readonly List<string> Output = new List<string>();

            public SecondHost()
            {
                ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Host.Program).Assembly.Location + "\"")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                };
                start.Environment["UNITY_PERSISTENT_DATA_PATH"] = data;
                start.Environment["PHOTON_CLOUD_PORT"] = PhotonCloudServer.Port.ToString();
                process = Process.Start(start);
                process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Output) Output.Add(e.Data); };
                process.BeginOutputReadLine();
                Do("wait 1");
            }

            public void Do(string command) { process.StandardInput.WriteLine(command); }

            public bool Logged(string line) { lock (Output) return Output.Any(l => l.Contains(line)); }

            // Whether the game logs the line within 30 seconds.
            public bool WaitFor(string line)
            {
                for (int i = 0; i < 300; i++)
                {
                    if (Logged(line)) return true;
                    Do("wait 0.1");
                    Thread.Sleep(100);
                }
                return false;
            }

            public void Dispose()
            {
                UnityEngine.Network.Disconnect();
                try
                {
                    Do("quit");
                    if (!process.WaitForExit(10000)) process.Kill();
                }
                catch (Exception) { }
                process.Dispose();
                try { Directory.Delete(data, true); } catch (Exception) { }
            }
        }
    }
}
