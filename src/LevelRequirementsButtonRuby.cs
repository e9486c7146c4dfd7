/*
 * Panel for levels that need a ruby amount. It shows rubies owned against rubies required, and its
 * button opens the buy screen.
 */
using UnityEngine;

public class LevelRequirementsButtonRuby : LevelRequirementsButton {
    public UILabel rubyPanelName;
    public UILabel rubyPanelDescr;
    public UIButton RubyButton;

    public override void Sync(LevelConfigAbstract newCurrentLevelConfig) {
        base.Sync(newCurrentLevelConfig);
        if (levelRequirements.IsRuby()) {
            if (RubyButton != null) {
                EventDelegate.Set(RubyButton.onClick, Buy);
            }

            // {0} is the player's current rubies and {1} is the requirement.
            rubyPanelName.text = string.Format(Localization.Get("rubyPanelName"), Wealth.Get(WealthType.RUBIES), levelRequirements.GetRuby());
            rubyPanelDescr.text = string.Format(Localization.Get("rubyPanelDescr"), levelRequirements.GetRuby());
        } else {
            DisableButton();

        }
    }

    void Buy() {
        BuyScreenNew.ShowPopup(null);
    }

}
