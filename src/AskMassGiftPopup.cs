/*
 * Builds a grid of friend buttons, fills each with a different friend drawn at random from those
 * who can get a request of the current gift type, and sends a gift request for the ones that are
 * checked. ShowPopup sets giftType before UpdateFriendList, because ResetRandomFriends filters the
 * pool by that type. UpdateFriendList refills the pool and clears checkedFriends. It then reuses
 * buttons it already tracks, adopts FriendButton children already under the panel, or creates new
 * buttons from a prefab. Each button that gets a friend starts checked. CheckboxCallback keeps
 * checkedFriends in step with the toggles, and the send button hands that list to RequestGifts.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AskMassGiftPopup : IngamePopup {

    public FriendButton extistingFriendButtonPrefab;
    public GameObject existingFriendsPanel;
    public UIButton sendGiftsButton;
    public UIToggle selectAll;
    /// <summary>
    /// Flipped by SelectAll on every toggle change. Starting false means the first change unchecks
    /// all buttons, which start checked, and the next change checks them again.
    /// </summary>
    private bool selectedAll = false;

    /// <summary>
    /// Pool of candidate friends keyed by uid. GetRandomFriend removes each friend it returns, so
    /// within one refresh no friend fills two buttons.
    /// </summary>
    private DictionaryFixed<string, FriendInfo> availableRandomFriends = new DictionaryFixed<string, FriendInfo>();
    private List<FriendInfo> checkedFriends = new List<FriendInfo>();

    private List<FriendButton> friendButtonsList = new List<FriendButton>();
    /// <summary>
    /// Layout values for SetPosition: column step, row step and the local position of the first
    /// slot.
    /// </summary>
    public int spacing = 144, spacingY = 190, paddingX = -144, paddingY = 90;
    public int maxItemCount = 6;
    /// <summary>
    /// Set by ResetRandomFriends to the smaller of maxItemCount and the pool size; zero makes the
    /// popup close.
    /// </summary>
    private int totalFriendsFound = 6;

    internal GiftType giftType = GiftType.GIFT;

    public static void ShowPopup(GiftType giftType = GiftType.GIFT) {
        var giftPopup = (AskMassGiftPopup)PrefabLibrary.GetPreloadedPopup(typeof(AskMassGiftPopup));
        giftPopup.giftType = giftType;
        giftPopup.StartAnimation();
        giftPopup.UpdateFriendList();
    }

    protected override void ManualStart() {
        if (selectAll != null) {
            EventDelegate.Set(selectAll.onChange, SelectAll);
        }

        // The lambda reads checkedFriends and giftType when clicked, so it sends whatever is
        // checked at that moment. Close is handed on as the callback of the success message.
        EventDelegate.Set(sendGiftsButton.onClick, () => RequestGifts(checkedFriends, giftType, Close));
    }

    void SelectAll() {
        if (selectedAll) {
            foreach(var i in friendButtonsList) {
                i.SetCheckboxChecked(true);
            }
            selectedAll = false;
        } else {
            foreach(var i in friendButtonsList) {
                i.SetCheckboxChecked(false);
            }
            selectedAll = true;
        }
    }
    /// <summary>
    /// Always asks for confirmation first; doOnOK runs only when Send is pressed. One friend gets a
    /// message with their full name; any other count, zero included, gets the generic text. With
    /// zero checked, doOnOK shows PickFriend and no request is sent. closePopup is given only to
    /// the success message, so the picker stays open in that case.
    /// </summary>
    public static void RequestGifts(List<FriendInfo> checkedFriends, GiftType giftType, Action closePopup = null) {
        Action doOnOK = delegate {
            if (checkedFriends.Count > 0) {
                Friends.GiveGiftRequest(checkedFriends, giftType);
                SmallItemPopup.ShowPopup(Icons.Gift, string.Format(Localization.Get("GiftRequestWasSent"), checkedFriends.Count), closePopup);
            } else {
                SmallItemPopup.ShowPopup(Icons.Gift, Localization.Get("PickFriend"));
            }
        };
        var useConfirmation = true;
        if (useConfirmation) {
            if (checkedFriends.Count == 1) {
                SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Gift, IconSize.Normal), Localization.Get("PopupTitleConfirm"),
                    string.Format(Localization.Get("RequestConfirmPopupOneFriend"),
                        checkedFriends[0].GetFullName()), Localization.Get("ConfirmButtonSend"), doOnOK, Localization.Get("ConfirmButtonCancel"), null
                );
            } else {
                SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Gift, IconSize.Normal), Localization.Get("PopupTitleConfirm"),
                    Localization.Get("RequestConfirmPopupMultipleFriends"), Localization.Get("ConfirmButtonSend"), doOnOK, Localization.Get("ConfirmButtonCancel"), null
                );
            }
        } else if (doOnOK != null) {
            doOnOK();
        }
    }

    internal void UpdateFriendList() {
        ResetRandomFriends();
        // Only the friends shown now start checked.
        checkedFriends.Clear();
        // Buttons already tracked: each gets a new friend and is reset. Its checkbox callback was
        // registered when it was first added.
        if (friendButtonsList != null && friendButtonsList.Count > 0) {
            Debug.Log("friend list not empty!");
            foreach (var item in friendButtonsList) {
                item.SetFriendInfo(GetRandomFriend());
                item.Reset();
                // A button left without a friend, because the pool ran out, is not added to
                // checkedFriends.
                if (item.friendInfo != null) CheckboxCallback(item.friendInfo, true);
            }
        } else if (existingFriendsPanel.transform.childCount > 0) {
            Debug.Log("Children found, but list is empty");
            int x = 0;
            // Adopts existing children in their hierarchy order, placing each in slot x and
            // registering the checkbox callback once, as AddFriendButton does for new buttons.
            foreach (var item in existingFriendsPanel.GetComponentsInChildren<FriendButton>()) {
                SetPosition(item, x);
                friendButtonsList.Add(item);
                item.Reset();
                item.SetFriendInfo(GetRandomFriend());
                item.CheckboxCallback(CheckboxCallback);
                if (item.friendInfo != null) CheckboxCallback(item.friendInfo, true);
                x++;
            }
        } else {
            AddFriendButtons();
        }
    }

    /// <summary>
    /// Returns null on an empty pool. Copies the values into a list to index them. Range with int
    /// bounds excludes the upper one, so a pool of 4 yields index 0 to 3.
    /// </summary>
    private FriendInfo GetRandomFriend() {
        if (availableRandomFriends.Count == 0) {
            Debug.Log("Available friends count = 0");
            return null;
        }
        var randomValue = UnityEngine.Random.Range(0, availableRandomFriends.Count);
        var friendList = new List<FriendInfo>(availableRandomFriends.Values);
        var friend = friendList[randomValue];
        availableRandomFriends.Remove(friend.uid);
        return friend;
    }

    /// <summary>
    /// Online friends who can get the request come first. Offline ones join only when fewer than 6
    /// qualify online and not every friend is already in the pool. For example, with 2 of 10
    /// friends qualifying online, all qualifying offline friends are added and the draw then mixes
    /// both groups.
    /// </summary>
    private void ResetRandomFriends() {
        availableRandomFriends.Clear();
        totalFriendsFound = 0;

        // pick friends who are online
        foreach (var i in Friends.GetFriends()) {
            if (i.online && i.CanRequest(giftType)) {
                availableRandomFriends[i.uid] = i;
            }
        }
        // if not enough friends online, we can try offline friends
        if (availableRandomFriends.Count < 6 && availableRandomFriends.Count < Friends.GetFriends().Count) {
            foreach (var i in Friends.GetFriends()) {
                if (!i.online && i.CanRequest(giftType)) {
                    availableRandomFriends[i.uid] = i;
                }
            }
        }
        // An empty pool shows the invite popup. Close is called below as well, because
        // totalFriendsFound comes out as 0.
        if (availableRandomFriends.Count == 0) {
            GiftNotSentInvitePopup.ShowPopup(Close);
            Debug.Log("No friends found to ask lives!!");
        }
        // For example, maxItemCount 6 and a pool of 9 gives 6; a pool of 4 gives 4.
        totalFriendsFound = System.Math.Min(maxItemCount, availableRandomFriends.Count);
        if (totalFriendsFound == 0) {
            Close();
        }
    }

    /// <summary>
    /// Starts a fresh list. AddFriendButton adds nothing once the pool is empty, so a small pool
    /// gives fewer than maxItemCount buttons.
    /// </summary>
    private void AddFriendButtons() {
        friendButtonsList = new List<FriendButton>();
        for (int i = 0; i < maxItemCount; i++) {
            AddFriendButton(i);
        }
    }

    /// <summary>
    /// The Contains check keeps a friend from being listed twice when the same friend is checked
    /// again.
    /// </summary>
    void CheckboxCallback(FriendInfo friendInfo, bool Checked) {
        if (Checked) {
            if (!checkedFriends.Contains(friendInfo)) {
                checkedFriends.Add(friendInfo);
            }
        } else {
            checkedFriends.Remove(friendInfo);
        }
    }

    /// <summary>
    /// The prefab set on the popup wins; otherwise the shared one from GuiSettings is used.
    /// </summary>
    GameObject GetFriendPickPrefab() {
        if (extistingFriendButtonPrefab != null) {
            return extistingFriendButtonPrefab.gameObject;
        }
        return GuiSettings.GetFriendPickPrefab();
    }

    private void AddFriendButton(int x) {
        if (GetFriendPickPrefab() == null) {
            Debug.LogError("Friend prefab is null!");
            return;
        }
        var friendInfo = GetRandomFriend();
        if (friendInfo != null) {
            var friend = NGUITools.AddChild(existingFriendsPanel, GetFriendPickPrefab()).GetComponent<FriendButton>();
            SetPosition(friend, x);
            friend.CheckboxCallback(CheckboxCallback);
            friend.SetFriendInfo(friendInfo);
            CheckboxCallback(friend.friendInfo, true); // check, becouse we might have left checkmarks before - at randomly previously chosen friends in if (enough or not) checks
            friend.CheckboxCheck(checkedFriends); // see if exists in old list
            friendButtonsList.Add(friend);
        }
    }

    /// <summary>
    /// Columns equal maxItemCount / 2, or 3 when that is 0. With maxItemCount 6, slot 4 is column
    /// 1, row 1, so it sits at (-144 + 144, 90 - 190) = (0, -100). z stays -1.
    /// </summary>
    private void SetPosition(FriendButton friend, int x) {
        var middle = maxItemCount / 2;
        if (middle == 0) {
            middle = 3;
        }
        friend.transform.localPosition = new Vector3(paddingX + (x % middle) * spacing, paddingY - (x / middle) * spacingY, -1);
        friend.slotNumber = x;
    }

    public void SetFriends() {
    }
}
