/*
 * Reports the chosen more-game button to the lobby control, stores it on the lobby manager, and
 * opens the more-game view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonMoreGame : ButtonMain {
    public LobbyControl.MoreGameButton currentMoreBtn;

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyControl.OnMoreGameButtonClick(currentMoreBtn);

        // ButtonMoreGameBMovie and ButtonMoreGameSub read this stored button, so this press has to
        // happen before theirs.
        LobbyClassBridge.lobbyManager.currentMoreBtn = currentMoreBtn;

        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.moreGameView, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.moreGameView);
    }
}
