using System;
using UnityEngine;

/// <summary>
/// Counts down in real time and shows the time left in the UILabel of its object.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class CountDown : MonoBehaviour
{
    /// <summary>
    /// Runs when the countdown ends.
    /// </summary>
    public Action action;

    private Action syncAction;
    private float left;
    private float wait;
    private bool hideSeconds;

    /// <summary>
    /// Counts seconds down to 00:00; the end comes waitAtZero seconds later. A timer set to no
    /// time at all never ends.
    /// </summary>
    public void SetTimer(float seconds, int waitAtZero = 0, bool hideSeconds = false)
    {
        left = seconds + waitAtZero;
        wait = waitAtZero;
        this.hideSeconds = hideSeconds;
        ShowTime();
    }

    /// <summary>
    /// Runs after the action when the countdown ends.
    /// </summary>
    public void SetSyncAction(Action syncAction)
    {
        this.syncAction = syncAction;
    }

    private void Update()
    {
        if (left <= 0f)
        {
            return;
        }
        left -= Time.unscaledDeltaTime;
        ShowTime();
        if (left <= 0f)
        {
            if (action != null)
            {
                action();
            }
            if (syncAction != null)
            {
                syncAction();
            }
        }
    }

    private void ShowTime()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null)
        {
            label.text = Format(left - wait, hideSeconds);
        }
    }

    /// <summary>
    /// mm:ss, hh:mm:ss from an hour on, or hh:mm without seconds. For example 125 gives "02:05".
    /// </summary>
    public static string Format(float seconds, bool hideSeconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(Mathf.Ceil(Mathf.Max(0f, seconds)));
        if (hideSeconds)
        {
            return string.Format("{0:00}:{1:00}", (int)time.TotalHours, time.Minutes);
        }
        if (time.TotalHours >= 1)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
        return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
    }
}
