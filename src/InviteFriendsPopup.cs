/*
 * Lists invitable friends as a grid of checkable buttons and sends invitations, either for the
 * checked friends or for one friend at a time. ShowPopup chooses between this list and the simple
 * invite popup. SetFriends rebuilds the buttons and the checkedFriends list, and the checkbox
 * callbacks keep that list in step with the buttons. A header label shows the invited count and
 * the smallest friend count still needed, refreshed whenever InviteEventButton.onChangeState
 * fires.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class InviteFriendsPopup : IngamePopup
{
    public FriendButton extistingFriendButtonPrefab;
    public GameObject existingFriendsPanel;
    public UIButton inviteAllButton;
    public UIScrollView scrollView;
    public UIToggle selectAll;
    public UILabel invitedTotalLabel;
    
    List<FriendInfo> friendList = new List<FriendInfo>();
    /// <summary>
    /// Friends whose box is ticked. Every new button starts ticked, and SendAllInvitations sends
    /// exactly this list.
    /// </summary>
    List<FriendInfo> checkedFriends = new List<FriendInfo>();
    List<FriendButton> friendButtonsList = new List<FriendButton>();
    bool selectedAll;
    
    /// <summary>
    /// Grid cell width, row height and column count used by SetPosition.
    /// </summary>
    public int spacing = 144;
    public int spacingY = 190;
    public int perRow = 3;
    /// <summary>
    /// Caps the buttons per showing; friends past the tenth get no button.
    /// </summary>
    private const int MaxFriends = 10;

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(InviteFriendsPopup));

    }

    /// <summary>
    /// random swaps in a test list of friends. Without the popup prefab or without a friend list,
    /// the simple invite popup is shown instead. With the prefab but no friend support on the
    /// platform, only a log entry results.
    /// </summary>
    public static void ShowPopup(Action onClose = null, bool random = false)
    {
        List<FriendInfo> friendInfos = null;
        
        friendInfos = Friends.GetInvitableFriends();
        Debug.Log("Found friends to invite: " + friendInfos);
        if (random) { friendInfos = FriendsTest.GetRandomFriendInfos(); }
        if (PopupExists() && friendInfos!=null)
        {
            if (Friends.IsFriendsSupported())
            {
                InviteFriendsPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(InviteFriendsPopup)) as InviteFriendsPopup;
                popup.SetFriends(friendInfos);
                popup.onClose = onClose;
                popup.StartAnimation();
            }
            else
            {
                Debug.Log("No friends supported yet for this partner");
            }

        }
        else
        {
            InviteFriendsSimplePopup.ShowPopup(onClose);
        }

    }

    /// <summary>
    /// Logs each friend, then hands the whole list to Friends.InviteFriendsFromList.
    /// </summary>
    private static void InviteFriends(List<FriendInfo> list)
    {
        Debug.Log("Inviting friends:");
        foreach (FriendInfo friendInfo in list)
        {
            Debug.Log(friendInfo);
        }
        Friends.InviteFriendsFromList(list);
    }

    /// <summary>
    /// Both controls are optional in the prefab, hence the null checks.
    /// </summary>
    protected override void ManualStart()
    {
        if (selectAll != null)
        {
            EventDelegate.Set(selectAll.onChange,SelectAll);
        }
        if (inviteAllButton != null)
        {
            EventDelegate.Set(inviteAllButton.onClick,SendAllInvitations);
        }
    }

    /// <summary>
    /// Alternates on each toggle change. While selectedAll is false (its start value), every box is
    /// cleared and the flag is set. The next change ticks every box and clears the flag.
    /// </summary>
    private void SelectAll()
    {
        if (selectedAll)
        {
            foreach (FriendButton friendButton in friendButtonsList)
            {
                friendButton.SetCheckboxChecked(true);
            }
            selectedAll = false;
        }
        else
        {
            foreach (FriendButton friendButton in friendButtonsList)
            {
                friendButton.SetCheckboxChecked(false);
            }
            selectedAll = true;
        }
    }

    /// <summary>
    /// Sends only the ticked friends, then closes, even when none are ticked.
    /// </summary>
    private void SendAllInvitations()
    {
        InviteFriends(checkedFriends);
        Close();
    }

    internal void SetFriends(List<FriendInfo> newfriendList)
    {
        this.friendList = newfriendList;

        // The buttons and checks of an earlier showing go before the new ones are added.
        foreach (FriendButton friendButton in friendButtonsList)
        {
            NGUITools.Destroy(friendButton.gameObject);
        }
        friendButtonsList = new List<FriendButton>();
        checkedFriends.Clear();

        int x = 0;
        SyncInvitedCount();
        // The template button stays hidden in the panel; each friend gets a clone of it, which
        // AddFriendButton activates.
        NGUITools.SetActive(extistingFriendButtonPrefab.gameObject, false);

        foreach (FriendInfo friendInfo in friendList)
        {
            AddFriendButton(x, friendInfo);
            x += 1;
            // x counts the buttons made, so the loop stops after the tenth.
            if (x >= MaxFriends)
            {
                Debug.Log("Max friends displayed - recommend paging!");
                break;
            }
        }
    }

    /// <summary>
    /// Subscribed only in play mode. ManualOnDestroy removes the handler so the static delegate
    /// drops this popup.
    /// </summary>
    void Awake()
    {
        if (Application.isPlaying)
        {
		    InviteEventButton.onChangeState += SyncInvitedCount;
        }
    }

    protected override void ManualOnDestroy()
    {
        InviteEventButton.onChangeState -= SyncInvitedCount;
    }

    /// <summary>
    /// nextCondition is the smallest positive friendCount among unmet events. Example: with 12
    /// invited, the 10-friend event is met but the 13-friend test events are not, so the label
    /// shows 12 and 13. When every event is met, the label is hidden instead.
    /// </summary>
    private void SyncInvitedCount()
    {
        int invitedFriendCount = The.progress.GetInvitedFriendsCount();
        int nextCondition = Int32.MaxValue;
        bool hasNotCompleted = false;
        foreach(KeyValuePair<BonusKind, FriendEventConfig> pair in FriendEventSetup.GetEventConfigs())
        {
            FriendEventConfig config = pair.Value;
            if (!config.ConditionCompleted() && config.friendCount>0)
            {
                nextCondition = Math.Min(nextCondition, config.friendCount);
                hasNotCompleted = true;
            }
        }

        if (hasNotCompleted)
        {
           invitedTotalLabel.text = string.Format(Localization.Get("InviteAndGetNextReward"), invitedFriendCount, nextCondition);
        }
        else
        {
            NGUITools.SetActive(invitedTotalLabel.gameObject, false);
        }
    }

    /// <summary>
    /// Keeps checkedFriends free of duplicates; unticking removes the friend if present.
    /// </summary>
    void CheckboxCallback (FriendInfo friendInfo, bool Checked)
    {
        if (Checked==true)
        {
            if (!checkedFriends.Contains(friendInfo))
            {
                checkedFriends.Add(friendInfo);
            }

        }
        else
        {
            checkedFriends.Remove(friendInfo);
        }

    }

    /// <summary>
    /// Clones the hidden template under the panel, places it by slot, and wires both callbacks. It
    /// sets the friend with fixed 100 and 100 values, adds it to checkedFriends as ticked, then
    /// lets the button read its box state from that list. The added UIDragScrollView lets drags on
    /// the button scroll the list.
    /// </summary>
    void AddFriendButton(int x, FriendInfo friendInfo)
    {
        FriendButton friendButton = NGUITools.AddChild(existingFriendsPanel, extistingFriendButtonPrefab.gameObject).GetComponent<FriendButton>();
        NGUITools.SetActive(friendButton.gameObject, true);
        SetPosition(friendButton, x);
        friendButton.CheckboxCallback(CheckboxCallback);       
        friendButton.InviteCallback(InviteCallback);
        friendButton.SetFriendInfo(friendInfo, MonsterKind.None, 100, 100);
        CheckboxCallback(friendButton.friendInfo, true);
        friendButton.CheckboxCheck(checkedFriends);

        UIDragScrollView dragScrollView = friendButton.gameObject.AddComponent<UIDragScrollView>();
        dragScrollView.scrollView = scrollView;
        friendButtonsList.Add(friendButton);
    }

    /// <summary>
    /// A single invite sends a one-element list through the same path as the bulk send.
    /// </summary>
    private void InviteCallback(FriendInfo friendInfo)
    {

        List<FriendInfo> invited = new List<FriendInfo>();
        invited.Add(friendInfo);
        InviteFriends(invited);
    }

    /// <summary>
    /// Fills rows left to right: slot x sits in column x % perRow and row x / perRow. For example,
    /// slot 4 with 3 per row lands at (144, -190, -1).
    /// </summary>
    void SetPosition(FriendButton friend, int x)
    {
        friend.transform.localPosition = new Vector3((x % perRow) * spacing, (-(x / perRow)) * spacingY, -1);
        friend.slotNumber = x;
    }
}
