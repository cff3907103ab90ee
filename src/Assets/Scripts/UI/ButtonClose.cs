/*
 * Closes the target panel and sets targetState, with extra steps for a few panels. The
 * no-character purchase pop-up first falls back to the base-rank character and steps the return
 * button back. The name-change warning refocuses the name entry, and the restore-complete pop-up
 * loads the Loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonClose : ButtonMain
{
    public LobbyManager.PanalType target;
    public LobbyManager.RemoveType removeType;
    public LobbyManager.UiState targetState;
    public int removeCount;

    protected override void ButtonAction()
    {
        if (target == LobbyManager.PanalType.PopUp_PurchaseNoChar)
        {
            LobbyClassBridge.lobbyControl.SelectBaseRankCharacter();
            LobbyClassBridge.lobbyManager.buttonReturn.GetComponent<ButtonSelectCostume>().SetAction(ButtonSelectCostume.ActionType.Retrun);
            LobbyClassBridge.lobbyManager.ChkButtonState();
        }

        if (target == LobbyManager.PanalType.Popup_NameChangeWanning)
        {
            LobbyClassBridge.lobbyManager.NameChangeRefocus();
        }

        // The account pop-up is not closed by this code; account mapping runs in its place.
        if (target == LobbyManager.PanalType.AccountPopup)
        {
            LobbyClassBridge.lobbyControl.AccountMapping();
        }
        else
        {
            LobbyClassBridge.lobbyManager.SetPanelClose(target, removeType, removeCount);
        }

        if (target == LobbyManager.PanalType.PopUp_PopUpRestoreComp)
        {
            // LoadScene finishes on a later frame, so the SetState below still runs.
            SceneManager.LoadScene("Loading");
        }

        LobbyClassBridge.lobbyManager.SetState(targetState);
    }
}
