/*
 * Opens the mission pop-up from the lobby, swapping the press sprites when they are set. At start
 * it refreshes the user's mission record and hides the new marker once all missions are clear.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMission : ButtonMain {

    public Sprite buttonImgSrcUp;
    public Sprite buttonImgSrcDown;
    public Image buttonImg;
    public GameObject vNewObj;

    public void Start()
    {
        GameManager.main.vUserData.UpdateMissionInfo(false);

        // Otherwise vNewObj keeps its scene state; this code never shows it.
        if (GameManager.main.vUserData.aMissionRecord.aIsMissionAllClear)
            vNewObj.SetActive(false);
    }

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_Mission, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.mission);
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
