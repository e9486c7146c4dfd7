using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every popup. A popup is made once from its prefab (PrefabLibrary) and shown again on
/// each StartAnimation. The hooks are called from here rather than from Awake/Start, because some
/// popups declare their own private Awake or Start.
/// </summary>
public class IngamePopup : MonoBehaviour
{
    /// <summary>
    /// The open popups, in the order they were shown.
    /// </summary>
    public static List<IngamePopup> popups = new List<IngamePopup>();

    /// <summary>
    /// Runs once when the popup is closed (not when it is cancelled), then is cleared.
    /// </summary>
    public Action onClose;

    public UIButton CloseButton;

    private bool awakened;

    public void StartAnimation()
    {
        gameObject.SetActive(true);
        if (!popups.Contains(this))
        {
            popups.Add(this);
        }
        if (!awakened)
        {
            awakened = true;
            // Set once: a close that shows this popup again must not find a new delegate in the
            // list that is running, which would close it at once.
            if (CloseButton != null)
            {
                EventDelegate.Set(CloseButton.onClick, Close);
            }
            ManualAwake();
        }
        ManualStart();
        AfterStartAnimation();
    }

    public void Close()
    {
        Hide(true);
    }

    /// <summary>
    /// Hides the popup without running onClose, so the caller can run or hand on a follow-up itself.
    /// </summary>
    public void Cancel()
    {
        Hide(false);
    }

    private void Hide(bool runOnClose)
    {
        gameObject.SetActive(false);
        popups.Remove(this);
        BeforeClose();
        if (runOnClose)
        {
            Action action = onClose;
            onClose = null;
            if (action != null)
            {
                action();
            }
        }
        // A popup waiting in the queue opens once nothing else is open.
        GuiBase.ShowQueuedPopup();
    }

    public void SetAutoFocusButton(GameObject go)
    {
        AutoFocusButton.Set(go);
    }

    protected void OnDestroy()
    {
        popups.Remove(this);
        ManualOnDestroy();
    }

    protected virtual void ManualAwake()
    {
    }

    protected virtual void ManualStart()
    {
    }

    protected virtual void ManualOnDestroy()
    {
    }

    protected virtual void AfterStartAnimation()
    {
    }

    protected virtual void BeforeClose()
    {
    }
}
