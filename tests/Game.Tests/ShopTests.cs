/*
 * Drives the ruby shop, the booster purchase popup and the life purchase popup through GameRun
 * commands and direct calls, then checks labels, panel layout, wealth and booster counts. Each
 * test starts from the first-run state, which the asserts show holds 20 rubies, and the arithmetic
 * below builds on that balance. Some tests change shared setup objects such as The.partnerSetup,
 * The.paymentService, The.gameKind or The.spellSetup before reopening a popup. Open<T> reports
 * whether the popup's GameObject is active.
 */
using System.Collections.Generic;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    public class ShopTests
    {
        internal static bool Open<T>() where T : IngamePopup => Popup<T>().gameObject.activeSelf;

        [Fact]
        public void ShopListsPacksAndUnpaidPurchaseCloses()
        {
            using GameRun run = new GameRun();
            run.Start();
            run.Run("call BuyScreenNew.ShowPopup", "wait 1");
            BuyScreenNew shop = Popup<BuyScreenNew>();
            Assert.Equal(2, shop.buyRubyButtonList.Count);
            Assert.Equal("5 [ruby]", shop.buyRubyButtonList[1].priceLabel.text);
            Assert.NotNull(shop.buyRubyButtonList[0].GetComponent<AutoFocusButton>());
            // With two packs the height is 400 here, and with one pack it is 300 below, so one
            // more listed pack adds 100.
            Assert.Equal(400, shop.MainPanel.height);
            // Clicking the pack without paying closes the shop and leaves the starting 20 rubies
            // untouched.
            run.Run("click button");
            Assert.False(Open<BuyScreenNew>());
            Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
        }

        [Fact]
        public void ShopShowsOnlyTheWantedPacks()
        {
            using GameRun run = new GameRun();
            run.Start();
            BuyScreenNew shop = Popup<BuyScreenNew>();
            // Keeping only index 2 leaves just the 550-ruby pack in the list.
            shop.availableIndexes = new List<int> { 2 };
            BuyScreenNew.ShowPopup();
            Assert.Equal("550 [ruby]", Assert.Single(shop.buyRubyButtonList).valueLabel.text);
            Assert.Equal(300, shop.MainPanel.height);
        }

        [Fact]
        public void ShopShowsBalanceOrWarning()
        {
            using GameRun run = new GameRun();
            run.Start();
            // With real-money purchases disabled, the shop gives way to a small popup that shows
            // the current balance instead.
            The.partnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled = true;
            BuyScreenNew.ShowPopup();
            Assert.Contains("You have 20 [ruby]", Popup<SmallItemPopup>().PopupDescr.text);

            // A second Start restores state before the payment service is removed; without a
            // service the shop does not open and shows the warning.
            run.Start();
            The.paymentService = null;
            BuyScreenNew.ShowPopup();
            Assert.False(Open<BuyScreenNew>());
            Assert.Equal("Payment service is not initialized!", Popup<SmallItemPopup>().PopupDescr.text);
        }

        [Fact]
        public void BoosterBoughtInALevelCostsItsPriceAndIsCast()
        {
            using GameRun run = new GameRun();
            run.Start();
            run.Run("call DifficultySelectorPopup.ShowPopup 1 null", "click Normal");
            run.Run("call BuySpellPopup.ShowPopup Killer", "wait 1");
            Assert.Equal("3 Killers", Popup<BuySpellPopup>().spellCount.text);
            Assert.Equal("Buy for 10 [ruby]", Popup<BuySpellPopup>().spellBuy.text);
            // The starting 20 rubies minus the 10-ruby price leaves 10, and the returned log must
            // show the cast and no missing-booster message.
            string bought = run.Run("call BuySpellPopup.Buy");
            Assert.Contains("Booster cast: Killer", bought);
            Assert.DoesNotContain("Boosters not contains", bought);
            Assert.Equal(10, Wealth.Get(WealthType.RUBIES));
            Assert.Equal(3, GlobalLogic.GetBoosterCount(SpellKind.Killer));
        }

        [Fact]
        public void BoosterTooDearOpensShopButDemoIsFree()
        {
            using GameRun run = new GameRun();
            run.Start();
            // Five rubies do not cover the Joker price, so Buy opens the shop and neither charges
            // nor grants anything.
            Wealth.Set(WealthType.RUBIES, 5);
            run.Run("call BuySpellPopup.ShowPopup Joker false", "call BuySpellPopup.Buy");
            Assert.True(Open<BuyScreenNew>());
            Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.Joker));
            Assert.Equal(5, Wealth.Get(WealthType.RUBIES));

            // In demo mode the same Buy grants the three boosters.
            The.gameKind = GameKind.DEMO;
            run.Run("call BuySpellPopup.Buy");
            Assert.Equal(3, GlobalLogic.GetBoosterCount(SpellKind.Joker));
        }

        [Fact]
        public void TempBoostersSpentFirstAndStartLevelGatesCasts()
        {
            using GameRun run = new GameRun();
            run.Start();
            run.Run("call DifficultySelectorPopup.ShowPopup 1 null", "click Normal");
            GlobalLogic.AddBoosterCount(SpellKind.Mega, 1);
            // A total of 3 rather than 1 + 3 + 2 shows that the two AssureTempBooster calls do not
            // stack.
            GlobalLogic.AssureTempBooster(SpellKind.Mega, 3);
            GlobalLogic.AssureTempBooster(SpellKind.Mega, 2);
            Assert.Equal(3, GlobalLogic.GetBoosterCount(SpellKind.Mega));
            // The call returns 1, and the count is still 1 after ClearTempBoosters, so the -1 was
            // taken from the temporary boosters while the permanent one stayed.
            Assert.Equal(1, GlobalLogic.AddBoosterCount(SpellKind.Mega, -1));
            GlobalLogic.ClearTempBoosters();
            Assert.Equal(1, GlobalLogic.GetBoosterCount(SpellKind.Mega));
            Assert.True(GlobalLogic.CanCastNow(SpellKind.Mega));
            // Raising Mega's entry for the first campaign to 5 makes it unavailable in the current
            // game, so it cannot be cast even with one in stock.
            The.spellSetup.AvailableSpells[Campaign.FirstCampaign][SpellKind.Mega] = 5;
            Assert.False(GlobalLogic.IsSpellAvailable(SpellKind.Mega));
            Assert.False(GlobalLogic.CanCastNow(SpellKind.Mega));
        }

        [Fact]
        public void LifePopupConvertsRubiesOrOpensTheShop()
        {
            using GameRun run = new GameRun();
            run.Start();
            Wealth.Set(WealthType.LIVES, 2);
            run.Run("call LifePopup.ShowPopup", "wait 0.5");
            LifePopup popup = Popup<LifePopup>();
            Assert.Equal("Lives left: 2", popup.PopupName.text);
            // Buying 3 lives for 6 rubies gives 20 - 6 = 14 rubies and 2 + 3 = 5 lives.
            Assert.Equal("Buy 3 lives for 6 [ruby]", popup.liveButtonLabel.text);
            run.Run("click LiveButton");
            Assert.False(Open<LifePopup>());
            Assert.Equal(14, Wealth.Get(WealthType.RUBIES));
            Assert.Equal(5, Wealth.Get(WealthType.LIVES));

            // With 3 rubies the 6-ruby price cannot be paid, so the shop opens while the life
            // popup stays open.
            Wealth.Set(WealthType.LIVES, 0);
            Wealth.Set(WealthType.RUBIES, 3);
            run.Run("call LifePopup.ShowPopup", "click LiveButton");
            Assert.Equal("No lives left", popup.PopupName.text);
            Assert.True(Open<LifePopup>() && Open<BuyScreenNew>());
        }
    }
}
