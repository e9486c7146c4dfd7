using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One friend in a friend picker: name, picture, a checkbox and an invite button.
/// </summary>
public class FriendButton : MonoBehaviour
{
    public UILabel nameLabel;
    public UITexture photo;
    public UIToggle checkbox;
    public UIButton inviteButton;

    public FriendInfo friendInfo;
    public int slotNumber;

    /// <summary>
    /// Shows the friend; a null friend hides the button.
    /// </summary>
    public void SetFriendInfo(FriendInfo newFriendInfo, MonsterKind monster = MonsterKind.None, int width = 100, int height = 100)
    {
        friendInfo = newFriendInfo;
        NGUITools.SetActive(gameObject, friendInfo != null);
        if (friendInfo == null)
        {
            return;
        }
        if (nameLabel != null)
        {
            nameLabel.text = friendInfo.GetFullName();
        }
        if (photo != null)
        {
            photo.width = width;
            photo.height = height;
        }
    }

    public void SetCheckboxChecked(bool on)
    {
        if (checkbox != null)
        {
            checkbox.value = on;
        }
    }

    /// <summary>
    /// Back to the first look: checked.
    /// </summary>
    public void Reset()
    {
        SetCheckboxChecked(true);
    }

    public void CheckboxCallback(Action<FriendInfo, bool> callback)
    {
        if (checkbox != null)
        {
            EventDelegate.Set(checkbox.onChange, delegate
            {
                if (friendInfo != null)
                {
                    callback(friendInfo, checkbox.value);
                }
            });
        }
    }

    public void InviteCallback(Action<FriendInfo> callback)
    {
        if (inviteButton != null)
        {
            EventDelegate.Set(inviteButton.onClick, delegate { callback(friendInfo); });
        }
    }

    /// <summary>
    /// Checked when the friend is in the list.
    /// </summary>
    public void CheckboxCheck(List<FriendInfo> checkedFriends)
    {
        SetCheckboxChecked(checkedFriends.Contains(friendInfo));
    }
}
