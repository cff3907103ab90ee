/*
 * On start, applies the serialized local position and scale only when IPhoneXUtil.IsIPhoneX
 * returns true; otherwise leaves the transform unchanged.
 */
using UnityEngine;

public class TransformByIPhoneX : MonoBehaviour
{
    public Vector3 vPosition;
    public Vector3 vScale;

    // Use this for initialization
    void Start()
    {
        if (IPhoneXUtil.IsIPhoneX())
        {
            this.transform.localPosition = vPosition;
            this.transform.localScale = vScale;
        }

    }
}
