/*
 * Shows a promoted game on one side of the lobby and opens its detail panel when tapped.
 * ActionStart picks the next entry in a rotation stored in PlayerPrefs under MoreCount, fills the
 * icon and the more-game panel from the game manager's list, then starts the appear animation and
 * a texture scroll. A click hides the actor, clears isMoreOn so the controller accepts new
 * requests, switches the lobby to the detail panel, and reports which side was tapped.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoreGamesEventActor : MonoBehaviour,IPointerClickHandler {

    public enum MoreTarget
    {
        moreA,
        moreB,
    }

    public MoreTarget currentTarget;

    public Animator startButton;
    public Animator myAnim;
    public bool isRight;
    public Image icon;
    public Image buttonIcon;
    public SkinnedMeshRenderer shader;
    public MoreGameCtr moreGameCtr;
    public GameObject hotgame;
    public GameObject tap;
    public Material cloneMat;
    public LocalizingText localTex;
    public GameObject sfx;

    int count;
    void Awake()
    {
        myAnim = GetComponent<Animator>();
    }

    // Use this for initialization
    void Start () {
        Material cloneMat = (Material)Instantiate(shader.sharedMaterials[1]);
        shader.materials[1] = cloneMat;

    }

    public void SendAnimEvent()
    {
        if (isRight)
            startButton.SetTrigger("ActionA");
        else
            startButton.SetTrigger("ActionB");

        sfx.SetActive(true);
    }

    public void ActiveHotgame()
    {
        tap.SetActive(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("Done");
        sfx.SetActive(false);
        startButton.SetTrigger("Exit");
        myAnim.SetTrigger("exit");
        moreGameCtr.isMoreOn = false;
        tap.SetActive(false);
		LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.moreGameViewB, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.moreGameViewB);

        if (isRight) {
            LobbyClassBridge.lobbyControl.OnMoreGameButtonClick (LobbyControl.MoreGameButton.RightBottom);
            LobbyClassBridge.lobbyManager.currentMoreBtn   = LobbyControl.MoreGameButton.RightBottom;
        }else{
            LobbyClassBridge.lobbyControl.OnMoreGameButtonClick (LobbyControl.MoreGameButton.LeftBottom);
            LobbyClassBridge.lobbyManager.currentMoreBtn   = LobbyControl.MoreGameButton.LeftBottom;
        }
    }



    public void ActionStart () {

        GameMoreGame vGameMoregame = GameManager.main.vMoreGame;

        // The rotation runs over one fewer entry than there are tabs. With four tabs the limit is
        // 3, so stored counts 0, 1, 2, 3 give count 1, 2, 3, 1 and list indices 0, 1, 2, 0.
        int _ReturnValue = LobbyClassBridge.moreGameCachControl.gameTabs.Count - 1;
		LobbyPanel _LobbyPanel = LobbyClassBridge.lobbyManager.SelectPannal (LobbyPanel.PanalType.moreGameViewB);

        if(!PlayerPrefs.HasKey("MoreCount"))
        {
            PlayerPrefs.SetInt("MoreCount",0);
        }

        count = PlayerPrefs.GetInt("MoreCount") + 1;
            
        if (count > _ReturnValue)
            count = 1;

        // An entry without an icon texture returns before the count is saved, so the next call
        // tries the same entry again and nothing is shown or animated.
        if(vGameMoregame.vMoreGameInfoList[count-1].vIconTexture == null)
        {
            return;
        }
        GameMoreGame.MoreGameInfo vInfo = vGameMoregame.vMoreGameInfoList[count - 1];

        MoreGameCachControl.GameTab vGameTab = LobbyClassBridge.moreGameCachControl.gameTabs[count - 1];

        Debug.Log(count - 1);
        icon.sprite = Sprite.Create(vInfo.vIconTexture, new Rect(0, 0, vInfo.vIconTexture.width, vInfo.vIconTexture.height), new Vector2(0.5f, 0.5f));

		// The panel's first icon and its more-game component each get a sprite covering the whole
		// image texture, with a centred pivot.
		_LobbyPanel.icons [0].sprite = Sprite.Create(vInfo.vImageTexture, new Rect(0, 0, vInfo.vImageTexture.width, vInfo.vImageTexture.height), new Vector2(0.5f, 0.5f));

        LobbyMoreGamePanel _LobbyMoreGamePanel = _LobbyPanel.GetComponentInChildren<LobbyMoreGamePanel>();
        _LobbyMoreGamePanel.gameImage.sprite = Sprite.Create(vInfo.vImageTexture, new Rect(0, 0, vInfo.vImageTexture.width, vInfo.vImageTexture.height), new Vector2(0.5f, 0.5f));
        _LobbyMoreGamePanel.appId = vInfo.vAppId;
        _LobbyMoreGamePanel.materialId = vInfo.vMaterialId;
        _LobbyMoreGamePanel.movieType = vInfo.vMovieType;
        _LobbyMoreGamePanel.movieUrl = vInfo.vMovieUrl;
        _LobbyMoreGamePanel.linkUrl = vInfo.vAndroidLinkUrl;
        
        // Every panel field is assigned before InitailizeAction runs.
        _LobbyMoreGamePanel.InitailizeAction();

        PlayerPrefs.SetInt("MoreCount",count);

        myAnim.SetTrigger("Action");
        StartCoroutine("ShaderAction");
    }

    /// <summary>
    /// After one second, resets the shared slot-1 material offset to zero and then scrolls it by
    /// the negated uv. Each frame adds four times the frame time to x, so the scroll ends once x
    /// reaches 1, after about a quarter of a second.
    /// </summary>
    IEnumerator ShaderAction()
    {
        yield return new WaitForSeconds(1.0f);

        shader.sharedMaterials[1].SetTextureOffset("_MainTex" , Vector2.zero);
        Vector2 uv = shader.sharedMaterials[1].GetTextureOffset("_MainTex");

        do{
            uv.x += Time.deltaTime * 4.0f;
            shader.sharedMaterials[1].SetTextureOffset("_MainTex" , uv*-1.0f);
            yield return null;
            if (uv.x >=1.0f)
                break;
        }while(uv.x <1.0f);
    }


}
