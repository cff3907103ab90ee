/*
 * Moves a set of transforms under a shared root while this component is enabled, and returns them
 * to their own parents when it is disabled. Awake records each transform's parent, local position
 * and local rotation once. OnEnable reparents them to vSharingRoot, and OnDisable restores the
 * recorded parent. Both reapply the recorded local pose, so the objects keep the same offset under
 * either parent.
 */
using UnityEngine;

public class ChildrenSharingObject : MonoBehaviour
{
    //----------------------------------------------------------------------
    public Transform vSharingRoot;
    public Transform[] vSharingTransforms;
    //----------------------------------------------------------------------
    private Transform[] mSharingParents;
    private Vector3[] mSharingLocalPositions;
    private Quaternion[] mSharingLocalRotations;
    //----------------------------------------------------------------------
    void Awake()
    {
        if (vSharingRoot == null)
        {
            Debug.LogError("vSharingRoot is empty - " + this);
        }

        // The three arrays run parallel to vSharingTransforms and use the same index. That array
        // must keep its length after Awake, or OnEnable and OnDisable read past the saved arrays.
        mSharingParents = new Transform[vSharingTransforms.Length];
        mSharingLocalPositions = new Vector3[vSharingTransforms.Length];
        mSharingLocalRotations = new Quaternion[vSharingTransforms.Length];

        for (int iTransform = 0; iTransform < vSharingTransforms.Length; iTransform++)
        {
            mSharingParents[iTransform] = vSharingTransforms[iTransform].parent;
            mSharingLocalPositions[iTransform] = vSharingTransforms[iTransform].localPosition;
            mSharingLocalRotations[iTransform] = vSharingTransforms[iTransform].localRotation;
        }
    }

    void OnEnable()
    {
        for (int iTransform = 0; iTransform < vSharingTransforms.Length; iTransform++)
        {
            // Assigning parent keeps the world position. The saved local values are therefore
            // reapplied afterwards to restore the original offset under the new parent.
            vSharingTransforms[iTransform].parent = vSharingRoot;
            vSharingTransforms[iTransform].localPosition = mSharingLocalPositions[iTransform];
            vSharingTransforms[iTransform].localRotation = mSharingLocalRotations[iTransform];
        }
    }

    void OnDisable()
    {
        for (int iTransform = 0; iTransform < vSharingTransforms.Length; iTransform++)
        {
            // The pose reapplied here is the one saved in Awake, so any local movement made while
            // the transform was under the shared root is discarded.
            vSharingTransforms[iTransform].parent = mSharingParents[iTransform];
            vSharingTransforms[iTransform].localPosition = mSharingLocalPositions[iTransform];
            vSharingTransforms[iTransform].localRotation = mSharingLocalRotations[iTransform];
        }
    }
    //----------------------------------------------------------------------
}
