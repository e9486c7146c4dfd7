/*
 * Lets the player enter a gift card code. Showing reuses the preloaded popup. Waking clears the
 * input and focuses it. Activation passes the text to the integration layer and then closes.
 */
using System;
using UnityEngine;

public class GiftCardPopup : IngamePopup
{
    public UIInput message;

    public static void ShowPopup(Action onClose = null)
    {
        GiftCardPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(GiftCardPopup)) as GiftCardPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    protected override void ManualAwake()
    {
        this.message.value = string.Empty;
        UICamera.selectedObject = this.message.gameObject;
    }

    public void ActivateGiftCard()
    {
        Integration.ActivateGiftCard(message.value);
        Close();
    }
}
