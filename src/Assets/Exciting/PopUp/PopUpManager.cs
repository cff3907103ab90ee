/*
 * Keeps one instance that survives scene loads, tracks open pop-ups in a stack and maps the back
 * keys (Backspace or Escape by default) to closing the newest one. Pop-ups push themselves with
 * AddItem and leave with RemoveItem, so the key acts on the stack top. With nothing open, the key
 * runs aOnQuitDelegate or, if none is set, quits the application.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpManager : MonoBehaviour
{
    //----------------------------------------------------------------------
    public delegate void OnQuitDelegate();
    //----------------------------------------------------------------------
    public KeyCode vExitButtonKeyCode1 = KeyCode.Backspace;
    public KeyCode vExitButtonKeyCode2 = KeyCode.Escape;
    //----------------------------------------------------------------------
    private static PopUpManager sMain;

    /// <summary>
    /// Most recent pop-up on top; created in Awake only by the instance that becomes sMain.
    /// </summary>
    private Stack<IPopUpItem> mItemStack;
    //----------------------------------------------------------------------
    public static PopUpManager main
    {
        get
        {
            return sMain;
        }
    }

    public OnQuitDelegate aOnQuitDelegate
    {
        get;
        set;
    }
    //----------------------------------------------------------------------
    void Awake()
    {
        if (sMain == null)
        {
            sMain = this;

            // The parent check limits this to root objects, which is where DontDestroyOnLoad
            // applies.
            if (Application.isPlaying == true && transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);//與scene脫鉤，不壞場
            }
        }
        else if (sMain != this)
        {
            // A second manager destroys itself and returns before creating a stack, so sMain stays
            // on the first.
            DestroyObject(gameObject);
            return;
        }

        mItemStack = new Stack<IPopUpItem>();
    }

    void OnDestroy()
    {
        if (sMain == this)
        {
            sMain = null;
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(vExitButtonKeyCode1) || Input.GetKeyUp(vExitButtonKeyCode2))
        {
            if (mItemStack.Count > 0)
            {
                // This only asks the top item to close; the stack is not popped here.
                mItemStack.Peek().TryClosePopUp();
            }
            else if (aOnQuitDelegate != null)
            {
                aOnQuitDelegate();
            }
            else
            {
                Debug.Log("Application.Quit() - " + this);
                Application.Quit();
            }
        }
    }
    //----------------------------------------------------------------------
    public void AddItem(IPopUpItem pItem)
    {
        mItemStack.Push(pItem);
    }

    public void RemoveItem(IPopUpItem pItem)
    {
        if ((mItemStack.Count <= 0) || (mItemStack.Peek() != pItem))
        {
            Debug.LogError("RemoveItem() invalid item");
            if (mItemStack.Count <= 0)
            {
                return;
            }
        }

        // When the top is a different item, the error is logged and that top item is still popped.
        mItemStack.Pop();
    }
    //----------------------------------------------------------------------
}
