/*
 * Holds one friend-invite event: its reward details and the number of invited friends needed to
 * reach it.
 */
using UnityEngine;

public class FriendEventConfig
{
    public RewardType eventRewardType;
    public int friendCount;
    public ArtifactKind artifactKind;
    public SpellKind spellKind;
    public int hours;
    public int rewardAmount = 1;

    /// <summary>
    /// True once invited friends reach friendCount, e.g. 10 invited meets 10; false when progress
    /// is not loaded.
    /// </summary>
    public bool ConditionCompleted()
    {
        if (The.progress == null)
        {
            Debug.LogWarning("Null progress");
            return false;
        }
        if (The.progress.GetInvitedFriendsCount() >= friendCount)
        {
            return true;
        }
        return false;
    }
}
