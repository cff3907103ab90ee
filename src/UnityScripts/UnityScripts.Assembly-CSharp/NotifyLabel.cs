/*
 * Sets a label's text and, when notification is asked for, pops a target transform up to
 * vNotifyScale times its base scale. The transform then shrinks back linearly over vNotifyDelay.
 */
using UnityEngine;
using System;
using System.Collections;
public class NotifyLabel : MonoBehaviour
{
	public UILabel vLabel = null;
	public Transform vNorityTransform = null;
	public float vNotifyScale = 1.5f;
	public float vNotifyDelay = 0.2f;
	private bool mIsNotifying = false;
	private float mNotifyingTimer = 0f;
	private Vector3 mNotifyBaseScale = new Vector3();
	private void  Awake()
	{
		if (vLabel == null)
		{
			Debug.LogError(String.Concat("vLabel is empty - ", this));
		}
		if (vNorityTransform == null)
		{
			Debug.LogError(String.Concat("vNorityTransform is empty - ", this));
		}
		// The base scale is captured once in Awake, and every pop returns to it.
		mNotifyBaseScale = vNorityTransform.localScale;
	}
	
	public void  UpdateLabel(string pString, bool pIsNotify)
	{
		vLabel.text = pString;
		if (pIsNotify)
		{
			// While a pop is running, resetting the shared timer makes the running coroutine
			// restart the shrink from full size. On an inactive object no coroutine starts; only
			// the timer is reset.
			if (!(mIsNotifying) && gameObject.activeInHierarchy)
			{
				base.StartCoroutine(_Notify());
			}
			else
			{
				mNotifyingTimer = 0f;
			}
		}
	}
	
	private IEnumerator  _Notify()
	{
		mIsNotifying = true;
		mNotifyingTimer = Time.deltaTime;
		while (mNotifyingTimer < vNotifyDelay)
		{
			float lLerpFactor = mNotifyingTimer / vNotifyDelay;
			// Example: with vNotifyScale 1.5, halfway through the delay the scale is 1.25 times
			// the base.
			Vector3 lNotifyScale = mNotifyBaseScale * Mathf.Lerp(vNotifyScale, 1f, lLerpFactor);
			vNorityTransform.localScale = lNotifyScale;
			mNotifyingTimer += Time.deltaTime;
			yield return null;
		}
		vNorityTransform.localScale = mNotifyBaseScale;
		mIsNotifying = false;
	}
}
