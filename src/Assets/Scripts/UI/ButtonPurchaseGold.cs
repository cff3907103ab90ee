/*
 * Opens the gold character purchase panel and sets the Purchase state. The press is ignored while
 * the lobby's isOnEvent flag is set.
 */
using UnityEngine;

public class ButtonPurchaseGold : ButtonMain 
{
    protected override void ButtonAction()
    {
        if(!LobbyClassBridge.lobbyManager.isOnEvent)
        {
            LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.PopUp_Char_Purchase, LobbyManager.RemoveType.All, 0);
            LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Purchase);
        }
    }

}
