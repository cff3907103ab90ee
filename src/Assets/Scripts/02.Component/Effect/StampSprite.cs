/*
 * Plays a stamp effect on a sprite: it starts large and transparent, shrinks below its base size
 * while fading in, springs back to base size, stays briefly, then deactivates itself. Show places
 * and activates it. OnEnable resets the timeline, and Update advances it with real time multiplied
 * by TimeUtil's acceleration scale.
 */
using UnityEngine;



public class StampSprite : MonoBehaviour 
{
//--- Variables ---
    public UISprite vSprite;

    public Vector3 vStartScale = new Vector3(2.0f, 2.0f, 1.0f);     //mBaseScale.x * vStartScale.x
    public Vector3 vShrinkScale = new Vector3(0.9f, 0.9f, 1.0f);    //mBaseScale.x * vShrinkScale.x
    public float vStampDownDelay = 0.35f;
    public float vStampRestoreDelay = 0.15f;
    public float vStampStayDelay = 0.5f;

    private Transform mTransform;
    private Vector3 mBaseScale;

    private float mStampRestoreEndTime;
    private float mStampStayEndTime;
    private float mStampTimer;

	private float mLastTime;
	
//--- Unity Methods ---
    private void Awake()
    {
        if (vSprite == null)
        {
            Debug.LogError("vSprite is empty - " + this);
        }
        mTransform = transform;
        mBaseScale = mTransform.localScale;
    }
    
    private void OnEnable()
    {
        Debug.Log("OnEnable() - " + this);

        // Phase boundaries are cumulative. With the defaults, shrink ends at 0.35, restore at 0.5
        // and stay at 1.0 on the timer.
        mStampRestoreEndTime = vStampDownDelay + vStampRestoreDelay;
        mStampStayEndTime = mStampRestoreEndTime + vStampStayDelay;
        mStampTimer = 0.0f;

        // Real time is independent of Time.timeScale. Resetting the baseline here keeps the first
        // delta from including the time spent disabled.
        mLastTime = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        // calculate delta time
		float lCurrentTime = Time.realtimeSinceStartup;
		float lDeltaTime = lCurrentTime - mLastTime;
		mLastTime = lCurrentTime;

		//update timer
        mStampTimer += lDeltaTime * TimeUtil.get.aAccelTimeScale;

		//update scale
        if (mStampTimer <= vStampDownDelay)         //Shrink from start scale to shrink scale
        {
            // With default scales and a base of 1, a timer of 0.175 gives a factor of 0.5, a scale
            // of 1.45 and an alpha of 0.5.
            float lLerpFactor = mStampTimer / vStampDownDelay;

            mTransform.localScale = 
                new Vector3(Mathf.Lerp(mBaseScale.x * vStartScale.x, mBaseScale.x * vShrinkScale.x, lLerpFactor),
                            Mathf.Lerp(mBaseScale.y * vStartScale.y, mBaseScale.y * vShrinkScale.y, lLerpFactor),
                            mBaseScale.z);

            vSprite.alpha = lLerpFactor;    //switch as request
        }
        else if (mStampTimer <= mStampRestoreEndTime)       //Restore from shrink scale to base scale
        {
            float lSubTimer = mStampTimer - vStampDownDelay;
            float lLerpFactor = lSubTimer / vStampRestoreDelay;

            mTransform.localScale = 
                new Vector3(Mathf.Lerp(mBaseScale.x * vShrinkScale.x, mBaseScale.x, lLerpFactor),
                            Mathf.Lerp(mBaseScale.y * vShrinkScale.y, mBaseScale.y, lLerpFactor),
                            mBaseScale.z);
        }
        else if (mStampTimer <= mStampStayEndTime)          //keep base scale
        {
            mTransform.localScale = mBaseScale;
        }
        else
        {
            // Deactivating stops Update; the next Show re-enables the object and OnEnable restarts
            // the timeline.
            gameObject.SetActive(false);
        }
    }

//--- Methods ---
    public void Show(Vector2 pShowPosition)
    {
        transform.localPosition = pShowPosition;
        gameObject.SetActive(true);
    }
}
