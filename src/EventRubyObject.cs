/// <summary>
/// Shows a ruby reward by writing the config's amount as "+N" into its label.
/// </summary>
public class EventRubyObject : EventObject
{
    public UILabel rubyAmount;
    protected override RewardType EventRewardType { get { return RewardType.RUBIES; } }

    protected override void SyncDetails(FriendEventConfig friendEventConfig)
    {
        rubyAmount.text = "+" + friendEventConfig.rewardAmount.ToString();
    }
}
