/*
 * Helpers for a centered viewport that keeps a fixed aspect ratio, and for projecting a screen
 * point onto a world plane.
 */
using UnityEngine;

public class CameraUtil
{
	public CameraUtil()
	{

	}

	public static Rect GetFixedAspectRatioViewport(float pAspectWidth, float pAspectHeight)
	{
		float lTargetYXRatio = pAspectHeight / pAspectWidth;
		float lResoYXRatio = (float)Screen.height / (float)Screen.width;

		// Screen taller than target: bars top and bottom. E.g. target 16:9 (0.5625) on a 4:3
		// screen (0.75) gives offset 0.125, rect (0, 0.125, 1, 0.75).
		if (lResoYXRatio > lTargetYXRatio)
		{
			float lOffsetRatio = (1f - lTargetYXRatio / lResoYXRatio) * 0.5f;
			return new Rect(0f, lOffsetRatio, 1f, 1f - lOffsetRatio * 2f);
		}
		else
		{
			float lOffsetRatio = (1f - lResoYXRatio / lTargetYXRatio) * 0.5f;
			return new Rect(lOffsetRatio, 0f, 1f - lOffsetRatio * 2f, 1f);
		}
	}

	// http://gamedev.stackexchange.com/questions/72340/unity-how-can-i-convert-a-touch-into-a-world-point-anywhere-in-a-plane
	public static bool GetTouchPosition(Camera pCamera, Plane pTouchPlane, Vector2 pTouchPoint, out Vector3 oTouchPosition)
	{
		Ray lRay = pCamera.ScreenPointToRay(pTouchPoint);
		float lRayDistancePoint;
		// Raycast fails when the ray runs parallel to the plane or hits it behind the camera; then
		// the output is zero and false is returned.
		if (pTouchPlane.Raycast(lRay, out lRayDistancePoint))
		{
			oTouchPosition = lRay.GetPoint(lRayDistancePoint);
			return true;
		}

		oTouchPosition = Vector3.zero;
		return false;
	}
}
