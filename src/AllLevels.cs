/*
 * Builds each campaign's level lists from a prefab-held list of level configs. Where a level has
 * JSON cached in PlayerPrefs and the stored hash matches, that JSON replaces the bundled config.
 * InitializeLevels creates one persistent instance and calls Initialize, which sorts the configs,
 * fills the campaign lists and notifies star and campaign listeners. Outside the editor and web
 * player, and when updates are enabled, it also starts a loop that polls a server every ten
 * minutes. An accepted server reply is cached, its version is saved, and the lists are cleared and
 * refilled. The static levelsFilled flag keeps the fill from repeating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class AllLevels : MonoBehaviour
{
    /// <summary>
    /// Bundled level configs. They may hold nulls, which sorting puts last and FillLevels logs as
    /// errors.
    /// </summary>
    public List<LevelConfigAbstract> Levels;

    /// <summary>
    /// Single instance made by InitializeLevels; while it is set, further InitializeLevels calls
    /// return at once.
    /// </summary>
    public static AllLevels instance;
    /// <summary>
    /// Set once the campaign lists hold these levels; ClearLevels resets it so Initialize can fill
    /// them again.
    /// </summary>
    public static bool levelsFilled = false;

	private void Awake()
	{
        // Because of ExecuteInEditMode this runs in the editor too, so missing level indices are
        // reported there.
        SortLevels();
	}

    /// <summary>
    /// Highest version among the bundled configs, lowered when a cached level is broken. It is the
    /// default version sent to the server when Prefs holds none.
    /// </summary>
    private static int installedLevelsVersion;

    internal void Initialize()
    {
        // Try always filling the levels in case if it was cleared already
        if (Application.platform == RuntimePlatform.FlashPlayer && levelsFilled)
        {
            // Emptying the lists first keeps the refill below from adding every level a second
            // time.
            ClearLevels();
        }

        if(!levelsFilled)
        {
            // Reset before FillLevels so the version is recomputed from the current configs rather
            // than kept from an earlier fill.
            installedLevelsVersion = 0;
            SortLevels();
            FillLevels();

            if (The.setup.levelUpdatesEnabled
                && !Application.isEditor
                && !Utils.IsWebPlayer())
            {
                StartLevelsUpdate();    
            }

            // Listeners are told only after the lists are filled, so star and campaign counts read
            // the new levels.
            GuiBase.UpdateResourceListeners(ResourceType.Star, "Updating stars on filled Campaign Levels");
            GuiBase.UpdateResourceListeners(ResourceType.Campaigns, "Updating stars for campaign on filled Campaign Levels");

            levelsFilled = true;
        }
    }

    /// <summary>
    /// Guards against starting a second polling loop; nothing here clears it.
    /// </summary>
    private bool updatingProcess;

    private void StartLevelsUpdate()
    {
        if (updatingProcess)
        {
            return;
        }

        updatingProcess = true;

        StartCoroutine(UpdateLevelsFromServerLoop());
    }

    private IEnumerator UpdateLevelsFromServerLoop()
    {
        while (true)
        {
            // Waits for one request to finish before the 600-second pause, so requests never
            // overlap.
            yield return StartCoroutine(UpdateLevelsFromServer());
            yield return new WaitForSeconds(60 * 10);
        }
    }

    /// <summary>
    /// Orders nulls last, then by the campaign's numeric value, then by Index. For example,
    /// campaign 0 index 5 sorts before campaign 1 index 1 because 0 - 1 is negative.
    /// </summary>
    static Comparison<LevelConfigAbstract> levelOrder = (LevelConfigAbstract config1, LevelConfigAbstract config2) => 
    {
        if (config1 == null && config2 == null) return 0;
        if (config1 == null) return 1;
        if (config2 == null) return -1;

        if (config1.Campaign != config2.Campaign)
        {
            return (int)config1.Campaign - (int)config2.Campaign;
        }

        return config1.Index - config2.Index; 
    };

    static void ClearLevels()
    {
        // Also clears the filled flag, so a later Initialize fills the lists again.
        levelsFilled = false;
        foreach (var campaign in The.campaignSetup.Campaigns)
        {
            campaign.Value.Levels.Clear();
        }
    }

    void FillLevels()
    {
        foreach (var levelConfig in Levels)
        {
            if (levelConfig != null)
            {
                // The version is taken from the bundled config, not from any override that
                // replaces it.
                installedLevelsVersion = Mathf.Max(levelConfig.version, installedLevelsVersion);

                LevelConfigAbstract effectiveConfig = levelConfig;
                // The override is looked up by the bundled config's IndexTotal. The list is still
                // chosen by the bundled config's Campaign, even when an override replaces it.
                LevelConfigAbstract levelOverride = GetLevelOverride(effectiveConfig);
                if (levelOverride != null)
                {
                    effectiveConfig = levelOverride;
                }

                The.campaignSetup.Campaigns[levelConfig.Campaign].Levels.Add(effectiveConfig);
            }
            else
            {
                Debug.LogError("Level null in " + transform.name);
            }
        }
    }

    IEnumerator UpdateLevelsFromServer()
    {
        // A saved version takes precedence over the bundled one; the request URL is built from the
        // bundle id and this version.
        int currentVersion = Prefs.GetInt(PrefsKind.levelsVersion, installedLevelsVersion);
        Debug.Log("levelsVersion " + currentVersion);
        WWW updateLevelsFromServer = new WWW(The.setup.GetLevelUpdateUrl(The.config.bundleID, currentVersion));
        yield return updateLevelsFromServer;

        try
        {
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            // Reply layout: level JSON entries separated by the delimiter line, with a hash as the
            // last entry. Empty pieces are dropped.
            string[] levels = updateLevelsFromServer.text.Split(new string[]{"\n{DELIMITER}\n"}, StringSplitOptions.RemoveEmptyEntries);

            if (levels.Length <= 0)
            {
                Debug.LogWarning("No response from levels server");
                yield break;
            }

            int maxVersion = 0;
            int updated = 0;
            System.Text.StringBuilder hashSource = new System.Text.StringBuilder();
            // Stops before the last entry, which is the hash. Each parsed level is cached right
            // away by SetLevelOverride, before the hash is compared.
            for(int i = 0; i < levels.Length - 1; i++)
            {
                string json = levels[i];
                LevelConfigAbstract level = GlobalLogic.CreateLevelFromJson(json);
                if(level != null)
                {
                    Debug.Log("Updated " + level.IndexTotal + " " + level.Name + " " + level.version);
                    SetLevelOverride(level, json);
                    maxVersion = Mathf.Max(level.version, maxVersion);
                    // Builds the text that the server hash is checked against. For example,
                    // versions 3 then 5 give "3;5;"; levels that fail to parse add nothing.
                    hashSource.AppendFormat("{0};", level.version.ToString());
                    ++updated;
                }
                else
                {
                    Debug.LogError("Cannot parse level " + json);
                }
            }

            string hash = Encryption.Sha1ToBase64(hashSource.ToString());
            string serverHash = levels[levels.Length - 1];

            // The hash check gates only the version save and the refill. With zero parsed levels
            // nothing is saved, even on a match.
            if (hash == serverHash)
            {
                Debug.Log("Updated count " + updated + " at version " + maxVersion);
                if(updated > 0)
                {
                    Prefs.SetInt(PrefsKind.levelsVersion, maxVersion);
                    Prefs.Save();

                    ClearLevels();
                    FillLevels();
                }
            }
            else
            {
                Debug.LogWarning("Hashes are not equal " + hash + " != " + serverHash);
            }
        }
        catch(Exception e)
        {
            Debug.LogError(e);
        }
    }

    void SetLevelOverride(LevelConfigAbstract level, string json)
    {
        // The JSON and its hash both live in PlayerPrefs under keys built from IndexTotal, e.g.
        // level 12 uses "level12" and "level12hash".
        string prefsKey = GetLevelStorageKey(level);
        PlayerPrefs.SetString(prefsKey, json);
        string verificationHash = GetLevelHash(level, json);
        PlayerPrefs.SetString(GetLevelHashKey(level), verificationHash);
    }

    static string GetLevelHash(LevelConfigAbstract level, string json)
    {
        // Ties the hash to both the JSON text and the level's IndexTotal, joined with fixed text.
        string raw = string.Format("SALT_PLACEHOLDER{0}SALT_PLACEHOLDER{1}", json, level.IndexTotal);
        return Encryption.Sha1ToBase64(raw);
    }

    LevelConfigAbstract GetLevelOverride(LevelConfigAbstract levelConfig)
    {
        string prefsKey = GetLevelStorageKey(levelConfig);
        string json = PlayerPrefs.GetString(prefsKey);
        // No cached JSON means the bundled config is used as it is.
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        LevelConfigAbstract levelOverride = GlobalLogic.CreateLevelFromJson(json);

        // Stored JSON that no longer reads as a level counts as broken.
        string calculatedHash = levelOverride != null ? GetLevelHash(levelOverride, json) : null;

        // A missing stored hash reads as an empty string, the PlayerPrefs default, so it never
        // matches a computed hash. A null hash from unparsable JSON never matches either.
        string hash = PlayerPrefs.GetString(GetLevelHashKey(levelConfig));
        if (calculatedHash != hash)
        {
            Debug.LogError("Cached level " + levelConfig.IndexTotal + " is broken");
            // Lowers the version so the next server request starts from just before this level.
            // For example, installed 7 and a broken version-5 level give 4, which is saved to
            // Prefs.
            installedLevelsVersion = Mathf.Min(installedLevelsVersion, levelConfig.version - 1);
            Prefs.SetInt(PrefsKind.levelsVersion, installedLevelsVersion);
            Prefs.Save();

            return null;
        }

        return levelOverride;
    }

    static string GetLevelStorageKey(LevelConfigAbstract levelConfig)
    {
        return string.Format("level{0}", levelConfig.IndexTotal);
    }

    static string GetLevelHashKey(LevelConfigAbstract levelConfig)
    {
        return string.Format("level{0}hash", levelConfig.IndexTotal);
    }

    internal void Cheats()
    {
        GlobalLogic.Cheats();

        // GlobalLogic.Cheats runs regardless; the F6 save shortcut also needs the cheats flag.
        if (!GlobalSetup.cheats) return;

        if (Utils.GetKeyDown(KeyCode.F6))
        {
            Saves.SaveProgress();
        }

    }

    public void SortLevels()
	{
        // Sorts in place with levelOrder, so nulls end up at the back.
        Levels.Sort(levelOrder);

        int maxLevelIndex = 0;
        foreach (var level in Levels)
        {
            if(level != null && maxLevelIndex < level.IndexTotal)
            {
                maxLevelIndex = level.IndexTotal;
            }
        }

        // Reports each IndexTotal from 1 up to the highest present that no config uses. For
        // example, indices 1, 2 and 4 log index 3 as missing. Index 0 and duplicates are not
        // reported.
        for (int i = 1; i <= maxLevelIndex; i++)
        {
            bool found = false;
            foreach (var level in Levels)
            {
                if (level != null && level.IndexTotal == i)
                {
                    found = true;
                }
            }

            if(!found)
            {
                Debug.LogError("Level with index " + i + " not found in AllLevels");
            }
        }
	}

    public static void InitializeLevels()
    {
        if (instance != null)
        {
            return;
        }

        GlobalSetup.CheckProjectSettings();

        // The instance is created from the configured prefab and kept across scene loads before
        // Initialize runs, so the polling coroutine outlives scene changes.
        instance = ((GameObject)GameObject.Instantiate(The.config.allLevelsPrefab.gameObject)).GetComponent<AllLevels>();
        DontDestroyOnLoad(instance.gameObject);
        instance.Initialize();
    }
}
