/*
 * Animates one floating text label, optionally with a mark sprite beside it. The label tracks a
 * world position on screen, drifts with velocity and acceleration, scales between two sizes and
 * fades out, then returns to its pool or destroys itself. ShowWorldDrop holds the whole animation
 * and must be run as a coroutine by the user of the label. aMarkIdx keeps at most one mark sprite
 * active. SplashLabelPool sets vSplashLabelPool after creating the label, so Awake clears it and
 * Start checks it.
 */
using UnityEngine;
using System.Collections;



public class SplashLabel : MonoBehaviour 
{
//--- Constants ---
	public const float cStartTimeScale = 1.0f;
	/// <summary>
	/// Local time runs at full speed at the start and at this fraction by the end. The motion slows
	/// down and the animation lasts longer than pShowDelay in real seconds.
	/// </summary>
	public const float cEndTimeScale = 0.2f;

//--- Variables ---
    public SplashLabelPool vSplashLabelPool;
    public UILabel vDisplayLabel;
    public UISprite[] vMarkSprites;
    public Vector3 vMarkOffset = Vector3.zero;

    private Transform mTransform;
    private int mMarkIdx;   //-1 = nothing mark display

    public Transform aTransform
    {
        get
        {
            return mTransform;
        }
    }


//--- Properties ---
    public int aMarkIdx
    {
        get
        {
            return mMarkIdx;
        }

        set
        {
            // Hides the previous mark and shows the new one; any negative index shows none.
            if (mMarkIdx != value)
            {
                if (mMarkIdx >= 0)
                {
                    vMarkSprites[mMarkIdx].gameObject.SetActive(false);
                }
                mMarkIdx = value;
                if (mMarkIdx >= 0)
                {
                    vMarkSprites[mMarkIdx].gameObject.SetActive(true);
                }
            }
        } 
    }


//--- Unity Methods ---
    private void Awake()
    {
        if (vDisplayLabel == null)
        {
            Debug.LogError("vDisplayLabel is empty - " + this);
        }
        if (vMarkSprites.Length <= 0)
        {
            Debug.LogError("vMarkSprite is empty - " + this);
        }
        vSplashLabelPool = null;

        mTransform = transform;
        mMarkIdx = -1;
        for (int i = 0; i < vMarkSprites.Length; ++i)
        {
            vMarkSprites[i].gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        if (vSplashLabelPool == null)
        {
            Debug.LogError("vSplashLabelPool is empty - " + this);
        }
    }
    
//--- CoRoutine ---
    public IEnumerator ShowWorldDrop(string pText, Color pTextColor, int pMarkIdx, Vector3 pWorldPosition, WorldToScreen pWorldToScreen, 
									Vector3 pScreenOffset, Vector3 pVelocity, float pDstSpeed, Vector3 pAccel, 
									float pStartScale, float pEndScale, float pShowDelay, float pFadingDelay)
    {
        vDisplayLabel.text = pText;
        vDisplayLabel.color = pTextColor;
        aMarkIdx = pMarkIdx;
        Vector3 lMarkStartPosition = vMarkOffset;
        Vector3 lMarkEndPosition = vMarkOffset;
        if (mMarkIdx >= 0)
        {
            // The mark sits left of the label by half its scaled width. A 100-wide label at start
            // scale 2 puts it 100 units left of vMarkOffset.
            lMarkStartPosition.x -= vDisplayLabel.width * pStartScale * 0.5f;
            lMarkEndPosition.x -= vDisplayLabel.width * pEndScale * 0.5f;
            vMarkSprites[mMarkIdx].color = pTextColor;
        }

        float lFadingInterval = pShowDelay - pFadingDelay;
        float lShowTimer = Time.deltaTime;
        Vector3 lDropScreenOffset = pScreenOffset;
        Vector3 lDropVelocity = pVelocity;
        Vector3 lBaseScale = mTransform.localScale;
        while (lShowTimer < pShowDelay)
        {
            float lTimerLerpFactor = lShowTimer / pShowDelay;
			float lTimeScale = Mathf.Lerp(cStartTimeScale, cEndTimeScale, lTimerLerpFactor);
			float lDeltaTime = Time.deltaTime * lTimeScale;

            // Recomputed from the world position every frame, so the label follows that point
            // while its offset drifts.
            mTransform.localPosition = pWorldToScreen.GetUIPosition(pWorldPosition) + lDropScreenOffset;
            lDropScreenOffset += lDropVelocity * (lDeltaTime * Mathf.Lerp(1.0f, pDstSpeed, lTimerLerpFactor));
            lDropVelocity += pAccel * lDeltaTime;

            if (lShowTimer > pFadingDelay)
            {
                // Example: pShowDelay 1 and pFadingDelay 0.6 give a 0.4 interval. At timer 0.8 the
                // factor is 0.5 and alpha is half of the given color's.
                float lFadingFactor = (lShowTimer - pFadingDelay) / lFadingInterval;
                Color lColor = new Color(pTextColor.r, pTextColor.g, pTextColor.b, pTextColor.a * (1.0f - lFadingFactor));
                vDisplayLabel.color = lColor;
                if (mMarkIdx >= 0)
                {
                    vMarkSprites[mMarkIdx].color = lColor;
                }
            }

            // Scales relative to the scale on entry, which the pool sets to vLabelScale.
            mTransform.localScale = lBaseScale * Mathf.Lerp(pStartScale, pEndScale, lTimerLerpFactor);
            
            lShowTimer += lDeltaTime;
            yield return null;
        }

        //destroy or store in SplashPool
        if (vSplashLabelPool != null)
        {
            vSplashLabelPool.StoreSplashLabel(this);
        }
        else 
        {
            Destroy(gameObject);
        }
    }
}
