using System;
using UnityEngine;

/// <summary>
/// Keeps the current music track and the one before it. No sound is played; the track change is
/// printed.
/// </summary>
public static class Music
{
    public static MusicTrackKind? current;

    private static MusicTrackKind? previous;

    public static void Play(MusicTrackKind track)
    {
        previous = current;
        current = track;
        Debug.Log("Music: " + track);
    }

    public static void RestorePrevious()
    {
        current = previous;
        previous = null;
        Debug.Log("Music: " + (current.HasValue ? current.Value.ToString() : "none"));
    }
}

/// <summary>
/// A music track of PrefabConfig.MusicTracks.
/// </summary>
[Serializable]
public class MusicConfig
{
}
