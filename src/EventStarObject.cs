/// <summary>
/// Shows a star reward by writing the config's amount as "+N", e.g. "+14".
/// </summary>
public class EventStarObject : EventObject
{
    public UILabel starAmount;
    protected override RewardType EventRewardType { get { return RewardType.STARS; } }

    protected override void SyncDetails(FriendEventConfig friendEventConfig)
    {
        starAmount.text = "+" + friendEventConfig.rewardAmount.ToString();
    }
}
