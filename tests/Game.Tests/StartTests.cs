/*
 * Covers start-up and popup handling. Each test serves a JSON reply through GameRun before Start,
 * then checks authorisation, first-run wealth and the order in which a server bonus and a gift are
 * shown. The last two tests check how popups close, cancel and queue, reading IngamePopup.popups
 * and each popup's active flag.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The server reply holds one five-ruby bonus and one life gift for the same user id, so
        /// the test can check that both are shown in turn.
        /// </summary>
        const string WaitingForKakaoUser = @"{
            ""bonuses"": { ""kakao-user-1"": [ { ""_t"": ""BonusResponse"", ""id"": ""b1"", ""bonusType"": ""ONE_TIME"", ""rewardType"": ""RUBIES"", ""amount"": 5 } ] },
            ""gifts"": { ""kakao-user-1"": [ { ""_t"": ""GiftResponse"", ""id"": ""g1"", ""uid"": ""friend-1"", ""type"": ""LIFE"" } ] }
        }";

        [Fact]
        public void NopayStartOnAFreshSaveAuthorisesWithTheFirstRunWealth()
        {
            using (GameRun run = new GameRun())
            {
                run.Serve("{}");
                run.Start("NOPAY", 0f);
                // Authorisation has not finished when Start returns; the 0.1 wait lets it complete
                // before wealth is read.
                Assert.False(Auth.authorized);
                string shown = run.Run("wait 0.1", "call Wealth.Get LIVES", "call Wealth.Get RUBIES");
                Assert.True(Auth.authorized);
                // Run output shows each call followed by a line "= value", hence the
                // newline-delimited matches.
                Assert.Contains("LIVES\n= 5\n", shown);
                Assert.Contains("RUBIES\n= 20\n", shown);
                Assert.True(Wealth.playerWealth.HasEnchant(WealthType.PREMIUM_ACCOUNT));
            }
        }

        [Fact]
        public void KakaoLoginShowsTheWaitingBonusThenTheGift()
        {
            using (GameRun run = new GameRun())
            {
                run.Serve(WaitingForKakaoUser);
                run.Start(null, 1f);
                string shown = run.Run("show");
                Assert.Contains("popup BonusPopupRuby", shown);
                Assert.Contains("You got 5", shown);
                // The new account's reset comes before the bonus.
                Assert.Equal(25, Wealth.Get(WealthType.RUBIES));
                // Closing the bonus popup lets the gift popup appear after a short wait.
                shown = run.Run("click CloseButton", "wait 0.2", "show");
                Assert.Contains("popup SmallItemPopup", shown);
                Assert.Contains("sent you a life", shown);
            }
        }

        [Fact]
        public void CloseRunsOnCloseAndCancelDoesNot()
        {
            using (GameRun run = new GameRun())
            {
                run.Serve("{}");
                run.Start();
                int closed = 0;
                // The counter records how many times the close callback has run.
                SmallItemPopup.ShowPopup(Icons.Ruby, "Five rubies", () => closed++);
                IngamePopup popup = PrefabLibrary.GetPreloadedPopup(typeof(SmallItemPopup));
                Assert.Contains(popup, IngamePopup.popups);
                run.Run("click CloseButton");
                Assert.Equal(1, closed);
                Assert.False(popup.gameObject.activeSelf);

                SmallItemPopup.ShowPopup(Icons.Ruby, "Five rubies", () => closed++);
                // Cancel closes the popup and removes it from the open list without calling the
                // callback, so the count stays at 1.
                popup.Cancel();
                Assert.Equal(1, closed);
                Assert.Empty(IngamePopup.popups);
                Assert.False(popup.gameObject.activeSelf);
            }
        }

        [Fact]
        public void AQueuedPopupOpensAfterTheOneBeforeItCloses()
        {
            using (GameRun run = new GameRun())
            {
                run.Serve("{}");
                run.Start();
                // The first queued popup opens at once, and the second waits until the first is
                // closed.
                GuiBase.AddPopupQueue(() => SmallItemPopup.ShowPopup(Icons.Ruby, "Five rubies"));
                GuiBase.AddPopupQueue(MailBoxPopup.ShowPopup);
                Assert.IsType<SmallItemPopup>(Assert.Single(IngamePopup.popups));
                run.Run("click CloseButton");
                Assert.IsType<MailBoxPopup>(Assert.Single(IngamePopup.popups));
            }
        }
    }
}
