/// <summary>
/// Shows the gold reward of a friend event: it claims the GOLD type and writes the amount as "+N",
/// e.g. "+150".
/// </summary>
public class EventGoldObject : EventObject
{
    public UILabel goldAmount;
    protected override RewardType EventRewardType { get { return RewardType.GOLD; } }

    protected override void SyncDetails(FriendEventConfig friendEventConfig)
    {
        goldAmount.text = "+" + friendEventConfig.rewardAmount.ToString();
    }
}
