/*
 * Keeps every enabled lives label in a static list and refreshes it each frame or on SyncAll. Each
 * refresh reads the lives count, shows either the full note or a countdown to the next life, and
 * runs onTimerEnd when the count has risen since the last read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small lives display: the time until the next life, or a note that lives are full.
/// </summary>
public class ResourcesListenerSmall : MonoBehaviour
{
    private static List<ResourcesListenerSmall> listeners = new List<ResourcesListenerSmall>();

    public UILabel label;

    /// <summary>
    /// Runs when a life arrives.
    /// </summary>
    public Action onTimerEnd;

    /// <summary>
    /// -1 means lives have not been read yet, so the first Sync never counts as a gain.
    /// </summary>
    private int lives = -1;

    internal static void SyncAll()
    {
        // Loops over a copy, so a callback that enables or disables a listener does not change the
        // list during the loop.
        foreach (ResourcesListenerSmall listener in listeners.ToArray())
        {
            listener.Sync();
        }
    }

    private void OnEnable()
    {
        listeners.Add(this);
    }

    private void OnDisable()
    {
        listeners.Remove(this);
    }

    private void Update()
    {
        Sync();
    }

    private void Sync()
    {
        int now = Wealth.Get(WealthType.LIVES);
        // For example, 2 then 3 lives is a gain; 3 then 3, or a drop, is not.
        bool gained = lives >= 0 && now > lives;
        lives = now;
        if (label != null)
        {
            label.text = now >= The.rubySetup.MaxLives ? Localization.Get("LivesFull") : CountDown.Format(SecondsToNextLife(), false);
        }
        if (gained && onTimerEnd != null)
        {
            onTimerEnd();
        }
    }

    private static float SecondsToNextLife()
    {
        DateTime next = Wealth.playerWealth.LastHeartIncrease.AddSeconds(The.rubySetup.LifeRegenerationSeconds);
        return (float)(next - DateTime.UtcNow).TotalSeconds;
    }
}
