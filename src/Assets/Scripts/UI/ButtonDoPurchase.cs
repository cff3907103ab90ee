/*
 * Tries to unlock the selected character with gold, then turns the result string from the lobby
 * control into the pop-up and UI state to show next.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonDoPurchase : ButtonMain
{
    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyControl.SetCurrentUnlockType(GameNetworkProtocol.CharacterUnlockType.Gold);
        string actionState = LobbyClassBridge.lobbyControl.UnlockSelectedCharacter();

        Debug.Log(actionState);

        // By default the purchase-complete pop-up and the Lobby state are used. DifCharEmty shows
        // the no-character pop-up, NeedMoreGold the no-gold pop-up, and DoNotPurchase the purchase
        // warning.
        LobbyManager.PanalType popupState = LobbyManager.PanalType.PopUp_PurchaseComp;
        LobbyManager.UiState uiState = LobbyManager.UiState.Lobby;

        Debug.Log("Button Action : " + actionState);

        if (actionState == "DifCharEmty")
        {
            popupState = LobbyManager.PanalType.PopUp_PurchaseNoChar;
        }
        else if (actionState == "NeedMoreGold")
        {
            popupState = LobbyManager.PanalType.PopUp_PurchaseNoGold;
        }
        else if (actionState == "Purchased")
        {
            uiState = LobbyManager.UiState.Purchase;
            popupState = LobbyManager.PanalType.PopUp_PurchaseNoGold;
        }
        else if (actionState == "DoNotPurchase")
        {
            popupState = LobbyManager.PanalType.Popup_PurchaseWanning;
        }
        else
        {
            // Any other result first closes the purchase panel and returns to Lobby; the shared
            // steps below then still open the completion pop-up.
            LobbyClassBridge.lobbyManager.SetPanelClose(LobbyManager.PanalType.PopUp_Char_Purchase, LobbyManager.RemoveType.All, 0);
            LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Lobby);
        }


        LobbyClassBridge.lobbyManager.SetPanelSwitcher(popupState, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(uiState);
    }
}
