/*
 * On-screen button that reports presses to its VirtualStick. OnPress passes only the press-down to
 * the stick's aOnPressButtonDelegate, with this button as the argument. It also caches its
 * Transform for outside use through aTransform.
 */
using UnityEngine;

public class VirtualStickButton : MonoBehaviour
{
    //----------------------------------------------------------------------
    public VirtualStick vVirtualStick;

    public VirtualStickButtonAction vButtonAction;

    public KeyCode vPressKeyCode;
    //----------------------------------------------------------------------
    private Transform mTransform;
    //----------------------------------------------------------------------
    public Transform aTransform
    {
        get
        {
            return mTransform;
        }
    }
    //----------------------------------------------------------------------
    void Awake()
    {
        ValidateTransform();
    }

    public void OnPress(bool pIsDown)
    {
        // A release (false) is ignored. A null delegate means no listener, and the press is
        // dropped.
        if (pIsDown == true)
        {
            if (vVirtualStick.aOnPressButtonDelegate != null)
            {
                vVirtualStick.aOnPressButtonDelegate(this);
            }
        }
    }

    public void ValidateTransform()
    {
        // Public so callers can fill the cache before Awake has run; the cache is set at most
        // once.
        if (mTransform == null)
        {
            mTransform = transform;
        }
    }
    //----------------------------------------------------------------------
}
