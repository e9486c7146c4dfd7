/*
 * Shows a simple invite popup whose button opens the social network's invite flow. ShowPopup only
 * queues the work with GuiBase, and friend support is checked when that work runs. If the prefab
 * is missing, or the benefits were already shown, the invite flow starts directly without a popup.
 */
using System;

using UnityEngine;

public class InviteFriendsSimplePopup : IngamePopup
{
    public UIButton inviteButton;
    public InviteButtons inviteButtons;

    /// <summary>
    /// Static, so it applies to every showing in the session; while it is false, the popup is
    /// shown.
    /// </summary>
    static bool shownBenefits = false;

    public static void ShowPopup(Action onCloseAction = null)
    {
        GuiBase.AddPopupQueue(delegate()
        {
            ShowPopupInternal(onCloseAction);
        });
    }

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(InviteFriendsSimplePopup));
        
    }

    private static void ShowPopupInternal(Action onClose)
    {
        if (Friends.IsFriendsSupported())
        {
            if (!shownBenefits)
            {
	            if (PopupExists())
                {
		            InviteFriendsSimplePopup popup = PrefabLibrary.GetPreloadedPopup(typeof (InviteFriendsSimplePopup)) as InviteFriendsSimplePopup;
		            popup.onClose = onClose;
		            popup.Init();
		            popup.StartAnimation();
                }
                else
                {
                    Debug.Log("InviteFriendsSimplePopup not found - just inviting!");
                    Friends.InviteFriendsSocialNetwork();
                }
            }
            else
            {
                Debug.Log("Benifits already shown! Just inviting!");
	            Friends.InviteFriendsSocialNetwork();
            }
        }
        else
        {
            Debug.Log("No friends supported yet for this partner");
        }
    }
    
    /// <summary>
    /// The buttons are generated once from the template and then reused; each showing rebinds
    /// Invite and sets the focus.
    /// </summary>
    void Init()
    {      
        if (inviteButtons == null)
        {
            inviteButtons = InviteButtons.Generate(inviteButton.gameObject, inviteButton, Invite);
        }
        inviteButtons.SyncInviteButton(Invite);
        inviteButtons.SetAutoFocus(this);

    }

    void Invite()
    {
            Friends.InviteFriendsSocialNetwork();
    }
}
