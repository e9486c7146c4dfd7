/*
 * Checks that two start-up settings hold across a second Start on one GameRun: notifications
 * switched off must still read off after the restart. The project config loaded first must not be
 * replaced by a later one.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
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
        public void TheFirstProjectConfigStays()
        {
            using GameRun run = new GameRun();
            run.Start();
            ProjectConfig loaded = GlobalSetup.projectConfig;
            Assert.Equal("puzzle", GlobalSetup.gameId);
            // Offering a fresh config on a new GameObject must leave the already loaded instance
            // in place.
            GlobalSetup.SetProjectConfig(new GameObject().AddComponent<ProjectConfig>());
            Assert.Same(loaded, GlobalSetup.projectConfig);
        }
    }
}
