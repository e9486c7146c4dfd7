/*
 * One row of the mailbox list. SetItem picks an icon by gift type, shows the sender through a
 * FriendButton (with a placeholder for senders not in the friend list), and writes a description
 * and count. The close button declines the item: it hides the row, removes the item from the
 * mailbox, and notifies mail listeners. For key and life requests it also sends a rejection to the
 * sender. Selected reads and writes the row's toggle.
 */
using UnityEngine;

public class MailBoxButton : MonoBehaviour {

    public UIToggle toggle;

    public UILabel message;
    public FriendButton friendButton;
    public UISprite icon;
    public UILabel count;
    public UIButton close;

    /// <summary>
    /// Set by SetItem and used later by Decline, so Decline must not run before a successful
    /// SetItem.
    /// </summary>
    private MailboxItem item;

    public void SetItem(MailboxItem item) {
        // A null item only logs and returns; the row keeps whatever it showed before.
        if (item == null) {
            Debug.LogError("Mailbox item is null :(");
            return;
        }

        this.item = item;

        // Set replaces earlier handlers, so reusing a row for a new item doesn't add a second
        // decline.
        EventDelegate.Set(close.onClick, delegate { Decline(); });

        // A null sender becomes an empty string, so the friend lookup and the placeholder name
        // never get null.
        string friendUid = item.senderUid != null ? item.senderUid : string.Empty;

        // Types not listed here leave the icon's previous sprite unchanged.
        switch (item.type) {
            case GiftType.LIFE:
                icon.spriteName = IconsHelper.Get(Icons.Life, IconSize.Normal);
                break;
            case GiftType.GIFT:
                icon.spriteName = IconsHelper.Get(Icons.Gift, IconSize.Normal);
                break;
            case GiftType.ACCEPT:
                icon.spriteName = IconsHelper.Get(Icons.Accept, IconSize.Normal);
                break;
            case GiftType.REJECT:
                icon.spriteName = IconsHelper.Get(Icons.Reject, IconSize.Normal);
                break;
            case GiftType.UNLOCK:
                icon.spriteName = IconsHelper.Get(Icons.Key, IconSize.Normal);
                break;
            case GiftType.UNLOCK_ACCEPTED:
                icon.spriteName = IconsHelper.Get(Icons.Key, IconSize.Normal);
                break;
            case GiftType.MESSAGE:
                icon.spriteName = IconsHelper.Get(Icons.Mail, IconSize.Normal);
                break;
        }
        if (Friends.FriendExists(friendUid)) {
            var friend = Friends.GetFriendInfo(friendUid);
            SetFriendInfo(friend);
        } else {
            // Unknown senders get a placeholder whose last name is "Secret " followed by the uid,
            // e.g. "Secret " plus an empty uid when the sender was null.
            SetFriendInfo(new FriendInfo() {
                name = string.Empty,
                lastName = "Secret " + friendUid,
                uid = friendUid, });
            Debug.Log("Got gift from unknown friend: " + friendUid);
            Debug.Log("Total friends: " + Friends.GetFriendsCount());
        }

        // Both texts are reset first, so ACCEPT, REJECT and UNLOCK_ACCEPTED items show an empty
        // message and no count.
        string giftDescr = string.Empty;
        count.text = string.Empty;

        switch (item.type) {
            case GiftType.LIFE:
                var lives = Wealth.Get(WealthType.LIVES);
                // Below the life cap the text offers one life; at or above it the "max" text is
                // shown instead. The "+1" count appears in both cases.
                if (lives < The.rubySetup.MaxLives) {
                    giftDescr = string.Format(Localization.Get("ReceivedGiftDescr"), "1 [life]");
                } else {
                    giftDescr = Localization.Get("ReceivedGiftsMaxDescr");
                }
                count.text = "+1";
                break;
            case GiftType.GIFT:
                // These two request texts are literal English rather than localization keys.
                giftDescr = "Please send me a life";
                break;
            case GiftType.MESSAGE:
                giftDescr = item.data;
                break;
            case GiftType.UNLOCK:
                giftDescr = "Please send me a key";
                break;
        }
        message.text = giftDescr;
    }

    /// <summary>
    /// The row is hidden, removed from the mailbox, and listeners are notified before the expiry
    /// and sender checks, so an expired item or one from an unknown sender is still removed
    /// locally.
    /// </summary>
    void Decline() {
        NGUITools.SetActive(gameObject, false);
        MailBox.RemoveByMailboxItem(item);
        GuiBase.UpdateResourceListeners(ResourceType.Mail, item.type + " rejected");

        if (item.Expired()) {
            Debug.LogError("Item is already expired~!");
            return;
        }

        var friend = Friends.GetFriendInfo(item.senderUid);
        if (friend == null) {
            Debug.LogError("Sender does not exist: " + item.senderUid);
            return;
        }

        // RejectGiftRequest takes a list of recipients; here it holds only the sender.
        var list = new System.Collections.Generic.List<FriendInfo>();
        list.Add(friend);

        // Only key requests (UNLOCK) and life requests (GIFT) send a rejection; other types are
        // just removed.
        switch (item.type) {
            case GiftType.UNLOCK:
                Friends.RejectGiftRequest(list, item.id);
                Debug.Log("Unlock key request rejected");
                break;
            case GiftType.GIFT:
                Friends.RejectGiftRequest(list, item.id);
                Debug.Log("Life request rejected");
                break;
        }
    }

    public void SetPosition(int i, int paddingY) {
        // Rows stack along y by index, e.g. i = 3 with paddingY = -80 gives y = -240.
        transform.localPosition = new Vector3(0, (float)i * paddingY, 0);
    }

    public void SetFriendInfo(FriendInfo newFriendInfo) {
        friendButton.SetFriendInfo(newFriendInfo, MonsterKind.None, 100, 100);
    }

    /// <summary>
    /// Maps directly onto the UIToggle's value.
    /// </summary>
    public bool Selected {
        get {
            return toggle.value;
        }
        set {
            toggle.value = value;
        }
    }

    public MailboxItem getMailboxItem() {
        return item;
    }
}
