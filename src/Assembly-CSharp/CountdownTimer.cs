/*
 * Counts a float number of seconds down to zero inside a coroutine, subtracting each frame's delta
 * time unless paused, and mirrors the remaining time onto an optional label. Enabling the
 * component restarts the count from vStartTime when vIsStartOnEnable is set. mIsUpdating marks a
 * running loop, so a second coroutine is not started, and clearing it ends the loop at its next
 * check. When the count reaches zero the label is refreshed, the end delegate is invoked and the
 * flag is cleared.
 */
using UnityEngine;
using System.Collections;

public class CountdownTimer : MonoBehaviour
{
    public delegate void OnCountdownEndDelegate();

    public UILabel vUILabel;
    public bool vIsStartOnEnable = true;
    /// <summary>
    /// Seconds used by OnEnable when vIsStartOnEnable is true.
    /// </summary>
    public float vStartTime = 15.0f;

    float mTimer;
    bool mIsPaused;
    bool mIsUpdating;
    Coroutine mCoroutine;

    OnCountdownEndDelegate mOnCountdownEndDelegate;

    public float aTimer
    {
        get { return mTimer; }
        set
        {
            mTimer = value;
            if (vUILabel != null)
            {
                _UpdateLabel();
            }
        }
    }
    public OnCountdownEndDelegate aOnCountdownEndDelegate
    {
        get { return mOnCountdownEndDelegate; }
        set { mOnCountdownEndDelegate = value; }
    }

    public bool aIsPaused {
    
        get { return mIsPaused; }
        set { mIsPaused = value; }
    }
    
// function /////////////////////////////////////////////////////////////////////////////////////////


    void Awake()
    {
        mIsUpdating = false;
        mIsPaused = false;
    }

    void OnEnable()
    {
        if (vIsStartOnEnable)
        {
            StartCountdown(vStartTime);
        }
    }

    void OnDisable()
    {
        mIsUpdating = false;
    }

    public void SetCountdown(float pStartTime)
    {
        mTimer = pStartTime;
        if (vUILabel != null)
        {
            _UpdateLabel();
        }
    }

    public void StartCountdown(float pStartTime)
    {
        mTimer = pStartTime;

        // If a countdown is already running, only mTimer is reset and the running loop continues
        // from the new value.
        if (!mIsUpdating)
        {
            mCoroutine = StartCoroutine(_UpdateTimer());
        }
    }

    public void StopCountdown()
    {
        if (mCoroutine != null)
        {
            StopCoroutine(mCoroutine);
            mCoroutine = null;
        }
        mIsUpdating = false;
    }
    
    IEnumerator _UpdateTimer()
    {

        mIsUpdating = true;
        do
        {
            if (vUILabel != null)
            {
                _UpdateLabel();
            }

            // Paused frames still refresh the label but do not subtract time or reach the end.
            if (!mIsPaused)
            {
                mTimer -= Time.deltaTime;
                if (mTimer <= 0.0f)
                {
                    // Clamped so the final label shows zero rather than a negative remainder.
                    mTimer = 0.0f;
                    break;

                }
            }
            yield return null;
        } while (mIsUpdating);

        if (vUILabel != null)
        {
            _UpdateLabel();
        }

        if (mOnCountdownEndDelegate != null)
        {
            mOnCountdownEndDelegate();
        }

        mIsUpdating = false;
    }

    void _UpdateLabel()
    {
        // Example: 75.0 gives minute 1, second 15 and "1:15"; 9.25 gives minute 0, second 9, ms 25
        // and "09:25", where the second field is hundredths of a second.
        int minute = (int)(mTimer / 60);
        int second = (int)(mTimer - (minute * 60));
        int ms = (int)((mTimer - (minute * 60) - second) * 100);

        if (minute > 0)
        {
            vUILabel.text = string.Format("{0}:{1:00}", minute, second);
        }
        else
        {
            vUILabel.text = string.Format("{0:00}:{1:00}", second, ms);
        }
    }
}
