using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Monster pictures of the level and campaign popups, from PrefabConfig.
/// </summary>
public static class VersusImages
{
    /// <summary>
    /// Shows the picture of the monster. A monster without a picture is replaced by the first one
    /// that has a picture, and monster is set to it.
    /// </summary>
    public static void SetTexture(UI2DSprite sprite, ref MonsterKind monster, VersusImageKind kind)
    {
        PrefabConfig config = PrefabLibrary.Config;
        if (config == null)
        {
            return;
        }
        List<MonsterTextureAlternative> images = kind == VersusImageKind.Small ? config.SmallVersusImages : config.VersusImages;
        if (images == null || images.Count == 0)
        {
            return;
        }
        MonsterKind wanted = monster;
        MonsterTextureAlternative image = images.Find(i => i.monster == wanted) ?? images[0];
        monster = image.monster;
        sprite.sprite2D = image.sprite;
    }
}

/// <summary>
/// A monster's picture.
/// </summary>
[Serializable]
public class MonsterTextureAlternative
{
    public MonsterKind monster;
    public Sprite sprite;
}

public static class Races
{
    /// <summary>
    /// The monster of the same name as the race, or none.
    /// </summary>
    public static MonsterKind RaceMonster(Race race)
    {
        string name = race.ToString();
        return Enum.IsDefined(typeof(MonsterKind), name) ? (MonsterKind)Enum.Parse(typeof(MonsterKind), name) : MonsterKind.None;
    }
}
