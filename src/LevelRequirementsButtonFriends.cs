/*
 * Panel for levels that need a number of friends. Its labels show the current friend count against
 * the required count, and its invite buttons lead into the invite flow. Invite first offers an
 * optional login if login is possible, then opens the invite popup. Otherwise it invites directly
 * if friends are supported, or shows a warning.
 */
using UnityEngine;

public class LevelRequirementsButtonFriends : LevelRequirementsButton {
    public UILabel friendsPanelName;
    public UILabel friendsPanelDescr;
    public UIButton InviteFriendsButton;

    public InviteButtons inviteButtons;

    public override void Sync(LevelConfigAbstract newCurrentLevelConfig) {
        base.Sync(newCurrentLevelConfig);
        if (levelRequirements.IsFriends()) {
            // The invite buttons are generated only on the first Sync and reused after that; later
            // Syncs only rebind their action.
            if (inviteButtons == null) {
                inviteButtons = InviteButtons.Generate(gameObject, InviteFriendsButton, Invite);
            }
            inviteButtons.SyncInviteButton(Invite);

            // The format receives the current friend count as {0} and the required count as {1}.
            friendsPanelName.text = string.Format(Localization.Get("friendsPanelName"), Friends.GetFriendsCount(), levelRequirements.GetFriends());
            friendsPanelDescr.text = string.Format(Localization.Get("friendsPanelDescr"), levelRequirements.GetFriends());
        } else {
            DisableButton();
        }
    }

    void Invite() {
        // When login is possible, InviteFriends is passed as the callback, so the invite popup
        // opens through the login popup rather than here.
        if (Auth.CanLogin()) {
            LoginPopup.ShowPopup(InviteFriends, loginMandatory: false);
        } else {
            if (Friends.IsFriendsSupported()) {
                InviteFriends();
            } else {
                Debug.LogError("Leaderboards disabled/Friends disabled/Login disabled");
                SmallItemPopup.ShowPopup(Icons.Warning, "Friends not supported!");
            }
        }
    }

    void InviteFriends() {
        InviteFriendsPopup.ShowPopup(random: false);
    }
}
