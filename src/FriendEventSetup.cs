/*
 * Builds the fixed table of friend events in a static constructor and serves it. GetEventConfigs
 * hands out the shared table itself. GetEventConfig returns one entry, but for the three
 * bonus-backed events it first overwrites that entry's reward type and amount with the bonus
 * system's current reward. Because the entries are shared objects, every holder of the table sees
 * that overwrite afterwards.
 */
using UnityEngine;

public static class FriendEventSetup
{
    private static DictionaryFixed<BonusKind, FriendEventConfig> eventConfigs;

    static FriendEventSetup()
    {
        eventConfigs = new DictionaryFixed<BonusKind, FriendEventConfig>();

        // Events 10 and 20 grant unlimited lives for 3 and 6 hours. Event40 sets no reward type,
        // so it keeps the enum's default value with an amount of 200.
        eventConfigs.Add(BonusKind.Event10, new FriendEventConfig() { eventRewardType = RewardType.UNLIMITED_LIVES, hours = 3, friendCount = 10});
        eventConfigs.Add(BonusKind.Event20, new FriendEventConfig() { eventRewardType = RewardType.UNLIMITED_LIVES, hours = 6, friendCount = 20});
        eventConfigs.Add(BonusKind.Event40, new FriendEventConfig() { rewardAmount = 200, friendCount = 40});
        // These three set only the friend count. Their type and amount stay at defaults until
        // GetEventConfig fills them from the bonus setup.
        eventConfigs.Add(BonusKind.VipBonusRubies, new FriendEventConfig() { friendCount = 50});
        eventConfigs.Add(BonusKind.ChainedBonus, new FriendEventConfig() { friendCount = 60});
        eventConfigs.Add(BonusKind.RegistrationBonus, new FriendEventConfig() { friendCount = 70});

        eventConfigs.Add(BonusKind.TestEvent1, new FriendEventConfig() {eventRewardType = RewardType.GOLD, rewardAmount = 150, friendCount = 15});
        eventConfigs.Add(BonusKind.TestEvent2, new FriendEventConfig() {eventRewardType = RewardType.STARS, rewardAmount = 14, friendCount = 14});
        eventConfigs.Add(BonusKind.TestEvent3, new FriendEventConfig() {eventRewardType = RewardType.BOOSTER, rewardAmount = 2, spellKind = SpellKind.Killer, friendCount = 13});
        eventConfigs.Add(BonusKind.TestEvent4, new FriendEventConfig() {eventRewardType = RewardType.ITEM, artifactKind = ArtifactKind.RubyRing, rewardAmount = 2, friendCount = 13});
    }

    public static DictionaryFixed<BonusKind, FriendEventConfig> GetEventConfigs()
    {
        return eventConfigs;
    }

    public static FriendEventConfig GetEventConfig(BonusKind type)
    {
        if (eventConfigs.ContainsKey(type))
        {
            FriendEventConfig config = eventConfigs[type];
            // Bonus-backed entries are refreshed on every lookup, so the shown reward follows the
            // bonus setup. ChainedBonus reads its reward with argument 1, while the other two use
            // the parameterless call.
            switch (type)
            {
                case BonusKind.VipBonusRubies:
                    Reward reward = The.bonusSetup.GetBonus(BonusKind.VipBonusRubies).GetReward();
                    config.eventRewardType = reward.rewardType;
                    config.rewardAmount = reward.amount;
                    break;
                case BonusKind.ChainedBonus:
                    Reward reward2 = The.bonusSetup.GetBonus(BonusKind.ChainedBonus).GetReward(1);
                    config.eventRewardType = reward2.rewardType;
                    config.rewardAmount = reward2.amount;
                    break;
                case BonusKind.RegistrationBonus:
                    Reward reward3 = The.bonusSetup.GetBonus(BonusKind.RegistrationBonus).GetReward();
                    config.eventRewardType = reward3.rewardType;
                    config.rewardAmount = reward3.amount;
                    break;
            }
            return config;
        }
        // Unknown kinds log an error and yield null, which EventObject.Sync answers by hiding its
        // widget.
        Debug.LogError("No config found for ID: " + type);
        return null;
    }
}
