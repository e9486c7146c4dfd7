/*
 * Sets up a CountDown on this object each time it is enabled. CheckGiftTimer is handed to it as a
 * callback, so the countdown reconfigures itself when it finishes.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class GiftTimer : MonoBehaviour
{
    internal Action onTimerFinish;
    public bool hideSeconds = false;
	
    private void CheckGiftTimer()
    {
        CountDown counter = GetComponent<CountDown>() ?? gameObject.AddComponent<CountDown>();
        if (counter != null)
        {
            float time = 0;
            // With a positive time, finishing calls onTimerFinish when it is set, otherwise it
            // checks again.
            if (time > 0)
            {
                counter.SetTimer(time, 0, hideSeconds);
                counter.SetSyncAction(CheckGiftTimer);
                if (onTimerFinish != null)
                {
                    counter.action = onTimerFinish;
                }
                else
                {
                    counter.action = CheckGiftTimer;
                }
            }
            else
            {
                // Otherwise the label shows zero and the countdown restarts with no time, again
                // calling back here.
                counter.GetComponent<UILabel>().text = "00:00";
                counter.SetTimer(0f, 15, hideSeconds);
                counter.action = CheckGiftTimer;
            }
        }
    }

    void OnEnable()
    {
        CheckGiftTimer();
    }
}
