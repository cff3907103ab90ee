/*
 * Achievement button whose sprite follows the game-center login state. Update compares the cached
 * state with the live one each frame and refreshes the sprites only when it changes; a press calls
 * the lobby's achievement action.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAchievement : ButtonMain {

	public enum Platform
	{
		Google,
		Apple,
	}
	public Platform buttonType;
    public Sprite buttonImgSrcUp;
    public Sprite buttonImgSrcDown;
    public Image buttonImg;

    /// <summary>
    /// Holds the login state that was last seen, not a change flag.
    /// </summary>
    public bool aIsLoginDirty { get; private set; }

    public Sprite buttonNotLogined;
    public Sprite buttonLogined;

    void Start()
    {
        aIsLoginDirty = GameManager.main.vGameCenter.aInterface.aIsLogined;
        ShowNotLogined();
    }

    void Update()
    {
        if ( aIsLoginDirty == GameManager.main.vGameCenter.aInterface.aIsLogined )
            return;

        aIsLoginDirty = GameManager.main.vGameCenter.aInterface.aIsLogined;
        ShowNotLogined();
    }

    protected override void ButtonAction() {
        LobbyClassBridge.lobbyControl.CallAchievement();
	}

    protected override void PointerDownAction()
    {
        if (buttonImgSrcDown != null)
        {
            buttonImg.sprite = buttonImgSrcDown;
        }
    }

    protected override void PointerUpAction()
    {
        if (buttonImgSrcUp != null)
        {
            buttonImg.sprite = buttonImgSrcUp;
        }
    }

    /// <summary>
    /// Sets the shown, up and down sprites to the same image, so after it runs the press handlers
    /// swap in that same image and there is no distinct pressed look.
    /// </summary>
    void ShowNotLogined()
    {
        if (aIsLoginDirty)
        {
            buttonImg.sprite = buttonLogined;
            buttonImgSrcUp = buttonLogined;
            buttonImgSrcDown = buttonLogined;
        }
        else
        {
            buttonImg.sprite = buttonNotLogined;
            buttonImgSrcUp = buttonNotLogined;
            buttonImgSrcDown = buttonNotLogined;
        }
    }
}
