using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offers to send lives: to the given friends at once, or, without friends given, to friends
/// picked in the gift popup.
/// </summary>
public class SendMassGiftPopup : IngamePopup
{
    public UIButton sendButton;

    private List<FriendInfo> friends;

    public static void ShowPopup(List<FriendInfo> friends, Action onClose)
    {
        SendMassGiftPopup popup = (SendMassGiftPopup)PrefabLibrary.GetPreloadedPopup(typeof(SendMassGiftPopup));
        popup.friends = friends;
        popup.onClose = onClose;
        EventDelegate.Set(popup.sendButton.onClick, popup.Send);
        popup.StartAnimation();
    }

    private void Send()
    {
        List<FriendInfo> chosen = friends;
        Close();
        if (chosen != null)
        {
            Friends.GiveGiftRequest(chosen, GiftType.LIFE);
        }
        else
        {
            AskMassGiftPopup.ShowPopup(GiftType.LIFE);
        }
    }
}
