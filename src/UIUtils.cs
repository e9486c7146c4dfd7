using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small GUI helpers: timeouts, enabling buttons, localized labels, ghost animations and URLs.
/// </summary>
public static class UIUtils
{
    private static TimeoutRunner runner;

    /// <summary>
    /// The newest timeout number per id; an older timeout of the same id does not fire.
    /// </summary>
    private static Dictionary<string, int> timeoutIds = new Dictionary<string, int>();

    private static int timeoutCount;

    /// <summary>
    /// Runs the action after millis milliseconds of game time, or of real time when
    /// ignoreTimeScale is set. A second timeout with the same id replaces the first.
    /// </summary>
    public static void SetTimeout(Action action, int millis, string id, bool ignoreTimeScale = false)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("UIUtilsTimeouts");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TimeoutRunner>();
        }
        int number = ++timeoutCount;
        if (id != null)
        {
            timeoutIds[id] = number;
        }
        runner.StartCoroutine(Timeout(action, millis / 1000f, id, number, ignoreTimeScale));
    }

    private static IEnumerator Timeout(Action action, float seconds, string id, int number, bool ignoreTimeScale)
    {
        float end = (ignoreTimeScale ? Time.realtimeSinceStartup : Time.time) + seconds;
        while ((ignoreTimeScale ? Time.realtimeSinceStartup : Time.time) < end)
        {
            yield return null;
        }
        if (id == null || timeoutIds[id] == number)
        {
            action();
        }
    }

    /// <summary>
    /// Enables or disables the button on the component or below it; without a button the object
    /// is shown or hidden.
    /// </summary>
    public static void SetEnabled(Component component, bool enabled)
    {
        UIButton button = component.GetComponent<UIButton>();
        if (button == null)
        {
            button = component.GetComponentInChildren<UIButton>();
        }
        if (button != null)
        {
            button.isEnabled = enabled;
        }
        else
        {
            NGUITools.SetActive(component.gameObject, enabled);
        }
    }

    public static void Localize(UILabel label, string key)
    {
        if (label != null)
        {
            label.text = Localization.Get(key);
        }
    }

    /// <summary>
    /// A copy of the object grows to scale times its size and fades out over time seconds, then
    /// is removed.
    /// </summary>
    public static void AnimateGhost(GameObject go, float scale, float time)
    {
        GameObject ghost = NGUITools.AddChild(go.transform.parent.gameObject, go);
        ghost.transform.localPosition = go.transform.localPosition;
        ghost.transform.localScale = go.transform.localScale;
        // The copy keeps none of the original's tween callbacks.
        TweenScale.Begin(ghost, time, go.transform.localScale * scale).onFinished.Clear();
        TweenAlpha fade = TweenAlpha.Begin(ghost, time, 0f);
        EventDelegate.Set(fade.onFinished, delegate { NGUITools.Destroy(ghost); });
    }

    /// <summary>
    /// The object starts size percent larger and pos units higher and settles back to its place
    /// within time seconds; then onDone runs.
    /// </summary>
    public static void AnimateGhostBack(GameObject go, float size, float pos, float time, Action onDone)
    {
        Vector3 scale = go.transform.localScale;
        Vector3 position = go.transform.localPosition;
        TweenScale grow = TweenScale.Begin(go, time, scale);
        grow.from = scale * (1f + size / 100f);
        TweenPosition move = TweenPosition.Begin(go, time, position);
        move.from = position + new Vector3(0f, pos, 0f);
        EventDelegate.Set(grow.onFinished, delegate
        {
            if (onDone != null)
            {
                onDone();
            }
        });
    }

    /// <summary>
    /// True for an absolute http or https address.
    /// </summary>
    public static bool CorrectUrl(string url)
    {
        Uri uri;
        return Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }

    /// <summary>
    /// Width of the main camera's view in world units.
    /// </summary>
    public static float GetCameraWidth()
    {
        return Camera.main.orthographicSize * 2f * Screen.width / Screen.height;
    }

    /// <summary>
    /// Makes one button per value of the enum from a template button (name and label from the
    /// value, stacked downwards) and hides the template.
    /// </summary>
    internal static void AddEnumButtons<T>(UIButton template, Action<T> onClick)
    {
        int index = 0;
        foreach (T value in Enum.GetValues(typeof(T)))
        {
            GameObject go = NGUITools.AddChild(template.transform.parent.gameObject, template.gameObject);
            go.name = value.ToString();
            go.transform.localPosition = template.transform.localPosition + new Vector3(0f, -100f * index++, 0f);
            UILabel label = go.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = Localization.Get(value.ToString());
            }
            T chosen = value;
            EventDelegate.Set(go.GetComponent<UIButton>().onClick, delegate { onClick(chosen); });
        }
        NGUITools.SetActive(template.gameObject, false);
    }

    internal class TimeoutRunner : MonoBehaviour
    {
    }
}
