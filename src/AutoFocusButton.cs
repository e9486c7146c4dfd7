/*
 * Draws attention to a button by bounce-scaling its tween target after a delay, and in bot mode
 * presses it automatically. Set attaches the component. Start, RestartAnimation and any later
 * change of GlobalSetup.bot schedule the animation through UIUtils.SetTimeout: 5 seconds normally,
 * 0.5 in bot mode. In bot mode the scale plays once and its finish callback fires the button's
 * click handlers, unless RemoveAutofocus has cleared the alive flag first.
 */
using UnityEngine;


public class AutoFocusButton : MonoBehaviour
{
    /// <summary>
    /// Last seen bot flag; Update compares against it to restart the animation when the flag
    /// changes.
    /// </summary>
    bool currentBot = false;

    void Start()
    {
        currentBot = GlobalSetup.bot;
        StartAnimation();
    }

    GameObject autoFocusButton;
    UIButton currentUIButton;

    void Awake()
    {
        currentUIButton = gameObject.GetComponent<UIButton>();
        // Animates the button's tweenTarget when it has one, otherwise this object.
        if (currentUIButton != null && currentUIButton.tweenTarget != null)
        {
            autoFocusButton = currentUIButton.tweenTarget;            
        }

        if (autoFocusButton == null)
        {
            autoFocusButton = gameObject;
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (currentBot != GlobalSetup.bot)
        {
            currentBot = GlobalSetup.bot;
            Debug.Log("Bot setting changed to: " + currentBot + " for " + autoFocusButton.name);

            StartAnimation();
        }        
	}


    public void RestartAnimation()
    {
        Debug.Log("Restart autofocus animation!", gameObject);
        StartAnimation();
    }

    /// <summary>
    /// Cleared by RemoveAutofocus so a tween that finishes afterwards does not click.
    /// </summary>
    bool alive;

    void StartAnimation()
    {
        alive = true;
        float tweenDelay = 5f;
        if (GlobalSetup.bot)
        {
            tweenDelay = 0.5f;
        }

        // The delay is passed in milliseconds, e.g. 0.5 s becomes 500.
        UIUtils.SetTimeout(StartScaleTweening, (int)(tweenDelay * 1000), "AutoFocusButton", true);
    }

    TweenScale tweenScale;
    void StartScaleTweening()
    {
        // The timeout can fire after the component is destroyed. Unity's overloaded equality makes
        // a destroyed component compare equal to null.
        if (this == null)
        {
            return;
        }

        Vector3 ls = Vector3.one;

        // The base scale is an active TweenScale's end value when there is one, so a running
        // tween's midway scale is not taken as the rest size.
        TweenScale scale = autoFocusButton.GetComponent<TweenScale>();
        if (scale != null && scale.enabled)
        {
            ls = scale.to;
        }
        else
        {
            ls = autoFocusButton.transform.localScale;
        }

        float length = 1f;
        UITweener.Style tweenStyle = UITweener.Style.PingPong;
        if (GlobalSetup.bot)
        {
            tweenStyle = UITweener.Style.Once;
            length = 0.5f;
        }

        // Tweens toward 1.1 on every axis, starting from the base scale set just below. PingPong
        // keeps bouncing; bot mode plays once in half a second.
        tweenScale = TweenScale.Begin(autoFocusButton, length, Vector3.one * 1.1f);
        autoFocusButton.transform.localScale = ls;
        tweenScale.from = ls;
        tweenScale.method = UITweener.Method.BounceOut;
        tweenScale.style = tweenStyle;
        tweenScale.delay = 0;


        if (GlobalSetup.bot)
        {
            // Simulated tap: runs the UIButton onClick delegates and the UIEventListener click,
            // whichever exist.
            EventDelegate.Set(tweenScale.onFinished, delegate()
            {
                if (alive)
                {
                    if (currentUIButton != null)
                    {
                        EventDelegate.Execute(currentUIButton.onClick);
                    }

                    UIEventListener uiEvent = autoFocusButton.GetComponent<UIEventListener>();

                    if (uiEvent != null && uiEvent.onClick != null)
                    {
                        uiEvent.onClick(autoFocusButton);
                    }
                }
            }, true);
        }
    }

    internal void RemoveAutofocus()
    {
        // To prevent late mouse down
        alive = false;

        NGUITools.Destroy(tweenScale);
        NGUITools.Destroy(this);
    }

    public static AutoFocusButton Set(GameObject autoFocusButton)
    {
        AutoFocusButton autoFocusButtonComponent = null;
        if (autoFocusButton != null)
        {
            autoFocusButtonComponent = autoFocusButton.GetComponent<AutoFocusButton>();
            if (autoFocusButtonComponent == null)
            {
                autoFocusButtonComponent = autoFocusButton.AddComponent<AutoFocusButton>();
            }
        }
        // Returns the existing component or adds one; a null object gives null.
        return autoFocusButtonComponent;
    }

}
