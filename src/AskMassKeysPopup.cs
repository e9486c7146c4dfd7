/*
 * Shows its own prefab with UNLOCK as the default gift type when that prefab exists, and otherwise
 * falls back to AskMassGiftPopup with the same gift type.
 */
using UnityEngine;

public class AskMassKeysPopup : AskMassGiftPopup {

    public static bool PopupExists() {
        return PrefabLibrary.PopupExists(typeof(AskMassKeysPopup));
    }

    /// <summary>
    /// The new keyword hides the base static method, so calls made through
    /// AskMassGiftPopup.ShowPopup still open the base popup.
    /// </summary>
    public static new void ShowPopup(GiftType giftType = GiftType.UNLOCK) {
        if (PopupExists()) {
            var giftPopup = (AskMassKeysPopup)PrefabLibrary.GetPreloadedPopup(typeof(AskMassKeysPopup));
            giftPopup.giftType = giftType;
            giftPopup.StartAnimation();
            giftPopup.UpdateFriendList();
        } else {
            Debug.LogWarning("AskMassKeysPopup not exists! Showing - AskMassGiftPopup :////");
            AskMassGiftPopup.ShowPopup(giftType);
        }
    }
}
