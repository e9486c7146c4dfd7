/*
 * Tests play inside a campaign level: loading, replaying and quitting scenes, the mission,
 * life-lost and lose popups, the stars widget, cheat keys, pausing, dynamic difficulty and
 * rewards. Most tests go through Level, which starts a fresh GameRun and loads a level. They then
 * drive it with host lines, where "wait" lets the given seconds pass and "show" prints the scene's
 * labels, and check printed lines, open popups and statics. xUnit disposes each test instance
 * after its test, so Dispose puts back the shared settings that tests change.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InLevelFlowTests : IDisposable
    {
        /// <summary>
        /// The settings are loaded once a process: put back what a test changed.
        /// </summary>
        public void Dispose()
        {
            // This is the same loaded settings object that GameRun.Start reads; resetting its skin
            // and flags here keeps one test's changes out of the next.
            ProjectConfig config = (Resources.Load("ProjectConfig", typeof(Transform)) as Transform).GetComponent<ProjectConfig>();
            config.skin = "Default";
            config.flags.Clear();
        }

        /// <summary>
        /// The run is returned undisposed. Callers own it and wrap it in using, whose Dispose
        /// restores console output and deletes the prefs folder.
        /// </summary>
        static GameRun Level(int index)
        {
            GameRun run = new GameRun();
            run.Start();
            run.Run("call ScenesLogic.LoadLevel " + index);
            return run;
        }

        /// <summary>
        /// Only popups currently in IngamePopup.popups count, so this gives null once a popup has
        /// closed, unlike GameRun.Popup, which returns the kept instance either way.
        /// </summary>
        static T Open<T>() where T : IngamePopup
        {
            return IngamePopup.popups.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Replaces whatever progress that level index had with a new blank one, returned so the
        /// test can set its best score.
        /// </summary>
        static LevelProgress Progress(int index)
        {
            LevelProgress progress = new LevelProgress();
            ProgressLogic.GetCampaignProgress(Campaign.FirstCampaign).levelProgress[index] = progress;
            return progress;
        }

        [Fact]
        public void ScenesLogicLoadsReplaysAndQuitsLevels()
        {
            // Replay reloads the same scene with new game logic, and quitting goes to the first
            // campaign's map and clears level and logic. With level 1 given a best score of 1200,
            // above its 1000-point target, LoadIncompletedLevel picks level 2.
            using (GameRun run = Level(1))
            {
                GameLogicAbstract logic = The.gameLogicAbstract;
                Assert.True(The.scenesLogic.IsGameScene());
                Assert.Equal(1, The.levelAbstract.IndexTotal);
                Assert.Equal(GameKind.Campaign, The.gameKind);
                Assert.Contains("Scene load: Game Puzzle01", run.Run("call ScenesLogic.Replay"));
                // The logic captured before the replay now compares equal to null, while a new one
                // is set.
                Assert.True(logic == null && The.gameLogicAbstract != null);
                Assert.Contains("Scene load: Map FirstCampaign", run.Run("call ScenesLogic.QuitGame"));
                Assert.True(The.levelAbstract == null && The.gameLogicAbstract == null && !The.scenesLogic.IsGameScene());
                Progress(1).MaxScores = 1200;
                run.Run("call ScenesLogic.LoadIncompletedLevel");
                Assert.Equal(2, The.levelAbstract.IndexTotal);
                // Loading an editor level switches the game kind to Editor until
                // SetCampaignGameType sets it back.
                run.Run("call ScenesLogic.LoadEditorLevel 3");
                Assert.Equal(GameKind.Editor, The.gameKind);
                The.scenesLogic.SetCampaignGameType();
                Assert.Equal(GameKind.Campaign, The.gameKind);
            }
        }

        [Fact]
        public void MissionPopupShowsTheTargetAndClosesByItself()
        {
            using (GameRun run = Level(1))
            {
                string shown = run.Run("call MissionPopup.ShowPopup 1", "show");
                Assert.Contains("levelName label=\"Level 1\"", shown);
                Assert.Contains("text label=\"Score 1000 points\"", shown);
                Assert.Contains("star2label label=\"1500\"", shown);
                Assert.Contains("text label=\"Score 1000 points in 25 moves\"", shown);
                // The popup is still open at 2.8 seconds and gone by 3.2, so it closes itself in
                // between; with GlobalSetup.bot set, it is gone within 0.9 seconds.
                run.Run("wait 2.8");
                Assert.NotNull(Open<MissionPopup>());
                run.Run("wait 0.4");
                Assert.Null(Open<MissionPopup>());
                run.Run("set GlobalSetup.bot true", "call MissionPopup.ShowPopup 1", "wait 0.9");
                Assert.Null(Open<MissionPopup>());
            }
        }

        [Fact]
        public void MissionPopupIsNotShownOverALosePopup()
        {
            using (GameRun run = Level(1))
            {
                // With a lose popup open, showing the mission popup is refused with a printed
                // message and nothing opens.
                run.Run("call LoseLevelPopup.ShowPopup Moves");
                Assert.Contains("Mission popup not shown", run.Run("call MissionPopup.ShowPopup 1"));
                Assert.Null(Open<MissionPopup>());
            }
        }

        [Fact]
        public void LosingALifeLeadsToTheLosePopupAndReplay()
        {
            using (GameRun run = Level(1))
            {
                // Lives read 6 at first and 5 after 1.5 seconds, as the -1 plays. The popup is
                // still up at 2.5 seconds, and by 3 seconds the lose popup shows with the failed
                // target text. The failure is also stored as level1failed in PlayerPrefs.
                run.Run("call LiveLostPopup.ShowPopup Moves");
                LiveLostPopup lost = Open<LiveLostPopup>();
                Assert.Equal("6", lost.livesLabel.text);
                Assert.Equal("-1", lost.minusLiveAnim.text);
                Assert.Equal("Out of moves", lost.loseTextLabel.text);
                run.Run("wait 1.5");
                Assert.Equal("5", lost.livesLabel.text);
                run.Run("wait 1");
                Assert.NotNull(Open<LiveLostPopup>());
                string shown = run.Run("wait 0.5", "show");
                Assert.Contains("levelLabel label=\"Level 1 failed\"", shown);
                Assert.Contains("failedMissionLabel label=\"Out of moves: 1000 points were needed\"", shown);
                Assert.Equal(1, PlayerPrefs.GetInt("level1failed"));
                GameLogicAbstract logic = The.gameLogicAbstract;
                // Play on the lose popup replays the level: the logic is new and the lose popup is
                // closed.
                Assert.Contains("Scene load: Game Puzzle01", run.Run("click PlayButton"));
                Assert.True(logic == null && The.gameLogicAbstract != null && Open<LoseLevelPopup>() == null);
            }
        }

        [Fact]
        public void UnlimitedLivesShowMinusZeroAndInfinity()
        {
            using (GameRun run = Level(1))
            {
                // With the third argument true, lives count as unlimited: nothing is taken, so the
                // animation shows -0 and the lives label shows infinity.
                LiveLostPopup.ShowPopup(LostCondition.Timer, 5, true, null);
                LiveLostPopup lost = Open<LiveLostPopup>();
                Assert.Equal("-0", lost.minusLiveAnim.text);
                Assert.Equal("∞", lost.livesLabel.text);
            }
        }

        [Fact]
        public void AManualLossGoesToTheMapWithoutAnAd()
        {
            using (GameRun run = Level(2))
            {
                // A manual loss on level 2: no fullscreen ad is printed in the 1.6 seconds after
                // the first 3. Closing goes back to the map and clears the level.
                run.Run("call LiveLostPopup.ShowPopup ManualLost", "wait 3");
                Assert.DoesNotContain("Ad: fullscreen", run.Run("wait 1", "wait 0.6"));
                Assert.Contains("Scene load: Map FirstCampaign", run.Run("click CloseButton"));
                Assert.Null(The.levelAbstract);
            }
        }

        [Fact]
        public void CompletedGameFallsBackToAConfirmPopup()
        {
            using (GameRun run = new GameRun())
            {
                run.Start();
                // Without a CompletedGamePopup prefab in the library's list, ShowPopup falls back
                // to a ConfirmPopup carrying the congratulation text.
                PrefabLibrary.config.Popups.RemoveAll(p => p is CompletedGamePopup);
                CompletedGamePopup.ShowPopup();
                Assert.Equal("Congratulations!\n\nYou have completed every level", Open<ConfirmPopup>().text.text);
            }
        }

        [Fact]
        public void StarsWidgetShowsBestScoreStarsAndLightsThemInTurn()
        {
            using (GameRun run = Level(1))
            {
                // A best score of 1600 reaches the second star threshold of 1500 but not the
                // third, so the map icon shows two stars, star2 is white and star3 is dimmed to
                // 40% alpha.
                Progress(1).MaxScores = 1600;
                StarsWidget widget = (StarsWidget)Placeholder.Create(typeof(StarsWidget));
                widget.SetLevelConfig(The.levelAbstract);
                Assert.Equal("star-map-2", widget.starIcon.spriteName);
                Assert.Equal("Best score: 1600", widget.scoreBestLabel.text);
                Assert.Equal("2500", widget.star4label.text);
                Assert.Equal(Color.white, widget.star2.color);
                Assert.Equal(new Color(0, 0, 0, 0.4f), widget.star3.color);
                // With medals on, a score of 2600, at least the fourth threshold of 2500, turns
                // star4 into the platinum medal.
                widget.medals = true;
                widget.SetLevelConfig(The.levelAbstract, 2600);
                Assert.Equal("medal-platinum", widget.star4.spriteName);
                // With the third argument true, StartAnimation lights the stars in turn: within 2
                // seconds a score of 2100 lights stars 1 to 3, each printed as it lights.
                widget.SetLevelConfig(The.levelAbstract, 2100, true);
                widget.StartAnimation();
                string lit = run.Run("wait 2");
                Assert.Equal(new[] { "Got star:1", "Got star:2", "Got star:3" }, lit.Split('\n').Where(l => l.StartsWith("Got star")).Select(l => l.Trim()));
                Assert.Equal("2100", widget.scoreLabel.text);
                // The fourth medal lit in turn is the platinum one, as when shown at once.
                widget.SetLevelConfig(The.levelAbstract, 2600, true);
                widget.StartAnimation();
                run.Run("wait 2.5");
                Assert.Equal("medal-platinum", widget.star4.spriteName);
                // For a timed level with TimeLimit 200 and timeScore on, the value 75 shows as
                // 2:05, that is 200 - 75 = 125 seconds.
                LevelConfigAbstract timed = GlobalLogic.CreateLevelFromJson("{\"_t\":\"LevelConfig\",\"Campaign\":\"FirstCampaign\",\"Index\":9,\"TimeLimit\":200}");
                widget.timeScore = true;
                widget.SetLevelConfig(timed, 75);
                Assert.Equal("2:05", widget.scoreLabel.text);
            }
        }

        [Fact]
        public void CheatKeysTurnOnDeveloperModeAndDifficultyGrowsWithFailures()
        {
            using (GameRun run = Level(1))
            {
                // The Shift+Control+Alt+F2 combination turns on developer mode, as the printed "=
                // True" of the set line shows, and gives the partner full multiplayer.
                Assert.Contains("= True", run.Run("key LeftShift+LeftControl+LeftAlt+F2", "set GlobalSetup.developer"));
                Assert.True(The.partnerSetup.currentPartnerConfig.fullMultiplayer);
                // With DynamicDifficulty on, recorded failures raise the move limit: three
                // failures take level 1's 25 moves to 27, and 23 failures in all give 32.
                The.config.flags.Add(Flag.DynamicDifficulty);
                run.Run("call GlobalLogic.UpdateTimesFailed", "call GlobalLogic.UpdateTimesFailed", "call GlobalLogic.UpdateTimesFailed");
                Assert.Contains("Score 1000 points in 27 moves", The.levelAbstract.GetFullTargetText());
                for (int i = 0; i < 20; i++) GlobalLogic.UpdateTimesFailed();
                Assert.Equal(32, GlobalLogic.GetLimitUsingDynamicDifficulty(The.levelAbstract, 25));
            }
        }

        [Fact]
        public void CheatsNeedTheCheatsFlagAndKeepSpeedWithinBounds()
        {
            using (GameRun run = Level(1))
            {
                // F2 is pressed once before GlobalSetup.cheats is set and once after, and the
                // second press sets time scale 10. After a third press the test sets 80 itself;
                // KeypadPlus then stops at the upper bound of 99, and LeftShift puts time scale
                // back to 1.
                run.Run("key F2");
                GlobalSetup.cheats = true;
                run.Run("key F2");
                Assert.Equal(10f, Time.timeScale);
                run.Run("key F2");
                Time.timeScale = 80f;
                run.Run("key KeypadPlus");
                Assert.Equal(99f, Time.timeScale);
                run.Run("key LeftShift");
                Assert.Equal(1f, Time.timeScale);
                ProgressAbstract progress = The.progress;
                // Shift+Control+Alt+Delete replaces The.progress with a new object.
                run.Run("key LeftShift+LeftControl+LeftAlt+Delete");
                Assert.NotSame(progress, The.progress);
            }
        }

        [Fact]
        public void PauseNestsAndStopsTimeOnlyInAGameScene()
        {
            using (GameRun run = Level(1))
            {
                // Pauses nest: after two Pause calls, one Unpause leaves the game paused with time
                // stopped, and the second restores time scale 1. ResetPause clears a pause without
                // any Unpause.
                GlobalLogic.Pause();
                GlobalLogic.Pause();
                GlobalLogic.Unpause();
                Assert.True(GlobalLogic.IsPaused() && Time.timeScale == 0f);
                GlobalLogic.Unpause();
                Assert.True(!GlobalLogic.IsPaused() && Time.timeScale == 1f);
                GlobalLogic.Pause();
                GlobalLogic.ResetPause();
                Assert.False(GlobalLogic.IsPaused());
                // Outside a game scene, Pause still counts as paused but leaves time scale at 1.
                The.scenesLogic.QuitGame();
                GlobalLogic.Pause();
                Assert.True(GlobalLogic.IsPaused() && Time.timeScale == 1f);
            }
        }

        [Fact]
        public void RewardsShareAndMapsFollowTheSettings()
        {
            using (GameRun run = Level(1))
            {
                // The rubies read after the first call are 20. With real-money purchase disabled,
                // two more calls, one with and one without the second argument, bring them to 24
                // together.
                GlobalLogic.ApplyReward(The.levelAbstract, true);
                Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
                The.partnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled = true;
                GlobalLogic.ApplyReward(The.levelAbstract, true);
                GlobalLogic.ApplyReward(The.levelAbstract);
                Assert.Equal(24, Wealth.Get(WealthType.RUBIES));
                // The share text for level 1 reports 0 points, and its image URL ends with the
                // campaign name and the star count 3.
                ShareObject share = GlobalLogic.GetShareObjectWin(3, DifficultyLevel.Easy);
                Assert.Equal("A player completed level 1 with 0 points ***", share.message);
                Assert.EndsWith("Win/FirstCampaign_3.png", share.imageUrl);
                // The third campaign uses map scene 3, or 5 once MULTIPLE_WORLDMAPS is set.
                Assert.Equal(3, GlobalLogic.GetWorldMapScene(Campaign.ThirdCampaign));
                The.config.flags.Add(Flag.MULTIPLE_WORLDMAPS);
                Assert.Equal(5, GlobalLogic.GetWorldMapScene(Campaign.ThirdCampaign));
                // While a level is loaded, CheckGameKind sets a kind of None back to Campaign.
                The.gameKind = GameKind.None;
                GlobalLogic.CheckGameKind();
                Assert.Equal(GameKind.Campaign, The.gameKind);
            }
        }
    }
}
