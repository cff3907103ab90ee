/*
 * Keeps extra cameras matched to a main camera, also in edit mode. Transform sync parents each sub
 * camera to the main one, so it follows later moves; projection sync copies orthographic mode and
 * size, or field of view.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraGroup : MonoBehaviour
{
	public Camera mainCamera;
	public Camera[] subCameras;

	public void SyncSubCameraTransforms()
	{
		Transform pMainTransform = mainCamera.transform;

		for (int i = 0; i < subCameras.Length; i++)
		{
			Camera pCamera = subCameras[i];
			Transform pTransform = pCamera.transform;

			pTransform.parent = pMainTransform;
			pTransform.position = pMainTransform.position;
			pTransform.rotation = pMainTransform.rotation;
			pTransform.localScale = pMainTransform.localScale;
		}
	}

	public void SyncSubCameraProjections()
	{
		for (int i = 0; i < subCameras.Length; i++)
		{
			Camera pCamera = subCameras[i];
			pCamera.orthographic = mainCamera.orthographic;
			if (pCamera.orthographic)
			{
				pCamera.orthographicSize = mainCamera.orthographicSize;
			}
			else
			{
				pCamera.fieldOfView = mainCamera.fieldOfView;
			}
		}
	}
}
