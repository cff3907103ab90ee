/*
 * Opens the rank info pop-up in the single grade state and plays a lobby sound. Press and release
 * fire mesh triggers ActionA and ActionB, so meshAnim must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonGrade : ButtonMain 
{
    public Animator meshAnim;

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.RankInfo, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.gradeSingle);
        LobbyClassBridge.lobbySound.PlayOnListlobbyPopupGoldSucces();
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
