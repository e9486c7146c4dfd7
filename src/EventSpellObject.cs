/// <summary>
/// Shows a booster reward with three parts: the spell's localized name, a "+N" amount, and an icon.
/// The icon's sprite name is "Booster" followed by the spell kind, e.g. "BoosterKiller" for the
/// Killer spell.
/// </summary>
public class EventSpellObject : EventObject
{
    public UILabel spellName;
    public UILabel spellAmount;
    public UISprite spellIcon;
    protected override RewardType EventRewardType { get { return RewardType.BOOSTER; } }

    protected override void SyncDetails(FriendEventConfig friendEventConfig)
    {
        spellName.text = Localization.Get(friendEventConfig.spellKind.ToString());
        spellAmount.text = "+" + friendEventConfig.rewardAmount.ToString();
        spellIcon.spriteName = "Booster" + friendEventConfig.spellKind.ToString();
    }
}
