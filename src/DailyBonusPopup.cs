using System;
using UnityEngine;

/// <summary>
/// Shows the daily bonus. The bonus is applied by whoever shows the popup.
/// </summary>
public class DailyBonusPopup : IngamePopup
{
    public UILabel rewardName;
    public UILabel rewardAmount;
    public UISprite rewardIcon;

    public static void ShowPopup(BonusResponse bonus, Action onClose)
    {
        DailyBonusPopup popup = (DailyBonusPopup)PrefabLibrary.GetPreloadedPopup(typeof(DailyBonusPopup));
        popup.rewardName.text = RewardHelper.GetRewardName(bonus, true);
        popup.rewardAmount.text = RewardHelper.GetRewardAmount(bonus, true);
        popup.rewardIcon.spriteName = RewardHelper.GetRewardSpriteName(bonus);
        popup.onClose = onClose;
        popup.StartAnimation();
    }
}
