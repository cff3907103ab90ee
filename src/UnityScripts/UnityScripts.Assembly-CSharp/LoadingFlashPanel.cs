/*
 * Fades a panel's alpha from 1 to 0 over a delay after skipping some frames, then deactivates the
 * panel. The fade can run from Start or be called directly.
 */
using UnityEngine;
using System;
using System.Collections;
public class LoadingFlashPanel : MonoBehaviour
{
	public UIPanel vPanel;
	public float vFadeOuntDelay = 0.5f;
	public int vFadeOuntFrameSkipCount = 1;
	public bool vIsFadeOutOnStart = true;
	private void  Awake()
	{
		if (vPanel == null)
		{
			Debug.LogError(String.Concat("vPanel is empty - ", this));
		}
	}
	
	private void  Start()
	{
		if (vIsFadeOutOnStart)
		{
			base.StartCoroutine(FadeOut(vFadeOuntDelay, vFadeOuntFrameSkipCount));
		}
	}
	
	public IEnumerator  FadeOut(float pFadeOutDelay, int pFrameSkipCount)
	{
		for (int iFrame = 0;iFrame < pFrameSkipCount;iFrame++)
		{
			yield return null;
		}
		float lFadeOutTimer = 0f;
		// The do-while sets alpha at least once before checking the timer.
		do
		{
			float lLerpFactor = lFadeOutTimer / pFadeOutDelay;
			vPanel.alpha = 1f - lLerpFactor;
			yield return null;
			// Example: with a delay of 0.5, after 0.25 seconds of NGUI's real-time delta the alpha
			// is 0.5.
			lFadeOutTimer += RealTime.deltaTime;
		}
		while (lFadeOutTimer < pFadeOutDelay);
		vPanel.gameObject.SetActive(false);
	}
}
