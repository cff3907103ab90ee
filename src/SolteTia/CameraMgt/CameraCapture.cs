/*
 * Coroutine that points every target camera at one render texture for a single frame, then sends
 * them back to the screen and swaps two groups of objects' active states. Missing cameras or
 * texture are logged but the steps still run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraCapture : MonoBehaviour
{
	public Camera[] targetCameras;
	public RenderTexture captureImage;

	public GameObject[] inactivatingObjects;
	public GameObject[] activatingObjects;

	public IEnumerator Capture()
	{
		if(targetCameras.Length == 0)
		{
			Debug.LogError("targetCameras is empty. - " + gameObject);
		}

		if(captureImage == null)
		{
			Debug.LogError("captureImage is empty. - " + gameObject);
		}

		for (int i = 0; i < targetCameras.Length; i++)
		{
			targetCameras[i].targetTexture = captureImage;
		}
		
		// The cameras render into the texture during this frame.
		yield return null;

		for (int i = 0; i < targetCameras.Length; i++)
		{
			targetCameras[i].targetTexture = null;
		}
		
		for (int i = 0; i < inactivatingObjects.Length; i++)
		{
			inactivatingObjects[i].SetActive(false);
		}

		for (int i = 0; i < activatingObjects.Length; i++)
		{
			activatingObjects[i].SetActive(true);
		}
	}
}
