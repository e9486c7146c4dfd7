/*
 * Animates menu buttons. On enable, each button bounces in from zero scale with a staggered delay.
 * When GuiSettings allows, an idle wobble then scales a parent object created in Start.
 */
using UnityEngine;

public class ButtonScaling : MonoBehaviour 
{
	private const float Speed = 6f;    
    /// <summary>
    /// Shared by all buttons: delay cycles 0 to 4, giving start delays of 0, 0.07 up to 0.28 s.
    /// ResetDelay sets it and buttonCount back to 0.
    /// </summary>
    public static int delay = 0;
    public static int buttonCount = 0;

    bool started = false;
	
	void OnEnable()
    {
        StartButtonAnimation();
	}

    Transform parentScaleObject;

    void Start()
    {
        parentScaleObject = null;
		
        if (GuiSettings.UpdateButtonScale())
        {
			// The wobble scales this new parent, leaving this object's own scale to the bounce
			// tween.
			parentScaleObject = new GameObject(gameObject.name + "_parentScale").transform;
			parentScaleObject.parent = transform.parent;
			parentScaleObject.localScale = Vector3.one;
			parentScaleObject.localPosition = Vector3.zero;
			transform.parent = parentScaleObject;
        }
    }
    
    float creationTime = 0;
    float runningTime = 0;
    
    TweenScale tweenScale = null;

    void StartButtonAnimation()
    {       
        if (GuiSettings.HasButtonStartBounceAnimation())
        {
            tweenScale = TweenScale.Begin(gameObject, 0.8F, Vector3.one);
            gameObject.transform.localScale = Vector3.zero;
            tweenScale.from = Vector3.zero;
            tweenScale.delay = delay * 0.07f;
            delay++;
            buttonCount++;
            if (delay > 4)
            {
                delay = 0;
            }            
            
            tweenScale.method = UITweener.Method.BounceIn;
            GuiSettings.SetEaseMethod(tweenScale, UITweener.Method.BounceIn);
            EventDelegate.Set(tweenScale.onFinished, End);
            // Phase offset taken from the button count, so buttons wobble out of step with each
            // other.
            creationTime = buttonCount * 1;
            
        }
        else
        {
            // With no bounce animation, the wobble may start at once.
            started = true;
        }
    }
    
    void End()
    {
        started = true;
    }

    float lastRealTime;

	void Update () 
	{
        if (started && GuiSettings.UpdateButtonScale() && parentScaleObject != null)
        {
            UpdatePercentage();
            float time = runningTime * Speed + creationTime;
            // Sine for x and cosine for y put the axes a quarter cycle apart. Each scale runs
            // between 1 and 1.01, and Speed 6 gives a cycle of about 1.05 s.
            float sValue = (Mathf.Sin(time) + 1) / 2;
            float cValue = (Mathf.Cos(time) + 1) / 2;
			
            float magnitudeX = 1.01f;
            float magnitudeY = 1.01f;
            float x = Mathf.Lerp(1, magnitudeX, sValue);
            float y = Mathf.Lerp(1, magnitudeY, cValue);

            parentScaleObject.localScale = new Vector3(x, y, 1);
        }
	}
    
    private void UpdatePercentage()
    {       
        // Uses real time, so the wobble keeps going when Time.timeScale is 0.
        runningTime += Time.realtimeSinceStartup - lastRealTime;
        lastRealTime = Time.realtimeSinceStartup;
    }

    public static void ResetDelay()
    {
        delay = 0;
        buttonCount = 0;
    }
}
