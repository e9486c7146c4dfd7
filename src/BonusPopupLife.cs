/*
 * Shows a life reward. When the prefab is missing, ShowPopup logs a warning and returns without
 * calling onClose. Otherwise it fills the localized text, stores onClose and animates.
 */
using UnityEngine;
using System;

public class BonusPopupLife : IngamePopup {

    public UILabel PopupName;

    public static void ShowPopup(BonusResponse bonusResponse, Action onClose = null) {
        if (!PrefabLibrary.PopupExists(typeof(BonusPopupLife))) {
            Debug.LogWarning("Popup not found: BonusPopupLife");
            return;
        }
        var popup = (BonusPopupLife)PrefabLibrary.GetPreloadedPopup(typeof(BonusPopupLife));
        popup.SetBonus(bonusResponse);
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    public void SetBonus(BonusResponse bonusResponse) {
        // A null response still produces text, with 0 in place of the reward name, and the case is
        // logged.
        if (bonusResponse != null) {
            PopupName.text = string.Format(Localization.Get("GiftGotLife"), RewardHelper.GetRewardName(bonusResponse, true));
        } else {
            PopupName.text = string.Format(Localization.Get("GiftGotLife"), 0);
            Debug.Log("Null bonus response!");
        }
    }
}
