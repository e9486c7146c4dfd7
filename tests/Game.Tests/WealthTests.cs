/*
 * Checks the wealth store. Balances and enchants set before a second Start are read back, and
 * consumes or purchases that cannot be paid leave balances unchanged. Enchants respect their
 * expiry, and lives regenerate over time up to a cap. The save is read and edited through
 * PlayerPrefs under the "wealth" key to check that unknown entries leave known ones intact.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WealthTests
    {
        [Fact]
        public void RubiesLivesAndEnchantsComeBackAfterARestart()
        {
            using GameRun run = new GameRun();
            run.Start();
            // The starting 20 rubies plus 7 gives 27, so the 100-ruby consume is the call expected
            // to print False; lives drop from 5 to 3.
            Assert.Contains("= False", run.Run("call Wealth.Add RUBIES 7 BonusIncome", "call Wealth.Consume RUBIES 100 ConvertRubies",
                "call Wealth.Consume LIVES 2 LifeLost"));
            Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, TimeSpan.FromHours(1));
            run.Start();
            Assert.Contains("= 27", run.Run("call Wealth.Get RUBIES"));
            Assert.Equal(3, Wealth.Get(WealthType.LIVES));
            Assert.True(Wealth.IsUnlimitedLives());
            // A resource this game does not know, saved after the rubies, leaves them as they are;
            // an unknown artifact is passed over.
            JObject saved = JObject.Parse(PlayerPrefs.GetString("wealth"));
            // A TICKETS entry and an artifact name the game lacks are added to the save by hand.
            saved["Resources"]["TICKETS"] = saved["Resources"]["LIVES"];
            saved["artifacts"] = new JArray("UnlockerStar");
            PlayerPrefs.SetString("wealth", saved.ToString());
            run.Start();
            Assert.Equal(27, Wealth.Get(WealthType.RUBIES));
        }

        [Fact]
        public void AShortConsumeChangesNothing()
        {
            using GameRun run = new GameRun();
            run.Start();
            // Taking all 5 lives leaves 0, so IsLivesOk turns false.
            Wealth.Consume(WealthType.LIVES, 5, TransactionType.LifeLost);
            Assert.False(Wealth.IsLivesOk());
            // Both 21-ruby costs exceed the 20 rubies held, so neither call changes anything.
            Assert.False(Wealth.ConvertRubiesToLives(21));
            Assert.False(Wealth.BuyArtifactForRubies(21, ArtifactKind.RubyRing));
            Assert.Equal(0, Wealth.Get(WealthType.LIVES));
            Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
            Assert.False(Wealth.HasArtifact(ArtifactKind.RubyRing));
            // A cost of exactly 20 is covered by the balance, so the purchase goes through.
            Assert.True(Wealth.BuyArtifactForRubies(20, ArtifactKind.RubyRing));
            Assert.True(Wealth.HasArtifact(ArtifactKind.RubyRing));
        }

        [Fact]
        public void AnEnchantEndsWhenItExpires()
        {
            using GameRun run = new GameRun();
            run.Start();
            // A negative duration gives an enchant that has already expired.
            Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, TimeSpan.FromSeconds(-1));
            Assert.False(Wealth.IsUnlimitedLives());
            // Without a duration the enchant is active at once.
            Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES);
            Assert.True(Wealth.IsUnlimitedLives());
        }

        [Fact]
        public void LivesComeBackOneAnIntervalUpToTheCap()
        {
            using GameRun run = new GameRun();
            run.Start();
            Wealth.Consume(WealthType.LIVES, 4, TransactionType.LifeLost);
            int gained = 0;
            new GameObject().AddComponent<ResourcesListenerSmall>().onTimerEnd = () => gained++;
            // A first wait lets the new listener run before the last regeneration time is moved
            // back.
            run.Run("wait 0.1");
            // Moving it back 2.5 intervals yields 2 whole lives, so 1 + 2 = 3, and the listener's
            // timer end fires once.
            Wealth.playerWealth.LastHeartIncrease = DateTime.UtcNow.AddSeconds(-2.5 * The.rubySetup.LifeRegenerationSeconds);
            run.Run("wait 0.1");
            Assert.Equal(3, Wealth.Get(WealthType.LIVES));
            Assert.Equal(1, gained);
            // 3 + 3 = 6 exceeds the cap, so the count stops at MaxLives, and Set with 50 is held
            // to the cap as well.
            Wealth.Add(WealthType.LIVES, 3, TransactionType.LifeGift);
            Assert.Equal(The.rubySetup.MaxLives, Wealth.Get(WealthType.LIVES));
            Wealth.Set(WealthType.LIVES, 50);
            Assert.Equal(The.rubySetup.MaxLives, Wealth.Get(WealthType.LIVES));
        }
    }
}
