/*
 * Spins the object at vRotationSpeed degrees per second on each local axis by rebuilding its
 * rotation from accumulated Euler angles every frame. With vIsRandomAngleStart, only axes that
 * have a nonzero speed start at a random angle.
 */
using UnityEngine;



public class RotationObject : MonoBehaviour 
{
//--- Variables ---
    private Transform mTransform;

    public Vector3 vRotationSpeed = new Vector3(0.0f, 15.0f, 0.0f);
    public bool vIsRandomAngleStart;
    
    private Vector3 mRotationAngleStart;
    private Vector3 mRotationAngle;
    
//--- Unity Methods ---
    private void Start()
    {
        mTransform = transform;
        mRotationAngleStart = mTransform.localRotation.eulerAngles;
        mRotationAngle = mRotationAngleStart;

        if (vIsRandomAngleStart)
        {
            if (vRotationSpeed.x != 0.0f)
            {
                mRotationAngle.x = Random.Range(0.0f, 360.0f);
            }
            if (vRotationSpeed.y != 0.0f)
            {
                mRotationAngle.y = Random.Range(0.0f, 360.0f);
            }
            if (vRotationSpeed.z != 0.0f)
            {
                mRotationAngle.z = Random.Range(0.0f, 360.0f);
            }
        }
    }
    
    private void Update()
    {
        mTransform.localRotation = Quaternion.Euler(mRotationAngle);
        // Advanced after the rotation is applied, so the first frame shows the start angle. At 15
        // degrees per second on y, the object has turned 90 degrees after 6 seconds.
        mRotationAngle += vRotationSpeed * Time.deltaTime;
    }

    /// <summary>
    /// Returns to the angles read in Start, not to the random start angle.
    /// </summary>
    public void Reset()
    {
        mRotationAngle = mRotationAngleStart;
    }
}
