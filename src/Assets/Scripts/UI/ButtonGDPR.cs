/*
 * Opens the GDPR pop-up in OPTION mode and sets the GDPR UI state. Unlike most lobby buttons, it
 * uses RemoveType.Count with 0 rather than RemoveType.All.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonGDPR : ButtonMain {

    public GDPRAgreePopup vGDPRAgreePopup;

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_GDPR, LobbyManager.RemoveType.Count, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.GDPRpopup);
        vGDPRAgreePopup.Init(GDPRAgreePopup.GDPR_AGREE_POPUP_TYPE.OPTION);
    }
}
