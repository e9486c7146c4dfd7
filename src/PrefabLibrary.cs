using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds popup prefabs in the live PrefabConfig and keeps one instance of each popup.
/// </summary>
public static class PrefabLibrary
{
    /// <summary>
    /// The PrefabConfig in use; found in the scene when not set.
    /// </summary>
    public static PrefabConfig config;

    private static Dictionary<Type, IngamePopup> instances = new Dictionary<Type, IngamePopup>();

    internal static PrefabConfig Config
    {
        get
        {
            if (config == null)
            {
                config = UnityEngine.Object.FindObjectOfType<PrefabConfig>();
            }
            return config;
        }
    }

    private static IngamePopup GetPrefab(Type type)
    {
        if (Config == null || Config.Popups == null)
        {
            return null;
        }
        foreach (IngamePopup popup in Config.Popups)
        {
            if (popup != null && popup.GetType() == type)
            {
                return popup;
            }
        }
        return null;
    }

    public static bool PopupExists(Type type)
    {
        return GetPrefab(type) != null;
    }

    /// <summary>
    /// The one instance of the popup, made from its prefab on first use and kept hidden until
    /// StartAnimation; null when the prefab is missing.
    /// </summary>
    public static IngamePopup GetPreloadedPopup(Type type)
    {
        IngamePopup popup;
        if (instances.TryGetValue(type, out popup) && popup != null)
        {
            return popup;
        }
        IngamePopup prefab = GetPrefab(type);
        if (prefab == null)
        {
            Debug.LogError("Popup not found: " + type.Name);
            return null;
        }
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab.gameObject);
        go.name = type.Name;
        go.SetActive(false);
        popup = (IngamePopup)go.GetComponent(type);
        instances[type] = popup;
        return popup;
    }
}
