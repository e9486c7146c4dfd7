using System;
using UnityEngine;

/// <summary>
/// Tells that no friend could be asked and offers to invite friends.
/// </summary>
public class GiftNotSentInvitePopup : IngamePopup
{
    public UIButton inviteButton;

    public static void ShowPopup(Action onClose)
    {
        GiftNotSentInvitePopup popup = (GiftNotSentInvitePopup)PrefabLibrary.GetPreloadedPopup(typeof(GiftNotSentInvitePopup));
        popup.onClose = onClose;
        EventDelegate.Set(popup.inviteButton.onClick, popup.Invite);
        popup.StartAnimation();
    }

    private void Invite()
    {
        Close();
        InviteFriendsPopup.ShowPopup();
    }
}
