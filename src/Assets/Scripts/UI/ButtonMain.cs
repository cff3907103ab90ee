/*
 * Base class for the lobby buttons. Pointer down sets the optional Animator's IsPress flag and
 * calls PointerDownAction. Pointer up plays the click sound, clears the flag, then runs
 * ButtonAction and PointerUpAction in that order.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonMain : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool isActive;

    Animator anim;


    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (anim != null)
        {
            anim.SetBool("IsPress", true);
        }
        PointerDownAction();
    }

    /// <summary>
    /// Unity sends pointer up to the object that received pointer down, so the action runs even
    /// when the pointer is released off the button.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        PlaySound();

        if (anim != null)
        {
            anim.SetBool("IsPress", false);
        }
        ButtonAction();
        PointerUpAction();
    }

    protected virtual void PlaySound()
    {
        LobbyClassBridge.lobbySound.PlayOnListLobbyvBtnClick();
    }

    protected virtual void ButtonAction()
    {
    }

    protected virtual void PointerDownAction()
    {
    }

    protected virtual void PointerUpAction()
    {
    }
}
