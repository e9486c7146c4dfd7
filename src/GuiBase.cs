using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared GUI state: the shop window, the GUI camera, the popup queue, gift notices and the
/// resource listeners.
/// </summary>
public static class GuiBase
{
    public static BuyScreenNew paymentWindow;

    private static Queue<Action> popupQueue = new Queue<Action>();

    /// <summary>
    /// The camera that draws the GUI: the main camera.
    /// </summary>
    public static Camera GuiCamera
    {
        get { return Camera.main; }
    }

    /// <summary>
    /// Shows the popup now when no popup is open; otherwise after the open ones have closed, in the
    /// order the popups were queued.
    /// </summary>
    public static void AddPopupQueue(Action show)
    {
        popupQueue.Enqueue(show);
        ShowQueuedPopup();
    }

    internal static void ShowQueuedPopup()
    {
        IngamePopup.popups.RemoveAll(p => p == null);
        // A queued entry that opens nothing lets the next one go at once.
        while (IngamePopup.popups.Count == 0 && popupQueue.Count > 0)
        {
            popupQueue.Dequeue()();
        }
    }

    /// <summary>
    /// Puts the gift into the mailbox and shows a notice for it, then runs onClose; the caller goes
    /// on with the next gift of the list.
    /// </summary>
    public static void GiftResponsePopups(GiftResponse gift, List<GiftResponse> all, Action onClose)
    {
        MailBox.Add(gift);
        UpdateResourceListeners(ResourceType.Mail, "Gift added to mailbox");
        FriendInfo sender = Friends.GetFriendInfo(gift.uid);
        string text = string.Format(Localization.Get("Gift" + gift.type), sender != null ? sender.GetFullName() : gift.uid, gift.data);
        SmallItemPopup.ShowPopup(GiftIcon(gift.type), text, onClose);
    }

    private static Icons GiftIcon(GiftType type)
    {
        switch (type)
        {
            case GiftType.LIFE:
                return Icons.Life;
            case GiftType.ACCEPT:
                return Icons.Accept;
            case GiftType.REJECT:
                return Icons.Reject;
            case GiftType.UNLOCK:
            case GiftType.UNLOCK_ACCEPTED:
                return Icons.Key;
            case GiftType.MESSAGE:
                return Icons.Mail;
        }
        return Icons.Gift;
    }

    public static void UpdateAllResourceListeners()
    {
        ResourcesListenerSmall.SyncAll();
    }

    /// <summary>
    /// The small listeners show lives, so every kind of change refreshes them all.
    /// </summary>
    public static void UpdateResourceListeners(ResourceType type, string reason)
    {
        ResourcesListenerSmall.SyncAll();
    }
}
