/*
 * Plays local matches through the game's own commands and checks the board, dice, chest-power,
 * pause and save rules. Each test builds a fresh GameRun through Match, which seeds the random
 * sources only after the run has put static fields back, then drives play with Throw for real
 * swipes or Roll for a chosen place and number. Both then wait in WaitForThrow, which polls in
 * half-second steps until a human player may throw again or the game-over panel shows. Stair reads
 * a player's place from that player's HUD panel, and NoExceptions scans the run's log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    // A local match from the menu (jobs 6-9), then the rules it rests on.
    public class MatchTests
    {
        // Starts the game, seeds its random sources (board, chests, BOT), and sets up a match from
        // the menu as a player does.
        static GameRun Match(int players, int seed = 1, bool chests = false, int[] characterSteps = null)
        {
            GameRun run = new GameRun();
            // Seeding must follow the GameRun constructor: that constructor puts every static
            // field back to its first value, so a seed set earlier in GlobalProperties.random
            // would be overwritten.
            Seed(seed);
            run.Do("MainScreen OnTogglePowerChest " + chests);
            run.Do("MainScreen SetTotalPlayers " + players);
            run.Do("UIRoot OpenPlayerEditingScreen");
            run.Do("wait 1");
            // Player i's character is moved right characterSteps[i] times; with null nothing is
            // pressed, and otherwise the array needs at least one entry per player.
            for (int i = 0; characterSteps != null && i < players; i++)
                for (int step = 0; step < characterSteps[i]; step++) run.Do("PlayerNameScreen OnRightButtonPressed " + i);
            run.Do("PlayerNameScreen OnGameStart");
            run.Do("UIRoot LoadGamePlay");
            run.Do("wait 3");
            return run;
        }

        // Seeds the game's random sources: the board, the chests, the BOT and the dice.
        internal static void Seed(int seed)
        {
            SNLRandom.SetSeed(seed);
            GlobalProperties.random = new System.Random(seed);
            Random.InitState(seed);
        }

        // Throws the die by the swipe the game reads, then waits for the next throw.
        static void Throw(GameRun run, int swipe = 0)
        {
            run.Do("UIManager2 OnDiceHelperDown");
            // The swipe index picks one of three gestures in turn, e.g. swipe 4 gives 4 % 3 = 1,
            // the second gesture, so passing the loop counter varies the throws.
            run.Do(new[] { "swipe 360 300 380 900", "swipe 200 250 520 1000", "swipe 560 300 260 850" }[swipe % 3]);
            WaitForThrow(run);
        }

        /// <summary>
        /// Counts skip presses across every WaitForThrow call; it is static, so a test that checks
        /// it sets it to 0 first.
        /// </summary>
        static int skips;

        // Waits until a player may throw again or the game ends, skipping cut-scenes with the skip
        // button as it shows, while the BOT throws on its turns.
        static void WaitForThrow(GameRun run)
        {
            // At most 120 half-second waits, 60 s of game time, then it returns without failing; a
            // test that needs the wait to succeed asserts afterwards.
            for (int i = 0; i < 120 && !Over(); i++)
            {
                run.Do("wait 0.5");
                if (GameObject.Find("SkipButton") != null) { run.Do("GamePlayView OnSkipFXAnimation"); skips++; }
                // In a one-player match the BOT is the second player, so turn counter 1 is its
                // turn and the loop keeps waiting through its throw.
                bool botTurn = GlobalProperties.isOnePlayerAI && GameManager.Instance.turnCounter == 1;
                // Returns only when the die can be thrown, no one is walking and it is not the
                // BOT's turn.
                if (DiceSwipeControl.Instance.isDiceThrowable && !GameManager.Instance.isWalking && !botTurn) return;
            }
        }

        // Puts the player whose turn it is on a stair and moves them by a roll, as a thrown die does.
        static void Roll(GameRun run, int from, int roll)
        {
            // The current player is placed directly on stair from; the roll is then added to that
            // place, e.g. from 8 with roll 4 ends on 12.
            GameManager.Instance.currentPlayer.SetPosition(from, 0.5f);
            run.Do("wait 0.2");
            // These two flags put the game in the state of a thrown die that is moving a player,
            // so WaitForThrow keeps waiting until the game clears them again.
            DiceSwipeControl.Instance.isDiceThrowable = false;
            GameManager.Instance.SetDiceCount(roll);
            GameManager.Instance.isWalking = true;
            WaitForThrow(run);
        }

        /// <summary>
        /// The match counts as over once the game-over panel is active.
        /// </summary>
        static bool Over() { return MainUIManager.instance.gameOverPanel.gameObject.activeSelf; }

        static OffLinePlayerObserver Panel(int player) { return MainUIManager.instance.gamePlayMutliplayer.offLinePlayerObservers[player]; }

        /// <summary>
        /// int.Parse throws if the panel's position text is not a whole number.
        /// </summary>
        static int Stair(int player) { return int.Parse(Panel(player).playerPosition.text); }

        // Leaves this power the only one unlocked, so that a chest gives it.
        static void OnlyPower(PowerType type)
        {
            // Every power other than the given type is locked, so exactly one stays open.
            foreach (PowerUpgradesState power in DataManager.Instance.userDataContainer.powerState) power.isLocked = power.powerType != type;
        }

        // A stair with no snake, ladder or chest.
        static bool Free(int stair)
        {
            // A result of 0 from the snake and ladder check means no snake or ladder starts or
            // ends on that stair.
            return SandLGenration.Instance.CheckForSnakeAndLadderTailAndMouthPosition(stair) == 0 && !MagicalChestGenerator.Instance.IsMagicalChestAtPosition(stair);
        }

        // A chest's stair whose next stair is free.
        static int Chest()
        {
            // Enumerable.Range(8, 40) gives stairs 8 to 47; First throws if no chest there has a
            // free stair after it.
            return Enumerable.Range(8, 40).First(s => MagicalChestGenerator.Instance.IsMagicalChestAtPosition(s) && Free(s + 1));
        }

        /// <summary>
        /// The log keeps each message as its type, a colon and the text, so lines for logged
        /// exceptions begin with Exception.
        /// </summary>
        static void NoExceptions(GameRun run) { Assert.DoesNotContain(run.Log, l => l.StartsWith("Exception")); }

        [Fact]
        public void SetsUpATwoPlayerMatchAndAMatchAgainstTheBot()
        {
            // Each GameRun is disposed before the next one starts, so the second match begins from
            // a clean engine and its own data folder.
            using (GameRun run = Match(2))
            {
                // Human players' names default to Player1, Player2 and so on.
                Assert.Equal(new[] { "Player1", "Player2" }, GameManager.Instance.Players.Select(p => p.name));
                Assert.Equal("Player2", Panel(1).playerNameText.text);
                Assert.True(MainUIManager.instance.gamePlayMutliplayer.gameObject.activeSelf);
            }
            using (GameRun run = Match(1))
            {
                Assert.True(GlobalProperties.isOnePlayerAI);
                Assert.Equal(new[] { "Player1", "BOT" }, GameManager.Instance.Players.Select(p => p.name));
                NoExceptions(run);
            }
        }

        [Fact]
        public void PlaysAgainstTheBotThroughSnakesAndLaddersToTheExactFinishAndBackToTheMenu()
        {
            using (GameRun run = Match(1, seed: 2))
            {
                // One press of the speed button sets the time scale to 2 while the button's label
                // reads 1X, and the test checks both values as they are.
                run.Do("GamePlayView OnGameSpeedClick");
                Assert.Equal(2f, Time.timeScale);
                Assert.Equal("1X", GameObject.Find("GameSpeedText").GetComponent<UnityEngine.UI.Text>().text);
                skips = 0;
                // Throws at most 30 times, stopping early once the log shows both a snake and a
                // ladder move; the turn number varies the swipe.
                for (int turn = 0; turn < 30 && !(run.Log.Any(l => l.Contains("a snake takes")) && run.Log.Any(l => l.Contains("a ladder lifts"))); turn++)
                    Throw(run, turn);
                Assert.Contains(run.Log, l => l.Contains("a snake takes"));
                Assert.Contains(run.Log, l => l.Contains("a ladder lifts"));
                Assert.True(skips > 0);
                Assert.Contains(run.Log, l => l.Contains("THROW DICE FOR AI"));

                // Both near the top: the match ends on an exact roll to the last stair.
                foreach (GameObject player in GameManager.Instance.Players) player.GetComponent<PlayerControl>().SetPosition(44, 0.5f);
                // Each player stands on 44, so a winner needs an exact roll to 50; up to 40 throws
                // are allowed.
                for (int turn = 0; turn < 40 && !Over(); turn++) Throw(run, turn);
                Assert.True(Over());
                Assert.Contains(run.Log, l => l.EndsWith("Winning Mode"));
                string winner = MainUIManager.instance.gameOverPanel.playerName.text;
                // In a match against the BOT, the BOT is panel 1 and the human panel 0, so the
                // winner's panel must show stair 50.
                Assert.Equal(50, Stair(winner == "BOT" ? 1 : 0));
                // The data folder is new, so the games-played count starts at 0 and this single
                // finished match makes it 1.
                Assert.Equal(1, PlayerPrefs.GetInt("SNL_GAMES_PLAYED"));
                Assert.NotNull(GameObject.Find("UpgradeButtonHand"));

                run.Do("GameOverScreen OnMainMenu");
                run.Do("wait 3");
                Assert.NotNull(GameObject.Find("MainScreen"));
                // Going back to the menu resets the time scale from the match's 2 to 1.
                Assert.Equal(1f, Time.timeScale);
                NoExceptions(run);
            }
        }

        // Job 5 (in a match): the back key pauses, the pause screen's settings choose shake or swipe,
        // and resume brings back the match's speed.
        [Fact]
        public void PauseInAMatchChoosesTheDiceControlThenResumesAtItsSpeed()
        {
            using (GameRun run = Match(2))
            {
                // The speed is set to 2 first so that the resume can be checked against a value
                // other than the default 1.
                run.Do("GamePlayView OnGameSpeedClick");
                run.Do("key Escape");
                // Escape pauses, which sets the time scale to 0.
                Assert.Equal(0f, Time.timeScale);
                run.Do("\"Toggle - Shake\" OnClick");
                Assert.True(GameManager.Instance.shake);
                run.Do("\"Toggle - Swipe\" OnClick");
                Assert.False(GameManager.Instance.shake);
                run.Do("UIManager2 ResumeGame");
                Assert.Equal(2f, Time.timeScale);
            }
        }

        // Job 8: the HUD's chest button opens a chest for the player whose turn it is; the power's
        // banner, then its badge while the bonus turn lasts, gone once the turn is used.
        [Fact]
        public void AChestGivesAPowerWithItsBannerAndBadge()
        {
            using (GameRun run = Match(2, seed: 3, chests: true))
            {
                // Only Two Turn is left unlocked before the chest opens, so the chest can give
                // only that power.
                OnlyPower(PowerType.TwoTurn);
                run.Do("OpenChestButton Press");
                run.Do("wait 8");
                Assert.Contains(run.Log, l => l.Contains("chest power Two Turn for Player1"));
                Throw(run);
                // After Player1's first throw the log shows the Two Turn badge and names Player1
                // as next again, since the bonus turn keeps the die with Player1.
                Assert.EndsWith("[Two Turn], Player2 on 0, next Player1", run.Log.Last(l => l.Contains("[match] threw")));
                Throw(run);
                // Once the bonus throw is used, the badge no longer appears in the latest throw
                // line.
                Assert.DoesNotContain("[Two Turn]", run.Log.Last(l => l.Contains("[match] threw")));
                NoExceptions(run);
            }
        }

        [Fact]
        public void AMatchSavedOnPauseResumesFromTheMenuWithItsBoardAndPlaces()
        {
            string data;
            int board;
            int[] stairs;
            using (GameRun run = Match(2, seed: 2))
            {
                // Saved on the second player's turn.
                for (int turn = 0; turn < 4 || GameManager.Instance.turnCounter != 1; turn++) Throw(run, turn);
                // Pausing the application makes the game save the match into the run's data
                // folder.
                run.Do("GamePlayView OnApplicationPause true");
                board = SandLGenration.Instance.parttenNo;
                stairs = new[] { Stair(0), Stair(1) };
                Assert.True(stairs[0] > 0 && stairs[1] > 0);
                // The data folder is kept so that the second run starts on the first run's saved
                // data.
                data = run.DataPath;
            }
            using (GameRun run = new GameRun(data))
            {
                // On that start the game logs that a match can be resumed.
                Assert.Contains(run.Log, l => l.EndsWith("Resume  Available"));
                run.Do("MainScreen OnResumeGame");
                run.Do("wait 4");
                Assert.Equal(board, SandLGenration.Instance.parttenNo);
                Assert.Equal(stairs, new[] { Stair(0), Stair(1) });
                // The saved turn is restored, so it is still the second player's turn.
                Assert.Same(GameManager.Instance.Players[1].GetComponent<PlayerControl>(), GameManager.Instance.currentPlayer);
                // Once the match is resumed, the saved entry is removed from the player
                // preferences.
                Assert.False(PlayerPrefs.HasKey(GlobalProperties.PlayerGameDataKey));
                Throw(run);
                NoExceptions(run);
            }
        }

        [Fact]
        public void ARollMovesByItsNumberAnOvershootStaysAndOnlyTheExactRollWins()
        {
            using (GameRun run = Match(2))
            {
                // Player1 moves from 8 by 4 to 12, and the turn passes to Player2.
                Roll(run, 8, 4);
                Assert.Equal(12, Stair(0));
                Assert.Equal(1, GameManager.Instance.turnCounter);
                // Player2 on 47 rolls 5; 52 would pass 50, so Player2 stays on 47, and the turn
                // returns to Player1.
                Roll(run, 47, 5);
                Assert.Equal(47, Stair(1));
                Assert.Equal(0, GameManager.Instance.turnCounter);
                // Player1 on 48 rolls exactly 2, reaches 50 and wins.
                Roll(run, 48, 2);
                Assert.True(Over());
                Assert.Equal(50, Stair(0));
                Assert.Equal("Player1", MainUIManager.instance.gameOverPanel.playerName.text);
            }
        }

        [Fact]
        public void TheBoardLayoutSendsASnakesMouthToItsTailAndALaddersFootToItsTop()
        {
            using (GameRun run = Match(2, seed: 4))
            {
                // The current board's layout is read from its JSON by pattern number; each snake
                // or ladder entry is a pair of stairs.
                Pattern layout = JsonFx.Json.JsonReader.Deserialize<Pattern>(BoardLayouts.LoadPatternJsons()[SandLGenration.Instance.parttenNo]);
                // For a snake the pair is mouth then tail; for a ladder it is foot then top.
                int[] snake = layout.snakData.Values.First(), ladder = layout.laderData.Values.First();
                Assert.Equal(snake[1], SandLGenration.Instance.CheckForSnakePostion(snake[0]));
                Assert.Equal(snake[0], SandLGenration.Instance.CheckForSnakeTailPostion(snake[1]));
                Assert.Equal(ladder[1], SandLGenration.Instance.CheckForLadderPostion(ladder[0]));
                // The top of a ladder does not itself start a ladder.
                Assert.Equal(0, SandLGenration.Instance.CheckForLadderPostion(ladder[1]));

                // Player1 starts two below the ladder's foot and rolls 2 onto it, so the ladder
                // lifts Player1 to its top; Player2 then rolls 3 onto the snake's mouth.
                Roll(run, ladder[0] - 2, 2);
                Assert.Equal(ladder[1], Stair(0));
                Roll(run, snake[0] - 3, 3);
                Assert.Equal(snake[1], Stair(1));
                NoExceptions(run);
            }
        }

        [Theory]
        [InlineData(0, 1, 2, 3)]
        [InlineData(4, 5, 6, 0)]
        public void EachCharactersLadderAndSnakeEndOnTheirTopAndTail(int first, int second, int third, int fourth)
        {
            // Each player's entry in the data row is how many times that player's character is
            // stepped right before the match starts.
            using (GameRun run = Match(4, seed: 4, characterSteps: new[] { first, second, third, fourth }))
            {
                run.Do("GamePlayView OnGameSpeedClick");
                // A ladder whose foot is above 2 is chosen, so the starting stair, one below the
                // foot, is 2 or higher.
                int[] ladder = SandLGenration.Instance.selectedPattern.laderData.Values.First(l => l[0] > 2);
                int[] snake = SandLGenration.Instance.selectedPattern.snakData.Values.First();
                // Roll always moves whoever's turn it is, so across the four calls the turn passes
                // from player 0 to player 3, and each of them rolls 1 onto the foot.
                for (int player = 0; player < 4; player++)
                {
                    Roll(run, ladder[0] - 1, 1);
                    Assert.Equal(ladder[1], Stair(player));
                }
                for (int player = 0; player < 4; player++)
                {
                    Roll(run, snake[0] - 1, 1);
                    Assert.Equal(snake[1], Stair(player));
                }
                // Each stored character index is one more than its step count, e.g. steps 4, 5, 6,
                // 0 give 5, 6, 7, 1.
                Assert.Equal(new[] { first, second, third, fourth }.Select(c => c + 1), PlayerManager.instance.playerCharacters);
                NoExceptions(run);
            }
        }

        [Fact]
        public void ChestPowersChangeTheDiceValueThePlaceTheTurnAndProtectFromASnake()
        {
            using (GameRun run = Match(2, seed: 6, chests: true))
            {
                // The chest stair has a free stair after it, and the chosen snake's mouth lies
                // more than two stairs above the chest.
                int chest = Chest();
                int[] snake = SandLGenration.Instance.selectedPattern.snakData.Values.First(s => s[0] > chest + 2);

                OnlyPower(PowerType.DiceMultiplier);
                Roll(run, chest - 1, 1);                        // Player1: x2 on the next roll
                OnlyPower(PowerType.Shield);
                Roll(run, chest - 1, 1);                        // Player2: a shield
                // The start is the first stair from 1 to 30 whose stair six above is free; with
                // the multiplier Player1 rolls 3 and lands there, e.g. from 1 onto 7.
                int from = Enumerable.Range(1, 30).First(s => Free(s + 6));
                Roll(run, from, 3);
                Assert.Equal(from + 6, Stair(0));
                Roll(run, snake[0] - 1, 1);                     // the shield holds the snake off
                Assert.Equal(snake[0], Stair(1));

                OnlyPower(PowerType.DiceAddition);
                Roll(run, chest - 1, 1);                        // Player1: one stair more
                Assert.Equal(chest + 1, Stair(0));
                OnlyPower(PowerType.Zzzzz);
                Roll(run, chest - 1, 1);                        // Player2 makes Player1 skip a turn
                // The extra wait lets the skipped turn pass, so the die ends up with Player2 again
                // while Player1 stays on chest + 1.
                WaitForThrow(run);
                Assert.Equal(1, GameManager.Instance.turnCounter);
                Assert.Equal(chest + 1, Stair(0));
                Assert.Contains(run.Log, l => l.Contains("[match] threw skip"));
                NoExceptions(run);
            }
        }

        [Fact]
        public void TheSavedMatchReadsBackItsPlayersPlacesTurnAndBoard()
        {
            using (GameRun run = Match(1, seed: 2))
            {
                // One throw first, so the places saved below come from an actual throw.
                Throw(run);
                run.Do("GamePlayView SaveGameState");
                // The saved match is stored as JSON under the game-data key in the player
                // preferences.
                GameStateConfig saved = JsonFx.Json.JsonReader.Deserialize<GameStateConfig>(PlayerPrefs.GetString(GlobalProperties.PlayerGameDataKey));
                Assert.Equal(new[] { "Player1", "BOT" }, saved.players.Select(p => p.playerName));
                Assert.Equal(new[] { Stair(0), Stair(1) }, saved.players.Select(p => p.currentStairPosition));
                Assert.Equal(GameManager.Instance.turnCounter, saved.currentPlayerTurn);
                Assert.True(saved.isAi);
                Assert.Equal(SandLGenration.Instance.parttenNo, saved.resumeGameBoardIndex);
            }
        }

        [Fact]
        public void ADieAtRestReadsTheFaceThatPointsUp()
        {
            using (GameRun run = Match(2))
            {
                // The die that is not Dice.Instance is checked here.
                Dice die = Object.FindObjectsOfType<Dice>().First(d => d != Dice.Instance);
                // The rotation carries each face's direction onto world up; e.g. the face along
                // forward must read 2 and the one along left 4.
                foreach (var face in new[] { new { up = Vector3.up, value = 1 }, new { up = Vector3.forward, value = 2 }, new { up = Vector3.left, value = 4 } })
                {
                    die.transform.rotation = Quaternion.FromToRotation(face.up, Vector3.up);
                    Assert.Equal(face.value, die.GetDiceCount());
                }
                Throw(run);
                // After a real throw, the number shown on the score panel matches what the die
                // reads.
                Assert.Equal(UIManager2.instance.scoreEffectPanel.diceCountText.text, die.GetDiceCount().ToString());
            }
        }
    }
}
