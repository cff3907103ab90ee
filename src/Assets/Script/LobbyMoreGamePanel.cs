using UnityEngine;
using UnityEngine.UI;

public class LobbyMoreGamePanel : MonoBehaviour {

    public enum PanelType
    {
        Download,
        CommingSoon,
        Link,
    }

    public PanelType panelType;
    public int appId;
    public int materialId;
    public GameMoreGame.MovieType movieType;
    public string movieUrl;
    public string linkUrl;

    public Image gameImage;
    public LobbyButtonSprite movieButton;
    public GameObject buttonRoot;
    public GameObject commingSoonRoot;
    public LocalizingText[] localizingTexts;

    public void InitailizeAction()
    {
        movieButton.gameObject.SetActive(movieUrl.Length > 0);
        buttonRoot.SetActive(panelType != PanelType.CommingSoon);
        commingSoonRoot.SetActive(panelType == PanelType.CommingSoon);
        UpdateLocalizingTexts();
    }

    public void UpdateLocalizingTexts()
    {
        for (int i = 0; i < localizingTexts.Length; i++)
            localizingTexts[i].UpdateText();
    }

    public void OnClick(LobbyControl.moreGameActionType type)
    {
        switch (type)
        {
            case LobbyControl.moreGameActionType.Link:
                if (panelType != PanelType.CommingSoon)
                    Application.OpenURL(linkUrl);
                break;
            case LobbyControl.moreGameActionType.Video:
                if (movieType == GameMoreGame.MovieType.Stream)
                    Handheld.PlayFullScreenMovie(movieUrl, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
                else if (movieType == GameMoreGame.MovieType.Youtube)
                    Application.OpenURL(movieUrl);
                break;
        }
    }
}
