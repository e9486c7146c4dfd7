/*
 * Turns a reward description into wealth changes, display text, sprite names and popups. The
 * Process overloads all funnel into the one taking enum kinds and hours. Their input comes from a
 * bonus response, a friend-event config, or raw strings parsed into enums. That core switch
 * credits rubies and lives through Wealth, adds boosters through GlobalLogic and grants a timed
 * unlimited-lives enchant. The text helpers format an amount with either a localized name or an
 * inline icon tag.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class RewardHelper
{
    public static void Process(BonusResponse bonus)
    {
        // The booster and artifact kinds are only read when the reward type needs them, so other
        // rewards never touch those getters; an unlimited-lives bonus gives its amount in hours.
        Process(bonus.rewardType, bonus.amount, 
                bonus.rewardType == RewardType.BOOSTER? bonus.GetSpellKind() : SpellKind.None,
                bonus.rewardType == RewardType.ITEM ? bonus.GetArtifactKind() : ArtifactKind.None,
                bonus.rewardType == RewardType.UNLIMITED_LIVES ? bonus.amount : 0);   
    }

    /// <summary>
    /// The config supplies all five values as they stand, with no filtering by reward type.
    /// </summary>
    public static void Process(FriendEventConfig friendEventConfig)
    {
        Process(friendEventConfig.eventRewardType, friendEventConfig.rewardAmount,
            friendEventConfig.spellKind, friendEventConfig.artifactKind, friendEventConfig.hours );
    }

    /// <summary>
    /// For UNLIMITED_LIVES the duration comes from hours, not amount; for example, hours 24 gives
    /// an enchant lasting one day.
    /// </summary>
    public static void Process(RewardType rewardType, int amount, 
        SpellKind boosterType, ArtifactKind artifactKind, int hours)
    {
        switch (rewardType)
        {
            case RewardType.GOLD:
                break;
            case RewardType.STARS:
                break;
            case RewardType.ITEM:
                break;
            case RewardType.UNLIMITED_LIVES:
                // Unlike the Add cases, this one calls SaveCurrentState itself after granting the
                // enchant.
                Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, TimeSpan.FromHours(hours));
                Wealth.SaveCurrentState();
                break;
            case RewardType.RUBIES:
                  // Rubies and lives are both booked as bonus income.
                  Wealth.Add(WealthType.RUBIES, amount, TransactionType.BonusIncome);
                break;
            case RewardType.LIFE:
                Wealth.Add(WealthType.LIVES, amount, TransactionType.BonusIncome);
                break;
            case RewardType.BOOSTER:
                GlobalLogic.AddBoosterCount(boosterType, amount);
                break;
        }
    }

    /// <summary>
    /// For the plain currencies the text is the amount plus either a localized name keyed by the
    /// reward type or an icon tag; for example, 5 rubies with icons gives "5 [ruby]". Items and
    /// boosters ignore icons and show a count only above 1.
    /// </summary>
    public static string GetRewardName(BonusResponse bonus, bool icons = false)
    {
        switch (bonus.rewardType)
        {
            case RewardType.RUBIES:
            case RewardType.GOLD:
            case RewardType.LIFE:
            case RewardType.STARS:
            case RewardType.UNLIMITED_LIVES:
                if (!icons) return  bonus.amount + " " + Localization.Get(bonus.rewardType.ToString());
                return bonus.amount + " " + GetFontIcon(bonus.rewardType) + string.Empty;
            case RewardType.ITEM:
                if (bonus.amount > 1)
                    return bonus.amount + " " +  Localization.Get(bonus.GetArtifactKind().ToString());
                return  Localization.Get(bonus.GetArtifactKind().ToString());
            case RewardType.BOOSTER:
                // Booster names go through LanguageUtils.GetUnits with the count, so the unit word
                // can agree with the number; a single booster is named without a count.
                if (bonus.amount > 1)
                    return bonus.amount + " " +  LanguageUtils.GetUnits(bonus.amount, bonus.GetSpellKind().ToString() );
                 return LanguageUtils.GetUnits(1, bonus.GetSpellKind().ToString());
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns just the number. Items and boosters give an empty string for an amount of 1 or less,
    /// matching how GetRewardName omits the count.
    /// </summary>
    public static string GetRewardAmount(BonusResponse bonus, bool icons = false)
    {
        switch (bonus.rewardType)
        {
            case RewardType.RUBIES:
            case RewardType.GOLD:
            case RewardType.LIFE:
            case RewardType.STARS:
            case RewardType.UNLIMITED_LIVES:
                return bonus.amount.ToString();
            case RewardType.ITEM:
            case RewardType.BOOSTER:
                if (bonus.amount > 1)
                    return bonus.amount.ToString();
                return string.Empty;
        }

        return string.Empty;
    }

    /// <summary>
    /// Tags are placed inline in text; items and boosters have none.
    /// </summary>
    private static string GetFontIcon(RewardType rewardType)
    {
        switch (rewardType)
        {
            case RewardType.RUBIES:
                return "[ruby]";
            case RewardType.GOLD:
                return "[gold]";
            case RewardType.ITEM:
                return string.Empty;
            case RewardType.LIFE:
                return "[life]";
            case RewardType.STARS:
                return "[star]";
            case RewardType.UNLIMITED_LIVES:
                return "[unlimited]";
            case RewardType.BOOSTER:
                return string.Empty;
        }

        return string.Empty;
    }

    /// <summary>
    /// Currencies use IconsHelper icons, while items use the artifact kind's name and boosters use
    /// "Booster" followed by the spell kind's name; for example, a kind named X gives "BoosterX".
    /// </summary>
    public static string GetRewardSpriteName(BonusResponse bonus)
    {
        switch (bonus.rewardType)
        {
            case RewardType.LIFE:
                return IconsHelper.Get(Icons.Life);
            case RewardType.STARS:
                return IconsHelper.Get(Icons.Star);
            case RewardType.UNLIMITED_LIVES:
                return IconsHelper.Get(Icons.LifeUnlimited);
            case RewardType.RUBIES:
                return IconsHelper.Get(Icons.Ruby);
            case RewardType.GOLD:
                return IconsHelper.Get(Icons.Gold);
            case RewardType.ITEM:
                return bonus.GetArtifactKind().ToString();
            case RewardType.BOOSTER:
                return "Booster" + bonus.GetSpellKind();
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Chained daily bonuses get their own popup. Referral, daily, one-time and VIP bonuses pick a
    /// popup by reward type. Other bonus types show nothing, and onClose is then not called here.
    /// </summary>
    public static void ShowPopup(BonusResponse bonusResponse, Action onClose)
    {
        switch (bonusResponse.bonusType)
        {
            case BonusType.PER_DAY_CHAINED: 
                DailyBonusPopup.ShowPopup(bonusResponse, onClose);
                break;
            case BonusType.REFERRAL:
            case BonusType.PER_DAY:
            case BonusType.ONE_TIME:
            case BonusType.VIP:
                switch (bonusResponse.rewardType)
                {
                    case RewardType.UNLIMITED_LIVES:
                        // Unlimited lives and boosters share the small popup, which is fed the
                        // sprite name and the icon-free text name.
                        SmallItemPopup.ShowPopup(GetRewardSpriteName(bonusResponse), GetRewardName(bonusResponse), onClose);
                        break;
                    case RewardType.BOOSTER:
                        SmallItemPopup.ShowPopup(GetRewardSpriteName(bonusResponse), GetRewardName(bonusResponse), onClose);
                        break;
                    case RewardType.RUBIES:
                        BonusPopupRuby.ShowPopup(bonusResponse, onClose);
                        break;
                    case RewardType.STARS:
                        BonusPopupStars.ShowPopup(bonusResponse, onClose);
                        break;
                    case RewardType.GOLD:
                        BonusPopupGold.ShowPopup(bonusResponse, onClose);
                        break;
                    case RewardType.LIFE:
                        BonusPopupLife.ShowPopup(bonusResponse, onClose);
                        break;
                    case RewardType.ITEM:
                        BonusPopupArtifact.ShowPopup(bonusResponse, onClose);
                        break;
                }
                break;
        }
    }

    
    /// <summary>
    /// Overload for string kinds: the booster or artifact name is parsed with Enum.Parse, which
    /// throws on an unknown name.
    /// </summary>
    public static void Process(RewardType type, int amount, string boosterType, string artifact)
    {
        SpellKind spellKind = SpellKind.None;
        ArtifactKind artifactKind = ArtifactKind.None;
        if (type == RewardType.BOOSTER)
        {
            spellKind = (SpellKind)Enum.Parse(typeof(SpellKind), boosterType);
            Process(type, amount, spellKind, artifactKind, 0);
        }
        else if (type == RewardType.ITEM)
        {
            artifactKind = (ArtifactKind) Enum.Parse(typeof (ArtifactKind), artifact);
      
            // For items the count passed on is 1, and amount goes into the hours argument.
            Process(type, 1, spellKind, artifactKind, amount);
        }
        else
        {
            // Other types pass amount through, and UNLIMITED_LIVES also uses it as the hour count.
            Process(type, amount, spellKind, artifactKind, type == RewardType.UNLIMITED_LIVES ? amount : 0);
        }
    }
}
