/*
 * Converts a world position into the coordinates of a UI whose origin sits at the side chosen by
 * vAnchorSide. Start resolves the camera and the parent UIRoot, then fills a table of offset
 * functions indexed by the anchor enum. GetUIPosition projects the point through the camera and
 * shifts it so the chosen side becomes the origin. It then rescales from pixels to UI units using
 * the root's active height. Start must have run before GetUIPosition is called.
 */
using UnityEngine;

public class WorldToScreen : MonoBehaviour
{
    /// <summary>
    /// Each function turns a screen point into an offset from one anchor.
    /// </summary>
    private delegate Vector3 _GetUIPointDelegate(Vector3 pScreenPosition);
    //----------------------------------------------------------------------
    public Camera vWorldCamera;
    public UIAnchor.Side vAnchorSide = UIAnchor.Side.Center;
    //----------------------------------------------------------------------
    private UIRoot mUIRoot;
    private _GetUIPointDelegate[] mGetUIPointDelegates;
    //----------------------------------------------------------------------
    void Start()
    {
        if (vWorldCamera == null)
        {
            vWorldCamera = Camera.main;
        }

        mUIRoot = NGUITools.FindInParents<UIRoot>(gameObject);

        if (mUIRoot == null)
        {
            Debug.LogError("can't find UIRoot - " + this);
        }

        // The table is sized by the number of enum values, and each entry is stored at its value
        // cast to int. Lookup is then a plain index with no switch.
        mGetUIPointDelegates = new _GetUIPointDelegate[System.Enum.GetValues(typeof(UIAnchor.Side)).Length];
        mGetUIPointDelegates[(int)UIAnchor.Side.BottomLeft] = _GetUIPoint_BottomLeft;
        mGetUIPointDelegates[(int)UIAnchor.Side.Left] = _GetUIPoint_Left;
        mGetUIPointDelegates[(int)UIAnchor.Side.TopLeft] = _GetUIPoint_TopLeft;
        mGetUIPointDelegates[(int)UIAnchor.Side.Top] = _GetUIPoint_Top;
        mGetUIPointDelegates[(int)UIAnchor.Side.TopRight] = _GetUIPoint_TopRight;
        mGetUIPointDelegates[(int)UIAnchor.Side.Right] = _GetUIPoint_Right;
        mGetUIPointDelegates[(int)UIAnchor.Side.BottomRight] = _GetUIPoint_BottomRight;
        mGetUIPointDelegates[(int)UIAnchor.Side.Bottom] = _GetUIPoint_Bottom;
        mGetUIPointDelegates[(int)UIAnchor.Side.Center] = _GetUIPoint_Center;
    }
    //----------------------------------------------------------------------
    public Vector3 GetUIPosition(Vector3 pWorldPosition)
    {
        // vAnchorSide is read on every call, so it can change at runtime without rebuilding the
        // table.
        Vector3 tScreenPosition = mGetUIPointDelegates[(int)vAnchorSide](vWorldCamera.WorldToScreenPoint(pWorldPosition));
        // One factor serves both axes and is based on height. For example, an active height of 720
        // on a 1080-pixel screen gives 0.667, so a point 540 px right of the anchor maps to 360 UI
        // units.
        float tFactor = (float)mUIRoot.activeHeight / (float)Screen.height;
        tScreenPosition.x *= tFactor;
        tScreenPosition.y *= tFactor;

        // Keeps the z of the world position, not the camera depth returned by WorldToScreenPoint.
        Vector3 tUIPosition = new Vector3(tScreenPosition.x, tScreenPosition.y, pWorldPosition.z);
        return tUIPosition;
    }
    //----------------------------------------------------------------------
    private Vector3 _GetUIPoint_BottomLeft(Vector3 pScreenPosition)
    {
        // Screen coordinates already start at the bottom-left, so no shift is needed.
        return pScreenPosition;
    }

    private Vector3 _GetUIPoint_Left(Vector3 pScreenPosition)
    {
        pScreenPosition.y -= Screen.height * 0.5f;
        return pScreenPosition;
    }

    private Vector3 _GetUIPoint_TopLeft(Vector3 pScreenPosition)
    {
        // Anchors on the top edge subtract the full height, so y is negative below the top. On a
        // 1080-high screen, y 1000 becomes -80.
        pScreenPosition.y -= Screen.height;
        return pScreenPosition;
    }

    private Vector3 _GetUIPoint_Top(Vector3 pScreenPosition)
    {
        pScreenPosition.x -= Screen.width * 0.5f;
        pScreenPosition.y -= Screen.height;
        return pScreenPosition;
    }

    private Vector3 _GetUIPoint_TopRight(Vector3 pScreenPosition)
    {
        pScreenPosition.x -= Screen.width;
        pScreenPosition.y -= Screen.height;
        return pScreenPosition;
    }

    private Vector3 _GetUIPoint_Right(Vector3 pScreenPosition)
    {
        pScreenPosition.x -= Screen.width;
        pScreenPosition.y -= Screen.height * 0.5f;
        return pScreenPosition;
    }

    private Vector3 _GetUIPoint_BottomRight(Vector3 pScreenPosition)
    {
        pScreenPosition.x -= Screen.width;
        return pScreenPosition;
    }

    private Vector3 _GetUIPoint_Bottom(Vector3 pScreenPosition)
    {
        pScreenPosition.x -= Screen.width * 0.5f;
        return pScreenPosition;
    }

    private Vector3 _GetUIPoint_Center(Vector3 pScreenPosition)
    {
        // On a 1920x1080 screen, the point (960, 540) becomes (0, 0).
        pScreenPosition.x -= Screen.width * 0.5f;
        pScreenPosition.y -= Screen.height * 0.5f;
        return pScreenPosition;
    }
    //----------------------------------------------------------------------
}
