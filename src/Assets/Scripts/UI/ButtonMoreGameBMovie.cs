/*
 * Opens the video link of the more-game button last stored on the lobby manager, using the linked
 * panel, then returns the UI state to Lobby.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonMoreGameBMovie : ButtonMain
{
    public LobbyMoreGamePanel lobbyMoreGamePanel;

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyControl.OnMoreGameLinkClick(LobbyClassBridge.lobbyManager.currentMoreBtn, lobbyMoreGamePanel, LobbyControl.moreGameActionType.Video);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Lobby);
    }
}
