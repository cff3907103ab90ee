/*
 * Opens the shop panel, clearing other panels, sets the shop UI state, and plays a lobby notice
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ButtonShop : ButtonMain
{

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Shop, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.shop);
        LobbyClassBridge.lobbySound.PlayOnListlobbyPopupGoldNotics();
    }

}
