/*
 * Base class for a level-requirement panel. Sync stores the level config and looks up its
 * requirement by campaign and index. Each subclass calls base.Sync first, then either fills its
 * panel or hides itself with DisableButton.
 */
using UnityEngine;
using System;

public class LevelRequirementsButton : MonoBehaviour {
    public LevelRequirements levelRequirements;

    internal LevelConfigAbstract currentLevelConfig;

    public virtual void Sync(LevelConfigAbstract newCurrentLevelConfig) {
        currentLevelConfig = newCurrentLevelConfig;
        levelRequirements = The.campaignSetup.GetRequirement(currentLevelConfig.Campaign, currentLevelConfig.Index);
        Debug.Log("Virtual sync:" + levelRequirements);
    }

    internal void DisableButton() {
        Debug.Log("Disabling:" + this.name, this.gameObject);
        NGUITools.SetActive(this.gameObject, false);
    }

    internal void Close() {
    }

    /// <summary>
    /// ReSync repeats Sync with the stored config, so it needs an earlier Sync call.
    /// </summary>
    internal void ReSync() {
        Sync(currentLevelConfig);
    }
}
