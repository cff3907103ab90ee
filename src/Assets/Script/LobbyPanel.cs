using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LobbyPanel : MonoBehaviour {

    // LobbyManager.PanalType 와 같은 이름이어야 한다 (ContentCollector 키)
    public enum PanalType
    {
        PopUp_temp, PopUpPlayerInfo, UpperBar, Difficulty, Shop, Option, PopUp_DownBundle, PopUp_SelectNetwork, PopUp_DownLoad,
        RankInfo, PopUp_Char_Purchase, PopUp_PurchaseComp, PopUp_PurchaseNoChar, PopUp_PurchaseNoGold, PopUp_Shop_Purchase, PopUp_Quit,
        PopUp_PurchaseLobby, PlayerInfoLobby, Popup_evaluate, Popup_evaluateReward, moreGame, commercialReward, mailBox, buttons,
        PopUp_Wanning, nameChange, moreGameView, PopUpCommingSoon, blind, switchPlatform, Popup_NameChangeWanning, PopUp_RewardWanning,
        Popup_EvaluateV2, Popup_EvaluateV2Close, Popup_EvaluateV2JumpToAs, moreGameViewB, Account, AccountPopup,
        Popup_PurchaseWanning, Popup_CashPurchaseWanning, Popup_PopUpRestoreFail, PopUp_PopUpRestoreComp, WaitingLoadData,
        Popup_PurchaseFail, Popup_PurchaseCancle, Popup_Mission, Popup_Attendance, Popup_AttendanceWarning, Popup_Trial_Character,
        Popup_GDPR, Popup_JumpArenaBanner,
    }

    public PanalType currentPanal;

    public List<Text> infoText = new List<Text>();
    public List<Image> icons = new List<Image>();
    public List<Slider> sliders = new List<Slider>();
    public List<LobbyButtonSprite> buttons = new List<LobbyButtonSprite>();
    public List<LobbyButtonSprite> buttonToggleA = new List<LobbyButtonSprite>();
    public List<LobbyButtonSprite> buttonToggleB = new List<LobbyButtonSprite>();
    public List<LobbySubPanel> instantPannals = new List<LobbySubPanel>();
    public List<LocalizingText> localText = new List<LocalizingText>();

    public LobbySubPanel subPannal;
    public Scrollbar scrollbar;
    public InputField inputField;
    public GameObject instSubPannlaRoot;

    Animator anim;

    void Awake()
    {
        this.anim = GetComponent<Animator>();
    }

    public void PannalAnim(bool isOn)
    {
        if (anim != null && anim.isInitialized)
            anim.SetBool("IsOn", isOn);
    }

    // id 0 = 켜기, 1 = 끄기
    public void SetToggleAction(int subtarget, int id)
    {
        buttonToggleA[subtarget].SetToggleAction(id == 0);
        buttonToggleB[subtarget].SetToggleAction(id != 0);
    }

    public IEnumerator SetSubPannalAction(bool isOn)
    {
        if (isOn)
            subPannal.gameObject.SetActive(true);
        if (subPannal.anim != null && subPannal.anim.isInitialized)
            subPannal.anim.SetBool("IsOn", isOn);
        yield return null;
        if (!isOn)
            subPannal.gameObject.SetActive(false);
    }
}
