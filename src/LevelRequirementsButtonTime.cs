/*
 * Panel for levels that unlock after a time. It counts down the remaining seconds and re-runs Sync
 * when the countdown triggers its sync action.
 */
using UnityEngine;

public class LevelRequirementsButtonTime : LevelRequirementsButton {
    public CountDown timeCountdown;

    public override void Sync(LevelConfigAbstract newCurrentLevelConfig) {
        base.Sync(newCurrentLevelConfig);

        if (levelRequirements.IsTime()) {
            // Remaining time is the unlock time minus the current Unix time, clamped at 0, so a
            // past unlock time shows zero.
            timeCountdown.SetTimer(Mathf.Max(0f, levelRequirements.GetTime(currentLevelConfig.Campaign, currentLevelConfig.Index) - Utils.GetUnixTime()));
            timeCountdown.SetSyncAction(ReSync);
        } else {
            DisableButton();
        }
    }
}
