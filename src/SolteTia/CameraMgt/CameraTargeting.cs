/*
 * Each LateUpdate sets the camera's rotation from fixed Euler angles and backs it off by the view
 * distance, around the target plus offset. Running in LateUpdate puts the camera after targets
 * moved during Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraTargeting : MonoBehaviour
{
	public Camera vCamera;
	public Transform vViewTarget;
	public Vector3 vViewOffset = Vector3.zero;
	public Vector3 vViewAngles = new Vector3(45f, 45f, 0f);
	public float vViewDistance = 50f;
	public KeyCode vApplicationExitKey;

	private Transform mTransform;

	void Start()
	{
		mTransform = transform;

		if (vCamera == null)
		{
			vCamera = GetComponent<Camera>();
			if (vCamera == null)
			{
				Debug.LogError("vCamera is empty - " + this);
			}
		}
	}

	void LateUpdate()
	{
		Vector3 lViewDistanceOffset = new Vector3(0f, 0f, -vViewDistance);

		mTransform.rotation = Quaternion.Euler(vViewAngles);

		// E.g. angles (45,45,0) and distance 50 place the camera 50 units back along its own view
		// direction from the offset point.
		mTransform.position = vViewOffset + mTransform.rotation * lViewDistanceOffset;
		if(vViewTarget != null)
		{
			mTransform.position += vViewTarget.position;
		}

		if(vCamera != null && vCamera.orthographic)
		{
			// In orthographic mode the distance also sets the view size, so changing the distance
			// zooms.
			vCamera.orthographicSize = vViewDistance;
		}
	}
}
