using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void NopayStartOnAFreshSaveAuthorisesWithTheFirstRunWealth()
        {
            using (GameRun run = new GameRun())
            {
                run.Serve("{}");
                run.Start(null, 0f);
                Assert.False(Auth.authorized);
                string shown = run.Run("wait 0.1", "call Wealth.Get LIVES", "call Wealth.Get RUBIES");
                Assert.True(Auth.authorized);
                Assert.Contains("LIVES\n= 5\n", shown);
                Assert.Contains("RUBIES\n= 20\n", shown);
                Assert.True(Wealth.playerWealth.HasEnchant(WealthType.PREMIUM_ACCOUNT));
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
                SmallItemPopup.ShowPopup(Icons.Ruby, "Five rubies", () => closed++);
                IngamePopup popup = PrefabLibrary.GetPreloadedPopup(typeof(SmallItemPopup));
                Assert.Contains(popup, IngamePopup.popups);
                run.Run("click CloseButton");
                Assert.Equal(1, closed);
                Assert.False(popup.gameObject.activeSelf);

                SmallItemPopup.ShowPopup(Icons.Ruby, "Five rubies", () => closed++);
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
                GuiBase.AddPopupQueue(() => SmallItemPopup.ShowPopup(Icons.Ruby, "Five rubies"));
                GuiBase.AddPopupQueue(MailBoxPopup.ShowPopup);
                Assert.IsType<SmallItemPopup>(Assert.Single(IngamePopup.popups));
                run.Run("click CloseButton");
                Assert.IsType<MailBoxPopup>(Assert.Single(IngamePopup.popups));
            }
        }
    }
}
