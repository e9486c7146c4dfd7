using UnityEngine;

/// <summary>
/// Skin-dependent switches of the GUI look.
/// </summary>
public static class GuiSettings
{
    /// <summary>
    /// Buttons bounce in when they appear.
    /// </summary>
    public static bool buttonStartBounce = true;

    /// <summary>
    /// Buttons breathe gently once they are shown.
    /// </summary>
    public static bool buttonScale = true;

    public static GameObject GetFriendPickPrefab()
    {
        return Resources.Load("FriendButton", typeof(GameObject)) as GameObject;
    }

    public static bool HasButtonStartBounceAnimation()
    {
        return buttonStartBounce;
    }

    public static bool UpdateButtonScale()
    {
        return buttonScale;
    }

    public static void SetEaseMethod(UITweener tweener, UITweener.Method method)
    {
        tweener.method = method;
    }

    /// <summary>
    /// The star particles are a renderer effect only; no game state depends on them, so nothing is
    /// spawned here.
    /// </summary>
    public static void SpawnStarParticles(GameObject go)
    {
    }
}

/// <summary>
/// Sprite names of the GUI icons.
/// </summary>
public static class IconsHelper
{
    public static string Get(Icons icon, IconSize size = IconSize.Normal)
    {
        return size == IconSize.Normal ? "Icon" + icon : "Icon" + icon + size;
    }
}

public static class ScreenSizeListener
{
    /// <summary>
    /// True for screens wider than 16:10.
    /// </summary>
    public static bool IsWide()
    {
        return (float)Screen.width / Screen.height > 16f / 10f;
    }
}

public static class VascoHelper
{
    /// <summary>
    /// The device check belongs to the store build of the game, which this build is not; there is
    /// nothing to check.
    /// </summary>
    public static void Check()
    {
    }
}
