/*
 * Plays a short pop by scaling the object up and easing it back to its original scale. Start
 * records the base local scale and, when vIsNotifyAtStart is set, pops once. Later OnEnable calls
 * pop again, and Notify pops on demand while the object is active. The _Notify coroutine sets the
 * scale every frame until vNotifyDelay has passed, then restores the recorded scale.
 */
using UnityEngine;

public class NotifyObject : MonoBehaviour
{
    //----------------------------------------------------------------------
    public Vector3 vNotifyScale = new Vector3(0.2f, 0.2f, 0.2f);
    public float vNotifyDelay = 0.2f;
    public bool vIsNotifyAtStart = true;
    //----------------------------------------------------------------------
    private Transform mTransform;
    private Vector3 mObjectLocalScale;

    private float mNotifyTimer;

    private bool mIsStarted;
    //----------------------------------------------------------------------
    void Awake()
    {
        mIsStarted = false;
    }

    void Start()
    {
        mTransform = transform;
        // The base scale is read only once, here. Any outside change to localScale is overwritten
        // when a pop ends.
        mObjectLocalScale = mTransform.localScale;
        mIsStarted = true;

        if (vIsNotifyAtStart == true)
        {
            StartCoroutine(_Notify());
        }
    }

    void OnEnable()
    {
        if (mIsStarted == true)
        {
            if (vIsNotifyAtStart == true)
            {
                StartCoroutine(_Notify());
            }
        }
    }
    //----------------------------------------------------------------------
    public void Notify()
    {
        if (gameObject.activeInHierarchy == true)
        {
            StartCoroutine(_Notify());
        }
    }
    //----------------------------------------------------------------------
    private System.Collections.IEnumerator _Notify()
    {
        yield return null;

        // The timer starts at one frame's delta, so the first frame is already slightly into the
        // curve.
        mNotifyTimer = Time.deltaTime;

        while (mNotifyTimer < vNotifyDelay)
        {
            float tLerpFactor = mNotifyTimer / vNotifyDelay;

            // The factor 1 - t² falls from 1 to 0. With vNotifyScale 0.2, the scale starts near
            // 1.2 times base. At halfway (t = 0.5, factor 0.75) it is 1.15 times base.
            float tNotifyFactor = -(tLerpFactor * tLerpFactor) + 1.0f;

            mTransform.localScale = new Vector3(mObjectLocalScale.x * (1.0f + vNotifyScale.x * tNotifyFactor),
                mObjectLocalScale.y * (1.0f + vNotifyScale.y * tNotifyFactor),
                mObjectLocalScale.z * (1.0f + vNotifyScale.z * tNotifyFactor));
            mNotifyTimer += RealTime.deltaTime;

            yield return null;
        }

        // Ends exactly at the base scale, because the last loop frame still used a factor slightly
        // above 0.
        mTransform.localScale = mObjectLocalScale;
    }
    //----------------------------------------------------------------------
}
