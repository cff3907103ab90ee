/*
 * Plays a one-shot focus effect and then deactivates its own GameObject. The flash sprite's alpha
 * falls as 1 - f², while the focus sprite fades, spins about z and grows. It runs from Start or
 * OnEnable when vIsPopUpAtStart is set, or from PopUp. The two sprite coroutines share the flags
 * mIsFlashPopUp and mIsFocusPopUp with _PopUp. _PopUp clears the flags to stop running animations,
 * then waits for both flags to clear before hiding the object.
 */
using UnityEngine;
using System;
using System.Collections;
public class FocusFlash : MonoBehaviour
{
	public UISprite vFlashSprite = null;
	public float vFlashDelay = 0.25f;
	public UISprite vFocusSprite = null;
	public float vFocusDelay = 2f;
	public float vFocusSpriteEndRotation = 360f;
	public float vFocusSpriteEndScaleFactor = 2f;
	public Vector3 vPopUpScale = new Vector3(0.5f, 0.5f, 0.5f);
	public float vPopUpDelay = 0.3f;
	public bool vIsPopUpAtStart = true;
	private Color mFlashSpriteColor = new Color();
	private bool mIsFlashPopUp = false;
	private Transform mFocusSpriteTransform = null;
	private Vector3 mFocusSpriteLocalScale = new Vector3();
	private Color mFocusSpriteColor = new Color();
	private bool mIsFocusPopUp = false;
	private bool mIsStarted = false;
	private void  Awake()
	{
		// OnEnable runs before Start on the first activation, so this flag keeps that first enable
		// from starting a second pop-up; later enables start it through OnEnable.
		mIsStarted = false;
	}
	private void  Start()
	{
		mIsStarted = true;
		if (vFlashSprite == null)
		{
			Debug.LogError(String.Concat("vFlashSprite is empty - ", this));
		}
		if (vFocusSprite == null)
		{
			Debug.LogError(String.Concat("vFocusSprite is empty - ", this));
		}
		// Base color and scale are cached once here, so each pop-up starts from the same values.
		mFlashSpriteColor = vFlashSprite.color;
		mFocusSpriteTransform = vFocusSprite.transform;
		mFocusSpriteLocalScale = mFocusSpriteTransform.localScale;
		mFocusSpriteColor = vFocusSprite.color;
		if (vIsPopUpAtStart)
		{
			base.StartCoroutine(_PopUp());
		}
	}
	
	private void  OnEnable()
	{
		if (mIsStarted && vIsPopUpAtStart)
		{
			base.StartCoroutine(_PopUp());
		}
	}
	
	public void  PopUp()
	{
		// Activating an inactive object triggers OnEnable, which already starts the pop-up when
		// vIsPopUpAtStart is set, so returning avoids running it twice.
		if (!(gameObject.activeInHierarchy))
		{
			gameObject.SetActive(true);
			if (vIsPopUpAtStart)
			{
				return;
			}
		}
		base.StartCoroutine(_PopUp());
	}
	
	private IEnumerator  _PopUp()
	{
		// Waits a frame if Start has not yet cached the base colors and scale.
		if (!(mIsStarted))
		{
			yield return null;
		}
		// Clearing both flags makes any running sprite coroutine exit at its next check.
		if (mIsFlashPopUp || mIsFocusPopUp)
		{
			mIsFlashPopUp = false;
			mIsFocusPopUp = false;
			yield return null;
		}
		base.StartCoroutine(_PopUpFlashSprite());
		base.StartCoroutine(_PopUpFocusSprite());
		while (mIsFlashPopUp || mIsFocusPopUp)
		{
			yield return null;
		}
		gameObject.SetActive(false);
	}
	
	private IEnumerator  _PopUpFlashSprite()
	{
		mIsFlashPopUp = true;
		// The timer starts one frame's delta in, so the first drawn frame is already slightly past
		// the start.
		float lFlashTimer = Time.deltaTime;
		while (lFlashTimer < vFlashDelay)
		{
			float lFlashLerpFactor = lFlashTimer / vFlashDelay;
			// Example: halfway, f = 0.5 gives alpha 0.75; the fade speeds up toward the end. The
			// original alpha is not used, only the RGB values.
			float lFlashAlpha = -lFlashLerpFactor * lFlashLerpFactor + 1f;
			vFlashSprite.color = new Color(mFlashSpriteColor.r, mFlashSpriteColor.g, mFlashSpriteColor.b, lFlashAlpha);
			if (!(mIsFlashPopUp))
			{
				yield break;
			}
			lFlashTimer += Time.deltaTime;
			yield return null;
		}
		vFlashSprite.color = new Color(mFlashSpriteColor.r, mFlashSpriteColor.g, mFlashSpriteColor.b, 0f);
		mIsFlashPopUp = false;
	}
	
	private IEnumerator  _PopUpFocusSprite()
	{
		mIsFocusPopUp = true;
		mFocusSpriteTransform.rotation = Quaternion.identity;
		Vector3 lFocusSpriteEndScale = mFocusSpriteLocalScale * vFocusSpriteEndScaleFactor;
		float lFocusTimer = Time.deltaTime;
		while (lFocusTimer < vFocusDelay)
		{
			float lFocusLerpFactor = lFocusTimer / vFocusDelay;
			// Example with the defaults: halfway through, the sprite is at 180 degrees, 1.5 times
			// its base scale and half its base alpha.
			vFocusSprite.color = new Color(mFocusSpriteColor.r, mFocusSpriteColor.g, mFocusSpriteColor.b, Mathf.Lerp(mFocusSpriteColor.a, 0f, lFocusLerpFactor));
			mFocusSpriteTransform.rotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(0f, vFocusSpriteEndRotation, lFocusLerpFactor));
			mFocusSpriteTransform.localScale = Vector3.Lerp(mFocusSpriteLocalScale, lFocusSpriteEndScale, lFocusLerpFactor);
			if (!(mIsFocusPopUp))
			{
				yield break;
			}
			lFocusTimer += Time.deltaTime;
			yield return null;
		}
		vFocusSprite.color = new Color(mFocusSpriteColor.r, mFocusSpriteColor.g, mFocusSpriteColor.b, 0f);
		mFocusSpriteTransform.rotation = Quaternion.Euler(0f, 0f, vFocusSpriteEndRotation);
		mFocusSpriteTransform.localScale = lFocusSpriteEndScale;
		mIsFocusPopUp = false;
	}
}
