/// <summary>
/// Shows an unlimited-lives reward by formatting the localized EventUnlimitedLivesText with the
/// config's hours, e.g. 3; the amount is not shown.
/// </summary>
public class EventUnlimitedLivesObject : EventObject
{
    public UILabel textLabel;
    protected override RewardType EventRewardType { get { return RewardType.UNLIMITED_LIVES; } }

    protected override void SyncDetails(FriendEventConfig friendEventConfig)
    {
        textLabel.text = string.Format(Localization.Get("EventUnlimitedLivesText"), friendEventConfig.hours);
    }
}
