using UnityEngine;

/// <summary>
/// Counts a label's number from `from` to `to`, written through format ("{0}"), or as m:ss when
/// seconds is set.
/// </summary>
public class TweenLabelText : UITweener
{
    public float from;
    public float to;
    public string format;
    public bool seconds;

    private UILabel label;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
        int value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
        string text = seconds ? string.Format("{0:0}:{1:00}", value / 60, value % 60) : value.ToString();
        label.text = string.IsNullOrEmpty(format) ? text : string.Format(format, text);
    }

    public static TweenLabelText Begin(GameObject go, float duration, int to)
    {
        TweenLabelText tween = UITweener.Begin<TweenLabelText>(go, duration);
        tween.from = tween.to;
        tween.to = to;
        return tween;
    }
}
