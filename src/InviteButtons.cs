/*
 * Adds a component to a parent that keeps a button, points its click at an invite callback and can
 * make that button a popup's auto-focus button.
 */
using UnityEngine;

/// <summary>
/// The invite button of a popup or panel.
/// </summary>
public class InviteButtons : MonoBehaviour
{
    public UIButton button;

    public static InviteButtons Generate(GameObject parent, UIButton button, EventDelegate.Callback onInvite)
    {
        InviteButtons inviteButtons = parent.AddComponent<InviteButtons>();
        inviteButtons.button = button;
        inviteButtons.SyncInviteButton(onInvite);
        return inviteButtons;
    }

    public void SyncInviteButton(EventDelegate.Callback onInvite)
    {
        // Set replaces the click's delegates, so a second call swaps the callback rather than
        // adding another.
        EventDelegate.Set(button.onClick, onInvite);
    }

    public void SetAutoFocus(IngamePopup popup)
    {
        popup.SetAutoFocusButton(button.gameObject);
    }
}
