using System;
using UnityEngine;

/// <summary>
/// The level's win condition in the mission popup.
/// </summary>
public class WinConditionPanel : MonoBehaviour
{
    public UILabel text;
    public UIButton button;

    /// <summary>
    /// True when the panel is there; the stand-in object is shown only when it is not.
    /// </summary>
    public static bool WinConditionPanelExists(WinConditionPanel panel, GameObject noPanel)
    {
        bool exists = panel != null;
        if (noPanel != null)
        {
            NGUITools.SetActive(noPanel, !exists);
        }
        return exists;
    }

    public void SetCurrentLevel(LevelConfigAbstract level)
    {
        if (text != null)
        {
            text.text = level.GetFullTargetText();
        }
    }

    public void SetCloseAction(Action close)
    {
        if (button != null)
        {
            EventDelegate.Set(button.onClick, delegate { close(); });
        }
    }

    public void StartAnimation()
    {
        TweenScale grow = TweenScale.Begin(gameObject, 0.3f, Vector3.one);
        grow.from = Vector3.zero;
    }
}
