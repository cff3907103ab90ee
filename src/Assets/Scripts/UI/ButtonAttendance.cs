/*
 * Opens the attendance pop-up from the lobby, clearing other panels and switching the UI state,
 * and fills a linked banner as the daily banner; the press sprites are swapped only when they are
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAttendance : ButtonMain {

    public Sprite buttonImgSrcUp;
    public Sprite buttonImgSrcDown;
    public Image buttonImg;
    public JumpArenaBanner vJumpArenaBanner;

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_Attendance, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.attendance);
        // The banner is optional; without one, the pop-up still opens.
        if (vJumpArenaBanner != null) vJumpArenaBanner.Init(BANNER_TYPE.DAILY_BANNER);
    }

    protected override void PointerDownAction() 
    {
		if(buttonImgSrcDown != null)
        	buttonImg.sprite = buttonImgSrcDown;
    }

    protected override void PointerUpAction()
    {
		if(buttonImgSrcUp != null)
        	buttonImg.sprite = buttonImgSrcUp;
    }
}
