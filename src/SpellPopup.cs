/*
 * Fills a reused preloaded popup for one booster kind: the sprite name and the localization keys
 * are built from the kind's name, and the three flags choose whether the count, buy and cast
 * controls are shown. Buy hands this popup's onClose on to the buy popup; Cast closes this popup
 * and then casts.
 */
using System;
using UnityEngine;

/// <summary>
/// A booster: its picture, name, description and count, with buttons to buy or cast it.
/// </summary>
public class SpellPopup : IngamePopup
{
    public UISprite spellIcon;
    public UILabel spellName;
    public UILabel spellDescr;
    public UILabel spellCount;
    public UIButton buyButton;
    public UIButton castButton;

    private SpellKind spellKind;

    public static void ShowPopup(SpellKind spellKind, Action onClose, bool showBuy, bool showCount, bool showCast)
    {
        SpellPopup popup = (SpellPopup)PrefabLibrary.GetPreloadedPopup(typeof(SpellPopup));
        popup.spellKind = spellKind;
        // For example, SpellKind.Shuffle gives the sprite "BoosterShuffle" and the description key
        // "ShuffleDescr".
        popup.spellIcon.spriteName = "Booster" + spellKind;
        popup.spellName.text = LanguageUtils.GetUnits(1, spellKind.ToString());
        UIUtils.Localize(popup.spellDescr, spellKind + "Descr");
        popup.spellCount.text = GlobalLogic.GetBoosterCount(spellKind).ToString();
        NGUITools.SetActive(popup.spellCount.gameObject, showCount);
        NGUITools.SetActive(popup.buyButton.gameObject, showBuy);
        NGUITools.SetActive(popup.castButton.gameObject, showCast);
        // Set replaces handlers left from an earlier showing of the reused popup.
        EventDelegate.Set(popup.buyButton.onClick, popup.Buy);
        EventDelegate.Set(popup.castButton.onClick, popup.Cast);
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    /// <summary>
    /// The buy popup takes over this popup's onClose.
    /// </summary>
    private void Buy()
    {
        Cancel();
        BuySpellPopup.ShowPopup(spellKind, true, onClose);
    }

    private void Cast()
    {
        // Close runs before the cast, so the popup is already closing when the booster is cast.
        Close();
        The.gameLogicAbstract.CastBooster(spellKind);
    }
}
