/*
 * Opens the options panel, clearing other panels, and sets the Option UI state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonSetup : ButtonMain {

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Option, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Option);
    }
}
