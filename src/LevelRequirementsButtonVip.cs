/*
 * Panel for levels that need a VIP account. Its button starts a purchase of the premium account;
 * other requirement kinds hide the panel.
 */
using UnityEngine;

public class LevelRequirementsButtonVip : LevelRequirementsButton {

    public UIButton VipButton;
    public UILabel vipButtonLabel;

    public override void Sync(LevelConfigAbstract newCurrentLevelConfig) {
        base.Sync(newCurrentLevelConfig);
        if (levelRequirements.IsVip()) {
            if (VipButton != null) {
                EventDelegate.Set(VipButton.onClick, delegate
                {
                    Payments.Purchase(PurchaseKind.premium_account);
                });
            }
        } else {
            DisableButton();
        }
    }


}
