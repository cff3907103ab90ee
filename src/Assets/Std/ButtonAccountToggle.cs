/*
 * Account-type toggle: a click turns this button on, asks the account controller to select its
 * targetType, and plays the toggle sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonAccountToggle : MonoBehaviour , IPointerClickHandler{

    public LobbyClassBridge.AccountType targetType;
    public UIAccountControll uiAccountControll;
    public Image buttonBase;
    public GameObject ChkObj;

    public Color activeColor;
    public Color deactiveColor;

    Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        ButtonOnOff(LobbyClassBridge.OnOff.On);
        uiAccountControll.SelectAccountInfo(targetType);
        LobbyClassBridge.lobbySound.PlayOnBtnToggle();
    }
    /// <summary>
    /// Both states set the animator's OnOff bool and tint the base image with the matching color;
    /// the click handler only ever passes On, so turning it off has to come from other callers.
    /// </summary>
    public void ButtonOnOff(LobbyClassBridge.OnOff onOff)
    {
        switch (onOff)
        {
            case LobbyClassBridge.OnOff.On:
                anim.SetBool("OnOff", true);
                buttonBase.color = activeColor;
                break;
            case LobbyClassBridge.OnOff.Off:
                anim.SetBool("OnOff", false);
                buttonBase.color = deactiveColor;
                break;
        }
    }



}
