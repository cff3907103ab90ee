using UnityEngine;
using System.Collections;
[ExecuteInEditMode()]
public class FadingObject : MonoBehaviour
{
	public bool vIsOpen = false;
	public float vOpenDelay = 1f;
	public Vector3 vOpenPosition = default(Vector3);
	public float vScrollOpenDelay = 1f;
	public float vCushionOpenDelay = 0.1f;
	public Vector3 vCushionOpenVector = new Vector3(0f, 2f, 0f);
	public Vector3 vClosedPosition = default(Vector3);
	public float vCloseDelay = 0f;
	public float vScrollCloseDelay = 0.25f;
	public float vCushionCloseDelay = 0.1f;
	public Vector3 vCushionCloseVector = new Vector3(0f, 1f, 0f);
	/// <summary>
	/// The link tint goes from vLinkObjectCloseColor at openness 0 to vLinkImageOpenColor at
	/// openness 1; with the default zero open alpha, linked images end up deactivated when fully
	/// open.
	/// </summary>
	public Color vLinkImageOpenColor = new Color(1f, 1f, 1f, 0f);
	public Color vLinkObjectCloseColor = new Color(1f, 1f, 1f, 1f);
	public GameObject[] vOpenLinkObjects = new GameObject[]{};
	public GameObject[] vCloseLinkObjects = new GameObject[]{};
	public UISprite[] vLinkSprites = new UISprite[]{};
	public UITexture[] vLinkTextures = new UITexture[]{};
	private Transform mTransform = default(Transform);
	private bool mUpdateIsOpen = false;
	private bool mIsScrolling = false;
	public bool aIsScrolling
	{
		get
		{
			return mIsScrolling;
		}
	}
	private void  Awake()
	{
		mTransform = base.transform;
	}
	
	/// <summary>
	/// Snaps position and links to the serialized vIsOpen before any scroll; with ExecuteInEditMode
	/// this also runs in the editor.
	/// </summary>
	private void  Start()
	{
		UpdateScrollPosition(vIsOpen);
	}
	
	/// <summary>
	/// Instant change with no sound, cushion or delay, and it leaves aIsScrolling untouched.
	/// </summary>
	public void  UpdateScrollPosition(bool pIsOpen)
	{
		if (pIsOpen)
		{
			mTransform.localPosition = vOpenPosition;
			_UpdateLinkState(1f);
		}
		else
		{
			mTransform.localPosition = vClosedPosition;
			_UpdateLinkState(0f);
		}
		vIsOpen = pIsOpen;
		mUpdateIsOpen = pIsOpen;
	}
	
	public IEnumerator  Open()
	{
		// vIsOpen only flips at the end of _ScrollObject, so this check sees the state from before
		// any scroll in progress.
		if (!(vIsOpen))
		{
			mIsScrolling = true;
			
			// Yielding the started coroutine waits until the whole scroll, including delay and
			// cushion, has finished before clearing the flag.
			yield return base.StartCoroutine(_ScrollObject(vOpenPosition, vOpenDelay, vScrollOpenDelay, vCushionOpenDelay, vCushionOpenVector, true));
			
			mIsScrolling = false;
		}
	}
	
	public IEnumerator  Close()
	{
		if (vIsOpen)
		{
			mIsScrolling = true;
			
			yield return base.StartCoroutine(_ScrollObject(vClosedPosition, vCloseDelay, vScrollCloseDelay, vCushionCloseDelay, vCushionCloseVector, false));
			
			mIsScrolling = false;
		}
	}
	
	private IEnumerator  _ScrollObject(Vector3 pScrollPosition, float pScrollStartDelay, float pScrollDelay, float pCushionDelay, Vector3 pCushionVector, bool pWantToOpen)
	{
		Transform lTransform = base.transform;
		Vector3 lStartPosition = lTransform.localPosition;
		if (0f < pScrollStartDelay)
		{
			float lWaitTimer = 0f;
			// Example: with aAccelTimeScale 2, a start delay of 1 second ends after about 0.5 real
			// seconds.
			float lWaitTime = Time.realtimeSinceStartup;
			while (lWaitTimer < pScrollStartDelay)
			{
				float lNewWaitTime = Time.realtimeSinceStartup;
				lWaitTimer += (lNewWaitTime - lWaitTime) * TimeUtil.@get.aAccelTimeScale;
				lWaitTime = lNewWaitTime;
				yield return null;
			}
		}
		// Opening bounces before the scroll, while closing bounces after it (see the matching
		// check further down).
		if (pWantToOpen && 0f < pCushionDelay)
		{
			yield return base.StartCoroutine(_CushionObject(pCushionDelay, pCushionVector));
		}
		// The sound component is optional and is looked up on each scroll.
		FadingObjectSound lSound = base.gameObject.GetComponent<FadingObjectSound>();
		if (lSound != null)
		{
			if (pWantToOpen)
			{
				lSound.PlayOpenSound();
			}
			else
			{
				lSound.PlayCloseSound();
			}
		}
		float lScrollTimer = 0f;
		float lRealTime = Time.realtimeSinceStartup;
		while (lScrollTimer < pScrollDelay)
		{
			// The factor stays below 1 inside the loop, so the exact end position and link state
			// are applied after the loop.
			float lLerpFactor = lScrollTimer / pScrollDelay;
			lTransform.localPosition = Vector3.Lerp(lStartPosition, pScrollPosition, lLerpFactor);
			// The value passed is openness, so when closing it runs from 1 down toward 0 as the
			// object moves.
			_UpdateLinkState(((!(pWantToOpen) ? 1f - lLerpFactor : lLerpFactor)));
			float lNewRealTime = Time.realtimeSinceStartup;
			lScrollTimer += (lNewRealTime - lRealTime) * TimeUtil.@get.aAccelTimeScale;
			lRealTime = lNewRealTime;
			yield return null;
		}
		lTransform.localPosition = pScrollPosition;
		_UpdateLinkState(((!(pWantToOpen) ? 0f : 1f)));
		if (!(pWantToOpen) && 0f < pCushionDelay)
		{
			yield return base.StartCoroutine(_CushionObject(pCushionDelay, pCushionVector));
		}
		vIsOpen = pWantToOpen;
		mUpdateIsOpen = pWantToOpen;
	}
	
	private IEnumerator  _CushionObject(float pCushionDelay, Vector3 pCushionVector)
	{
		Transform lTransform = base.transform;
		Vector3 lStartPosition = lTransform.localPosition;
		float lCushionTimer = 0f;
		float lRealTime = Time.realtimeSinceStartup;
		while (lCushionTimer < pCushionDelay)
		{
			// The factor x runs from 2 down to 0, so the scale 1 - (x - 1)^2 is 0 at both ends and
			// 1 at the midpoint. Example: a quarter of the way in, x is 1.5 and the offset is 0.75
			// of pCushionVector.
			float lCushionFactorX = (1f - (lCushionTimer / pCushionDelay)) * 2f;
			float lCushionFactorXMinusOne = lCushionFactorX - 1f;
			float lCushionScale = 1f - (lCushionFactorXMinusOne * lCushionFactorXMinusOne);
			lTransform.localPosition = lStartPosition + pCushionVector * lCushionScale;
			float lNewRealTime = Time.realtimeSinceStartup;
			lCushionTimer += (lNewRealTime - lRealTime) * TimeUtil.@get.aAccelTimeScale;
			lRealTime = lNewRealTime;
			yield return null;
		}
		// Returns to where the bounce began, so the cushion leaves no net displacement.
		lTransform.localPosition = lStartPosition;
	}
	
	private void  _UpdateLinkState(float pOpenLerpFactor)
	{
		// Open-link objects are active only at full openness and close-link objects only at zero;
		// between the two, both sets are inactive.
		bool lOpenObjectsActiveState = 1f <= pOpenLerpFactor;
		bool lCloseObjectsActiveState = pOpenLerpFactor <= 0f;
		for (int i = 0; i < vOpenLinkObjects.Length; i++)
		{
			// Calls SetActive only where the current hierarchy state differs from the wanted one.
			if (vOpenLinkObjects[i].activeInHierarchy != lOpenObjectsActiveState)
			{
				vOpenLinkObjects[i].SetActive(lOpenObjectsActiveState);
			}
		}
		for (int i = 0; i < vCloseLinkObjects.Length; i++)
		{
			if (vCloseLinkObjects[i].activeInHierarchy != lCloseObjectsActiveState)
			{
				vCloseLinkObjects[i].SetActive(lCloseObjectsActiveState);
			}
		}
		Color lLinkImageColor = Color.Lerp(vLinkObjectCloseColor, vLinkImageOpenColor, pOpenLerpFactor);
		// A fully transparent tint deactivates the images instead of coloring them. Example: with
		// the default colors, at openness 0.5 the tint alpha is 0.5, so the images stay active and
		// half transparent.
		if (0f < lLinkImageColor.a)
		{
			for (int i = 0; i < vLinkSprites.Length; i++)
			{
				if (vLinkSprites[i] != null)
				{
					if (!(vLinkSprites[i].gameObject.activeInHierarchy))
					{
						vLinkSprites[i].gameObject.SetActive(true);
					}
					vLinkSprites[i].color = lLinkImageColor;
				}
			}
			for (int i = 0; i < vLinkTextures.Length; i++)
			{
				if (vLinkTextures[i] != null)
				{
					if (!(vLinkTextures[i].gameObject.activeInHierarchy))
					{
						vLinkTextures[i].gameObject.SetActive(true);
					}
					vLinkTextures[i].color = lLinkImageColor;
				}
			}
		}
		else
		{
			for (int i = 0; i < vLinkSprites.Length; i++)
			{
				if (vLinkSprites[i] != null)
				{
					vLinkSprites[i].gameObject.SetActive(false);
				}
			}
			for (int i = 0; i < vLinkTextures.Length; i++)
			{
				if (vLinkTextures[i] != null)
				{
					vLinkTextures[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
