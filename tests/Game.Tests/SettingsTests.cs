using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        class AdsSetup : GameSetup { public override bool ShowAds() { return true; } }

        [Fact]
        public void NotificationsStayOffAfterARestart()
        {
            using GameRun run = new GameRun();
            run.Start();
            Assert.Contains("= True", run.Run("call GlobalLogic.NotificationsEnabled"));
            run.Run("call GlobalLogic.SetEnableNotifications 0");
            run.Start();
            Assert.Contains("= False", run.Run("call GlobalLogic.NotificationsEnabled"));
        }

        [Fact]
        public void TheFirstProjectConfigStaysAndTheBotRunsFaster()
        {
            using GameRun run = new GameRun();
            run.Start();
            ProjectConfig loaded = GlobalSetup.projectConfig;
            Assert.Equal("puzzle", GlobalSetup.gameId);
            GlobalSetup.SetProjectConfig(new GameObject().AddComponent<ProjectConfig>());
            Assert.Same(loaded, GlobalSetup.projectConfig);
            GlobalSetup.cheats = true;
            run.Run("key F2");
            Assert.Equal(GlobalSetup.botTimeScale, Time.timeScale);
            run.Run("key F2");
            Assert.Equal(GlobalSetup.defaultTimeScale, Time.timeScale);
        }

        [Fact]
        public void NoAdsIsOfferedOnlyWhileAdsAreShown()
        {
            using GameRun run = new GameRun();
            run.Start();
            Assert.False(GlobalSetup.ShowNoAds(PurchaseKind.rubies_100));
            The.setup = new AdsSetup();
            Assert.True(GlobalSetup.GiveNoAds("noads"));
            Prefs.SetInt(PrefsKind.noads, 1, false);
            Assert.False(GlobalSetup.ShowNoAds(PurchaseKind.rubies_100));
        }
    }
}
