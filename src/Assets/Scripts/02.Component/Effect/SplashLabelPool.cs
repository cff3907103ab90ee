/*
 * Hands out SplashLabel instances, reusing stored ones before instantiating new copies of the
 * prefab, and takes them back when their animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class SplashLabelPool : MonoBehaviour 
{
//--- Variables ---
    public SplashLabel vSplashLabelPrefab;
    public Transform vSplashLabelRoot;
    public Vector3 vLabelScale = new Vector3(20.0f, 20.0f, 1.0f);

    private Stack<SplashLabel> mPoolingStack;
    
//--- Unity Methods ---
    private void Start()
    {
        if (vSplashLabelPrefab == null)
        {
            Debug.LogError("vSplashLabelPrefab is empty - " + this);
        }
        mPoolingStack = new Stack<SplashLabel>();
    }

//--- Methods ---
    public SplashLabel GenerateSplashLabel()
    {
        SplashLabel lSplashLabel;
        // New labels are parented under vSplashLabelRoot and given a reference to this pool, so
        // they store themselves here when finished.
        if (mPoolingStack.Count <= 0)
        {
            //generate new
            GameObject lGameObject = (GameObject)Instantiate(vSplashLabelPrefab.gameObject);
            lGameObject.SetActive(true);
        
            lSplashLabel = lGameObject.GetComponent<SplashLabel>();
            lSplashLabel.aTransform.parent = vSplashLabelRoot;
            lSplashLabel.vSplashLabelPool = this;
        }
        else
        {
            lSplashLabel = mPoolingStack.Pop();
        }
        // Reset on every hand-out because ShowWorldDrop changes the scale during the animation.
        lSplashLabel.aTransform.localScale = vLabelScale;
        lSplashLabel.gameObject.SetActive(true);

        return lSplashLabel;
    }

    public void StoreSplashLabel(SplashLabel pSplashLabel)
    {
        // Deactivated before stacking, so pooled labels stay hidden until handed out again.
        pSplashLabel.gameObject.SetActive(false);
        mPoolingStack.Push(pSplashLabel);
    }
}
