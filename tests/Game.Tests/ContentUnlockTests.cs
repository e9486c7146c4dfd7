/*
 * Checks the popups that unlock the second campaign and key-gated levels. Each test makes a
 * GameRun and starts the game. It then sets requirements, wealth, skin or progress, either through
 * host lines ("set", "call", "click", "wait") or by direct calls, and reads popup labels, Wealth
 * and ProgressLogic. Popup<T> from GameRun hands back the instance PrefabLibrary keeps, shown or
 * not, so a label can be read, or a reference to it taken, before the popup is shown.
 */
using System;
using Xunit;
using static Game.Tests.GameRun;
using static Game.Tests.ShopTests;

namespace Game.Tests
{
    public class ContentUnlockTests
    {
        /// <summary>
        /// Level 25 of the first campaign as level JSON, given both to "call ... ShowPopup" host
        /// lines and to GlobalLogic.CreateLevelFromJson; under a gating skin this level asks for
        /// keys.
        /// </summary>
        const string Level25 = "{\"_t\":\"LevelConfig\",\"Campaign\":\"FirstCampaign\",\"Index\":25}";
        /// <summary>
        /// Prefix of a host "set" line on SecondCampaign's requirements: appending "rubies 30" sets
        /// its rubies field to 30, and likewise for stars, friends and artifact.
        /// </summary>
        const string Second = "set The.campaignSetup.campaigns.SecondCampaign.levelRequirements.";

        /// <summary>
        /// Stores a LevelProgress built from 100 under the index of each first-campaign level.
        /// Tests that call it see the second campaign as RequirementsNotMet rather than Locked, the
        /// state the first test reads after the account reset.
        /// </summary>
        static void CompleteFirstCampaign()
        {
            foreach (LevelConfigAbstract level in The.campaignSetup.GetCampaign(Campaign.FirstCampaign).Levels)
            {
                ProgressLogic.GetCampaignProgress(Campaign.FirstCampaign).levelProgress[level.Index] = new LevelProgress(100);
            }
        }

        /// <summary>
        /// Trace: 70 rubies against the 30 asked, 0 of 8 stars and 0 of 2 friends, with an offer of
        /// 50 rubies that grants the UnlockerRuby artifact. Buying takes 70 - 50 = 20 and closes
        /// the popup. After the reset the same offer with only 10 rubies, below 50, opens the shop
        /// screen instead, whose StarsButton starts the Puzzle01 game scene.
        /// </summary>
        [Fact]
        public void CampaignPopupShowsNumbersAndBuysUnlocker()
        {
            using GameRun run = new GameRun();
            run.Start();
            CompleteFirstCampaign();
            Wealth.Set(WealthType.RUBIES, 70);
            run.Run(Second + "rubies 30", Second + "stars 8", Second + "friends 2", Second + "artifact UnlockerRuby",
                "call CampaignUnlockPopup.ShowPopup SecondCampaign null null");
            CampaignUnlockPopup popup = Popup<CampaignUnlockPopup>();
            Assert.Equal("Rubies: 70 of 30", popup.rubyPanelName.text);
            Assert.Equal("Friends: 0 of 2", popup.friendsPanelName.text);
            Assert.Equal("Stars: 0 of 8", popup.starPanelName.text);
            Assert.Equal("Unlock now for 50 [ruby]", popup.buyCampaignsDescr.text);
            Assert.Equal(UnlockState.RequirementsNotMet, ProgressLogic.GetCampaignUnlockState(Campaign.SecondCampaign));
            // The unlocker opens the campaign whatever else it asks for, until the account is reset.
            run.Run("click BuyCampaignButton");
            Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
            Assert.Equal(UnlockState.RequirementsMetUnlocked, ProgressLogic.GetCampaignUnlockState(Campaign.SecondCampaign));
            Assert.False(Open<CampaignUnlockPopup>());
            run.Run("call Saves.ResetAccount");
            Assert.False(Wealth.HasArtifact(ArtifactKind.UnlockerRuby));
            Assert.Equal(UnlockState.Locked, ProgressLogic.GetCampaignUnlockState(Campaign.SecondCampaign));
            Wealth.Set(WealthType.RUBIES, 10);
            run.Run("call CampaignUnlockPopup.ShowPopup SecondCampaign null null", "click BuyCampaignButton");
            Assert.True(Open<BuyScreenNew>());
            Assert.Contains("Scene load: Game Puzzle01", run.Run("click StarsButton"));
        }

        /// <summary>
        /// The popup stays open when the shop closes while rubies are below the 30 asked. Once
        /// rubies reach 35 it closes, and the action passed as the second argument is called, which
        /// the flag records.
        /// </summary>
        [Fact]
        public void CampaignPopupClosesOnceTheShopLeavesItFitting()
        {
            using GameRun run = new GameRun();
            run.Start();
            CompleteFirstCampaign();
            bool rechecked = false;
            run.Run(Second + "rubies 30");
            CampaignUnlockPopup.ShowPopup(Campaign.SecondCampaign, () => rechecked = true, null);
            run.Run("click RubyButton");
            Popup<BuyScreenNew>().Close();
            Assert.True(Open<CampaignUnlockPopup>());
            Wealth.Set(WealthType.RUBIES, 35);
            run.Run("click RubyButton");
            Popup<BuyScreenNew>().Close();
            Assert.False(Open<CampaignUnlockPopup>());
            Assert.True(rechecked);
        }

        /// <summary>
        /// VIP closes the popup. The invite button's first click handler is run directly; it shows
        /// a confirm popup saying friends are not supported and closes the unlock popup as well.
        /// </summary>
        [Fact]
        public void CampaignVipAndInviteClose()
        {
            using GameRun run = new GameRun();
            run.Start();
            run.Run(Second + "stars 5", "call CampaignUnlockPopup.ShowPopup SecondCampaign null null", "click VipButton");
            Assert.False(Open<CampaignUnlockPopup>());
            run.Run("call CampaignUnlockPopup.ShowPopup SecondCampaign null null");
            Popup<CampaignUnlockPopup>().inviteButtons.button.onClick[0].Execute();
            Assert.Equal("Friends not supported!", Popup<ConfirmPopup>().text.text);
            Assert.False(Open<CampaignUnlockPopup>());
        }

        [Fact]
        public void GatedLevelShowsItsKeysAndBuysTheMissingOnes()
        {
            using GameRun run = new GameRun();
            run.Start();
            // GatingSkins()[1] is the second skin that CampaignSetup.GetRequirement gates under.
            // It is set before the popup is shown, so the requirement read for level 25 asks for
            // keys.
            run.Run("set GlobalSetup.projectConfig.skin " + GameRun.GatingSkins()[1], "call LevelUnlockPopup.ShowPopup " + Level25 + " null null");
            LevelUnlockPopup popup = Popup<LevelUnlockPopup>();
            Assert.Equal("Keys: 0 of 3", popup.buttonKeys.keyAmount.text);
            Assert.Equal("9", popup.buttonKeys.PriceButton.text);
            Assert.False(popup.buttonRuby.gameObject.activeSelf);
            // With 0 of 3 keys owned, all three are bought at the shown price of 9, leaving 11
            // rubies.
            run.Run("click BuyKeysButton");
            Assert.Equal(11, Wealth.Get(WealthType.RUBIES));
            Assert.Equal(3, ProgressLogic.GetKeys(Campaign.FirstCampaign, 25));
        }

        [Fact]
        public void GateEvery25thOnlyUnderGatingSkins()
        {
            using GameRun run = new GameRun();
            run.Start();
            // Before the skin is changed, level 25 does not ask for keys; the skin is then set
            // directly on The.config rather than through a host line.
            Assert.False(The.campaignSetup.GetRequirement(Campaign.FirstCampaign, 25).IsKeys());
            The.config.skin = GameRun.GatingSkins()[0];
            LevelRequirements gate = The.campaignSetup.GetRequirement(Campaign.FirstCampaign, 50);
            Assert.Equal(3, gate.GetKeys());
            Assert.Equal(24, gate.hours);
            Assert.Equal(127, gate.GetStars());
            // Only every 25th index of the first campaign is gated: the neighbour 26 and the
            // second campaign's 25 are checked as not asking for keys.
            Assert.False(The.campaignSetup.GetRequirement(Campaign.FirstCampaign, 26).IsKeys());
            Assert.False(The.campaignSetup.GetRequirement(Campaign.SecondCampaign, 25).IsKeys());
        }

        [Fact]
        public void TimePanelCountsDownAndSyncsAgainAtTheEnd()
        {
            using GameRun run = new GameRun();
            run.Start();
            The.config.skin = GameRun.GatingSkins()[1];
            LevelProgress before = new LevelProgress(100);
            // Level 24 counts as finished 24 hours less 2 seconds ago. The label then shows 00:01
            // or 00:02 left, depending on the whole second reached when the popup is shown, and
            // waiting 3 seconds runs past the end of the countdown, which prints a virtual sync.
            before.completionTime = Utils.GetUnixTime() - 24 * 3600 + 2;
            ProgressLogic.GetCampaignProgress(Campaign.FirstCampaign).levelProgress[24] = before;
            // The label is taken from the kept popup before it is shown, so this same object is
            // the one read after ShowPopup.
            UILabel label = Popup<LevelUnlockPopup>().buttonTime.timeCountdown.GetComponent<UILabel>();
            run.Run("call LevelUnlockPopup.ShowPopup " + Level25 + " null null");
            Assert.Matches("00:0[12]", label.text);
            Assert.Contains("Virtual sync", run.Run("wait 3"));
        }

        [Fact]
        public void FitsPopupUnlocksTheLevelAndHandsOnClose()
        {
            using GameRun run = new GameRun();
            run.Start();
            Action onClose = () => { };
            LevelUnlockFitsPopup.ShowPopup(GlobalLogic.CreateLevelFromJson(Level25), onClose);
            // Clicking unlock opens the difficulty selector and hands it the very onClose action,
            // which is checked by reference.
            run.Run("click unlockButton");
            Assert.True(The.progress.GetCampaignProgress(Campaign.FirstCampaign).IsLevelUnlocked(25));
            Assert.True(Open<DifficultySelectorPopup>());
            Assert.Same(onClose, Popup<DifficultySelectorPopup>().onClose);

            // The second start keeps the prefs file. With the popup removed from PrefabConfig's
            // list, ShowPopup has no popup to show, and level 25 is still expected to be unlocked.
            run.Start();
            UnityEngine.Object.FindObjectOfType<PrefabConfig>().Popups.RemoveAll(p => p is LevelUnlockFitsPopup);
            LevelUnlockFitsPopup.ShowPopup(GlobalLogic.CreateLevelFromJson(Level25), null);
            Assert.True(The.progress.GetCampaignProgress(Campaign.FirstCampaign).IsLevelUnlocked(25));
        }
    }
}
