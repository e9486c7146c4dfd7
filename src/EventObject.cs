/*
 * Base for the reward widgets of a friend event. Sync looks up the event's config and shows the
 * object only when the config's reward type equals the type the subclass claims. The subclass then
 * fills its labels in SyncDetails.
 */
using UnityEngine;

public class EventObject : MonoBehaviour
{
    protected virtual RewardType EventRewardType { get { return RewardType.RUBIES; } }

    public void Sync(BonusKind eventType)
    {
        FriendEventConfig eventConfig = FriendEventSetup.GetEventConfig(eventType);
        if (eventConfig == null)
        {
            Debug.LogWarning("No event config for:" + eventType);
            Disable();
            return;
        }
        // A missing config hides the widget after a warning. A type mismatch hides it silently, so
        // widgets of other reward types stay hidden.
        if (eventConfig.eventRewardType == EventRewardType)
        {
            Enable();
            SyncDetails(eventConfig);
        }
        else
        {
            Disable();
        }
    }

    protected virtual void SyncDetails(FriendEventConfig friendEventConfig)
    {
        Debug.Log("Sync details virtual!");
    }

    protected void Enable()
    {
        NGUITools.SetActive(gameObject, true);
    }

    protected void Disable()
    {
        NGUITools.SetActive(gameObject, false);
    }
}
