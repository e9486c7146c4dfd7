/*
 * Shows an artifact reward. When the prefab is missing, ShowPopup logs a warning and returns
 * without calling onClose. Otherwise it sets the sprite and the localized text from the
 * BonusResponse, stores onClose and starts the animation.
 */
using UnityEngine;
using System;

public class BonusPopupArtifact : IngamePopup {

    public UILabel PopupName;
    public UISprite ArtifactTexture;

    public static void ShowPopup(BonusResponse bonusResponse, Action onClose = null) {
        if (!PrefabLibrary.PopupExists(typeof(BonusPopupArtifact))) {
            Debug.LogWarning("Popup not found: BonusPopupArtifact");
            return;
        }
        var popup = (BonusPopupArtifact)PrefabLibrary.GetPreloadedPopup(typeof(BonusPopupArtifact));
        popup.SetBonus(bonusResponse);
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    public void SetBonus(BonusResponse bonusResponse) {
        ArtifactTexture.spriteName = RewardHelper.GetRewardSpriteName(bonusResponse);
        PopupName.text = string.Format(Localization.Get("GiftGotArtifact"), RewardHelper.GetRewardName(bonusResponse, false));
    }
}
