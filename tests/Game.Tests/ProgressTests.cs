/*
 * Checks that player progress survives a restart, is uploaded to the server, and drives level
 * unlocking and key gates. Each test starts its own GameRun. It then changes keys, boosters,
 * invitations, rewards or scores through ProgressLogic, GlobalLogic and The.progress, and reads
 * them back after a save and restart or from the server data.
 */
using Xunit;

namespace Game.Tests
{
    public class ProgressTests
    {
        [Fact]
        public void TheSaveComesBackAfterARestart()
        {
            using GameRun run = new GameRun();
            run.Start();
            run.Run("call ProgressLogic.AddKeys 2 FirstCampaign 25");
            GlobalLogic.AddBoosterCount(SpellKind.Joker, 3);
            The.progress.InvitedFriends.Add("friend-1", new FriendInvitation(1700000000L, "friend-1"));
            The.progress.rewards[BonusKind.Event10] = new RewardsStatus { received = true };
            // Saves before restarting. The restart then has to bring back the keys, the booster,
            // the invitation and the reward.
            Saves.SaveProgress();
            run.Start();
            Assert.Contains("= 2", run.Run("call ProgressLogic.GetKeys FirstCampaign 25"));
            Assert.Equal(3, GlobalLogic.GetBoosterCount(SpellKind.Joker));
            Assert.Equal(1, The.progress.GetInvitedFriendsCount());
            Assert.True(Saves.GetRewardStatus(BonusKind.Event10).IsReceived());
            // ResetAccount clears the saved keys.
            Saves.ResetAccount();
            Assert.Equal(0, ProgressLogic.GetKeys(Campaign.FirstCampaign, 25));
        }

        [Fact]
        public void TheSaveGoesToTheServer()
        {
            using GameRun run = new GameRun();
            run.Serve("{}");
            // Starting with KAKAO signs in as kakao-user-1, which is the key the server stores the
            // progress under.
            run.Start("KAKAO", 1f);
            ProgressLogic.AddKeys(1, Campaign.FirstCampaign, 2);
            run.Run("call Saves.SaveProgressToServer", "wait 0.5");
            string saved = (string)run.ServerData()["players"]["kakao-user-1"]["progress"];
            // The uploaded progress string must deserialize back to one key at level 2.
            Assert.Equal(1, Progress.Deserialize(saved).GetCampaignProgress(Campaign.FirstCampaign).GetKeys(2));
        }

        [Fact]
        public void ACompletedLevelOpensTheNextAndAGateWaitsForKeys()
        {
            using GameRun run = new GameRun();
            run.Start();
            LevelConfigAbstract first = The.campaignSetup.GetCampaign(Campaign.FirstCampaign).Levels.Find(l => l.Index == 1);
            Assert.Equal(UnlockState.Unlocked, ProgressLogic.GetLevelUnlockState(first));
            Assert.Equal(1, ProgressLogic.GetMaxUnlockedLevelAndCampaign().levelIndex);
            // A score of 2100 completes level 1 with 3 stars, which unlocks level 2.
            ProgressLogic.GetCampaignProgress(Campaign.FirstCampaign).levelProgress[1] = new LevelProgress(2100);
            Assert.True(ProgressLogic.IsLevelCompleted(first));
            Assert.Equal(3, ProgressLogic.GetStars(first, ProgressLogic.GetLevelScores(Campaign.FirstCampaign, 1)));
            Assert.Equal(3, ProgressLogic.GetTotalStars());
            Assert.Equal(2, ProgressLogic.GetMaxUnlockedLevelAndCampaign().levelIndex);
            Assert.Equal(UnlockState.Locked, ProgressLogic.GetCampaignUnlockState(Campaign.SecondCampaign));
            // Under the second gating skin, level 25 waits for keys. After 2 are added, 1 key
            // remains.
            The.config.skin = GameRun.GatingSkins()[1];
            ProgressLogic.AddKeys(2, Campaign.FirstCampaign, 25);
            Assert.Equal(1, ProgressLogic.GetRemainingKeys(Campaign.FirstCampaign, 25));
        }
    }
}
