/*
 * Keeps an orbit camera aimed at a point: each LateUpdate rebuilds the rotation from vViewAngles
 * and places the camera vViewDistance behind that rotation, offset by vViewOffset and by the
 * followed object's position if one is set. ExecuteInEditMode makes this run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TargetingCamera : MonoBehaviour
{
	public Camera vCamera;
	public Vector3 vViewOffset = Vector3.zero;
	public GameObject vViewObject;
	public Vector3 vViewAngles = new Vector3(60.0f, 0.0f, 0.0f);
	public float vViewDistance = 10.0f;
	public Vector2 vDragRotationSpeed = new Vector2(-300, 300);

	private Transform mTransform;

	/// <summary>
	/// Scales the drag delta per axis; the horizontal part changes the X Euler angle and the
	/// vertical part changes the Y Euler angle.
	/// </summary>
	public void DragRotate(Vector2 pNormalizedDelta)
	{
		vViewAngles.x += pNormalizedDelta.x * vDragRotationSpeed.x;
		vViewAngles.y += pNormalizedDelta.y * vDragRotationSpeed.y;
	}

	void Awake()
	{
		if (vCamera == null)
		{
			vCamera = (Camera)base.GetComponent<Camera>();
		}

		mTransform = base.transform;
	}
	
	void LateUpdate()
	{
		Vector3 lDistanceVector = new Vector3(0.0f, 0.0f, -vViewDistance);
		mTransform.rotation = Quaternion.Euler(vViewAngles);
		mTransform.position = vViewOffset + (mTransform.rotation * lDistanceVector);

		if (vViewObject != null)
		{
			mTransform.position += vViewObject.transform.position;
		}

		if (vCamera != null && vCamera.orthographic)
		{
			// Orthographic cameras show no change in size with distance, so the visible
			// half-height is tied to the distance to keep zoom consistent.
			vCamera.orthographicSize = vViewDistance;
		}
	}
}
