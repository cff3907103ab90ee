using System;
using UnityEngine;
using SelleDor.Unity;
using CombatJson;

/// <summary>
/// SelleDor SDK 연동 : 게스트 로그인 후 게임 서버 로그인과 계정 비교, 인앱 결제 결과 전달, GDPR 지역 체크
/// </summary>
public class GameSelleDor : MonoBehaviour
{
    public enum GDPR_CHECK_STATE
    {
        NONE,
        NO_CONNECT,
        EU_YES,
        EU_NO
    }

    public GameManager vManager;
    public string vAppId = "jumpjump";

    private static readonly string[] cGDPRCountries = { "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "GB", "UK", "IS", "LI", "NO" };
    private static readonly string cGDPRAgreePrefKey = "GDPR_AGREE";

    public bool aIsLogInProcess { get; private set; }
    public bool aIsGuestLogin { get; private set; }
    public string aLoginId { get; private set; } = string.Empty;
    public string aAppId { get { return vAppId; } }
    public string aLocale { get; private set; } = string.Empty;
    public string aGDPRLocale { get; private set; } = string.Empty;
    public Action<bool> aResultGetGDPRLocale { get; set; }
    public GDPR_CHECK_STATE aGDPRState { get; set; }

    void Awake()
    {
        if (vManager == null)
            Debug.LogError("vManager is empty - " + this);
    }

    public void Init()
    {
        aIsLogInProcess = false;
        aGDPRState = GDPR_CHECK_STATE.NONE;
    }

    #region Login
    /// <summary>
    /// 게스트 로그인 -> 게임 서버 로그인 -> 계정 비교 (실패하면 로컬 계정)
    /// </summary>
    public void LoginByPlayIDGuest()
    {
        if (aIsLogInProcess)
            return;
        aIsLogInProcess = true;
        PPPlugController.Instance.LoginByGuest(new PPEventHandler(_OnGuestLogin, _OnLoginFailed));
    }

    public void LogoutWithGooglePlay()
    {
        PPPlugController.Instance.LogoutWithSNS(new PPEventHandler((string pMessage) =>
        {
            aLoginId = string.Empty;
            aIsGuestLogin = false;
            vManager.aNetworkProtocol.DisconnectNetwork();
            vManager.RestartLoading();
        }, (string pMessage) =>
        {
            Logger.LogWarning("GameSelleDor : logout failed : " + pMessage);
        }));
    }

    private void _OnGuestLogin(string pMessage)
    {
        aLoginId = new JSONObject(pMessage).GetField("value").GetField("login_id").s;
        aIsGuestLogin = true;
        vManager.vHttpNetwork.Request_Online_Login(aLoginId, (int)PPFAccount.ACCOUNT_TYPE.GUEST, string.Empty, (pError, pUserInfo) =>
        {
            aIsLogInProcess = false;
            if (string.IsNullOrEmpty(pError))
            {
                vManager.CompareAccount(pUserInfo);
                _RequestUnfinishedPurchases();
            }
            else
            {
                vManager.SetLocalAccount();
            }
        });
    }

    private void _OnLoginFailed(string pMessage)
    {
        Logger.LogWarning("GameSelleDor : guest login failed : " + pMessage);
        aIsLogInProcess = false;
        vManager.SetLocalAccount();
    }
    #endregion

    #region Store
    /// <summary>
    /// 인앱 결제 (pUserPayload : 캐릭터 SpecNo 또는 "continue")
    /// </summary>
    public void Purchase(string pProductKey, string pUserPayload)
    {
        PPPlugController.Instance.Purchase(pProductKey, pUserPayload, new PPEventHandler(
            (string pMessage) => _OnPurchaseResult(pMessage, pUserPayload),
            (string pMessage) => _OnPurchaseResult(pMessage, pUserPayload)));
    }

    public void FinishPurchase(string pTransactionId, string pPayId)
    {
        PPPlugController.Instance.FinishPurchase(pTransactionId, pPayId);
    }

    public void RestoreCompletedPurchases()
    {
        PPPlugController.Instance.RestoreCompletedPurchases(new PPEventHandler((string pMessage) =>
        {
            PPIABResponse lResponse = new PPIABResponse();
            lResponse.Parse(pMessage, new PPIABRestoreComplete());
            LobbyClassBridge.lobbyControl.CallRestoreResultPopup(lResponse.vResponseCode == (int)PPIABResponse.RESPONSE_CODE.SUCCESS);
            _RequestUnfinishedPurchases();
        }, (string pMessage) =>
        {
            LobbyClassBridge.lobbyControl.CallRestoreResultPopup(false);
        }));
    }

    private void _OnPurchaseResult(string pMessage, string pUserPayload)
    {
        PPIABResponse lResponse = new PPIABResponse();
        lResponse.Parse(pMessage, new PPIABPurchase());
        if (lResponse.vResponseCode == (int)PPIABResponse.RESPONSE_CODE.SUCCESS)
            vManager.OnIABPurchaseSuccess(lResponse);
        else
            vManager.OnIABPurchaseFailed(lResponse, pUserPayload);
    }

    private void _RequestUnfinishedPurchases()
    {
        PPPlugController.Instance.GetUnfinishedPurchases(new PPEventHandler((string pMessage) =>
        {
            PPIABResponse lResponse = new PPIABResponse();
            lResponse.Parse(pMessage, new PPIABUnfinishedPurchase());
            vManager.SetUnfinishedPurchases(lResponse);
        }, (string pMessage) =>
        {
            Logger.LogWarning("GameSelleDor : unfinished purchases failed : " + pMessage);
        }));
    }
    #endregion

    public void OpenCustomerCenter()
    {
        PPPlugController.Instance.OpenCustomerCenter();
    }

    public void LogTrackingEvent(string pEvent, string pAction)
    {
        PPPlugController.Instance.LogTrackingEvent(pEvent, pAction);
    }

    #region GDPR
    /// <summary>
    /// 접속 국가 코드 요청 (결과는 aResultGetGDPRLocale)
    /// </summary>
    public void GetLocale()
    {
        PPPlugController.Instance.GetLocale(new PPEventHandler((string pLocale) =>
        {
            aLocale = pLocale;
            aGDPRLocale = pLocale;
            if (aResultGetGDPRLocale != null)
                aResultGetGDPRLocale(true);
        }, (string pMessage) =>
        {
            if (aResultGetGDPRLocale != null)
                aResultGetGDPRLocale(false);
        }));
    }

    public bool IsEUCountry(string pLocale)
    {
        return Array.IndexOf(cGDPRCountries, pLocale.ToUpper()) >= 0;
    }

    public bool IsGDPRCountry()
    {
        return aGDPRState == GDPR_CHECK_STATE.EU_YES;
    }

    public bool IsCheckGDPR()
    {
        return PlayerPrefs.GetInt(cGDPRAgreePrefKey, 0) == 1;
    }

    public void SetGDPRPlayerPref(bool pIsAgree)
    {
        PlayerPrefs.SetInt(cGDPRAgreePrefKey, pIsAgree ? 1 : 0);
    }
    #endregion
}
