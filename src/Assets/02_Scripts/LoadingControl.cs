// ----------------------------------------------------------------------
//  LoadingControl.cs
// ----------------------------------------------------------------------

using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using SelleDor;

using S2STimeTracker;

/// <summary>
/// Runs the startup scene. A coroutine started in Start creates the core singletons and waits on a
/// consent popup for Korean first runs. It then checks the GDPR locale with a 3 s timeout, loads
/// the spec tables while the slider fills, and finally calls GameManager.StartLogin. Meanwhile,
/// Update handles the back keys and tracks focus on the login field.
/// </summary>
public class LoadingControl : MonoBehaviour
{
    /// <summary>
    /// Seconds that _Login waits after an accepted edit before committing the name; a pointer down
    /// inside that window cancels the commit through _OnPointerDown.
    /// </summary>
    private const float cUpdateLoginInputDelay = 1.0f;

    /// <summary>
    /// Minimum length of the table-loading phase of _Load, and the divisor that maps elapsed time
    /// to the slider value, e.g. 0.75 s elapsed with 1.5 gives 0.5.
    /// </summary>
    public float vLoadingDelay = 1.5f;
    /// <summary>
    /// Seconds _Eula waits before showing the EULA popup.
    /// </summary>
    public float vEulaPopUpDelay = 1.0f;
    /// <summary>
    /// Seconds _Login waits before showing the login popup.
    /// </summary>
    public float vLoginPopUpDelay = 1.0f;

    public Slider vLoadingSlider = null;


    /// <summary>
    /// Start hooks its pointer-down delegate to _OnPointerDown, which cancels a pending name
    /// commit.
    /// </summary>
    public ChkPointInput vChkPointInput = null;

    public GameObject vEulaPopUpObject = null;
    public GameObject vLoginPopUpObject = null;

    //  login input
    public InputField vLoginInputField = null;
    public Text vLoginInputFieldText = null;

    public string vLoginDefaultNameKey = "Loading_LoginPopUp_DefaultName";

    /// <summary>
    /// PlayerPrefs key: 0 or absent means the Korean terms popup has not yet been fully agreed, and
    /// _Load writes 1 once it is.
    /// </summary>
    const string cKoreaFirstPlay = "KOREA_FIRST_PLAY";
    public ClauseAgreePopup vClauseAgreePopup = null;

    public GDPRAgreePopup vGDPRAgreePopup = null;

    public PushStateInfo vPushStateInfo = null;
    public PopupQuitLoading vQuitPopup = null;

    public TextAsset vEulaTextAsset = null;
    public TextAsset vPrivacyPolicyTextAsset = null;

    public GameObject vLoadingTestPopUpObject = null;
    /// <summary>
    /// Initial active state of the test popup; while that popup is open, _Load holds off calling
    /// StartLogin.
    /// </summary>
    public bool vIsTestPopUp = false;





    /// <summary>
    /// Set from realtimeSinceStartup only after the consent steps, so time spent in popups counts
    /// neither toward vLoadingDelay nor toward the slider.
    /// </summary>
    private float mLoadingStartTime = 0.0f;

    /// <summary>
    /// Set when the login field starts editing; the next back key clears this flag instead of
    /// toggling the quit popup.
    /// </summary>
    private bool mIsLoginInputFocused = false;

    /// <summary>
    /// Last focus state Update has seen; when it differs from the field's isFocused,
    /// _OnUpdateLoginInputEditing runs.
    /// </summary>
    private bool mIsLoginInputEditing = false;
    /// <summary>
    /// Once set, a canceled edit no longer restores the original text color.
    /// </summary>
    private bool mIsValidLoginInput = false;
    /// <summary>
    /// A non-canceled end edit arms this flag and a pointer down disarms it; _Login commits the
    /// name only if it is still armed after the delay.
    /// </summary>
    private bool mIsUpdateLoginInput = false;


    /// <summary>
    /// Captured in Start before any edit changes the color, and restored when an edit is canceled
    /// before a commit.
    /// </summary>
    private Color mLoginInputFieldNullTextColor;

    public KeyCode vBackButtonKeyCode1 = KeyCode.Backspace;
    public KeyCode vBackButtonKeyCode2 = KeyCode.Escape;
    
    private void Start()
    {
        // These checks only log an error; the method keeps going.
        if (vLoadingSlider == null)
            Debug.LogError("vLoadingSlider is empty - " + this);

        if (vChkPointInput == null)
            Debug.LogError("vChkPointInput is empty - " + this);

        if (vEulaPopUpObject == null)
            Debug.LogError("vEulaPopUpObject is empty - " + this);

        if (vLoginPopUpObject == null)
            Debug.LogError("vLoginPopUpObject is empty - " + this);

        if (vLoginInputField == null)
            Debug.LogError("vLoginInputField is empty - " + this);

        if (vLoginInputFieldText == null)
            Debug.LogError("vLoginInputFieldText is empty - " + this);

        if (vEulaTextAsset == null)
            Debug.LogError("vEulaTextAsset is empty - " + this);

        if (vPrivacyPolicyTextAsset == null)
            Debug.LogError("vPrivacyPolicyTextAsset is empty - " + this);


        if (vLoadingTestPopUpObject == null)
            Debug.LogError("vLoadingTestPopUpObject is empty - " + this);



        if (GameManager.main == null)
            Debug.LogError("can't find GameManager - " + this);


        vEulaPopUpObject.SetActive(false);
        vLoginPopUpObject.SetActive(false);

        // The test popup is visible at startup only when vIsTestPopUp is set.
        vLoadingTestPopUpObject.SetActive(vIsTestPopUp);


        mLoginInputFieldNullTextColor = vLoginInputFieldText.color;

        vChkPointInput.aOnOnPointerDownDelegate += _OnPointerDown;


        // Loading runs as a coroutine so each step can yield a frame and the slider can redraw in
        // between.
        StartCoroutine(_Load());
    }

    void Update()
    {

        // Back keys are handled only while the GameManager object is active, which _Load switches
        // on after its first frames.
        if (GameManager.main.gameObject.activeInHierarchy == true)
        {
            if (Input.GetKeyUp(vBackButtonKeyCode1) == true
            || Input.GetKeyUp(vBackButtonKeyCode2) == true)
            {
                // A back press while the field has focus is absorbed by clearing the flag, so that
                // press does not also open the quit popup.
                if (mIsLoginInputFocused == true)
                {
                    mIsLoginInputFocused = false;
                }
                else if (false == vClauseAgreePopup.aIsServicePopupActive && false == vClauseAgreePopup.aIsPrivatePopupActive)
                {
                    // This branch is reached only while neither clause sub-popup is open; each
                    // press flips the quit popup between open and closed.
                    bool isQuitActive = vQuitPopup.gameObject.activeSelf;
                    vQuitPopup.gameObject.SetActive(!isQuitActive);
                }
            }
        }
        // Detects changes in the login field's focus by comparing it with the last state seen.
        if (mIsLoginInputEditing != vLoginInputField.isFocused)
            _OnUpdateLoginInputEditing(vLoginInputField.isFocused);
            
    }


    /// <summary>
    /// Rejects null or empty text. Otherwise it stores the name, saves, and hides the login popup,
    /// which ends the wait loop in _Login.
    /// </summary>
    public void InputUserName()
    {
        if (ValidateUserName(vLoginInputField.text) == false)
            return;

        GameManager.main.vUserData.SetDisplayName(vLoginInputField.text);
        GameManager.main.SavePlay();

        vLoginPopUpObject.SetActive(false);
    }

    /// <summary>
    /// Checks only for null or empty, so a name made only of whitespace passes.
    /// </summary>
    public bool ValidateUserName(string pUserName)
    {
        if (string.IsNullOrEmpty(pUserName) == true)
            return false;

        return true;
    }








    /// <summary>
    /// Hiding the EULA popup is what lets _Eula go on to InitAccount.
    /// </summary>
    public void CloseEulaPopUp()
    {
        vEulaPopUpObject.SetActive(false);
    }



    public string[] LoadEulaStrings()
    {
        return TextUtil.LoadLines(vEulaTextAsset.text);
    }

    public string[] LoadPrivacyPolicyStrings()
    {
        return TextUtil.LoadLines(vPrivacyPolicyTextAsset.text);
    }

    public void ToggleLoadingTestPopUp()
    {
        bool isLoadingTestActive = vLoadingTestPopUpObject.activeInHierarchy;
        vLoadingTestPopUpObject.SetActive(!isLoadingTestActive);
    }
    /// <summary>
    /// Maps elapsed real time to the slider value, e.g. 0.6 s with vLoadingDelay 1.5 gives 0.4; the
    /// Slider clamps anything beyond its range.
    /// </summary>
    private void _UpdateLoadingSlider()
    {
        if (vLoadingSlider == null)
            return;

        // Uses unscaled real time, so a timeScale of zero does not stall the bar.
        float curDelta = Time.realtimeSinceStartup - mLoadingStartTime;

        vLoadingSlider.value = curDelta / vLoadingDelay;
    }

    /// <summary>
    /// Waits, shows the EULA popup, then polls every frame until something hides it, and only then
    /// initializes the account.
    /// </summary>
    private IEnumerator _Eula()
    {
        yield return new WaitForSeconds(vEulaPopUpDelay);

        vEulaPopUpObject.SetActive(true);

        while (vEulaPopUpObject.activeInHierarchy == true)
            yield return null;

        GameManager.main.InitAccount();
    }

    private IEnumerator _Login()
    {
        yield return new WaitForSeconds(vLoginPopUpDelay);

        // The default name is read through GameConfig and LocalizingTable, so both singletons must
        // already exist; _Load creates them.
        vLoginInputField.text = LocalizingTable.@get.GetLocalizingText(GameConfig.@get.aUserDisplayNameDefaultKey);

        vLoginPopUpObject.SetActive(true);


        // Resets the flags so state from an earlier showing of the popup does not carry over.
        mIsLoginInputFocused = false;
        mIsLoginInputEditing = false;
        mIsValidLoginInput = false;

        mIsUpdateLoginInput = false;

        // Every end of editing goes to _OnLoginInputEndEdit; the lambda ignores the text argument
        // and passes the field itself.
        vLoginInputField.onEndEdit.AddListener((a) => _OnLoginInputEndEdit(vLoginInputField));
        // Focuses the field at once, so editing starts without a tap.
        vLoginInputField.ActivateInputField();

        while (vLoginPopUpObject.activeInHierarchy == true)
        {
            if (mIsUpdateLoginInput == true)
            {
                // A pointer down during this wait clears mIsUpdateLoginInput, and the re-check
                // below then skips the commit.
                yield return new WaitForSeconds(cUpdateLoginInputDelay);

                if (mIsUpdateLoginInput == true)
                {
                    mIsValidLoginInput = true;
                    // If the text is empty, InputUserName returns without hiding the popup, and
                    // the loop keeps waiting for another edit.
                    InputUserName();

                    mIsUpdateLoginInput = false;
                }
            }

            yield return null;
        }
    }
    /// <summary>
    /// When editing starts, the focus flag is set and the text takes the field's normal color. When
    /// editing stops through a cancel and no name has been committed, the original color is
    /// restored.
    /// </summary>
    void _OnUpdateLoginInputEditing(bool pLoginInputEditing)
    {
        mIsLoginInputEditing = pLoginInputEditing;

        if (mIsLoginInputEditing == true)
        {
            mIsLoginInputFocused = true;
            vLoginInputFieldText.color = vLoginInputField.colors.normalColor;
        }
        else if (vLoginInputField.wasCanceled == true && mIsValidLoginInput == false)
        {
            vLoginInputFieldText.color = mLoginInputFieldNullTextColor;
        }
    }

    void _OnLoginInputEndEdit(InputField pLoginInputField)
    {
        // Any other end of editing arms the delayed commit in _Login; a cancel puts focus back on
        // the field.
        if (pLoginInputField.wasCanceled == false)
            mIsUpdateLoginInput = true;
        else
            vLoginInputField.ActivateInputField();
    }

    void _OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // A pointer down reported by vChkPointInput disarms a pending commit before _Login's delay
        // runs out.
        mIsUpdateLoginInput = false;
    }


    /// <summary>
    /// Each step yields one frame so the screen can update. Config, LocalizingTable and GameConfig
    /// are created before the consent popups, and the slider clock starts only once consent is
    /// done.
    /// </summary>
    private IEnumerator _Load()
    {
        vLoadingSlider.value = 0.0f;
        yield return null;

        if (GameManager.main.aIsNewAccount == true)
        {
        }

        yield return null;

        // Until this runs, Update skips back-key handling.
        GameManager.main.gameObject.SetActive(true);

        SoundManager.main.LoadPreLoadingSounds();

        yield return null;


        Config.CreateSingleton();

        yield return null;


        LocalizingTable.CreateSingleton();

        yield return null;

        GameConfig.CreateSingleton();

        yield return null;


        SystemLanguage systemLang = Application.systemLanguage;

        // Only a Korean system language with the stored flag at 0 shows the terms popup.
        if(systemLang == SystemLanguage.Korean)
        {
            int koreaFirstPlay = PlayerPrefs.GetInt(cKoreaFirstPlay, 0);

            if(koreaFirstPlay == 0)
            {
                //약관 동의 팝업 노출
                vClauseAgreePopup.Init();

                // There is no timeout: once everything is agreed, ad and push consent are turned
                // on, the flag is stored as 1, and the push notice is shown for 1.5 s before
                // loading goes on.
                while (true)
                {
                    if(vClauseAgreePopup.IsAllAgree() == true)
                    {
                        //광고 동의 (전체 동의 시 광고 동의까지 ON)
                        SelleDor.Unity.PPPlugController.Instance.SetAdvertisePolicyLocal(true, true);

                        vClauseAgreePopup.gameObject.SetActive(false);
                        PlayerPrefs.SetInt(cKoreaFirstPlay, 1);

                        //푸시 동의
                        LocalNotificationMgr localNotificationMgr = GameManager.main.vLocalNotificationMgr;
                        localNotificationMgr.aIsPushAllow = true;

                        vPushStateInfo.Init(true);

                        yield return new WaitForSeconds(1.5f);

                        vPushStateInfo.gameObject.SetActive(false);

                        break;
                    }

                    yield return null;
                }
            }
        }

        //GDPR Check
        GameManager.main.vSelleDor.aResultGetGDPRLocale = delegate(bool success)
        {
            // Maps the locale result to a GDPR state: empty or "00" gives NO_CONNECT, an EU
            // country gives EU_YES, any other locale gives EU_NO, and a failed request gives
            // NO_CONNECT.
            if (success)
            {
                string locale = GameManager.main.vSelleDor.aGDPRLocale;
             
                Logger.Log("bribevel aGDPRLocale: " + locale);
                if(string.IsNullOrEmpty(locale) || locale == "00")
                {
                    GameManager.main.vSelleDor.aGDPRState = GameSelleDor.GDPR_CHECK_STATE.NO_CONNECT;
                }
                else if(GameManager.main.vSelleDor.IsEUCountry(locale))
                {
                    GameManager.main.vSelleDor.aGDPRState = GameSelleDor.GDPR_CHECK_STATE.EU_YES;
                }
                else
                {
                    GameManager.main.vSelleDor.aGDPRState = GameSelleDor.GDPR_CHECK_STATE.EU_NO;
                }
            }
            else
            {
                GameManager.main.vSelleDor.aGDPRState = GameSelleDor.GDPR_CHECK_STATE.NO_CONNECT;
            }
        };

        // The callback is assigned before this request, so even an immediate result reaches it.
        GameManager.main.vSelleDor.GetLocale();

        {
            // Polls every 0.1 s for about 3 s (30 steps), counting nominal steps rather than
            // measured time. If the callback has not set a state by then, NO_CONNECT is forced so
            // the check below sees a definite state.
            float fRequestGDPRTime = 0f;
            while(true)
            {
                if(GameManager.main.vSelleDor.aGDPRState != GameSelleDor.GDPR_CHECK_STATE.NONE)

                {
                    break;
                }

                if(fRequestGDPRTime >= 3.0f)
                {
                    GameManager.main.vSelleDor.aGDPRState = GameSelleDor.GDPR_CHECK_STATE.NO_CONNECT;
                    break;
                }

                fRequestGDPRTime += 0.1f;
                yield return new WaitForSeconds(0.1f);
            }
        }

        // The GDPR popup appears only for a GDPR country with no recorded check, and loading waits
        // for the agree click with no timeout.
        if (GameManager.main.vSelleDor.IsGDPRCountry() == true)
        {
            if(GameManager.main.vSelleDor.IsCheckGDPR() == false)
            {
                vGDPRAgreePopup.Init(GDPRAgreePopup.GDPR_AGREE_POPUP_TYPE.LOADING);

                while (true)
                {
                    if(vGDPRAgreePopup.IsAgreeClick() == true)
                    {
                        break;
                    }

                    yield return null;
                }
            }
        }


        // The slider clock starts here, after all consent waits.
        mLoadingStartTime = Time.realtimeSinceStartup;
        _UpdateLoadingSlider();
        yield return null;


        LocalPushConfig.CreateSingleton();

        _UpdateLoadingSlider();
        yield return null;


        PlayTime.CreateSingletonObject();

        _UpdateLoadingSlider();
        yield return null;

        JumpMapPlatformSpecTable.CreateSingleton();

        _UpdateLoadingSlider();
        yield return null;


        JumpMapMovingPlatformSpecTable.CreateSingleton();

        _UpdateLoadingSlider();
        yield return null;


        JumpMapItemSpecTable.CreateSingleton();

        _UpdateLoadingSlider();
        yield return null;

        JumpMapEnvironmentSpecTable.CreateSingleton();

        _UpdateLoadingSlider();
        yield return null;

        JumpSkillSpecTable.CreateSingleton();

        _UpdateLoadingSlider();
        yield return null;


        JumpCharacterSpecTable.CreateSingleton();

        _UpdateLoadingSlider();
        yield return null;


        JumpAccountGradeSpecTable.CreateSingleton();

        _UpdateLoadingSlider();
        yield return null;


        JumpShopItemSpecTable.CreateSingleton();

        _UpdateLoadingSlider();
        yield return null;


        GameMissionSimulator.CreateSingleton();

        _UpdateLoadingSlider();
        yield return null;


        // Pads loading so the bar takes at least vLoadingDelay seconds; if the table steps already
        // took longer, the loop body never runs.
        while (Time.realtimeSinceStartup - mLoadingStartTime < vLoadingDelay)
        {
            _UpdateLoadingSlider();
            yield return null;
        }


        _UpdateLoadingSlider();
        yield return null;



        // An open test popup holds back the hand-off; closing it, e.g. through
        // ToggleLoadingTestPopUp, lets StartLogin run.
        while (vLoadingTestPopUpObject.activeInHierarchy == true)
            yield return null;

        GameManager.main.StartLogin();
        yield return null;
    }
}
