/*
 * An in-game level editor drawn with Unity's immediate-mode GUI. OnGUI draws a row of mode
 * buttons, acts once on each mode change, then draws the panel for the current mode. Levels are
 * kept in PlayerPrefs as JSON under numbered keys plus a count key. LoadLevels reads them once
 * into static maps: name to level, and level to slot. Save overwrites a level's slot or appends a
 * new one. Play parks the level in a static so that the next Start reopens it for editing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RuntimeLevelEditor : MonoBehaviour
{
    /// <summary>
    /// Assigned to GUI.skin at the start of every OnGUI call, so all controls drawn here use it.
    /// </summary>
    public GUISkin skin;

    /// <summary>
    /// Grid size for a new level; the IntField callbacks in CreateMenu clamp both to 1..9.
    /// </summary>
    private int numberOfColumns = 9;
    private int numberOfRows = 9;
    private string author = string.Empty;
    private string authorEmail = string.Empty;
    private string description = string.Empty;

    /// <summary>
    /// Labels for the mode grid, one per LevelEditorMenu value in enum order. The grid index is
    /// cast straight back to the enum, so a label's position must equal its value.
    /// </summary>
    private static string[] menuNames;

    LevelEditorMenu currentMode;
    Vector2 loadScroll;
    GUIStyle wordWrap;

    /// <summary>
    /// Level being edited; null until one is created, loaded or restored from prevLevel.
    /// </summary>
    LevelConfigAbstract level;
    /// <summary>
    /// Static so it outlives the scene reload that Play triggers; Start reads it to return straight
    /// to editing.
    /// </summary>
    static LevelConfigAbstract prevLevel;

    /// <summary>
    /// Slot index of each level's PlayerPrefs entry; a level missing here is appended as a new slot
    /// by Save.
    /// </summary>
    static Dictionary<LevelConfigAbstract, int> levelSlot = new Dictionary<LevelConfigAbstract, int>();

    /// <summary>
    /// Null means PlayerPrefs has not been read yet. Keys are FullName values and must stay unique,
    /// so AddLoadedLevel re-rolls ids on a clash.
    /// </summary>
    static Dictionary<string, LevelConfigAbstract> loadedLevels;
    private void Start()
    {
        The.gameKind = GameKind.Editor;
        ServerLevels.error = string.Empty;

        // The editor replaces these integration callbacks with no-ops before Integration.Init
        // runs.
        IntegrationCallbacks.OnProgressReady = () => {};
        IntegrationCallbacks.OnLoginFailed = s => { };
        IntegrationCallbacks.OnConnectionFailed = s => { };
        IntegrationCallbacks.OnLoadFromBackup = () => { };
        IntegrationCallbacks.OnFriendsReceived = () => { };
        IntegrationCallbacks.OnPaymentSystemInit = () => { };

        Integration.Init();

        currentMode = LevelEditorMenu.Help;
        // Runs before the prevLevel check, so the level maps already exist when editing resumes.
        LoadLevels();

        if (prevLevel != null)
        {
            level = prevLevel;
            currentMode = LevelEditorMenu.Edit;
        }
        else if(level != null)
        {
            currentMode = LevelEditorMenu.Edit;
        }

        // Must run after level is settled, because it decides whether the Edit tab is shown.
        UpdateTexts();
    }

    void UpdateTexts()
    {
        var list = new List<string>();
        foreach (LevelEditorMenu value in Enum.GetValues(typeof(LevelEditorMenu)))
        {
            // With no level, Edit and every value after it in enum order are left off the grid.
            // For example, value Load becomes key "EditorLoad".
            if(level == null && value == LevelEditorMenu.Edit)
                break;

            string k = String.Format("Editor{0}", value);
            list.Add(Localization.Get(k));
        }
        menuNames = list.ToArray();
    }

    void OnGUI()
    {
        GUI.skin = skin;

        // Built lazily here because GUI.skin is only usable inside OnGUI.
        if (wordWrap == null)
        {
            wordWrap = new GUIStyle(GUI.skin.label);
            wordWrap.wordWrap = true;
        }
        
        GUILayout.BeginVertical();
        {
            GUILayout.BeginHorizontal();
            {
                var prevMode = currentMode;

                currentMode = (LevelEditorMenu)GUILayout.SelectionGrid((int)currentMode, menuNames, menuNames.Length);

                // Each reaction is guarded by prevMode != currentMode, so it fires once per switch
                // and not on every OnGUI call. LoadLevels returns at once if levels are already
                // loaded.
                if (prevMode != currentMode && currentMode == LevelEditorMenu.Load)
                {
                    Utils.SetFullscreen(true);
                    LoadLevels();
                }

                // Clears the publish error on leaving Publish, so an old message is not shown next
                // time.
                if(prevMode != currentMode && prevMode == LevelEditorMenu.Publish)
                {
                    ServerLevels.error = string.Empty;
                }

                if(prevMode != currentMode && currentMode == LevelEditorMenu.Quit)
                {
                    The.scenesLogic.SetCampaignGameType();
                }

                // Play is only reached when a level exists; otherwise the Play tab does nothing.
                if(prevMode != currentMode && currentMode == LevelEditorMenu.Play && level != null)
                {
                    Play(level);
                }

                GUILayout.FlexibleSpace();
            }
            GUILayout.EndHorizontal();

            switch (currentMode)
            {
                case LevelEditorMenu.Help:
                    Help();
                    break;
                case LevelEditorMenu.Create:
                    CreateMenu();
                    break;
                case LevelEditorMenu.Load:
                    LoadMenu();
                    break;
                case LevelEditorMenu.Publish:
                    PublishMenu();
                    break;
                case LevelEditorMenu.Quit:
                    break;
                case LevelEditorMenu.Edit:
                {
                    if (level != null)
                    {
                        // The save callback is bound to the level current at this draw, so saving
                        // from the editor writes that level's slot.
                        The.editorGui.DrawEditor(
                            new Vector2(Screen.width, Screen.height),
                            GetTexture2D,
                            GamePrefabs.instance, () => Save(level));
                    }
                    break;
                }
            }
        }
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Slot i is read from key "Level"+i for i below "LevelCount". A slot whose JSON yields no
    /// level keeps its index. Save appends new levels at LevelCount, so that index is never reused.
    /// </summary>
    void LoadLevels()
    {
        if(loadedLevels != null)
            return;

        loadedLevels = new Dictionary<string, LevelConfigAbstract>();
        levelSlot = new Dictionary<LevelConfigAbstract, int>();

        var count = PlayerPrefs.GetInt("LevelCount");
        for (int i = 0; i < count; i++)
        {
            var levelKey = GetLevelKey(i);
            var json = PlayerPrefs.GetString(levelKey);
            var l = AddLoadedLevel(json);
            if (l != null)
                levelSlot.Add(l, i);
            else
                Debug.LogError("Level is null");
        }
    }

    static string GetLevelKey(int i)
    {
        return string.Format("Level{0}", i);
    }

    /// <summary>
    /// BeforeSave runs before Serialize so its changes are in the JSON. Example: with LevelCount 2,
    /// a new level gets slot 2 and key "Level2", and the count becomes 3. PlayerPrefs.Save then
    /// flushes to storage.
    /// </summary>
    void Save(LevelConfigAbstract level)
    {
        level.BeforeSave();
        var json = level.Serialize();

        int i;
        if (!levelSlot.TryGetValue(level, out i))
        {
            i = PlayerPrefs.GetInt("LevelCount");
            levelSlot[level] = i;
            PlayerPrefs.SetInt("LevelCount", i + 1);
        }

        var levelKey = GetLevelKey(i);
        PlayerPrefs.SetString(levelKey, json);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Resolves a FullName clash by calling AssignRandomUid until the name is free. With counter++
    /// &gt; 100, it gives up on the 102nd re-roll and returns null. A re-rolled id is not written
    /// back to PlayerPrefs here.
    /// </summary>
    LevelConfigAbstract AddLoadedLevel(string json)
    {
        var l = GlobalLogic.CreateLevelFromJson(json);
        if (l == null)
            return null;
        int counter = 0;
        while(loadedLevels.ContainsKey(l.FullName))
        {
            l.AssignRandomUid();
            if(counter++ > 100)
            {
                Debug.LogError("Cannot assign unique id for level " + l.FullName);
                return null;
            }
        }
        loadedLevels.Add(l.FullName, l);
        return l;
    }

    void LoadMenu()
    {
        loadScroll = GUILayout.BeginScrollView(loadScroll);
        {
            // Levels with the same FullName cannot both appear, since the dictionary keys are
            // unique.
            if (loadedLevels.Count > 0)
            {
                foreach (var level in loadedLevels)
                {
                    if (GUILayout.Button(level.Key))
                    {
                        LoadLevel(level.Value);
                    }
                }
            }
            else
            {
                GUILayout.Label(Localization.Get("EditorNoLevels"));
            }
        }
        GUILayout.EndScrollView();
    }

    void LoadLevel(LevelConfigAbstract l)
    {
        level = l;
        
        // CheckAndFix runs before OnLevelLoaded so the editor GUI receives the corrected level.
        // UpdateTexts then adds the Edit tab.
        level.CheckAndFix();

        OnLevelLoaded();
        UpdateTexts();
    }

    void CreateMenu()
    {
        // Each callback trims its text to the limit on LevelConfigAbstract before the value is
        // stored.
        The.editorGui.StringField("LevelAuthor", ref author, x =>
	    {
	        x = Utils.LimitLength(x, LevelConfigAbstract.AuthorMaxLength);
            return x;
	    });

        The.editorGui.StringField("LevelAuthorEmail", ref authorEmail, x =>
        {
            x = Utils.LimitLength(x, LevelConfigAbstract.AuthorEmailMaxLength);
            return x;
        });

        The.editorGui.StringField("LevelDescription", ref description, x =>
        {
            x = Utils.LimitLength(x, LevelConfigAbstract.DescriptionMaxLength);
            return x;
        });

        The.editorGui.IntField("EditorNumberOfColumns", ref numberOfColumns,
            x => Mathf.Clamp(x, 1, 9));
        The.editorGui.IntField("EditorNumberOfRows", ref numberOfRows,
            x => Mathf.Clamp(x, 1, 9));

        GUILayout.BeginHorizontal();
        {
            GUILayout.FlexibleSpace();
            if (GUILayout.Button(Localization.Get("LevelCreateButton")))
            {
                // Every new level starts at index 1 of the first campaign with a fresh random uid.
                // Dictionary.Add throws if a loaded level already has the same FullName.
                level = The.editorGui.CreateNewLevel(numberOfColumns, numberOfRows);
                level.author = author;
                level.authorEmail = authorEmail;
                level.description = description;
                level.AssignRandomUid();
                level.Campaign = Campaign.FirstCampaign;
                level.Index = 1;

                level.CheckAndFix();

                loadedLevels.Add(level.FullName, level);

                // Save finds no slot for the new level, so it appends one.
                Save(level);
                OnLevelLoaded();
                UpdateTexts();
                Utils.SetFullscreen(true);
            }
            GUILayout.FlexibleSpace();
        }
        GUILayout.EndHorizontal();
    }

    void OnLevelLoaded()
    {
        // Keeps the level's GameObject alive across scene loads, which Play and prevLevel depend
        // on.
        DontDestroyOnLoad(level.gameObject);

        currentMode = LevelEditorMenu.Edit;

        The.editorGui.OnLevelChanged(level);
    }

    /// <summary>
    /// Static. It stores the level in prevLevel so Start on the next editor instance reopens it in
    /// Edit mode.
    /// </summary>
    static void Play(LevelConfigAbstract level)
    {
        prevLevel = level;
        DontDestroyOnLoad(level.gameObject);

        The.scenesLogic.LoadEditorLevel(level);
    }

    /// <summary>
    /// Gets a SpriteRenderer from the prefab itself, or from a temporary instance's children. It
    /// copies the sprite's pixels into a new texture the size of the sprite rect; for example, a
    /// rect 63.6 wide gives 64. Any exception, such as from an unreadable source texture, is logged
    /// and yields null. The finally block destroys the temporary instance on every path, including
    /// the early null return.
    /// </summary>
    Texture2D GetTexture2D(GameObject prefab)
    {
        GameObject instantiated = null;

        try
        {
            var render = prefab.GetComponent<SpriteRenderer>();
            if (render == null)
            {
                instantiated = Instantiate(prefab) as GameObject;
                render = instantiated.GetComponentInChildren<SpriteRenderer>();
            }
            if (render == null)
                return null;

            var sprite = render.sprite;

            int width = Mathf.RoundToInt(sprite.rect.width);
            int height = Mathf.RoundToInt(sprite.rect.height);
            var texture = new Texture2D(width, height);

            var pixels = sprite.texture.GetPixels((int)sprite.textureRect.x, (int)sprite.textureRect.y, width, height);
            texture.SetPixels(pixels);
            texture.Apply();

            return texture;

        }
        catch (Exception e)
        {
            Debug.LogError(prefab.name + " " + e);
            return null;
        }
        finally
        {
            if (instantiated != null)
            {
                DestroyImmediate(instantiated);
            }
        }
    }

    void PublishMenu()
    {
        GUILayout.BeginVertical();
        {
            int publishTextNum;
            // Paragraph count comes from a localized string; if parsing fails, the count stays 0
            // and no paragraphs are drawn.
            int.TryParse(Localization.Get("EditorPublishTextNum"), out publishTextNum);
            for (int i = 0; i < publishTextNum; i++)
            {
                GUILayout.Label(Localization.Get(string.Format("EditorPublishText{0}", i)), wordWrap);
            }

            // While a send is running the button is hidden, so a second publish cannot start.
            if (ServerLevels.sending)
            {
                GUILayout.Label(Localization.Get("EditorPublishing"));
            }
            else
            {
                GUILayout.BeginHorizontal();
                {
                    GUILayout.FlexibleSpace();
                    if (GUILayout.Button(Localization.Get("EditorPublishButton")))
                    {
                        ServerLevels.Publish(level);
                    }
                    GUILayout.FlexibleSpace();
                }
                GUILayout.EndHorizontal();

                GUILayout.Label(ServerLevels.error, wordWrap);
            }
        }
        GUILayout.EndVertical();
    }

    void Help()
    {
        GUILayout.BeginVertical();
        {
            int helpTextNum;
            // Same pattern as PublishMenu: the number of help paragraphs is read from a localized
            // string and is 0 if it fails to parse.
            int.TryParse(Localization.Get("EditorHelpTextNum"), out helpTextNum);
            for (int i = 0; i < helpTextNum; i++)
            {
                GUILayout.Label(Localization.Get(string.Format("EditorHelpText{0}", i)), wordWrap);
            }

            GUILayout.BeginHorizontal();
            // Opens a fixed forum page in the browser.
            if (GUILayout.Button(Localization.Get("EditorHelpLink")))
            {
                Utils.OpenURL("http://forum.example/russian-forum/viewtopic.php?f=4&t=45");
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }
        GUILayout.EndVertical();
    }
}
