/*
 * Shows timed text messages in one label, one per line, and each message vanishes when its own
 * time runs out. PromptMessage adds a message to the active list and, if no update is running,
 * starts _UpdateTimer on the caller's component. Each frame the coroutine counts down every
 * message and rebuilds the text. When nothing is left it clears mIsUpdating and hides this object.
 * Expired entries move to a second list and are reused by later messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class PromptLabel : MonoBehaviour 
{
//--- Inner Classes ---
//- -PromptTextInfo-
    private class PromptTextInfo
    {
    //- Variables -
        public string mText;
        public float mShowTimer;

        /// <summary>
        /// Each entry owns its node for life, so moving it between the active and recycled lists
        /// needs no new node.
        /// </summary>
        public LinkedListNode<PromptTextInfo> mNode;
        
    //- Constructor -
        public PromptTextInfo()
        {
            mNode = new LinkedListNode<PromptTextInfo>(this);
        }
    
    //- Methods -
        public void Set(string pText, float pShowTime)
        {
            mText = pText;
            mShowTimer = pShowTime;
        }
    }
    
//--- Variables ---
    public UILabel vUILabel;
    
    private LinkedList<PromptTextInfo> mActiveTextInfoList;
    private LinkedList<PromptTextInfo> mFactoryTextInfoList;
    
    private bool mIsUpdating;   //for avoid multiple update coroutines
    
//--- Unity Methods ---
    private void Awake()
    {
        if (vUILabel == null)
        {
            vUILabel = GetComponent<UILabel>();
            if (vUILabel == null)
            {
                Debug.LogError("can't find vLabel - " + this);
            }
        }

        mActiveTextInfoList = new LinkedList<PromptTextInfo>();
        mFactoryTextInfoList = new LinkedList<PromptTextInfo>();

        mIsUpdating = false;
    }

    private void Start()
    {
        // Hides the object at startup unless a message has already started the update coroutine.
        if (mIsUpdating == false)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        mIsUpdating = false;
    }
    
//--- Methods ---
    public void PromptMessage(MonoBehaviour pPromptComponent, string pPromptMessage, float pPromptTime)
    {
        LinkedListNode<PromptTextInfo> lNode;
        if (mFactoryTextInfoList.First != null)
        {
            lNode = mFactoryTextInfoList.First;
            mFactoryTextInfoList.RemoveFirst();
        }
        else
        {
            lNode = (new PromptTextInfo()).mNode;
        }
        lNode.Value.Set(pPromptMessage, pPromptTime);

        mActiveTextInfoList.AddLast(lNode);
        // The coroutine runs on the caller's component, so that object must be active in the
        // hierarchy. Otherwise the message is only queued and waits for a later call that can
        // start the update.
        if (mIsUpdating == false && pPromptComponent.gameObject.activeInHierarchy == true)
        {
            mIsUpdating = true;
            pPromptComponent.StartCoroutine(_UpdateTimer());
        }
    }

//--- Coroutines ---
    private IEnumerator _UpdateTimer()
    {
        while (true)
        {
            string lShowText = string.Empty;
            LinkedListNode<PromptTextInfo> lTextInfoNode = mActiveTextInfoList.First;
            while (lTextInfoNode != null)
            {
                PromptTextInfo lTextInfo = lTextInfoNode.Value;
                // Advance first, since Remove detaches the node and it is then moved to the
                // recycled list.
                lTextInfoNode = lTextInfoNode.Next;

                lTextInfo.mShowTimer -= Time.deltaTime;
                if (lTextInfo.mShowTimer < 0.0f)
                {
                    mActiveTextInfoList.Remove(lTextInfo.mNode);
                    mFactoryTextInfoList.AddFirst(lTextInfo.mNode);
                }
                else
                {
                    if (lShowText != string.Empty)
                    {
                        lShowText += '\n';
                    }
                    // Example: "A" for 1 s and "B" for 0.5 s show as "A\nB" until 0.5 s, then as
                    // "A" alone, then the label empties and the loop ends.
                    lShowText += lTextInfo.mText;
                }
            }
            vUILabel.text = lShowText;

            if (lShowText == string.Empty)
            {
                break;
            }
            yield return null;
        }
        mIsUpdating = false;
        gameObject.SetActive(false);
    }
}
