/*
 * Shows a ruby reward. When the prefab is missing, ShowPopup logs a warning and returns without
 * calling onClose. Otherwise it fills the localized text from the response, stores onClose and
 * animates.
 */
using UnityEngine;
using System;

public class BonusPopupRuby : IngamePopup {

    public UILabel PopupName;

    public static void ShowPopup(BonusResponse bonusResponse, Action onClose = null) {
        if (!PrefabLibrary.PopupExists(typeof(BonusPopupRuby))) {
            Debug.LogWarning("Popup not found: BonusPopupRuby");
            return;
        }
        var popup = (BonusPopupRuby)PrefabLibrary.GetPreloadedPopup(typeof(BonusPopupRuby));
        popup.SetBonus(bonusResponse);
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    public void SetBonus(BonusResponse bonusResponse) {
        PopupName.text = string.Format(Localization.Get("GiftGotRuby"), RewardHelper.GetRewardName(bonusResponse, true));
    }
}
