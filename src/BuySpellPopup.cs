/*
 * Offers a booster pack for rubies. SetSpellKind fills the icon, name, description, count and
 * price from rubySetup. Buy pays in rubies when possible, grants the booster without payment in
 * demo games, and otherwise starts a fast purchase or opens BuyScreenNew, leaving this popup open.
 */
using System;
using UnityEngine;

public class BuySpellPopup : IngamePopup {

    public UILabel spellName;
    public UILabel spellDescr;
    public UISprite spellIcon;
    public UILabel spellCount;
    public UILabel spellBuy;
    private SpellKind spellKind;
    internal bool castDialogAfterBuy;

    public static void ShowPopup(SpellKind spellKind, bool castDialogAfterBuy = true, Action onClose = null) {
        var popup = (BuySpellPopup)PrefabLibrary.GetPreloadedPopup(typeof(BuySpellPopup));
        popup.SetSpellKind(spellKind);
        popup.onClose = onClose;
        popup.castDialogAfterBuy = castDialogAfterBuy;
        popup.StartAnimation();
    }

    public void Buy() {
        var giveFreeBooster = true;
        var price = The.rubySetup.GetBoosterPrice(spellKind);
        // The booster is granted only after Consume reports that the rubies were taken.
        if (Wealth.Consume(WealthType.RUBIES, price, TransactionType.ConvertRubies)) {
            The.gameLogicAbstract.OnSpellBuy(); // update booster button
            GlobalLogic.BuyBooster(spellKind, The.rubySetup.GetBoosterCount(spellKind), price);
            // With castDialogAfterBuy the popup closes and the booster is cast immediately;
            // without it the popup only closes.
            if (castDialogAfterBuy) { // some positions does not need cast after buy
                if (giveFreeBooster) {
                    Close();
                    The.gameLogicAbstract.CastBooster(spellKind);
                } else {
                    SpellPopup.ShowPopup(spellKind, Close, false, false, true);
                }
            } else {
                Close();
            }
        } else if (The.gameKind == GameKind.DEMO) { // always allow gold
            GlobalLogic.BuyBooster(spellKind, The.rubySetup.GetBoosterCount(spellKind), price);
            if (castDialogAfterBuy) { // some positions does not need cast after buy
                if (giveFreeBooster) {
                    Close();
                    The.gameLogicAbstract.CastBooster(spellKind);
                } else {
                    SpellPopup.ShowPopup(spellKind, Close, false, false, true);
                }
            } else {
                Close();
            }
        } else {
            PurchaseKind purchaseKind;
            // UseFastPurchase chooses between a direct purchase of its out kind and the full ruby
            // shop.
            if (The.rubySetup.UseFastPurchase(spellKind, out purchaseKind)) {
                Payments.Purchase(purchaseKind);
            } else {
                BuyScreenNew.ShowPopup();
            }
        }
    }

    public void SetSpellKind(SpellKind newSpellKind) {
        spellKind = newSpellKind;
        // The sprite name is "Booster" followed by the enum name, so each SpellKind needs a sprite
        // named that way.
        spellIcon.spriteName = "Booster" + spellKind;
        spellIcon.MakePixelPerfect();
        spellName.text = LanguageUtils.GetUnits(1, spellKind.ToString());
        UIUtils.Localize(spellDescr, spellKind + "Descr");
        var amount = The.rubySetup.GetBoosterCount(spellKind);
        spellCount.text = string.Format(Localization.Get("BuySpellCount"), amount, LanguageUtils.GetUnits(amount, spellKind.ToString()));
        var price = The.rubySetup.GetBoosterPrice(spellKind);
        // The second placeholder of BuySpellPrice gets an empty string.
        spellBuy.text = string.Format(Localization.Get("BuySpellPrice"), price + " [ruby]", string.Empty);
    }
}
