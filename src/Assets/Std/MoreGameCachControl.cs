using UnityEngine;
using System.Collections.Generic;

public class MoreGameCachControl : MonoBehaviour {

    [System.Serializable]
    public class GameTab
    {
        public LobbyMoreGamePanel.PanelType panelType;
        public int appId;
        public int materialId;
        public GameMoreGame.MovieType movieType;
        public string movieUrl;
        public Sprite image;
        public string androidLinkUrl;
    }

    // 받아 둔 목록 : 다운로드가 끝나면 새로 채운다
    public List<GameTab> gameTabs;

    public void RefreshContents()
    {
        GameMoreGame vGameMoregame = GameManager.main.vMoreGame;
        if (!vGameMoregame.aIsValid)
            return;

        gameTabs.Clear();
        for (int ii = 0; ii < vGameMoregame.vMoreGameInfoList.Count; ii++)
        {
            GameMoreGame.MoreGameInfo vInfo = vGameMoregame.vMoreGameInfoList[ii];
            GameTab vTab = new GameTab();
            vTab.panelType = vInfo.vPanelType;
            vTab.appId = vInfo.vAppId;
            vTab.materialId = vInfo.vMaterialId;
            vTab.movieType = vInfo.vMovieType;
            vTab.movieUrl = vInfo.vMovieUrl;
            vTab.androidLinkUrl = vInfo.vAndroidLinkUrl;
            if (vInfo.vImageTexture != null)
                vTab.image = Sprite.Create(vInfo.vImageTexture, new Rect(0, 0, vInfo.vImageTexture.width, vInfo.vImageTexture.height), new Vector2(0.5f, 0.5f));
            gameTabs.Add(vTab);
        }
    }
}
