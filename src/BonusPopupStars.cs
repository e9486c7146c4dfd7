/*
 * Shows a star reward. When the prefab is missing, ShowPopup logs a warning and returns without
 * calling onClose. Otherwise it fills the localized text from the response, stores onClose and
 * animates.
 */
using UnityEngine;
using System;

public class BonusPopupStars : IngamePopup {

    public UILabel PopupName;

    public static void ShowPopup(BonusResponse bonusResponse, Action onClose = null) {
        if (!PrefabLibrary.PopupExists(typeof(BonusPopupStars))) {
            Debug.LogWarning("Popup not found: BonusPopupStars");
            return;
        }
        var popup = (BonusPopupStars)PrefabLibrary.GetPreloadedPopup(typeof(BonusPopupStars));
        popup.SetBonus(bonusResponse);
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    public void SetBonus(BonusResponse bonusResponse) {
        PopupName.text = string.Format(Localization.Get("GiftGotStars"), RewardHelper.GetRewardName(bonusResponse, true));
    }
}
