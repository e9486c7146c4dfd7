/*
 * Panel for levels that need an artifact to unlock. Its button tries to buy that artifact with
 * rubies at the campaign unlocker price and opens the buy screen if the purchase fails. Other
 * requirement kinds hide the panel.
 */
using UnityEngine;
using System;

public class LevelRequirementsButtonArtifact : LevelRequirementsButton {
    public UIButton BuyCampaignButton;

    public UILabel buyCampaignsDescr;

    public override void Sync(LevelConfigAbstract newCurrentLevelConfig) {
        base.Sync(newCurrentLevelConfig);

        if (levelRequirements.IsArtifact()) {
            if (BuyCampaignButton != null) {
                // EventDelegate.Set replaces the button's handlers, so repeated Syncs don't stack
                // clicks.
                EventDelegate.Set(BuyCampaignButton.onClick, delegate { BuyCampaign(); });
            }

            if (levelRequirements.IsArtifact() && levelRequirements.GetArtifact() == ArtifactKind.UnlockerRuby) {
                // The price text is filled only for the UnlockerRuby artifact; other artifacts
                // keep the label's existing text.
                buyCampaignsDescr.text = string.Format(Localization.Get("buyCampaignsDescr"), The.rubySetup.CampaignUnlockerPrice + " [ruby]");
            }
        } else {
            DisableButton();
        }
    }

    void BuyCampaign(Action onCompleted = null) {
        if (!Wealth.BuyArtifactForRubies(The.rubySetup.CampaignUnlockerPrice, levelRequirements.GetArtifact())) {
            BuyScreenNew.ShowPopup(null);
        }
    }
}
