/*
 * Panel for levels that need a total star count. It shows total stars earned against the stars
 * required. Its button loads the first incomplete level so the player can earn more stars.
 */
using UnityEngine;

public class LevelRequirementsButtonStars : LevelRequirementsButton {
    public UILabel starPanelName;
    public UILabel starPanelDescr;
    public UIButton StarsButton;

    public override void Sync(LevelConfigAbstract newCurrentLevelConfig) {
        base.Sync(newCurrentLevelConfig);
        if (levelRequirements.IsStars()) {
            if (StarsButton != null) {
                EventDelegate.Set(StarsButton.onClick, delegate
                {
                    Debug.Log("Loading first incomplete level - earn more stars!");
                    The.scenesLogic.LoadIncompletedLevel();
                });
            }
            // {0} is the total stars across all progress and {1} is the required count.
            starPanelName.text = string.Format(Localization.Get("starsPanelName"), ProgressLogic.GetTotalStars(), levelRequirements.GetStars());
            starPanelDescr.text = string.Format(Localization.Get("starsPanelDescr"), levelRequirements.GetStars());
        } else {
            DisableButton();
        }
    }
}
