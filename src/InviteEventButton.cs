/*
 * Drives one friend-event row. It syncs every reward widget to the row's event, shows the required
 * friend count, and sets the claim button and check mark from the saved reward status and invite
 * progress. While playing, rows subscribe to the static onChangeState delegate, so SyncAll
 * refreshes every live row at once.
 */
using UnityEngine;

/// <summary>
/// Also runs in the editor, so Awake syncs the widgets and label there. Click wiring, the
/// subscription and save lookups are limited to play mode.
/// </summary>
[ExecuteInEditMode]
public class InviteEventButton : MonoBehaviour
{
    public delegate void OnChangeState();

    public UIButton button;
    public UILabel friendConditionLabel;
    public EventGoldObject eventGoldObject;
    public EventRubyObject eventRubyObject;
    public EventArtifactObject eventArtifactObject;
    public EventSpellObject eventSpellObject;
    public EventStarObject eventStarObject;
    public EventUnlimitedLivesObject eventUnlimitedLivesObject;
    public GameObject check;
    public BonusKind eventType;

    /// <summary>
    /// Shared by all rows and by InviteFriendsPopup. Each handler is removed in OnDestroy so the
    /// static delegate does not keep destroyed objects.
    /// </summary>
    public static OnChangeState onChangeState;

    void Awake()
    {
        if (Application.isPlaying)
        {
            EventDelegate.Set(button.onClick, Claim);
            onChangeState += Sync;
        }
        Sync();
    }

    void OnDestroy()
    {
        onChangeState -= Sync;
    }

    /// <summary>
    /// Grants the reward through Saves, then resyncs so the row shows as received.
    /// </summary>
    private void Claim()
    {
        FriendEventConfig eventConfig = FriendEventSetup.GetEventConfig(eventType);
        Saves.ReceiveReward(eventConfig, eventType);
        Sync();
    }

    public static void SyncAll()
    {
        if (onChangeState != null) { onChangeState(); }
    }

    /// <summary>
    /// Each widget decides for itself whether to show, by matching the config's reward type against
    /// its own.
    /// </summary>
    void Sync()
    {
        eventGoldObject.Sync(eventType);
        eventRubyObject.Sync(eventType);
        eventArtifactObject.Sync(eventType);
        eventSpellObject.Sync(eventType);
        eventStarObject.Sync(eventType);
        eventUnlimitedLivesObject.Sync(eventType);
        
        FriendEventConfig eventConfig = FriendEventSetup.GetEventConfig(eventType);
        if (eventConfig != null)
        {
            friendConditionLabel.text = string.Format(Localization.Get("EventFriendCount"), eventConfig.friendCount);
        }

        // Three states. Already received: check shown, button off. Condition met: check shown,
        // button on. Otherwise: both off.
        if (Application.isPlaying)
	    {
		    RewardsStatus rewardStatus = Saves.GetRewardStatus(eventType);
		    if (rewardStatus.IsReceived())
		    {
			    UIUtils.SetEnabled(button, false);
			    NGUITools.SetActive(check, true);
		    }
		    else
		    {
                if (eventConfig != null && eventConfig.ConditionCompleted())
                {
                    NGUITools.SetActive(check, true);
				    UIUtils.SetEnabled(button, true);
			    }                
                else
                {
                    NGUITools.SetActive(check, false);
                    UIUtils.SetEnabled(button, false);
                }
			    
		    }
	    }
    }
}
