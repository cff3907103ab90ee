/*
 * Holds the chosen world axes of a transform fixed while this component is enabled, leaving the
 * other axes free to move. OnEnable samples the locked values from the world position, and Update
 * writes them back every frame. OnDisable returns the transform to the local position it had at
 * Awake.
 */
using UnityEngine;

public class PositionLock : MonoBehaviour
{
    //----------------------------------------------------------------------
    public Transform vLockTransform;
    public bool vIsLockX = true;
    public bool vIsLockY = true;
    public bool vIsLockZ = true;
    //----------------------------------------------------------------------
    private Vector3 mLocalPosition;
    private Vector3 mLockPosition;
    //----------------------------------------------------------------------
    void Awake()
    {
        if (vLockTransform == null)
        {
            vLockTransform = transform;
        }

        // Recorded once at Awake. This is what OnDisable restores, not the position at enable
        // time.
        mLocalPosition = vLockTransform.localPosition;
    }

    void OnEnable()
    {
        mLockPosition = vLockTransform.position;
    }

    void OnDisable()
    {
        vLockTransform.localPosition = mLocalPosition;
    }

    void Update()
    {
        // Example: locked at (1, 2, 3) with only Y locked, a move to (5, 9, 3) becomes (5, 2, 3).
        Vector3 tPosition = vLockTransform.position;

        if (vIsLockX == true)
        {
            tPosition.x = mLockPosition.x;
        }

        if (vIsLockY == true)
        {
            tPosition.y = mLockPosition.y;
        }

        if (vIsLockZ == true)
        {
            tPosition.z = mLockPosition.z;
        }

        vLockTransform.position = tPosition;
    }
    //----------------------------------------------------------------------
}
