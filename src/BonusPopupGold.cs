/*
 * Shows a gold reward. When the prefab is missing, ShowPopup logs a warning and returns without
 * calling onClose. Otherwise it fills the localized text from the response, stores onClose and
 * animates.
 */
using UnityEngine;
using System;

public class BonusPopupGold : IngamePopup {

    public UILabel PopupName;

    public static void ShowPopup(BonusResponse bonusResponse, Action onClose = null) {
        if (!PrefabLibrary.PopupExists(typeof(BonusPopupGold))) {
            Debug.LogWarning("Popup not found: BonusPopupGold");
            return;
        }
        var popup = (BonusPopupGold)PrefabLibrary.GetPreloadedPopup(typeof(BonusPopupGold));
        popup.SetBonus(bonusResponse);
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    public void SetBonus(BonusResponse bonusResponse) {
        PopupName.text = string.Format(Localization.Get("GiftGotGold"), RewardHelper.GetRewardName(bonusResponse, true));
    }
}
