/*
 * One button in the achievements pop-up. On release it hides both the online and offline
 * achievement pop-ups, then asks the lobby control for the leaderboard, the achievements, a log
 * out or a log in, as chosen by buttonType. While the button is held it shows the down sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonAchieveSub : ButtonMain {

    public enum AchieveActionType
    {
        ReaderBoard,
        Achievement,
        LogOut,
        LogIn
    }

    public AchieveActionType buttonType;

    public Sprite buttonImgSrcUp;
    public Sprite buttonImgSrcDown;
    public Image buttonImg;

    protected override void ButtonAction()
    {
        // Both pop-up variants are hidden before any action runs, so whichever one was showing
        // goes away no matter which action is chosen.
        LobbyClassBridge.lobbyManager.achievementPopUP.SetActive(false);
        LobbyClassBridge.lobbyManager.achievementPopUPOffline.SetActive(false);

        switch (buttonType)
        {
            case AchieveActionType.ReaderBoard:
                LobbyClassBridge.lobbyControl.CallLeaderboard();
                break;
            case AchieveActionType.Achievement:
                LobbyClassBridge.lobbyControl.CallAchievement();
                break;
            case AchieveActionType.LogOut:
                LobbyClassBridge.lobbyControl.CallLogout();
                break;
            case AchieveActionType.LogIn:
                LobbyClassBridge.lobbyControl.CallLogin();
                break;
        }
    }

    protected override void PointerDownAction()
    {
        buttonImg.sprite = buttonImgSrcDown;
    }

    protected override void PointerUpAction()
    {
        buttonImg.sprite = buttonImgSrcUp;
    }
}
