/*
 * Button that opens the account popup on release, but only while isActive is set; ButtonOnOff
 * switches that flag and the sprite together.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonAccount : MonoBehaviour , IPointerDownHandler, IPointerUpHandler {

    Image buttonImg;
    public UIAccountControll uIAccountControll;
    public bool isActive;

    public Sprite activeSrc;
    public Sprite deactiveSrc;

    Animator anim;

    void Awake()
    {
        buttonImg = GetComponent<Image>();
        anim = GetComponent<Animator>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (isActive)
            anim.SetBool("IsPress",true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isActive)
        {
			// Opens the account popup and removes all other panels before the press animation is
			// reset and the account data is set.
			LobbyClassBridge.lobbyManager.SetPanelSwitcher (LobbyManager.PanalType.AccountPopup, LobbyManager.RemoveType.All, 0);
            anim.SetBool("IsPress",false);
            uIAccountControll.SetAccount();
        }
    }

    public void ButtonOnOff(LobbyClassBridge.OnOff onOff)
    {
        switch (onOff)
        {
            case LobbyClassBridge.OnOff.On:
                isActive = true;
                buttonImg.sprite = activeSrc;
                break;
            case LobbyClassBridge.OnOff.Off:
                isActive = false;
                // Turning off keeps the current sprite when either the inactive sprite or the
                // Image is missing; turning on has no such check and expects the Image found in
                // Awake.
                if (deactiveSrc != null && buttonImg != null)
                {
                    buttonImg.sprite = deactiveSrc;
                }
                break;
        }
    }


}
