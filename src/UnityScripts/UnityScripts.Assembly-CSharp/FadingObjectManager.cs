/*
 * Drives a set of FadingObjects together as a curtain. Start places them open or closed,
 * optionally animating into the start state. ScrollObjects activates each object, waits a frame,
 * starts its Open or Close, then polls aIsScrolling until all are done. vCollider is active during
 * a scroll and while closed, and inactive once open. PlaySound and SetVoulmn serve
 * FadingObjectSound's requests on the shared AudioSource.
 */
using UnityEngine;
using System;
using System.Collections;
public class FadingObjectManager : MonoBehaviour
{
	public FadingObject[] vFadingObjects = new FadingObject[]{};
	public bool vOpenAtStart = true;
	public bool vInactivateWhenOpen = true;
	public bool vScrollAtStart = false;
	public bool vDoNotScrollAtApplicationStart = false;
	public bool vInactivateWhenClosed = false;
	public AudioClip vOpenSound = null;
	public AudioClip vCloseSound = null;
	public AudioSource vSoundSource = null;
	public Collider vCollider = null;
	private bool mIsOpen = false;
	private bool mIsScrolling = false;
	public bool aIsOpen
	{
		get
		{
			return mIsOpen;
		}
	}
	public bool aIsScrolling
	{
		get
		{
			return mIsScrolling;
		}
	}
	private void  Start()
	{
		if (vCollider == null)
		{
			Debug.LogError(String.Concat("vCollider is empty - ", this));
		}
		bool lScrollAtStart = vScrollAtStart;
		// vDoNotScrollAtApplicationStart overrides vScrollAtStart.
		if (vScrollAtStart && vDoNotScrollAtApplicationStart)
		{
            lScrollAtStart = false;
        }
        if (lScrollAtStart)
		{
			// Snapping to the opposite state first makes ScrollObjects see a difference and
			// animate into the start state.
			mIsOpen = !vOpenAtStart;
			for (int i = 0; i < vFadingObjects.Length; i++)
			{
				vFadingObjects[i].UpdateScrollPosition(!vOpenAtStart);
			}
			base.StartCoroutine(ScrollObjects(vOpenAtStart));
		}
		else
		{
			mIsOpen = vOpenAtStart;
			for (int i = 0; i < vFadingObjects.Length; i++)
			{
				vFadingObjects[i].UpdateScrollPosition(vOpenAtStart);
			}
			_UpdateCurtainActivity(vOpenAtStart);
			vCollider.gameObject.SetActive(!mIsOpen);
		}
	}
	
	public IEnumerator  ScrollObjects(bool pWantToOpen)
	{
		// Does nothing when already in the requested state. Closing marks mIsOpen false at once,
		// while opening sets it only after every object's scroll has been started.
		if (mIsOpen != pWantToOpen)
		{
			mIsScrolling = true;
			vCollider.gameObject.SetActive(true);
			if (!(pWantToOpen))
			{
				mIsOpen = false;
			}
			if (pWantToOpen)
			{
				for (int iObject = 0; iObject < vFadingObjects.Length; iObject++)
				{
					vFadingObjects[iObject].gameObject.SetActive(true);
					// The frame between activation and starting Open lets a newly activated
					// object's Start snap it before the scroll begins; it also staggers the
					// objects by one frame each.
					yield return null;
					base.StartCoroutine(vFadingObjects[iObject].Open());
				}
			}
			else
			{
				for (int iObject = 0; iObject < vFadingObjects.Length; iObject++)
				{
					vFadingObjects[iObject].gameObject.SetActive(true);
					yield return null;
					base.StartCoroutine(vFadingObjects[iObject].Close());
				}
			}
			mIsOpen = pWantToOpen;
			// Polls once per frame until no object reports aIsScrolling; the loop is skipped
			// entirely when the array is empty.
			while (0 < vFadingObjects.Length)
			{
				yield return null;
				bool lIsScrolling = false;
				for (int i = 0; i < vFadingObjects.Length; i++)
				{
					if (vFadingObjects[i].aIsScrolling)
					{
						lIsScrolling = true;
						break;
					}
				}
				if (!(lIsScrolling))
				{
					break;
				}
			}
			// Deactivation per vInactivateWhenOpen or vInactivateWhenClosed happens only after
			// every scroll has ended.
			_UpdateCurtainActivity(pWantToOpen);
			mIsScrolling = false;
			vCollider.gameObject.SetActive(!mIsOpen);
		}
	}
	
	private void  _UpdateCurtainActivity(bool pIsOpen)
	{
		if (pIsOpen)
		{
			if (vInactivateWhenOpen)
			{
				for (int i = 0; i < vFadingObjects.Length; i++)
				{
					vFadingObjects[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			if (vInactivateWhenClosed)
			{
				for (int i = 0; i < vFadingObjects.Length; i++)
				{
					vFadingObjects[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void  PlaySound(bool isOpen)
	{
		if (isOpen)
		{
			vSoundSource.PlayOneShot(vOpenSound);
		}
		else
		{
			vSoundSource.PlayOneShot(vCloseSound);
		}
	}
	
	public void  SetVoulmn(float pVolumn)
	{
		vSoundSource.volume = pVolumn;
	}
}
