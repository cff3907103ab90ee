/*
 * Moves a transform back and forth between two local positions in a triangle wave, one full
 * out-and-back trip per vSwingDelay. It is timed by real time scaled by TimeUtil's acceleration
 * factor. The timer restarts from vSwingStart whenever the component is enabled.
 */
using UnityEngine;



public class SwingObject : MonoBehaviour 
{
//--- Variables ---
    private Transform mTransform;
    private float mSwingTimer;

	private float mLastTime;

    public Vector3 vSwingStart = new Vector3(0.0f, 0.0f, 0.0f);
    public Vector3 vSwingEnd = new Vector3(10.0f, -10.0f, 0.0f);
    public float vSwingDelay = 1.0f;

//--- Unity Methods ---
    private void Awake()
    {
        
    }

    private void Start()
    {
        mTransform = transform;
    }
    
    private void OnEnable()
    {
        mSwingTimer = 0.0f;

        mLastTime = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        // calculate delta time
		float lCurrentTime = Time.realtimeSinceStartup;
		float lDeltaTime = lCurrentTime - mLastTime;
		mLastTime = lCurrentTime;
	
        mSwingTimer += lDeltaTime * TimeUtil.get.aAccelTimeScale;
        
        // Gives the time within the current cycle. With vSwingDelay 1 and a timer of 2.3 this is
        // 0.3, which gives a factor of 0.6 on the outward half.
        float lCycleValue = mSwingTimer - (int)(mSwingTimer / vSwingDelay) * vSwingDelay;

        float lSwingFactor;
        if (lCycleValue < vSwingDelay * 0.5f)
        {
            lSwingFactor = lCycleValue / (vSwingDelay * 0.5f);
        }
        else
        {
            lSwingFactor = 1.0f - (lCycleValue - vSwingDelay * 0.5f) / (vSwingDelay * 0.5f);
        }        

        Vector3 lSwingFactorVector = Vector3.Lerp(vSwingStart, vSwingEnd, lSwingFactor);
        
        mTransform.localPosition = lSwingFactorVector;
    }
}
