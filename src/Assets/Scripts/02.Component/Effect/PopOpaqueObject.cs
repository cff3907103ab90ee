/*
 * Plays an entrance effect: the object starts enlarged by vPopOpaqueScale with its panel fully
 * transparent, then shrinks to its rest scale while the panel fades in over vPopOpaqueDelay
 * seconds. Start captures the rest scale and runs the effect once, and OnEnable replays it on
 * later enables. mIsStarted stops the first OnEnable, which Unity calls before Start, from running
 * the effect before the rest scale exists.
 */
using UnityEngine;
using System.Collections;



public class PopOpaqueObject : MonoBehaviour 
{
//--- Variables ---
    private Transform mTransform;
    private Vector3 mObjectLocalScale;

    public UIPanel vPopOpaquePanel;
    public Vector3 vPopOpaqueScale = new Vector3(3.0f, 3.0f, 3.0f);
    public float vPopOpaqueDelay = 0.3f;

	private float mPopOpaqueTimer;

    private bool mIsStarted;
    
//--- Unity Methods ---
    private void Awake()
    {
        mIsStarted = false;
    }
    
    private void Start()
    {
        mIsStarted = true;

        if (vPopOpaquePanel == null)
        {
            Debug.LogError("vPopOpaquePanel is empty - " + gameObject);
        }

        mTransform = transform;
        mObjectLocalScale = mTransform.localScale;

        StartCoroutine(_PopOpaque());
    }

    private void OnEnable()
    {
        if (mIsStarted)
        {
            StartCoroutine(_PopOpaque());
        }
    }
    
//--- Methods ---
    private IEnumerator _PopOpaque()
    {
        Vector3 lStartScale = new Vector3(mObjectLocalScale.x * vPopOpaqueScale.x, mObjectLocalScale.y * vPopOpaqueScale.y, mObjectLocalScale.z * vPopOpaqueScale.z);
        mPopOpaqueTimer = Time.deltaTime;
        while (mPopOpaqueTimer < vPopOpaqueDelay)
        {
            // Example: with delay 0.3, scale 3 and the timer at 0.15, the factor is 0.5, giving
            // scale 2 and alpha 0.5.
            float lLerpFactor = mPopOpaqueTimer / vPopOpaqueDelay;
            mTransform.localScale = Vector3.Lerp(lStartScale, mObjectLocalScale, lLerpFactor);
            vPopOpaquePanel.alpha = Mathf.Lerp(0.0f, 1.0f, lLerpFactor);
            mPopOpaqueTimer += RealTime.deltaTime;
            yield return null;
        }
        // Snaps to the exact end values, because the loop stops before the factor reaches 1.
        mTransform.localScale = mObjectLocalScale;
        vPopOpaquePanel.alpha = 1.0f;
    }
}
