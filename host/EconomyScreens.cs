// The economy's managers in the boot scene, and its panels in the UIRoot prefab: upgrades, shop,
// wheel, level-up, gifts, achievements, ads.
using System.Collections.Generic;
using com.AchievementSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the economy in two steps: BuildBoot creates the long-lived managers in the boot
    /// scene, and Build creates the panels under a UIRoot transform and fills MainUIManager's
    /// fields. Build reads ui.mainScreen's MainScreenUIManager, so mainScreen must already be
    /// assigned and carry that component before Build runs.
    /// </summary>
    public static class EconomyScreens
    {
        // The managers that live for the whole game: billing, achievements, ads.
        public static void BuildBoot()
        {
            GameDataDefaults.RegisterResources();
            SceneKit.Make<IAPManager>("IAPManager", null);

            AchievementManager achievements = SceneKit.Make<AchievementManager>("AchievementManager", null);
            // Defaults are applied before DoNotDestroy is added, in the same order BootScene uses
            // for DataManager.
            GameDataDefaults.ApplyTo(achievements);
            achievements.gameObject.AddComponent<DoNotDestroy>();

            // The ad manager and its three listeners share this one GameObject, so the single
            // DoNotDestroy below keeps all four together.
            GameObject ads = SceneKit.Make("AdManager", null);
            ads.AddComponent<AdManager>();
            ads.AddComponent<RewardedVideoAdListener>();
            ads.AddComponent<SkippableVideoAdListener>();
            ads.AddComponent<InterstitialAdListener>();
            ads.AddComponent<DoNotDestroy>();
        }

        // The panels inside the UIRoot, and the MainUIManager fields that reach them.
        public static void Build(Transform root, MainUIManager ui)
        {
            // Each helper passes its panel through SceneKit.Hidden and returns it, and the result
            // is stored in the matching MainUIManager field.
            ui.shopPanel = Shop(root);
            ui.powerUpgradesPanel = PowerUpgrades(root);
            ui.panelNotEnoughCoins = NotEnoughCoins(root);
            ui.panelLevelUp = LevelUp(root);
            // The achievements button and the mini-games parts go under the main screen's own
            // transforms, not under root.
            MainScreenUIManager main = ui.mainScreen.GetComponent<MainScreenUIManager>();
            Achievements(root, main.mainScreenButtonPanel);
            // The main screen's mini-games panel: the wheel of fortune and the gift boxes.
            Wheel(main.miniGamesPanel).backButton.onClick.AddListener(main.CloseMiniGamesPanel);
            Gifts(main.miniGamesPanel);
        }

        static PanelShop Shop(Transform root)
        {
            PanelShop shop = SceneKit.Hidden(SceneKit.UI<PanelShop>("ShopPanel", root));
            // The scroll rect is the parent of every shop card created below.
            shop.scrollRect = SceneKit.UI<ScrollRect>("Scroll", shop.transform);
            // The shop's cards, by the store's product ids (IAPProducts); value is what a card shows
            // before the remote config has sent its own.
            var cards = new[]
            {
                new { type = IAPElementView.IAPElementType.Gems, value = 50.0 },
                new { type = IAPElementView.IAPElementType.Gems, value = 150.0 },
                new { type = IAPElementView.IAPElementType.Gems, value = 500.0 },
                new { type = IAPElementView.IAPElementType.Coins, value = 5000.0 },
                new { type = IAPElementView.IAPElementType.Coins, value = 15000.0 },
                new { type = IAPElementView.IAPElementType.Coins, value = 50000.0 },
                new { type = IAPElementView.IAPElementType.Character, value = 0.0 },
            };
            // The array length follows the card list, so adding a row to cards adds a card with no
            // other change.
            shop.iapElements = new IAPElementView[cards.Length];
            for (int i = 0; i < cards.Length; i++)
            {
                IAPElementView card = SceneKit.UI<IAPElementView>("IAPItem" + (i + 1), shop.scrollRect.transform);
                // Ids are 1-based while the array is 0-based: i = 0 gives IAPItem1 with id 1, and
                // the Character card at i = 6 gets id 7.
                card.iapElementId = i + 1;
                card.type = cards[i].type;
                card.value = cards[i].value;
                // The card's own transform is used as the starting point of its purchase effect.
                card.vfxBeginTransform = card.transform;
                card.valueText = SceneKit.UI<Text>("Value", card.transform);
                shop.iapElements[i] = card;
            }
            return shop;
        }

        static PanelPowerUpgrades PowerUpgrades(Transform root)
        {
            PanelPowerUpgrades panel = SceneKit.Hidden(SceneKit.UI<PanelPowerUpgrades>("PowerUpgradesPanel", root));
            panel.powerScroller = SceneKit.UI<ScrollRect>("PowerScroller", panel.transform);
            // One item per power, named PowerItem<type>: what ShowPowerDetails is handed.
            foreach (Power power in GameDataDefaults.LoadPowers().powers)
            {
                // Items go inside the scroller, so the scroll rect moves them.
                PowerUpgradeItem item = SceneKit.UI<PowerUpgradeItem>("PowerItem" + power.type, panel.powerScroller.transform);
                item.upgradeType = power.type;
                item.powerIcon = SceneKit.UI<Image>("Icon", item.transform);
                item.powerLock = SceneKit.UI<Image>("Lock", item.transform).gameObject;
                item.borderImage = SceneKit.UI<Image>("Border", item.transform);
                // The highlight rises from 0 to 1 at the curve's midpoint and falls back to 0 at
                // its end.
                item.highLightCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            }

            // One description panel is built beside the scroller and shared by every power item,
            // not one per item.
            PowerDescription d = SceneKit.UI<PowerDescription>("PowerDescription", panel.transform);
            panel.descriptionPanel = d;
            d.title = SceneKit.UI<Text>("Title", d.transform);
            d.powerIcon = SceneKit.UI<Image>("Icon", d.transform);
            d.powerCurrentUpgradeDetail = SceneKit.UI<Text>("CurrentDetail", d.transform);
            d.powerNextUpdateDetailUpgradeDetail = SceneKit.UI<Text>("NextDetail", d.transform);
            d.upgradeDetails = SceneKit.UI<RectTransform>("UpgradeDetails", d.transform).gameObject;
            d.sliderBackGround = new List<GameObject>();
            d.sliderForeGround = new List<GameObject>();
            // Three background segments and five foreground segments, all children of
            // upgradeDetails.
            for (int i = 0; i < 3; i++)
                d.sliderBackGround.Add(SceneKit.UI<Image>("SliderBack" + i, d.upgradeDetails.transform).gameObject);
            for (int i = 0; i < 5; i++)
                d.sliderForeGround.Add(SceneKit.UI<Image>("SliderFore" + i, d.upgradeDetails.transform).gameObject);
            d.lockPowerObject = SceneKit.UI<Image>("LockPower", d.transform).gameObject;
            d.lockedPowerInformationObject = SceneKit.UI<RectTransform>("LockedInfo", d.transform).gameObject;
            d.unlockAtLevelText = SceneKit.UI<Text>("UnlockAt", d.lockedPowerInformationObject.transform);
            d.gamesRemainText = SceneKit.UI<Text>("WinsRemaining", d.lockedPowerInformationObject.transform);
            // Unlocking and upgrading have separate branches: UnlockPower holds UnlockPanel with
            // the coin price, and UpgradePower holds the object named UpgradePanel with the gem
            // price and the button.
            d.unlockPowerObject = SceneKit.UI<RectTransform>("UnlockPower", d.transform).gameObject;
            d.unlockPanel = SceneKit.UI<RectTransform>("UnlockPanel", d.unlockPowerObject.transform).gameObject;
            d.unlockCoinsLable = SceneKit.UI<Text>("UnlockCoins", d.unlockPanel.transform);
            d.upgradePowerObject = SceneKit.UI<RectTransform>("UpgradePower", d.transform).gameObject;
            // The object named UpgradePanel is stored in the field lockPanel; the next two lines
            // parent to it through that field.
            d.lockPanel = SceneKit.UI<RectTransform>("UpgradePanel", d.upgradePowerObject.transform).gameObject;
            d.gemsToUpgradeLable = SceneKit.UI<Text>("UpgradeGems", d.lockPanel.transform);
            Button upgrade = SceneKit.UI<Button>("UpgradeButton", d.lockPanel.transform);
            // The button is kept in no field, so this listener is its only connection to the
            // description panel.
            upgrade.onClick.AddListener(d.Upgrade);
            d.handInstructionAnimation = SceneKit.UI<Image>("Hand", d.upgradePowerObject.transform).gameObject;
            d.fullyUpgradeText = SceneKit.UI<Text>("FullyUpgraded", d.transform).gameObject;
            return panel;
        }

        static PanelNotEnoughCoins NotEnoughCoins(Transform root)
        {
            PanelNotEnoughCoins panel = SceneKit.Hidden(SceneKit.UI<PanelNotEnoughCoins>("PanelNotEnoughCoins", root));
            // The CanvasGroup sits on the panel itself and is stored in thisPanel; target is the
            // Box child inside it.
            panel.thisPanel = panel.gameObject.AddComponent<CanvasGroup>();
            panel.target = SceneKit.UI<RectTransform>("Box", panel.transform);
            return panel;
        }

        static PanelLevelUp LevelUp(Transform root)
        {
            PanelLevelUp panel = SceneKit.Hidden(SceneKit.UI<PanelLevelUp>("PanelLevelUp", root));
            // As with the not-enough-coins panel, a CanvasGroup on the panel's own object is
            // stored in a field, here named panel.
            panel.panel = panel.gameObject.AddComponent<CanvasGroup>();
            panel.levelNumber = SceneKit.UI<Text>("LevelNumber", panel.transform);
            panel.motionParent = SceneKit.UI<RectTransform>("Reward", panel.transform);
            // motionParent is already a RectTransform, so it is passed straight in as the parent
            // of the icon and the text.
            panel.iconImage = SceneKit.UI<Image>("Icon", panel.motionParent);
            panel.descText = SceneKit.UI<Text>("Description", panel.motionParent);
            // The coins and free-spin pictures.
            panel.rewardImages = new[] { Resources.Load<Sprite>("LevelUp/Coins"), Resources.Load<Sprite>("LevelUp/FreeSpin") };
            // All three curves run from 0 to 1 over 0 to 1; alpha is linear, and motion and scale
            // ease in and out.
            panel.alphaCurve = AnimationCurve.Linear(0, 0, 1, 1);
            panel.motionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            panel.scaleCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            return panel;
        }

        // The achievements list (opened by the main screen's button) and the pop-up of each unlock.
        static void Achievements(Transform root, Transform menuButtons)
        {
            AchievementView view = SceneKit.Hidden(SceneKit.UI<AchievementView>("AchievementView", root));
            view.content = SceneKit.UI<RectTransform>("Content", view.transform);
            // The element is built as a prefab, so the view can make one copy per achievement
            // under content.
            view.achievementElement = SceneKit.Prefab("AchievementElement", g =>
            {
                AchievementElement e = g.AddComponent<AchievementElement>();
                e.titleText = SceneKit.UI<Text>("Title", g.transform);
                e.descriptionText = SceneKit.UI<Text>("Description", g.transform);
                e.iconImage = SceneKit.UI<Image>("Icon", g.transform);
                e.lockIcon = SceneKit.UI<Image>("Locked", g.transform).gameObject;
                e.unlockIcon = SceneKit.UI<Image>("Unlocked", g.transform).gameObject;
            });
            // The claim button sits inside content, and its GameObject, not the Button, goes into
            // rewardButton.
            Button claim = SceneKit.UI<Button>("ClaimRewardButton", view.content);
            claim.onClick.AddListener(view.OnClaimReward);
            view.rewardButton = claim.gameObject;
            // The opening button is a child of the main screen's button panel, not of the
            // achievement view.
            Button open = SceneKit.UI<Button>("AchievementsButton", menuButtons);
            open.onClick.AddListener(view.ShowView);

            // The notifier is not passed through SceneKit.Hidden; it stays active, and the
            // CanvasGroup's alpha of 0 makes it fully transparent until something raises it.
            AchievementNotifierView notifier = SceneKit.UI<AchievementNotifierView>("AchievementNotifier", root);
            notifier.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            notifier.titleText = SceneKit.UI<Text>("Title", notifier.transform);
            notifier.descriptionText = SceneKit.UI<Text>("Description", notifier.transform);
            notifier.iconImage = SceneKit.UI<Image>("Icon", notifier.transform);
            notifier.transitionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        }

        static SpinWheel Wheel(Transform parent)
        {
            SpinWheel w = SceneKit.UI<SpinWheel>("SpinWheel", parent);
            w.wheel = SceneKit.UI<RectTransform>("Wheel", w.transform);
            w.animationCurves = new List<AnimationCurve> { AnimationCurve.EaseInOut(0, 0, 1, 1) };
            w.prize = GameDataDefaults.LoadWheelPrizes();
            // Each prize gets an equal slice: with 8 prizes, 360 / 8 = 45 degrees per slot. With
            // no prizes the float division gives infinity, no exception, and the loop below makes
            // no slots.
            w.anglePerItem = 360f / w.prize.Count;
            for (int i = 0; i < w.prize.Count; i++)
            {
                // Slot i belongs to prize i. Its sprite comes from Wheel/ plus the prize's
                // contentType, and the prize keeps a reference to that slot in rewardImage.
                Image slot = SceneKit.UI<Image>("Slot" + i, w.wheel);
                slot.sprite = Resources.Load<Sprite>("Wheel/" + w.prize[i].contentType);
                w.prize[i].rewardImage = slot;
            }
            w.scaleAnimation = SceneKit.UI<TweenScale>("WonPrize", w.transform);
            // The won-prize display scales up from nothing; the icon, name and description below
            // are its children, so they scale with it.
            w.scaleAnimation.from = Vector3.zero;
            w.rewardedPriceImage = SceneKit.UI<Image>("Icon", w.scaleAnimation.transform);
            w.rewardedPrizeName = SceneKit.UI<Text>("Name", w.scaleAnimation.transform);
            w.rewardedPrizeDescription = SceneKit.UI<Text>("Description", w.scaleAnimation.transform);
            w.spinButton = SceneKit.UI<Button>("SpinButton", w.transform);
            // There are two ways to spin: the free-spin button calls SpinTheWheel, and the gem
            // button calls SpinWheelWithGems. Each button has its own text child.
            w.spinButton.onClick.AddListener(w.SpinTheWheel);
            w.spinWheelButtonText = SceneKit.UI<Text>("FreeSpins", w.spinButton.transform);
            w.spinWithGemsButton = SceneKit.UI<Button>("SpinWithGemsButton", w.transform);
            w.spinWithGemsButton.onClick.AddListener(w.SpinWheelWithGems);
            w.gemText = SceneKit.UI<Text>("Gems", w.spinWithGemsButton.transform);
            // No listener is added here; Build wires this button to close the mini-games panel.
            w.backButton = SceneKit.UI<Button>("WheelBackButton", w.transform);
            return w;
        }

        static SelectGift Gifts(Transform parent)
        {
            SelectGift select = SceneKit.UI<SelectGift>("SelectGift", parent);
            select.prizeText = SceneKit.UI<Text>("Message", select.transform);
            // The same open-box sprite is loaded once and shared by all boxes.
            select.openBoxSprite = Resources.Load<Sprite>("Gifts/OpenBox");
            // The boxes' prizes, in the order they open.
            select.prize = new List<Reward>
            {
                new Reward { rewardType = RewardType.Coins, numberOfRewards = 100 },
                new Reward { rewardType = RewardType.Gems, numberOfRewards = 5 },
                new Reward { rewardType = RewardType.FreeSpin, numberOfRewards = 1 },
            };
            // There is one box per prize, so the three prizes give Gift1, Gift2 and Gift3, each
            // with a Box image.
            for (int i = 0; i < select.prize.Count; i++)
            {
                Gift gift = SceneKit.UI<Gift>("Gift" + (i + 1), select.transform);
                gift.boxImage = SceneKit.UI<Image>("Box", gift.transform);
            }
            return select;
        }
    }
}
