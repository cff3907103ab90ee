/*
 * Opens the link of the more-game button last stored on the lobby manager and returns the state to
 * Lobby. It then closes the second more-game view with DoNRemoveAll.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonMoreGameSub : ButtonMain
{
    public LobbyMoreGamePanel lobbyMoreGamePanel;
    public int id;

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyControl.OnMoreGameLinkClick(LobbyClassBridge.lobbyManager.currentMoreBtn, lobbyMoreGamePanel, LobbyControl.moreGameActionType.Link);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Lobby);
        LobbyClassBridge.lobbyManager.SetPanelClose(LobbyManager.PanalType.moreGameViewB, LobbyManager.RemoveType.DoNRemoveAll, 0);
    }
}
