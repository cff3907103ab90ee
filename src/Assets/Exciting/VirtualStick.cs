/*
 * Drives an on-screen NGUI joystick: a pad graphic with a lever graphic that follows a touch or
 * the arrow keys, exposing a unit direction (aLeverVector) and a 0 to 1 strength (aLeverTilt).
 * Awake reparents both graphics under this object, sizes them through UpdateLayout and links the
 * child buttons. A touch begins with HoldLever, moves with UpdateTouchPoint and ends with
 * ReleaseLever. CheckKeyLever is polled separately and overwrites the outputs from the keys.
 * LockLever freezes the outputs while the graphics keep moving.
 */
using UnityEngine;

public class VirtualStick : MonoBehaviour
{
    //----------------------------------------------------------------------
    public enum ScaleFit
    {
        ShortSide,
        LongSide
    }

    public enum ButtonAction
    {
        None,
        Jump
    }

    public delegate void OnPressButtonDelegate(VirtualStickButton pButton);
    //----------------------------------------------------------------------
    public ScaleFit vScaleFit = ScaleFit.ShortSide;
    public float vScaleRatio = 0.2f;
    public bool vIsStaticPosition = true;
    public float vLeverTiltRadius = 42.0f;
    public float vPadTouchRadius = 100.0f;

    public bool vIsHideOnIdle = false;
    public float vHideDelay = 0.2f;

    public Transform vPadAnchor;
    public Transform vPadRoot;
    public UIWidget vPadWidget;

    public Transform vLeverRoot;
    public UIWidget vLeverWidget;

    public VirtualStickButton[] vButtons;
    //----------------------------------------------------------------------
    private UIRoot mUIRoot;
    /// <summary>
    /// Pad widget height at Awake, the baseline that UpdateLayout scales from.
    /// </summary>
    private float mLayoutSize;
    /// <summary>
    /// Lever travel limit in this object's space: vLeverTiltRadius times the layout scale.
    /// </summary>
    private float mPadRadius;

    /// <summary>
    /// Squared vPadTouchRadius, unscaled, so HoldLever can compare distances without a square root.
    /// </summary>
    private float mSqrPadTouchRadius;
    private float mSqrButtonTouchRadius;

    private bool mIsHoldLever;
    private Vector2 mLeverVector;
    private float mLeverTilt;

    private bool mIsLockLever;

    /// <summary>
    /// Set once a touch point is recorded for LockLever to replay; a key press clears it.
    /// </summary>
    private bool mIsRestoreLastTouch;
    private Vector2 mLastTouchPoint;
    //----------------------------------------------------------------------
    public bool aIsHoldLever
    {
        get
        {
            return mIsHoldLever;
        }
    }

    public Vector2 aLeverVector
    {
        get
        {
            return mLeverVector;
        }
    }

    public float aLeverTilt
    {
        get
        {
            return mLeverTilt;
        }
    }

    public OnPressButtonDelegate aOnPressButtonDelegate
    {
        get;
        set;
    }
    //----------------------------------------------------------------------
    void Awake()
    {
        if (vPadAnchor == null)
        {
            Debug.Log("vPadAnchor is empty - " + this);
        }

        if (vPadRoot == null)
        {
            Debug.Log("vPadRoot is empty - " + this);
        }

        if (vPadWidget == null)
        {
            Debug.Log("vPadWidget is empty - " + this);
        }

        if (vLeverRoot == null)
        {
            Debug.Log("vLeverRoot is empty - " + this);
        }

        if (vLeverWidget == null)
        {
            Debug.Log("vLeverWidget is empty - " + this);
        }

        for (int iButton = 0; iButton < vButtons.Length; iButton++)
        {
            if (vButtons[iButton] != null)
            {
                vButtons[iButton].vVirtualStick = this;
                vButtons[iButton].ValidateTransform();
            }
        }

        mUIRoot = NGUITools.FindInParents<UIRoot>(gameObject);

        Transform tTransform = transform;

        vPadRoot.parent = tTransform;
        vLeverRoot.parent = tTransform;

        mLayoutSize = vPadWidget.localSize.y;
        UpdateLayout();

        mIsHoldLever = false;

        mIsLockLever = false;

        mIsRestoreLastTouch = false;

        mLeverVector = Vector2.zero;
        mLeverTilt = 0.0f;

        if (vIsHideOnIdle == true)
        {
            vPadAnchor.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        // Buttons are shown and hidden together with the stick.
        for (int iButton = 0; iButton < vButtons.Length; iButton++)
        {
            if (vButtons[iButton] != null)
            {
                vButtons[iButton].gameObject.SetActive(true);
            }
        }
    }

    void OnDisable()
    {
        for (int iButton = 0; iButton < vButtons.Length; iButton++)
        {
            if (vButtons[iButton] != null)
            {
                vButtons[iButton].gameObject.SetActive(false);
            }
        }
    }
    //----------------------------------------------------------------------
    public void UpdateLayout()
    {
        float tActiveSize;

        // ShortSide sizes against the screen's shorter edge and LongSide against the longer one,
        // in UI units derived from activeHeight. Example at 1920x1080 with activeHeight 720:
        // ShortSide gives 720, LongSide gives 720*1920/1080 = 1280.
        switch (vScaleFit)
        {
            case ScaleFit.ShortSide:
                if (Screen.width <= Screen.height)
                {
                    tActiveSize = mUIRoot.activeHeight * Screen.width / Screen.height;
                }
                else
                {
                    tActiveSize = mUIRoot.activeHeight;
                }
                break;
            case ScaleFit.LongSide:
            default:
                if (Screen.width >= Screen.height)
                {
                    tActiveSize = mUIRoot.activeHeight * Screen.width / Screen.height;
                }
                else
                {
                    tActiveSize = mUIRoot.activeHeight;
                }
                break;
        }

        // With ShortSide 720, ratio 0.2 and a 256-tall pad widget: 720*0.2/256 = 0.5625, so
        // mPadRadius becomes 42*0.5625 = 23.625.
        float tScale = tActiveSize * vScaleRatio / mLayoutSize;
        Vector3 tScaleVector3 = new Vector3(tScale, tScale, 1.0f);

        vPadRoot.localScale = tScaleVector3;
        vLeverRoot.localScale = tScaleVector3;
        mPadRadius = vLeverTiltRadius * tScale;

        mSqrPadTouchRadius = (vPadTouchRadius * vPadTouchRadius);

        // Both graphics start centred on the anchor; in dynamic mode later touches can move the
        // pad away from it.
        vPadRoot.localPosition = vPadAnchor.localPosition;
        vLeverRoot.localPosition = vPadAnchor.localPosition;

        for (int iButton = 0; iButton < vButtons.Length; iButton++)
        {
            if (vButtons[iButton] != null)
            {
                vButtons[iButton].aTransform.localScale = tScaleVector3;
            }
        }
    }

    public bool CheckKeyLever()
    {
        Vector2 tLeverDirect = Vector2.zero;

        if (Input.GetKey(KeyCode.LeftArrow) == true)
        {
            tLeverDirect.x -= 1.0f;
        }
        if (Input.GetKey(KeyCode.RightArrow) == true)
        {
            tLeverDirect.x += 1.0f;
        }
        if (Input.GetKey(KeyCode.DownArrow) == true)
        {
            tLeverDirect.y -= 1.0f;
        }
        if (Input.GetKey(KeyCode.UpArrow) == true)
        {
            tLeverDirect.y += 1.0f;
        }

        // Opposite keys cancel; normalizing turns a diagonal into (0.707, 0.707) instead of length
        // 1.414, so the vector and the lever offset have unit length.
        if (tLeverDirect != Vector2.zero)
        {
            tLeverDirect.Normalize();

            // While locked, only the lever graphic moves.
            if (mIsLockLever == false)
            {
                mLeverVector = tLeverDirect;
                mLeverTilt = 1.0f;
            }

            vLeverRoot.localPosition = vPadRoot.localPosition + ((Vector3)tLeverDirect * mPadRadius);

            // Key input supersedes the stored touch, so unlocking will not replay it.
            mIsRestoreLastTouch = false;

            return true;
        }
        else
        {
            // With no key down this zeroes the outputs and recentres the lever even if a touch is
            // holding it.
            mLeverVector = Vector2.zero;
            mLeverTilt = 0.0f;

            vLeverRoot.localPosition = vPadRoot.localPosition;
            return false;
        }
    }

    public bool HoldLever(Vector2 pTouchPoint)
    {
        Vector2 tUIPoint = NGUIUtil.ScreenToUIPoint(mUIRoot, pTouchPoint);

        Vector2 tLeverVector;

        if (vIsStaticPosition == true)
        {
            // Offset from the pad centre in UI space. Example: (60, 80) has squared length 10000,
            // equal to 100 squared, and is still accepted because the test is strictly greater.
            tLeverVector = new Vector2(tUIPoint.x - vPadRoot.localPosition.x, tUIPoint.y - vPadRoot.localPosition.y);

            if (tLeverVector.sqrMagnitude > mSqrPadTouchRadius)
            {
                return false;
            }
        }
        else
        {
            // In dynamic mode any touch is accepted; the zero vector puts the lever on the touch
            // point with zero tilt and leaves the pad where it is.
            tLeverVector = Vector2.zero;
        }

        if (vIsHideOnIdle == true)
        {
            // Cancels a running _Hide fade so it cannot deactivate the pad after this touch.
            StopAllCoroutines();

            vPadWidget.alpha = 1.0f;
            vLeverWidget.alpha = 1.0f;

            vPadAnchor.gameObject.SetActive(true);
        }

        _UpdateTouchPoint(tLeverVector, tUIPoint);

        mIsHoldLever = true;
        return true;
    }

    public void ReleaseLever()
    {
        if (mIsHoldLever == false)
        {
            return;
        }

        mLeverVector = Vector2.zero;
        mLeverTilt = 0.0f;

        // In hide mode the lever is not recentred; it fades out where it was and is repositioned
        // on the next hold.
        if (vIsHideOnIdle == true)
        {
            StartCoroutine(_Hide());
        }
        else
        {
            vLeverRoot.localPosition = vPadRoot.localPosition;
        }

        mIsHoldLever = false;
    }

    public void LockLever(bool pIsLockLever)
    {
        // Locking zeroes the outputs now; the touch and key handlers then skip writing them until
        // unlocked.
        mIsLockLever = pIsLockLever;

        if (pIsLockLever == true)
        {
            mLeverVector = Vector2.zero;
            mLeverTilt = 0.0f;
        }
        else
        {
            if (mIsRestoreLastTouch == true)
            {
                // Recomputes the outputs from the last touch; UpdateTouchPoint does nothing if the
                // lever is no longer held.
                UpdateTouchPoint(mLastTouchPoint);
            }
        }
    }

    public void UpdateTouchPoint(Vector2 pTouchPoint)
    {
        if (mIsHoldLever == false)
        {
            return;
        }

        Vector2 tUIPoint = NGUIUtil.ScreenToUIPoint(mUIRoot, pTouchPoint);

        // Measured from the pad's current position in either mode, so a dragged dynamic pad
        // becomes the new centre.
        Vector2 tLeverVector = new Vector2(tUIPoint.x - vPadRoot.localPosition.x, tUIPoint.y - vPadRoot.localPosition.y);

        _UpdateTouchPoint(tLeverVector, tUIPoint);

        mIsRestoreLastTouch = true;
        // The raw screen point is stored, so a replay converts it again through the current
        // UIRoot.
        mLastTouchPoint = pTouchPoint;
    }

    private void _UpdateTouchPoint(Vector2 pLeverVector, Vector2 pUIPoint)
    {
        Vector2 tDirection = pLeverVector;
        float tDistance = tDirection.magnitude;
        // Guarded so a touch exactly at the centre leaves a zero direction instead of dividing by
        // zero.
        if (tDistance > 0.0f)
        {
            tDirection.x /= tDistance;
            tDirection.y /= tDistance;
        }

        if (vIsStaticPosition == true)
        {
            // The lever is clamped to mPadRadius along the touch direction.
            vLeverRoot.localPosition = vPadRoot.localPosition + ((Vector3)tDirection * Mathf.Min(tDistance, mPadRadius));
        }
        else if (tDistance <= mPadRadius)
        {
            vLeverRoot.localPosition = pUIPoint;
        }
        else
        {
            // Beyond the radius the pad is dragged so it stays exactly mPadRadius behind the
            // touch, which keeps the tilt at 1.
            vPadRoot.localPosition = pUIPoint - (tDirection * mPadRadius);
            vLeverRoot.localPosition = pUIPoint;
        }

        if (mIsLockLever == false)
        {
            mLeverVector = tDirection;
            // Example with mPadRadius 23.625: a distance of 11.8 gives about 0.5, and anything
            // past 23.625 clamps to 1.
            mLeverTilt = Mathf.Clamp01(tDistance / mPadRadius);
        }
    }

    private System.Collections.IEnumerator _Hide()
    {
        // Linear fade over vHideDelay seconds of frame time, starting one frame in; if vHideDelay
        // is not above the first deltaTime the loop is skipped and the pad hides at once. Example:
        // 0.2 seconds at 60 frames per second takes about 12 frames.
        for (float tHideTimer = Time.deltaTime; tHideTimer < vHideDelay; tHideTimer += Time.deltaTime)
        {
            float tWidgetAlpha = 1.0f - (tHideTimer / vHideDelay);

            vPadWidget.alpha = tWidgetAlpha;
            vLeverWidget.alpha = tWidgetAlpha;

            yield return null;
        }

        vPadAnchor.gameObject.SetActive(false);
    }
    //----------------------------------------------------------------------
}
