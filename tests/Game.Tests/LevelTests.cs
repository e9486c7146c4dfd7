/*
 * Checks how levels are read, fixed, sorted, updated from the server and cached, and how the
 * runtime level editor creates, saves, publishes and plays levels. Most tests serve JSON and start
 * a GameRun through Started, then dispose the run with using. Level data and editor slots live in
 * PlayerPrefs and persist across run.Start calls within a run. The tests use this to act out
 * restarts, cached levels and saved editor slots.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// One server level: FirstCampaign level 2 at version 2 with a 2500 target. The update
        /// tests expect both values back after startup.
        /// </summary>
        const string Data = "{\"levels\":[{\"_t\":\"LevelConfig\",\"Campaign\":\"FirstCampaign\",\"Index\":2,\"TargetScore\":2500,\"MoveLimit\":30,\"version\":2,\"columns\":5,\"rows\":5}]}";

        static LevelConfigAbstract Level(int indexTotal)
        {
            // Single throws unless exactly one FirstCampaign level has this total index.
            return The.campaignSetup.GetCampaign(Campaign.FirstCampaign).Levels.Single(l => l.IndexTotal == indexTotal);
        }

        static GameRun Started(string data)
        {
            // The data is served before the game starts, the same order used by the test that
            // builds its run by hand.
            GameRun run = new GameRun();
            run.Serve(data);
            run.Start();
            return run;
        }

        [Fact]
        public void ReadsALevelFromItsJson()
        {
            using (GameRun run = Started("{}"))
            {
                LevelConfigAbstract level = GlobalLogic.CreateLevelFromJson("{\"Campaign\":\"FirstCampaign\",\"Index\":2,\"description\":\"Ring\",\"author\":\"Ann\",\"id\":\"u1\",\"TargetScore\":2000,\"MoveLimit\":30,\"Star2Score\":3000,\"Star4Score\":5000,\"columns\":2,\"rows\":1,\"cells\":\"01\"}");
                // The target text comes from TargetScore. The structure hash must survive a
                // serialize round trip and must change when only the cells differ ("01" against
                // "10").
                Assert.Equal("Target score 2000", level.GetTargetText());
                Assert.Equal(level.GetStructureHash(), GlobalLogic.CreateLevelFromJson(level.Serialize()).GetStructureHash());
                Assert.NotEqual(level.GetStructureHash(), GlobalLogic.CreateLevelFromJson("{\"columns\":2,\"rows\":1,\"cells\":\"10\"}").GetStructureHash());
            }
        }

        [Fact]
        public void CheckAndFixSetsTheDefaults()
        {
            using (GameRun run = Started("{}"))
            {
                // Every value here is out of range: negative limits, zero columns, a 45-character
                // author and a 210-character description.
                LevelConfigAbstract level = GlobalLogic.CreateLevelFromJson("{\"TargetScore\":-5,\"MoveLimit\":-3,\"TimeLimit\":-1,\"columns\":0,\"author\":\"" + new string('a', 45) + "\",\"description\":\"" + new string('d', 210) + "\"}");
                // CheckAndFix raises the target and move limit to 1, sets the time limit to 0,
                // cuts the author to 40 characters and the description to 200, and picks score
                // winning and move losing.
                level.CheckAndFix();
                Assert.Equal(WinCondition.Scores, level.WinCondition);
                Assert.Equal(1, level.TargetScore);
                Assert.Equal(0, level.TimeLimit);
                Assert.Equal(1, level.MoveLimit);
                Assert.Equal(40, level.author.Length);
                Assert.Equal(200, level.description.Length);
                Assert.Equal(LoseConditionForLevelArrange.Moves, level.LoseConditionForLevelArrange);

                // With a positive TimeLimit, a MoveLimit of 0 stays 0. This differs from the
                // untimed level above, where -3 became 1.
                LevelConfigAbstract timed = GlobalLogic.CreateLevelFromJson("{\"MoveLimit\":0,\"TimeLimit\":60}");
                timed.CheckAndFix();
                Assert.Equal(0, timed.MoveLimit);
                timed.AssignRandomUid();
                // AssignRandomUid gives 32 lowercase hex digits.
                Assert.Matches("^[0-9a-f]{32}$", timed.id);
            }
        }

        [Fact]
        public void SortsTheLevelsAndLogsAGap()
        {
            using (GameRun run = Started("{}"))
            {
                AllLevels all = AllLevels.instance;
                // The list is out of order and has no FirstCampaign level 2.
                all.Levels = new List<LevelConfigAbstract>
                {
                    GlobalLogic.CreateLevelFromJson("{\"Campaign\":\"SecondCampaign\",\"Index\":1}"),
                    GlobalLogic.CreateLevelFromJson("{\"Campaign\":\"FirstCampaign\",\"Index\":3}"),
                    GlobalLogic.CreateLevelFromJson("{\"Campaign\":\"FirstCampaign\",\"Index\":1}"),
                };
                run.Run();
                // Sorting puts FirstCampaign 1 and 3 first, followed by SecondCampaign 1 as total
                // index 4. The missing index 2 is logged as the only output line.
                all.SortLevels();
                Assert.Equal(new[] { 1, 3, 4 }, all.Levels.Select(l => l.IndexTotal));
                Assert.Equal("Error: Level with index 2 not found in AllLevels", run.output.ToString().Trim());
                Assert.Equal(new[] { 1, 2, 3 }, The.campaignSetup.GetCampaign(Campaign.FirstCampaign).Levels.Select(l => l.Index));
            }
        }

        [Fact]
        public void UpdatesALevelFromTheServerAndKeepsIt()
        {
            using (GameRun run = Started(Data))
            {
                Assert.Equal(2500, Level(2).TargetScore);
                // The served level replaces the shipped one, and its version is stored as
                // levelsVersion.
                Assert.Equal(2, PlayerPrefs.GetInt("levelsVersion"));
                Assert.Contains("Score 2500 points", run.Run("call DifficultySelectorPopup.ShowPopup 2 null", "click Normal", "call MissionPopup.ShowPopup 2", "show"));

                // A second start at the same version updates nothing, and the kept level still
                // targets 2500.
                run.Start();
                Assert.Contains("Updated count 0", run.output.ToString());
                Assert.Equal(2500, Level(2).TargetScore);
            }
        }

        [Fact]
        public void DropsACachedLevelWhoseHashDoesNotMatch()
        {
            using (GameRun run = Started(Data))
            {
                // A stored hash that no longer matches makes startup throw away the cached level.
                PlayerPrefs.SetString("level2hash", "broken");
                run.Start();
                // The version falls below the shipped level's, so the server sends the level again.
                Assert.Contains("Error: Cached level 2 is broken\nlevelsVersion 0\n", run.output.ToString().Replace("\r", ""));
                Assert.Equal(2, PlayerPrefs.GetInt("levelsVersion"));
                Assert.Equal(2500, Level(2).TargetScore);
                // So is a cached level that no longer reads as JSON.
                PlayerPrefs.SetString("level2", "{broken");
                run.Start();
                Assert.Contains("Error: Cached level 2 is broken\nlevelsVersion 0\n", run.output.ToString().Replace("\r", ""));
                Assert.Equal(2500, Level(2).TargetScore);
            }
        }

        [Fact]
        public void CreatesAnEditorLevelAndLoadsItAfterARestart()
        {
            using (GameRun run = Started("{}"))
            {
                // Columns 12 and Rows 0 are typed, but the saved level has 9 columns and 1 row. It
                // goes to slot Level0 as FirstCampaign level 1, and LevelCount becomes 1.
                run.Run("add RuntimeLevelEditor", "gui Create", "type Author Ann", "type Description Ring", "type Columns 12", "type Rows 0", "gui Create level");
                LevelConfig level = (LevelConfig)GlobalLogic.CreateLevelFromJson(PlayerPrefs.GetString("Level0"));
                Assert.Equal(new[] { 9, 1, 1, 1 }, new[] { level.columns, level.rows, level.Index, PlayerPrefs.GetInt("LevelCount") });
                Assert.Equal(Campaign.FirstCampaign, level.Campaign);
                Assert.Matches("^[0-9a-f]{32}$", level.id);
                Assert.Contains("gui label: Target score", run.Run("wait 0.1", "show"));
                run.Run("gui Quit");
                // Quitting the editor sets the game kind back to Campaign.
                Assert.Equal(GameKind.Campaign, The.gameKind);

                run.Start();
                // After a restart, the saved level is listed by description, author and uid.
                Assert.Contains("gui button: Ring Ann (" + level.id + ")", run.Run("add RuntimeLevelEditor", "gui Load", "show"));
            }
        }

        [Fact]
        public void GivesANewLevelTheNextSlotAndALevelOfTheSameNameANewUid()
        {
            using (GameRun run = new GameRun())
            {
                run.Serve("{}");
                // MoveLimit 0 with no TimeLimit, a value CheckAndFix raises to 1.
                string json = "{\"Campaign\":\"FirstCampaign\",\"Index\":1,\"author\":\"Ann\",\"description\":\"Ring\",\"id\":\"u1\",\"MoveLimit\":0}";
                // The slot that no longer reads is left out and keeps its place.
                PlayerPrefs.SetInt("LevelCount", 3);
                PlayerPrefs.SetString("Level0", json);
                PlayerPrefs.SetString("Level1", "{broken");
                PlayerPrefs.SetString("Level2", json);
                run.Start();
                string shown = run.Run("add RuntimeLevelEditor", "gui Load", "show");
                Assert.Contains("gui button: Ring Ann (u1)", shown);
                // Slots 0 and 2 hold the same level, so two buttons show.
                Assert.Equal(2, shown.Split('\n').Count(l => l.StartsWith("gui button: Ring Ann (")));

                // Loading fixes the level; saving it writes its own slot.
                run.Run("gui Ring Ann (u1)", "gui Save");
                // The fixed MoveLimit is written back to Level0 without adding a slot.
                Assert.Equal(1, GlobalLogic.CreateLevelFromJson(PlayerPrefs.GetString("Level0")).MoveLimit);
                Assert.Equal(3, PlayerPrefs.GetInt("LevelCount"));

                run.Run("gui Create", "gui Create level");
                // The new level takes slot 3 and LevelCount goes from 3 to 4, while slot 2 keeps
                // its text unchanged.
                Assert.Equal(4, PlayerPrefs.GetInt("LevelCount"));
                Assert.Equal(9, ((LevelConfig)GlobalLogic.CreateLevelFromJson(PlayerPrefs.GetString("Level3"))).columns);
                Assert.Equal(json, PlayerPrefs.GetString("Level2"));
            }
        }

        [Fact]
        public void PublishesAnEditorLevelAndReopensItAfterPlay()
        {
            using (GameRun run = Started("{}"))
            {
                // The first Publish comes before any level exists. Only the created Ring level
                // ends up in the server's published list.
                run.Run("add RuntimeLevelEditor", "gui Publish", "gui Publish level", "gui Create", "type Description Ring", "gui Create level", "gui Publish", "gui Publish level", "wait 0.1");
                Assert.Contains("\"description\":\"Ring\"", (string)run.ServerData()["published"].Single());

                // Play loads the level as Puzzle01 with its description and removes the editor.
                Assert.Contains("Scene load: Game Puzzle01 (Ring)", run.Run("gui Play"));
                Assert.Null(Object.FindObjectOfType<RuntimeLevelEditor>());
                Assert.Equal(GameKind.Editor, The.gameKind);
                // Quitting a game of kind Editor brings the editor back, showing the played level.
                The.scenesLogic.QuitGame();
                Assert.Contains("gui label: Ring  (", run.Run("wait 0.1", "show"));
            }
        }
    }
}
