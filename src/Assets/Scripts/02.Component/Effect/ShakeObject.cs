/*
 * Jitters a transform around its starting local position in random directions, with the offset
 * shrinking linearly to zero over a set duration. Shake runs one coroutine at a time, and calling
 * it again mid-shake only resets the timer. Disabling the object puts it back where it started.
 */
using UnityEngine;
using System.Collections;



public class ShakeObject : MonoBehaviour 
{
//--- Variables ---
    private Transform mTransform;
    private Vector3 mShakePosition;
    private bool mIsShaking;
    private float mShakeTimer;
    
    public float vShakeDuration = 1.0f;
    public Vector3 vShakeScale = new Vector3(2.5f, 2.5f, 0.0f);
    
    public bool vIsShakeOnEnable = true;

//--- Unity Methods ---
    private void Awake()
    {
        mTransform = transform;
        mShakePosition = mTransform.localPosition;
        mIsShaking = false;
        mShakeTimer = 0.0f;
    }

    private void OnEnable()
    {
        if (vIsShakeOnEnable == true)
        {
            Shake();
        }
    }

    private void OnDisable()
    {
        if (mIsShaking == true)
        {
            mTransform.localPosition = mShakePosition;
            // Deactivating the object stops its coroutines, so the flag must be cleared here or
            // Shake would never start a new one.
            mIsShaking = false;
            mShakeTimer = 0.0f;
        }
    }

//--- Methods ---
    public void Shake()
    {
        if (mIsShaking == false)
        {
            StartCoroutine(_Shake());
        }
        else
        {
            mShakeTimer = vShakeDuration;
        }
    }

//--- Co-Routines ---
    private IEnumerator _Shake()
    {
        mIsShaking = true;
        mShakeTimer = vShakeDuration;
        while (true)
        {
            if (Time.timeScale > 0.0f)
            {
                float lShakeFactor = mShakeTimer / vShakeDuration;
                // The offset is vShakeScale scaled by the remaining time fraction and rotated by a
                // random angle around Z. Halfway through with the default scale it is (1.25, 1.25,
                // 0) before rotation.
                Vector3 lShakeVector = Quaternion.Euler(0.0f, 0.0f, Random.Range(0.0f, 360.0f)) * (vShakeScale * lShakeFactor);
                mTransform.localPosition = mShakePosition + lShakeVector;

                yield return null;

                mShakeTimer -= Time.deltaTime;
                if (mShakeTimer <= 0.0f)
                {
                    mShakeTimer = 0.0f;
                    break;
                }
            }
            else
            {
                yield return null;
            }
        }
        mTransform.localPosition = mShakePosition;
        mIsShaking = false;
    }
}
