/*
 * Shows recent debug strings in a label, each colored and removed vShowTime seconds after it was
 * added. AddString queues the string and uses Invoke to schedule one _UpdateQueue, which drops the
 * oldest entry. Because each string gets exactly one scheduled removal, strings leave in the order
 * they arrived. _RefreshLabel rebuilds the whole text after every change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class StackLabelDebug : MonoBehaviour
{
//--- Variables ---
    public UILabel vNGUILabel;

    public float vShowTime = 0.5f;
    public bool vIsTopDownWrite = true;

    private Queue<string> mLabelStrings;


//-Unity Method-  
    void Awake()
    {
        if (vNGUILabel == null)
        {
            vNGUILabel = GetComponent<UILabel>();
        }
        if (vNGUILabel == null)
        {
            Debug.LogError("Not Exist vNGUILabel Component");
        }
        vNGUILabel.text = string.Empty;

        mLabelStrings = new Queue<string>();
   }
    
    void Start()
    {
    }

//-Methods-  
    public void AddString(string pString, Color pColor)
    {
        Color32 lColor32 = (Color32)new Color(pColor.r, pColor.g, pColor.b);
        // Builds an NGUI color tag: red gives "[FF0000]text[-]", and the color's alpha is dropped.
        string lColoredString = string.Format("[{0:X2}{1:X2}{2:X2}]{3}[-]", lColor32.r, lColor32.g, lColor32.b, pString);
        mLabelStrings.Enqueue(lColoredString);
        _RefreshLabel();
        Invoke("_UpdateQueue", vShowTime);
    }

    private void _UpdateQueue()
    {
        mLabelStrings.Dequeue();
        _RefreshLabel();
    }

    private void _RefreshLabel()
    {
        Queue<string>.Enumerator lIter = mLabelStrings.GetEnumerator();
        vNGUILabel.text = string.Empty;
        if (vIsTopDownWrite == true)
        {
            while(lIter.MoveNext())
            {
                if (vNGUILabel.text.Length > 0)
                {
                    vNGUILabel.text += '\n';
                }   
                vNGUILabel.text += lIter.Current;
            }
        }
        else
        {
            //stack order is cancelled by recursive calling
            _RefreshLabelBottomUpWriteCall(lIter);
        }
    }

    /// <summary>
    /// Recurses down to the newest string before writing anything. With A, B, C queued, the text
    /// becomes "C\nB\nA", while top-down writing gives "A\nB\nC".
    /// </summary>
    private void _RefreshLabelBottomUpWriteCall(Queue<string>.Enumerator iter)
    {
        if (iter.MoveNext())
        {
            string lCurrentString = iter.Current;
            _RefreshLabelBottomUpWriteCall(iter);
            if (vNGUILabel.text.Length > 0)
            {
                vNGUILabel.text += '\n';
            }
            vNGUILabel.text += lCurrentString;
            
        }
    }
}
