/*
 * Shows frame rate on a label. The current value comes from smoothDeltaTime, and the average is
 * recomputed each second of scaled time from the frames counted in it.
 */
using UnityEngine;
using System;
public class FpsLabel : MonoBehaviour
{
	public UILabel vLabel = null;
	public bool vIsOnlyShowAverage = false;
	public const float cFpsUpdateDelay = 1f;
	private float mFpsCurrent = 0f;
	private float mFpsAverage = 0f;
	private float mFpsSum = 0f;
	private int mFpsCounter = 0;
	private float mFpsUpdateTimer = 0f;
	private void  Start()
	{
		if (vLabel == null)
		{
			vLabel = GetComponent<UILabel>();
			if (vLabel == null)
			{
				Debug.LogError(String.Concat("can't find vLabel - ", this));
			}
		}
		mFpsCurrent = 60f;
		mFpsAverage = 60f;
		mFpsSum = 0f;
		mFpsCounter = 0;
		mFpsUpdateTimer = cFpsUpdateDelay;
	}
	
	private void  Update()
	{
		// Frames with zero delta, as when time is paused, are skipped, which avoids dividing by
		// zero and keeps the last values shown.
		if (0f < Time.deltaTime)
		{
			mFpsSum += Time.deltaTime;
			mFpsCounter += 1;
			mFpsCurrent = 1f / Time.smoothDeltaTime;
			mFpsUpdateTimer -= Time.deltaTime;
			if (mFpsUpdateTimer <= 0f)
			{
				// Example: 50 frames summing 1.0 second give 1 / (1.0 / 50) = 50 FPS.
				mFpsAverage = 1f / (mFpsSum / mFpsCounter);
				mFpsSum = 0f;
				mFpsCounter = 0;
				mFpsUpdateTimer = cFpsUpdateDelay;
			}
			if (vIsOnlyShowAverage)
			{
				// deltaTime is scaled by timeScale, so multiplying back gives frames per real
				// second. The same scaling means that at a timeScale of 0.5 the average updates
				// every 2 real seconds.
				vLabel.text = string.Format("{0:F} FPS", mFpsAverage * Time.timeScale);
			}
			else
			{
				vLabel.text = string.Format("{0:F} ({1:F}) FPS", mFpsCurrent * Time.timeScale, mFpsAverage * Time.timeScale);
			}
		}
	}
}
