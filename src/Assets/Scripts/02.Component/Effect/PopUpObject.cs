/*
 * Plays a bounce-in: the object collapses to vMinScale, then grows to its rest scale over
 * vPopUpDelay seconds with an overshoot bump sized by vPopUpScale. It runs from Start, on each
 * later enable when vIsPopUpOnEnable is set, or on demand through PopUp. With vIsLoop set it
 * repeats after waiting vLoopDelay seconds.
 */
using UnityEngine;
using System.Collections;



public class PopUpObject : MonoBehaviour 
{
//--- Variables ---
    private Transform mTransform;
    private Vector3 mObjectLocalScale;
    
    public bool vIsLoop;    //true일 경우 지속적으로 팝업   
    public Vector3 vMinScale = new Vector3(0.05f, 0.05f, 0.05f);
    public Vector3 vPopUpScale = new Vector3(0.4f, 0.4f, 0.4f);
    public float vPopUpDelay = 0.3f;
    public bool vIsPopUpOnEnable = true;
	public float vLoopDelay = 1.0f;

    private bool mIsStarted;

//--- Unity Methods ---
    private void Awake()
    {
        mTransform = transform;
        mIsStarted = false;
    }
    
    private void Start()
    {
        mIsStarted = true;

        // The rest scale is read in Start, not Awake, and the mIsStarted check in OnEnable keeps
        // the first enable from popping before this value exists.
        mObjectLocalScale = mTransform.localScale;

        if (vIsPopUpOnEnable)
        {
            StartCoroutine(_PopUp());
        }
    }

    private void OnEnable()
    {
        if (mIsStarted && vIsPopUpOnEnable)
        {
            StartCoroutine(_PopUp());
        }
    }

//--- Methods ---
    public void PopUp()
    {
        StartCoroutine(_PopUp());
    }

//--- Co-Routines ---
    private IEnumerator _PopUp()
    {
        mTransform.localScale = vMinScale;
        yield return null;
        while (true)
        {
            float lPopUpTimer = 0.0f;
            while (lPopUpTimer < vPopUpDelay)
            {
                float lLerpFactor = lPopUpTimer / vPopUpDelay;
                float lXFactor = 2.0f * lLerpFactor - 1.0f;
                // Parabola 1-(2t-1)^2 is 0 at both ends and 1 at the midpoint. With vPopUpScale
                // 0.4 and a rest scale of 1, t=0.5 gives 0.5+0.4=0.9 and t=0.75 gives
                // 0.75+0.3=1.05, so the object overshoots before settling.
                float lPopUpFactor = -lXFactor * lXFactor + 1.0f;

                // Each axis is floored at vMinScale, so the early frames never shrink below the
                // collapsed size.
                mTransform.localScale = new Vector3(Mathf.Max(mObjectLocalScale.x * (lLerpFactor + (vPopUpScale.x) * lPopUpFactor), vMinScale.x),
                                                    Mathf.Max(mObjectLocalScale.y * (lLerpFactor + (vPopUpScale.y) * lPopUpFactor), vMinScale.y),
                                                    Mathf.Max(mObjectLocalScale.z * (lLerpFactor + (vPopUpScale.z) * lPopUpFactor), vMinScale.z));
                lPopUpTimer += RealTime.deltaTime;
                yield return null;
            }
            mTransform.localScale = mObjectLocalScale;
            if (vIsLoop == false)
            {
            	break;
            }
            yield return new WaitForSeconds(vLoopDelay);
        }
    }
}
