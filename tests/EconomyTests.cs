/*
 * Exercises the game's economy from outside by passing command strings to GameRun.Do, then reading
 * the profile saved under PlayerPrefs and the UI text. EconomyTests follow whole jobs: upgrading a
 * power, buying in the shop, spinning the wheel, claiming an achievement set and watching a
 * rewarded video. EconomyRulesTests pin the prices, buckets and thresholds those jobs depend on.
 * Two shared helpers steer the game: NextWheelRoll seeds Random to force a wheel outcome, and
 * Progress pushes achievement properties through the manager. Each test opens its own GameRun in a
 * using block, so the run is disposed when the test ends.
 */
using System;
using System.Linq;
using com.AchievementSystem;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

namespace Tests
{
    public class EconomyTests
    {
        // The profile as the game saved it.
        internal static SNLUserData Saved()
        {
            // Asserts built on this check what was persisted, not only what DataManager holds in
            // memory.
            return JsonConvert.DeserializeObject<SNLUserData>(PlayerPrefs.GetString("SNL-USER-PREFS"));
        }

        internal static string TextOf(string path)
        {
            // GameObject.Find returns only active objects, so a hidden or missing path makes
            // GetComponent throw a NullReferenceException here.
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        // Seeds Random so that the wheel's next spin rolls a rarity for which `roll` holds.
        internal static void NextWheelRoll(Func<int, bool> roll)
        {
            int seed = 0;
            // Seeds are tried as 1, 2, 3 and so on, and Range(1, 101) draws an int from 1 to 100
            // inclusive. If roll holds for no value in that range, such as r > 100, the loop never
            // ends.
            do Random.InitState(++seed); while (!roll(Random.Range(1, 101)));
            // Reseeding with the chosen seed makes the next Random draw repeat the value that
            // passed the test.
            Random.InitState(seed);
        }

        // Feeds each achievement of the active set through the hook that play calls (dice throws,
        // stairs, coins), by an amount of its threshold.
        internal static void Progress(Func<float, float> amount)
        {
            AchievementManager m = AchievementManager.Instance;
            foreach (Achievement a in m.GetAchievements())
                foreach (Property p in m.data.properties.Where(p => a.propertiesId.Contains(p.Id)))
                    m.SetPropertyValue(p.Tags[0], amount(p.ActivationValue));
        }

        [Fact]
        public void PowerUpgradesWithGemsUntilShortAndWaitsForItsWins()
        {
            using (var run = new GameRun())
            {
                // The gem balance here starts at 25, the same value the shop test sees.
                run.Do("MainScreen WaitAndOpenNextPowerUpgradeHelper");
                run.Do("wait 5.5");
                Assert.Contains("1</color> more wins to unlock DICE SUBTRACTOR", TextOf("NextPowerText"));
                run.Do("UIRoot OpenPowerUpgradePanel");
                run.Do("wait 1");
                // The prices are 5, 10 and 20, so two presses leave 25 - 5 - 10 = 10 gems. The
                // third press costs 20, which is more than 10, so it buys nothing and shows
                // PanelNotEnoughCoins.
                run.Do("UpgradeButton Press");
                run.Do("UpgradeButton Press");
                run.Do("UpgradeButton Press");
                Assert.Equal(2, Saved().GetPowerUpgradeLevel(PowerType.DiceAddition));
                Assert.Equal(10, Saved().GetUserGems());
                Assert.NotNull(GameObject.Find("PanelNotEnoughCoins"));

                // DiceSubtractor stays locked until its wins arrive, whatever the gem balance.
                run.Do("PowerUpgradesPanel ShowPowerDetails PowerItemDiceSubtractor");
                Assert.Equal("1 Wins Remaining", TextOf("WinsRemaining"));
                Assert.True(Saved().GetPowerLockState(PowerType.DiceSubtractor));
            }
        }

        [Fact]
        public void ShopPurchaseEndsUnpaid()
        {
            using (var run = new GameRun())
            {
                run.Do("UIRoot OpenShopScreen");
                run.Do("wait 1");
                // No purchase is completed for billing, so the store reports a cancel and the gems
                // stay at 25.
                run.Do("ShopPanel PurchaseItem 2");
                Assert.Contains("Log: StoreEvent : onMarketPurchaseCancelled", run.Log);
                Assert.Equal(25, Saved().GetUserGems());
                run.Do("wait 1");
                // The loader must be gone one second after the cancel.
                Assert.Null(GameObject.Find("LoaderView"));
            }
        }

        // The paid branch, set by the test's own call to billing: a gems card credits its gems, the
        // character pack unlocks the paid character, and once owned it is not charged again.
        [Fact]
        public void PaidPurchasesCreditTheirCardAndAnOwnedPackIsNotChargedAgain()
        {
            using (var run = new GameRun())
            {
                run.Do("UIRoot OpenShopScreen");
                run.Do("wait 1");
                Soomla.Store.SoomlaStore.CompleteNextPurchaseForTest();
                run.Do("ShopPanel PurchaseItem 2");
                // Item 2 adds 150 gems: 25 + 150 = 175.
                Assert.Equal(175, Saved().GetUserGems());
                Assert.False(DataManager.Instance.isCharacterPurchased);
                Soomla.Store.SoomlaStore.CompleteNextPurchaseForTest();
                run.Do("ShopPanel PurchaseItem 7");
                Assert.True(DataManager.Instance.isCharacterPurchased);
                // Item 7 is already owned, so Single checks that only one purchase of 7 was
                // logged.
                run.Do("ShopPanel PurchaseItem 7");
                Assert.Single(run.Log, l => l.Contains("purchase of 7"));
                Assert.DoesNotContain(run.Log, l => l.Contains("cancelled"));
            }
        }

        [Fact]
        public void WheelSpinPaysItsReward()
        {
            using (var run = new GameRun())
            {
                run.Do("MainScreen OpenMiniGamesPanel");
                run.Do("wait 1");
                // This bucket covers rolls 71 to 99, and each of its three rewards is checked
                // below.
                NextWheelRoll(r => r > 70 && r < 100);
                run.Do("SpinWithGemsButton Press");
                run.Do("wait 10");
                SNLUserData saved = Saved();
                // A spin costs 10 gems: 25 - 10 = 15.
                Assert.Equal(15, saved.GetUserGems());
                string won = TextOf("WonPrize/Name");
                // The coins reward takes 1000 to 1200.
                if (won == "+200 Coins") Assert.Equal(1200, saved.GetUserCoins());
                else if (won == "CoinMultiplier") Assert.Equal(1, saved.GetCoinsDoubleInNextGame());
                else Assert.Equal(1, saved.GetGemsDoubleInNextGame());
            }
        }

        [Fact]
        public void AchievementSetRewardIsClaimedOnce()
        {
            using (var run = new GameRun())
            {
                // Every property reaches its threshold, which completes the active set.
                Progress(threshold => threshold);
                Assert.Contains("Log: Current Group Completed", run.Log);
                run.Do("AchievementsButton Press");
                run.Do("wait 1");
                run.Do("ClaimRewardButton Press");
                // The claim adds 200 coins to 1000, and 100 XP.
                Assert.Equal(1200, Saved().GetUserCoins());
                Assert.Equal(100, Saved().GetUserXP());
                run.Do("wait 1");
                // The button is removed after one claim, so the set cannot be claimed twice.
                Assert.Null(GameObject.Find("ClaimRewardButton"));
            }
        }

        [Fact]
        public void RewardedVideoPaysItsCoins()
        {
            using (var run = new GameRun())
            {
                run.Do("AdManager ShowRewardAd");
                Assert.Contains("Log: Video closed", run.Log);
                // A finished video adds 50 coins to 1000.
                Assert.Equal(1050, Saved().GetUserCoins());
                // A video closed before its end pays nothing.
                GameObject.Find("AdManager").GetComponent<RewardedVideoAdListener>().onRewardedVideoClosed();
                Assert.Equal(1050, Saved().GetUserCoins());
            }
        }
    }

    // The rules the economy's jobs rest on.
    public class EconomyRulesTests
    {
        [Fact]
        public void WheelRollsItsRarityBucketsAndDoublesItsGemPrice()
        {
            using (var run = new GameRun())
            {
                run.Do("MainScreen OpenMiniGamesPanel");
                run.Do("wait 1");
                // A roll of 100 pays 20 gems, so 25 - 10 + 20 = 35.
                EconomyTests.NextWheelRoll(r => r == 100);
                run.Do("SpinWithGemsButton Press");
                run.Do("wait 10");
                Assert.Equal(25 - 10 + 20, EconomyTests.Saved().GetUserGems());
                // The second spin costs double, 20 gems, and a roll of 1 pays 5000 coins.
                EconomyTests.NextWheelRoll(r => r == 1);
                run.Do("SpinWithGemsButton Press");
                run.Do("wait 10");
                Assert.Equal(1000 + 5000, EconomyTests.Saved().GetUserCoins());
                Assert.Equal(35 - 20, EconomyTests.Saved().GetUserGems());
                // The price is now more than the 15 gems left, so the spin is refused and the
                // balance does not change.
                run.Do("SpinWithGemsButton Press");
                Assert.Equal(15, EconomyTests.Saved().GetUserGems());
                Assert.NotNull(GameObject.Find("PanelNotEnoughCoins"));
            }
        }

        [Fact]
        public void EachUpgradeLevelCostsItsGemPrice()
        {
            using (var run = new GameRun())
            {
                // 25 + 50 = 75, which is exactly 5 + 10 + 20 + 40, so the loop ends at 0 gems.
                DataManager.Instance.userGems += 50; // gems from the wheel, a match or the shop
                run.Do("UIRoot OpenPowerUpgradePanel");
                run.Do("wait 1");
                foreach (int price in new[] { 5, 10, 20, 40 })
                {
                    double gems = EconomyTests.Saved().GetUserGems();
                    run.Do("UpgradeButton Press");
                    // Each press takes the next price in the series, which doubles from 5.
                    Assert.Equal(gems - price, EconomyTests.Saved().GetUserGems());
                }
                Assert.Equal(4, EconomyTests.Saved().GetPowerUpgradeLevel(PowerType.DiceAddition));
                Assert.NotNull(GameObject.Find("FullyUpgraded"));
                // At level 4 the upgrade button gives way to the FullyUpgraded marker.
                Assert.Null(GameObject.Find("UpgradeButton"));
            }
        }

        [Fact]
        public void LevelUpPaysCoinsThenAFreeSpin()
        {
            using (var run = new GameRun())
            {
                // 100 XP reaches level 2, and a further 150 (250 in total) reaches level 3.
                DataManager.Instance.gameXP += 100; // level 2 (a match's or an achievement set's XP)
                run.Do("wait 4.5");
                Assert.Equal("2", EconomyTests.TextOf("PanelLevelUp/LevelNumber"));
                double coins = EconomyTests.Saved().GetUserCoins();
                // The level-up pays coins into this range, on top of 1000.
                Assert.InRange(coins, 1100, 1199);
                Assert.Equal(0, EconomyTests.Saved().GetFreeSpins());
                // The first swipe grants the free spin, and the second closes the panel without
                // paying coins again.
                run.Do("swipe 10 10 10 10");
                Assert.Equal(1, EconomyTests.Saved().GetFreeSpins());
                run.Do("swipe 10 10 10 10");
                run.Do("wait 1");
                Assert.Null(GameObject.Find("PanelLevelUp"));
                Assert.Equal(coins, EconomyTests.Saved().GetUserCoins());
                DataManager.Instance.gameXP += 150; // level 3: the panel shows again
                run.Do("wait 4.5");
                Assert.Equal("3", EconomyTests.TextOf("PanelLevelUp/LevelNumber"));
                // Alpha 1 means the panel shows fully again on the next level, not faded from its
                // last close.
                Assert.Equal(1f, GameObject.Find("PanelLevelUp").GetComponent<PanelLevelUp>().panel.alpha);
            }
        }

        [Fact]
        public void AchievementUnlocksAtItsThreshold()
        {
            using (var run = new GameRun())
            {
                // One short of each threshold, so no achievement may complete yet.
                EconomyTests.Progress(threshold => threshold - 1);
                Assert.DoesNotContain(run.Log, l => l.StartsWith("Log: Achievement complete"));
                // The test expects the added 1 to bring each property to its threshold, for
                // example 9 then 1 for a threshold of 10.
                EconomyTests.Progress(threshold => 1);
                foreach (Achievement a in AchievementManager.Instance.GetAchievements())
                    Assert.Contains("Log: Achievement complete : " + a.Name, run.Log);
            }
        }
    }
}
