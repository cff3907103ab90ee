/*
 * Turns pointer events on a lobby UI element into lobby actions, with one enum value choosing the
 * behaviour. On click it plays the Animator trigger "ActionA" and passes the button's type, target
 * panel, id and panel index to LobbyClassBridge.lobbyManager.StateChanger, but only while isActive
 * is true. isActive is turned off and on by SpriteSwarp, and switchPlatform buttons still act when
 * it is off. Awake collects tagged child Text and highlight objects before any toggle styling can
 * use them.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;
public class LobbyButtonSprite : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {

    public enum buttonType
    {
        ModInfinity,
        ModTimeAttack,
        MoreGame,
        Shop,
        Setup,
        closeTap,
        difficulty,
        toggle,
        MobileNetwork,
        WifiOn,
        Download,
        Language,
        LanguageSub,
        shopBuy,
        closeRankinfo,
        Quit,
        None,
        PurchaseCharacter,
        AccecptPurchaseChar,
        AccecptShopBuy,
        jumptoShop,
        CharInfo,
        jumptoQuit,
        jumptoPreGrade,
        JumpToRank,
        JumpToGradeSingle,
        infoArrow,
        callEvaluatePopup,
        evaluateStar,
        callEvaluateReward,
        upDate,
        guestInfo,
        switchPlatform,
        shopButton,
        activeMoreGame,
        jumpToCommecailReward,
        collectMailReward,
        mailBox,
        nameChange,
        assignName,
        moreGameJumpToGame,
        moreGameView,
        moreGameSubButton,
        JumptoCommingSoon,
        moreGamePlayVideo,
        jumpToEvRewardWanning,
        EvaluateV2Close,
        EvaluateV2JumpToAs,
        EvaluateV2,
        EvaluateV2SendOpinion,
        callEvaluateRewardV2,
        moreGameViewB,
        moreGameViewCat,
        BuyCharacterInApp,

    }

    /// <summary>
    /// Read by every pointer handler and forwarded to StateChanger, so it decides both local
    /// effects and the lobby action.
    /// </summary>
    public buttonType currentType;

    public LobbyManager.UiState targetState;

    public Animator meshAnim;

    public LobbyPanel.PanalType buttonTarget;

    Image image;
    public Animator anim;

    public List<Sprite> sprites;
    public List<Text> buttonTex;

    public GameObject highLframe;

    public Text btnText;

    public GameObject imageGauge;

    public int targetPannal;

    public int id;

    public GameObject stateA;
    public GameObject stateB;

    public Text timeCounter;

    private float deltaValue;

    /// <summary>
    /// Gates click actions; SpriteSwarp(0) clears it and any other index sets it.
    /// </summary>
    public bool isActive = true;

    private UiTag[] tags;



    void Awake()
    {
        // upDate buttons keep their Inspector value of isActive, and every other type is forced
        // active at wake-up.
        if (currentType != buttonType.upDate)
            isActive = true;
        this.AddListElements();
        this.anim = GetComponent<Animator>();
        this.image = GetComponent<Image>();

        if(currentType == buttonType.shopButton)
        {
            stateB.SetActive(false);
        }
    }

    void Start()
    {
        if (currentType == buttonType.collectMailReward || currentType == buttonType.moreGameSubButton || currentType == buttonType.moreGamePlayVideo)
            return;

        // Sets id to the position among siblings, so the third child gets id 2; the three skipped
        // types keep their Inspector-assigned id.
        id = transform.GetSiblingIndex();
        
    }

    void AddListElements()
    {
        // GetComponentsInChildren also returns a UiTag on this object itself.
        this.tags = this.gameObject.transform.GetComponentsInChildren<UiTag>();

        for (int i = 0; i < tags.Length; i++)
        {
            string tag = this.tags[i].currentType.ToString();

            // Matches on the enum name; every buttonTex tag is appended in order, while with
            // several highLframe tags the last one found wins.
            switch (tag)
            {
                case "buttonTex":
                    this.buttonTex.Add(this.tags[i].GetComponent<Text>());
                    break;
                case "highLframe":
                    this.highLframe = this.tags[i].gameObject;
                    break;
                default:
                    break;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (currentType == buttonType.JumpToGradeSingle)
        {
            this.meshAnim.SetTrigger("ActionA");
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (currentType == buttonType.JumpToGradeSingle)
        {
            this.meshAnim.SetTrigger("ActionB");
        }
        if (currentType == buttonType.toggle)
            LobbyClassBridge.lobbySound.PlayOnBtnToggle();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Language buttons get no click animation, but they still run their action below.
        if (currentType != buttonType.Language && currentType != buttonType.LanguageSub)
        {
            if (isActive && anim.isInitialized)
                anim.SetTrigger("ActionA");
        }

        if (isActive)
            ButtonActions();
        else
        {
            // switchPlatform triggers its animation and action even while inactive, and this path
            // skips the isInitialized check.
            if (currentType == LobbyButtonSprite.buttonType.switchPlatform)
            {
                anim.SetTrigger("ActionA");
                ButtonActions();
            }         
        }

           
    }


    void ButtonActions()
    {
        // The lobby manager receives every click action from here.
        LobbyClassBridge.lobbyManager.StateChanger(currentType, buttonTarget, id, targetPannal);
    }

    public void SetToggleAction(bool isOn)
    {
        // Needs highLframe and at least one buttonTex entry, both normally gathered in Awake.
        if (isOn)
        {
            highLframe.SetActive(true);
            buttonTex[0].color = new Color(1, 1, 1);
        }
        else
        {
            highLframe.SetActive(false);
            // Dims the first label to a grey with RGB (0.525, 0.462, 0.462) while the highlight is
            // hidden.
            buttonTex[0].color = new Color(0.525f, 0.462f, 0.462f);
        }

    }

    public void SpriteSwarp(int target)
    {
        image.sprite = sprites[target];
        // Index 0 both shows the first sprite and disables clicks, so callers use it for the
        // inactive look.
        if (target == 0)
            isActive = false;
        else
            isActive = true;
    }

    void Initialize()
    {
        switch (currentType)
        {
            case buttonType.toggle:
                this.highLframe.SetActive(false);
                break;
        }
    }

    
}
