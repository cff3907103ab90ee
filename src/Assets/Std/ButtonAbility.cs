/*
 * Shows a tooltip while the button is held and hides it on release, with an optional press
 * animation driven by the IsPress bool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonAbility : MonoBehaviour, IPointerDownHandler , IPointerUpHandler {

	public GameObject toolTipObj;

    Animator anim;

    bool isPointerUp;
    int pressCount;

    void Awake()
    {
        anim = GetComponent<Animator>();
        toolTipObj.SetActive(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPointerUp = false;
        if (anim != null)
        {
            anim.SetBool("IsPress", true);
        }
        // Started by name, so each press starts its own polling coroutine.
        StartCoroutine("ChkPress");

    }
    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerUp = true;
        pressCount = 0;
		toolTipObj.SetActive (false);
        if(pressCount>=2)
        {
            PlaySound();
        }
        if(anim!= null)
        {
            anim.SetBool("IsPress", false);
        }
    }

    /// <summary>
    /// Each pass waits a frame plus 0.1 seconds, so the tooltip appears on the second pass, after
    /// roughly 0.2 seconds of holding. Showing it also sets isPointerUp, which ends the loop;
    /// releasing earlier ends it the same way.
    /// </summary>
    IEnumerator ChkPress()
    {
        pressCount = 0;
        do
        {
            yield return null;
            yield return new WaitForSeconds(0.1f);
            pressCount++;
            if(pressCount>=2)
            {
				toolTipObj.SetActive (true);
				isPointerUp = true;
            }
            if (isPointerUp)
                break;
        } while (!isPointerUp);

    }

    protected virtual void PlaySound()
    {
        LobbyClassBridge.lobbySound.PlayOnListLobbyvBtnClick();
    }

}
