/*
 * Opens the rank info pop-up in the single grade state, clearing other panels. Press and release
 * fire mesh triggers ActionA and ActionB, and meshAnim is used without a null check.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonRankInfo : ButtonMain
{
    public Animator meshAnim;

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.RankInfo, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.gradeSingle);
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
