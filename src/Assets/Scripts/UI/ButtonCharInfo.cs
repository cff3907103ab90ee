/*
 * Opens the player info pop-up, clearing other panels, and fires mesh trigger ActionA on press and
 * ActionB on release. meshAnim is used without a null check, so it must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCharInfo : ButtonMain 
{
    public Animator meshAnim;

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.PopUpPlayerInfo, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.PlayerInfo);
    }

    protected override void PointerDownAction() 
    {
        meshAnim.SetTrigger("ActionA");
    }

    protected override void PointerUpAction()
    {
        meshAnim.SetTrigger("ActionB");
    }
}
