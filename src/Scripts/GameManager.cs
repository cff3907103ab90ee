/*
 * Keeps one persistent GameManager across scene loads. It starts the analytics, ad, store and
 * network services, loads player settings from PlayerPrefs, and drives every scene change between
 * the loading, lobby and stage scenes. Login runs in a fixed order: a server alive check leads
 * either to a guest login or to the local-account path. The server's answer then goes into
 * CompareAccount, which either syncs with the server, maps local data to the server account,
 * overwrites local data, or asks the user to choose. Balance numbers, in-app purchase results and
 * unfinished purchases from the store all pass through here before they reach the spec tables, the
 * lobby or the stage. Most state lives either in PlayerPrefs through mPPFAccount and vUserData, or
 * in the static sMain instance.
 */
using UnityEngine;
using System.Collections;
using static GameNetworkProtocol;
using PP.Framework;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// InitAccount writes this as the save version, and LoadPlay compares the stored save version
    /// against it. _GetAppVersion also returns it when Application.version cannot be parsed.
    /// Changing it makes LoadPlay treat every existing save as old and wipe PlayerPrefs on the next
    /// launch.
    /// </summary>
    private const int cGameVersionValue = 2017041200;
    public string vLoadingSceneName = "Loading";
    public string vLobbySceneName = "Lobby";
    public string vStageSceneName = "Stage";
    public string vBattleLobbySceneName = "BattleLobby";
    public string vBattleStageSceneName = "BattleStage";
    public int vTargetFrameRate = 60;
    public GameAnalytics vAnalytics;
    public GameUserData vUserData;
    public GameRankingSimulator vRankingSimulator;
    public GameHttpNetwork vHttpNetwork;
    public GameSelleDor vSelleDor;
    public GameLogger vLogger;
    public GameFyber vFyber;
    public GameMoreGame vMoreGame;
    public GameCenter vGameCenter;
    public GameFaceBook vGameFaceBook;
    public LocalNotificationMgr vLocalNotificationMgr;
    public Font vDefaultFont;
    public Font vRecommendedFont;
    public string vPlayTimeLog;
    public bool vIsTestingBanance;
    /// <summary>
    /// LoadBalance overwrites this with every balance number it loads, so after the first load it
    /// no longer holds the value set in the Inspector.
    /// </summary>
    public int vTestBalanceNo = 1;
    public GamePhase vTestStartPhase;
    public bool vIsTestShowTestObjects;
    public bool vIsTestBarrierOn;
    public bool vIsTestNoPlatform;

    private bool mIsFirstLogin;
    private PPFAccount mPPFAccount;
    /// <summary>
    /// SetUnfinishedPurchases sets this and _FinishPurchases reads it. Its request callbacks set it
    /// back to null once the pending count reaches zero.
    /// </summary>
    private PPIABResponse mUnFinishedPurchases;

    /// <summary>
    /// Holds the first instance that ran Awake. Later instances find it already set and destroy
    /// themselves. OnDestroy clears it only when this registered instance goes away.
    /// </summary>
    private static GameManager sMain = null;
    public static GameManager main
    {
        get
        {
            return GameManager.sMain;
        }
    }

    /// <summary>
    /// Stays true unless LoadPlay was called without a guid, no migration is pending, and the
    /// account is not the first prefs account.
    /// </summary>
    public bool aIsNewAccount { get; private set; }
    public string aAccountGuid { get { return mPPFAccount.GetAccountGuid(); } }
    public string aAccountPrefPrefix { get { return mPPFAccount.GetAccountPrefPrefix(); } }
    public float aScreenRatio { get; private set; }
    public GamePhase aGamePhase { get; private set; }
    public GameMode aGameMode { get; private set; }
    public int aAppVersion { get; private set; }
    public int aBalanceNo { get; private set; }
    /// <summary>
    /// Holds 1 or 0 from GetResetComboOnSamePlatformLandingPref. It is an int because it is
    /// persisted with PlayerPrefs.SetInt.
    /// </summary>
    public int aResetComboOnSamePlatformLanding { get; private set; }
    public bool aIsEffectOn { get; private set; }
    public bool aIsLightOn { get; private set; }
    public bool aIsAirplaneModeOn { get; private set; }
    /// <summary>
    /// Awake assigns vHttpNetwork to this. Alive checks, user-info requests and connection state go
    /// through this interface, while indicators, account mapping and log sending still call
    /// vHttpNetwork directly.
    /// </summary>
    public IGameNetworkProtocol aNetworkProtocol { get; private set; }
    public GameRankingDataTable aRankingDataTable { get; private set; }
    public bool aIsForceExit { get; private set; }
    public bool aIsTrialCharacter { get; private set; }

    /// <summary>
    /// Each null check below only logs an error, and Awake carries on either way.
    /// </summary>
    private void Awake()
    {
        if (vAnalytics == null)
               Debug.LogError("vAnalytics is empty - " + this);
        if (vUserData == null)
               Debug.LogError("vUserData is empty - " + this);
        if (vRankingSimulator == null)
               Debug.LogError("vRankingSimulator is empty - " + this);
        if (vHttpNetwork == null)
               Debug.LogError("vHttpNetwork is empty - " + this);
        if (vSelleDor == null)
               Debug.LogError("vSelleDor is empty - " + this);
        if (vLogger == null)
               Debug.LogError("vLogger is empty - " + this);
        if (vFyber == null)
               Debug.LogError("vFyber is empty - " + this);
        if (vMoreGame == null)
               Debug.LogError("vMoreGame is empty - " + this);
        if (vGameCenter == null)
               Debug.LogError("vGameCenter is empty - " + this);
        if (vDefaultFont == null)
               Debug.LogError("vDefaultFont is empty - " + this);
        if (vRecommendedFont == null)
               Debug.LogError("vRecommendedFont is empty - " + this);
		if (vLocalNotificationMgr == null)
            Logger.LogError("vLocalNotificationMgr is empty - " + this);

        // DontDestroyOnLoad is called only while Application.isPlaying, and it keeps this object
        // and its children alive across SceneManager.LoadScene calls.
        if (sMain == null)
        {
            sMain = this;
            if (Application.isPlaying)
                DontDestroyOnLoad(this.gameObject);
        }
        else if (sMain != this)
        {
            // A second GameManager, such as one placed in a scene loaded later, deactivates the
            // GameObjects its own service fields point at and destroys itself. It returns before
            // any setup below runs, so sMain and its services stay the first instance's.
            vAnalytics.gameObject.SetActive(false);
            vUserData.gameObject.SetActive(false);
            vRankingSimulator.gameObject.SetActive(false);
            vHttpNetwork.gameObject.SetActive(false);
            vSelleDor.gameObject.SetActive(false);
            vLogger.gameObject.SetActive(false);
            vFyber.gameObject.SetActive(false);
            vMoreGame.gameObject.SetActive(false);
            vGameCenter.gameObject.SetActive(false);
            vLocalNotificationMgr.gameObject.SetActive(false);

            DestroyObject(this.gameObject);
            return;
        }

        // The order matters here. aNetworkProtocol and mPPFAccount must exist before LoadPlay
        // reads account prefs, and LoadPlay must load vUserData before the ranking simulator
        // builds its table from it.
        aNetworkProtocol = vHttpNetwork;
        mIsFirstLogin = true;
        mPPFAccount = new PPFAccount();
        LocalizingLabel.SetLocalizingFont(vDefaultFont, vRecommendedFont);
        LocalizingText.SetLocalizingFont(vDefaultFont, vRecommendedFont);
        vAnalytics.StartSession();
        vFyber.Init();
        LoadPlay(null);
        vRankingSimulator.LoadTable(vUserData);
        aRankingDataTable = new GameRankingDataTable();
        aAppVersion = _GetAppVersion();
        // The screen ratio is computed once, at Awake, so later resolution or orientation changes
        // do not update aScreenRatio.
        aScreenRatio = GetScreenRatio();
        aGamePhase = GamePhase.None;
        aResetComboOnSamePlatformLanding = GetResetComboOnSamePlatformLandingPref();
        Application.targetFrameRate = vTargetFrameRate;
        // The same instance subscribes here and unsubscribes in OnDestroy, so the static event
        // never points at a destroyed duplicate.
        SceneManager.sceneLoaded += _OnSceneLoaded;
        // When the game starts in the loading scene, the object is deactivated. Unity then defers
        // Start and stops lifecycle callbacks such as OnApplicationPause until something activates
        // it, and _OnSceneLoaded skips analytics while it is inactive.
        if (SceneManager.GetActiveScene().name == vLoadingSceneName)
            this.gameObject.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {
        // Start runs after every Awake, so the network and the store initialise only once this
        // object is active.
        aNetworkProtocol.InitNetwork();
        vSelleDor.Init();
    }

    void OnApplicationPause(bool pPause)
    {
        // pPause is false when the app resumes. Pausing itself does nothing here.
        if (!pPause)
        {
            if (!vSelleDor.aIsLogInProcess && !aIsAirplaneModeOn)
            {
                // This is captured before the request, so the callback judges the connection state
                // as it was at resume time.
                bool lIsConnected = aNetworkProtocol.aIsConnected;
                aNetworkProtocol.Request_Check_Alive((error, userInfo) =>
                {
                    if (string.IsNullOrEmpty(error))
                    {
                        // A successful check triggers a re-login only in the lobby and only if the
                        // app was disconnected. In any other scene, success changes nothing.
                        if (SceneManager.GetActiveScene().name.Equals(vLobbySceneName) && !lIsConnected)
                        {
                            vHttpNetwork.SetIndicator();
                            vSelleDor.LoginByPlayIDGuest();
                        }
                    }
                    else
                    {
                        // Any error from the alive check marks the server as down through the
                        // protocol.
                        aNetworkProtocol.SetServerStatus(false);
                    }
                });
            }
        }
    }

    void OnDestroy()
    {
        // Destroyed duplicates never became sMain, so only the registered instance unsubscribes
        // and clears the static field.
        if (sMain == this)
        {
            SceneManager.sceneLoaded -= _OnSceneLoaded;
            sMain = null;
        }
    }

    void OnApplicationQuit()
    {
        vAnalytics.LogInGamePlayCount();
    }

    //게스트 계정 생성
    public void InitAccount()
    {
        // Writes the version stamps that LoadPlay compares on the next launch. PlayerPrefs.Save
        // then flushes them to disk.
        mPPFAccount.SetSaveVersion(cGameVersionValue);
        mPPFAccount.SetBalanceVersion(GameConfig.get.aBalanceVersion);
        mPPFAccount.SetAccountGuid(aAccountGuid);
        mPPFAccount.SetAccountType(PPFAccount.ACCOUNT_TYPE.LOCAL);
        PlayerPrefs.Save();
    }

    public void StartLogin()
    {
        // With airplane mode on, this goes straight to the lobby without touching the network.
        // Otherwise, server reachability decides between guest login and SetLocalAccount.
        if (!aIsAirplaneModeOn)
        {
            aNetworkProtocol.Request_Check_Alive((error, userInfo) =>
            {
                if (string.IsNullOrEmpty(error))
                    vSelleDor.LoginByPlayIDGuest();
                else
                    SetLocalAccount();
            });
        }
        else
        {
            LoadLobby();
        }
    }
    /// <summary>
    /// 플레이 데이터 리셋
    /// </summary>
    public void ResetPlay()
    {
        Debug.Log("ResetPlay()");
    }
    /// <summary>
    /// 플레이 데이터 읽기
    /// </summary>
    public void LoadPlay(string pAccountGuid)
    {
        // A missing version key counts as current, so a fresh install with no stamps is not wiped.
        bool lIsOldSaveVersion = false;
        int lSaveVersion;
        if (mPPFAccount.HasSaveVersionKey())
        {
            lSaveVersion = mPPFAccount.GetSaveVersion();
            if (lSaveVersion != cGameVersionValue)
            {
                lIsOldSaveVersion = true;
            }
        }
        bool lIsOldBalanceVersion = false;
        string lBalanceVersion;
        if (mPPFAccount.HasBalanceVersionKey())
        {
            lBalanceVersion = mPPFAccount.GetBalanceVersion();
            // Any textual difference counts as old, so "1.0" against "1.00" wipes the save even if
            // the two mean the same balance.
            if (string.Compare(lBalanceVersion, GameConfig.get.aBalanceVersion) != 0)
            {
                lIsOldBalanceVersion = true;
            }
        }
        bool lIsOldUser = false;
        aIsNewAccount = true;
        if (!string.IsNullOrEmpty(pAccountGuid))
        {
            if (string.Compare(aAccountGuid, pAccountGuid) != 0)
            {
                // A guid that differs from the stored one replaces it and marks the user as old,
                // which triggers the PlayerPrefs wipe below.
                mPPFAccount.SetAccountGuid(pAccountGuid);
                lIsOldUser = true;
            }
        }
        else
        {
            // With no guid passed in, a pending migration sets the fixed guid "Test". Otherwise an
            // existing prefs account clears aIsNewAccount.
            if (vUserData.NeedMigration())
            {
                mPPFAccount.SetAccountGuid("Test");
            }
            else
            {
                if (!mPPFAccount.IsFirstPrefAccount())
                {
                    aIsNewAccount = false;
                }
            }
        }

        // DeleteAll clears every PlayerPrefs key, including the version stamps and the A/B combo
        // key. The combo value held in memory is therefore written back straight away.
        if (lIsOldSaveVersion || lIsOldBalanceVersion || lIsOldUser)
        {
            Debug.LogWarning("[INFO] PlayerPrefs.DeleteAll() - (lIsOldSaveVersion || lIsOldBalanceVersion || lIsOldUser)");
            PlayerPrefs.DeleteAll();
            SetResetComboOnSamePlatformLandingPref(aResetComboOnSamePlatformLanding);
        }

        // Options are read after the possible wipe, so a wiped save picks up whatever PPFAccount
        // returns for missing keys.
        string lLocalizingLanguage = mPPFAccount.GetLocalizingLanguage();
        LocalizingTable.get.SetLanguage(LocalizingTable.get.ParseLocalizingLanguage(lLocalizingLanguage));
        int lIsEffectOn = mPPFAccount.GetEffectOption();
        // Options are stored as ints, and any value above 0 means on. So 1 turns the effect on,
        // while 0 or a negative number turns it off.
        aIsEffectOn = lIsEffectOn > 0 ? true : false;
        int lIsLightOn = mPPFAccount.GetLightOption();
        aIsLightOn = lIsLightOn > 0 ? true : false;
        int lIsAirplaneModeOn = mPPFAccount.GetAirplaneModeOption();
        aIsAirplaneModeOn = lIsAirplaneModeOn > 0 ? true : false;
        string lGameModeText = mPPFAccount.GetGameMode();
        switch (lGameModeText)
        {
            case "TimeAttack":
                aGameMode = GameMode.TimeAttack;
                break;
            case "NoLimit":
                aGameMode = GameMode.NoLimit;
                break;
            default:
                aGameMode = GameMode.TimeAttack;
                break;
        }
        aGameMode = GameMode.TimeAttack;
        vUserData.Load();
        // In airplane mode the Fyber and MoreGame objects are disabled at load, and
        // SetAirplaneModeOption re-enables them when the mode is turned off.
        if(main.aIsAirplaneModeOn)
        {
            vFyber.gameObject.SetActive(false);
            vMoreGame.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 플레이 데이터 쓰기
    /// </summary>
    public void SavePlay()
    {
        // Only flushes to disk. The setters below already write through PPFAccount as they go.
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 로컬라이징 언어 설정
    /// </summary>
    /// <param name="pLocalizingLanguage">변경할 LocalizingLanguage</param>
    public void SetLocalizingLanguage(LocalizingLanguage pLocalizingLanguage)
    {
        LocalizingTable.get.SetLanguage(pLocalizingLanguage);
        // The language is persisted by its enum name, which LoadPlay parses back with
        // ParseLocalizingLanguage.
        mPPFAccount.SetLocalizingLanguage(pLocalizingLanguage.ToString());
    }
    /// <summary>
    /// 효과음 설정
    /// </summary>
    /// <param name="pIsEffectOn">효과음을 켜면 true, 끄면 false</param>
    public void SetEffectOption(bool pIsEffectOn)
    {
        aIsEffectOn = pIsEffectOn;
        mPPFAccount.SetEffectOption(pIsEffectOn ? 1 : 0);
    }
    /// <summary>
    /// 조명 설정
    /// </summary>
    /// <param name="pIsLightOn">조명을 켜면 true, 끄면 false</param>
    public void SetLightOption(bool pIsLightOn)
    {
        aIsLightOn = pIsLightOn;
        mPPFAccount.SetLightOption(pIsLightOn ? 1 : 0);
    }
    /// <summary>
    /// 비행기 모드 설정
    /// </summary>
    /// <param name="pIsAirplaneModeOn">비행기 모드를 켜면 true, 끄면 false</param>
    public void SetAirplaneModeOption(bool pIsAirplaneModeOn)
    {
        aIsAirplaneModeOn = pIsAirplaneModeOn;
        mPPFAccount.SetAirplaneModeOption(pIsAirplaneModeOn ? 1 : 0);

        // Turning airplane mode on disconnects and hides MoreGame but leaves Fyber active, whereas
        // LoadPlay in airplane mode hides both.
        if (aIsAirplaneModeOn)
        {
            if (aNetworkProtocol.aIsConnected)
                aNetworkProtocol.DisconnectNetwork();
            if (vMoreGame.gameObject.activeInHierarchy)
            {
                vMoreGame.gameObject.SetActive(false);
            }
        }
        else
        {
            // Turning it off reconnects only when disconnected, and logs in as guest only after a
            // successful alive check. Both objects are reactivated whatever the network result.
            if (!aNetworkProtocol.aIsConnected)
                aNetworkProtocol.Request_Check_Alive((error, userInfo) =>
                {
                    if (string.IsNullOrEmpty(error))
                    {
                        vSelleDor.LoginByPlayIDGuest();
                    }
                });
            if (!vFyber.gameObject.activeInHierarchy)
            {
                vFyber.gameObject.SetActive(true);
            }
            if (!vMoreGame.gameObject.activeInHierarchy)
            {
                vMoreGame.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 게임 모드 설정
    /// </summary>
    /// <param name="pGameMode">설정할 게임모드</param>
    public void SetGameMode(GameMode pGameMode)
    {
        aGameMode = pGameMode;
        // Stored by enum name, so LoadPlay's switch on "TimeAttack" and "NoLimit" can read it
        // back.
        mPPFAccount.SetGameMode(aGameMode.ToString());
    }
    /// <summary>
    /// 로딩을 새로 실행한다.
    /// </summary>
    public void RestartLoading()
    {
        SceneManager.LoadScene(vLoadingSceneName);
    }

    /// <summary>
    /// 로비를 시작한다.
    /// </summary>
    public void LoadLobby()
    {        
        SceneManager.LoadScene(vLobbySceneName);
    }

    /// <summary>
    /// 게임을 시작한다.
    /// </summary>
    public void StartGame()
    {
        // NOTE : - 캐릭터랭킹과 캐릭터 변경 오차 대책
        //        - Balance에 따릍 캐릭터 추가는 고려하지 않음
        if (vUserData.aPrevPlayerCharacterSpec.aSpecNo != vUserData.aPlayerCharacterSpec.aSpecNo)
        {
            // The server is told about the current character only when its spec number differs
            // from the previous one. The callback ignores the result, so the stage loads without
            // waiting for it.
            vHttpNetwork.Request_Current_Character(vUserData.aPlayerCharacterSpec.aSpecNo, (error, userInfo) =>
            {
                // nothing to do
            });
        }
        // For a trial character, aIsForceExit stays true until SetIsForceExit is called again, and
        // missions are skipped in the mission simulator.
        if (aIsTrialCharacter == true)
        {
            SetIsForceExit(true);
            GameMissionSimulator.get.aSkipMission = true;
        }
        // The phase is set before the scene load, so the stage scene can read it through
        // GameManager.main. RetryGame differs only in setting the RetryGame phase.
        aGamePhase = GamePhase.NewGame;
        SceneManager.LoadScene(vStageSceneName);
    }

    /// <summary>
    /// 게임을 재시작한다.
    /// </summary>
    public void RetryGame()
    {
        aGamePhase = GamePhase.RetryGame;
        SceneManager.LoadScene(vStageSceneName);
    }

    /// <summary>
    /// 로비로 돌아간다.
    /// </summary>
    public void QuitToLobby()
    {
        // The lobby loads after the response either way. Local user data is replaced only on
        // success, so a failure returns to the lobby with the current local values.
        aNetworkProtocol.Request_GameUserInfo((error, userInfo) =>
        {
            if (string.IsNullOrEmpty(error))
            {
                vUserData.SetServerData(userInfo);
            }
            LoadLobby();
        });
    }

    /// <summary>
    /// 앱 종료 요청
    /// </summary>
    /// <param name="pDelay">종료 지연 시간</param>
    public void QuitApp(float pDelay = 0f)
    {
        // Runs as a coroutine on this object, so the delay needs the GameManager to stay active
        // until it ends.
        StartCoroutine(_QuitApp(pDelay));
    }

    /// <summary>
    /// 발란스 불러오기
    /// </summary>
    /// <param name="pBalanceNo">발란스 NO</param>
    public void LoadBalance(int pBalanceNo)
    {
        // aBalanceNo starts at 0, so a first call of LoadBalance(0) returns here and loads no
        // tables.
        if (aBalanceNo == pBalanceNo)
        {
            return;
        }
        aBalanceNo = pBalanceNo;
        vTestBalanceNo = pBalanceNo;
        // All five spec tables switch to the same balance number before vUserData.OnLoadBalance
        // runs, so user data sees one consistent set of tables.
        JumpMapPlatformSpecTable.get.LoadBalance(pBalanceNo);
        JumpMapMovingPlatformSpecTable.get.LoadBalance(pBalanceNo);
        JumpMapItemSpecTable.get.LoadBalance(pBalanceNo);
        JumpSkillSpecTable.get.LoadBalance(pBalanceNo);
        JumpCharacterSpecTable.get.LoadBalance(pBalanceNo);
        vUserData.OnLoadBalance();
    }
    /// <summary>
    /// 로컬에 저장된 발란스를 복원한다.
    /// </summary>
    public void RestoreBalance()
    {
        // Reads the balance number that SetBalance stored in the account prefs.
        int lBalanceNo = mPPFAccount.GetBalanceNumber();
        LoadBalance(lBalanceNo);
    }
    /// <summary>
    /// 서버에서 받은 발란스 BalanceNo가 유효한지 체크하고, 변경된 BalanceNo를 로컬에 저장할 건지 결정한다.
    /// </summary>
    /// <param name="pCheckBalanceNo">체크할 발란스 NO</param>
    /// <returns>체크</returns>
    public bool CheckValidBalance(int pCheckBalanceNo)
    {
        // Treats 0 as valid alongside the loaded number. With balance 2 loaded, 0 and 2 return
        // true and 3 returns false.
        if (pCheckBalanceNo == 0 || pCheckBalanceNo == aBalanceNo)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 서버와 연결 상태가 아닌 경우 체크하고 연결시도
    /// </summary>
    public void TryConnectNetwork()
    {
        // Takes the same branches as StartLogin, but does nothing at all when connected or in
        // airplane mode, instead of loading the lobby.
        if (aNetworkProtocol.aIsConnected == false && aIsAirplaneModeOn == false)
        {
            aNetworkProtocol.Request_Check_Alive((error, result) =>
            {
                if (string.IsNullOrEmpty(error))
                {
                    vSelleDor.LoginByPlayIDGuest();
                }
                else
                {
                    SetLocalAccount();
                }
            });
        }
    }
    public void SetIsForceExit(bool pIsForceExit)
    {
        aIsForceExit = pIsForceExit;
    }
    public void SetIsTrialCharacter(bool pIsTrialCharacter)
    {
        aIsTrialCharacter = pIsTrialCharacter;
    }
    /// <summary>
    /// 로그인에서 받은 발란스 번호를 서버에서 받은 발란스 번호를 설정한다.
    /// </summary>
    /// <param name="pLoginBalanceNo">로그인에서 받은 발란스 번호</param>
    public void SetBalance(int pLoginBalanceNo)
    {
        // Does nothing when the variation seed is 0 or negative. Otherwise, if the login number
        // differs, it saves the number loaded up to now and then loads the login one. For example,
        // with 1 loaded and 2 received, it stores 1 and loads 2.
        if (GameConfig.get.aBalanceVariationSeed > 0)
        {
            if (aBalanceNo != pLoginBalanceNo)
            {
                mPPFAccount.SetBalanceNumber(aBalanceNo);
            }
            LoadBalance(pLoginBalanceNo);
        }
    }
    /// <summary>
    /// 로컬 계정을 로그인후 실행해주는 함수로 계정 정보를 재로딩 후, 로비를 시작한다.
    /// </summary>
    public void SetLocalAccount()
    {
        // Only a first prefs account is set up here, using the device identifier as its guid and
        // the local account type, then it reloads play data and ranking. An existing local account
        // goes straight to the lobby.
        if (mPPFAccount.IsFirstPrefAccount())
        {
            mPPFAccount.SetAccountGuid(SystemInfo.deviceUniqueIdentifier);
            mPPFAccount.SetAccountType(PPFAccount.ACCOUNT_TYPE.LOCAL);
            LoadPlay(null);
            vRankingSimulator.LoadTable(vUserData);
            vUserData.UpdateRanking(true);
        }
        LoadLobby();
    }
    /// <summary>
    /// 로그인 결과로 받은 계정 정보와 로컬에 저장된 계정 정보를 비교해서, 계정 정보를 맞춘다.
    /// </summary>
    /// <param name="pUserInfo">서버에서 받은 계정 데이터</param>
    public void CompareAccount(System.Object pUserInfo)
    {
        // Expects a Dictionary<string, object> holding BRIBEVEL_LOGIN_ID and NEW_ACCOUNT.
        // NEW_ACCOUNT is parsed from its string form, so any boxed numeric type works.
        Dictionary<string, object> lDict = (Dictionary<string, object>)pUserInfo;
        string lBribevelLoginId = mPPFAccount.GetAccountGuid();
        string lLoginBribevelID = (string)lDict["BRIBEVEL_LOGIN_ID"];
        int lNewAccountFlag = int.Parse(lDict["NEW_ACCOUNT"].ToString());
        // The choice flag is cleared first, so only the popup branch below leaves it set.
        vUserData.SetAccountChoice(false);
        if (string.Compare(lBribevelLoginId, lLoginBribevelID) == 0)
        {
            Debug.Log(this.name + " : CompareAccount : Matched Account");
            _SyncData();
        }
        else
        {
            // A pending migration takes priority over the other mismatch cases.
            if (vUserData.NeedMigration())
            {
                Debug.Log(this.name + " : CompareAccount : NeedMigration ");
                RequestAccountMapping();
            }
            else if (mPPFAccount.IsFirstPrefAccount() || mPPFAccount.GetAccountType().Equals(PPFAccount.ACCOUNT_TYPE.ONLINE))
            {
                Debug.Log("First Pref Account : " + mPPFAccount.IsFirstPrefAccount());
                Debug.Log("Account Type : " + mPPFAccount.GetAccountType().Equals(PPFAccount.ACCOUNT_TYPE.ONLINE));
                Debug.Log(this.name + " : CompareAccount : Mapping Server Data");
                SetPlayerData(pUserInfo);
                LoadLobby();
            }
            else
            {
                // Here the local account holds its own data. A server account that is not new
                // (flag at or below 0) means both sides have data, so the server data is parked
                // and the lobby shows a choice popup. A new server account instead receives the
                // local data through mapping.
                if (lNewAccountFlag <= 0)
                {
                    Debug.Log(this.name + " : CompareAccount : Popup Account Choice");
                    vUserData.SetTempData(pUserInfo);
                    vHttpNetwork.ResetIndicator();
                    vUserData.SetAccountChoice(true);
                    LoadLobby();
                }
                else
                {
                    Debug.Log(this.name + " : CompareAccount : Mapping Local Data");
                    RequestAccountMapping();
                }
            }
        }
    }
    public void RequestAccountMapping()
    {
        // Sends the local user data, the app version and the Facebook object for the server to
        // map. On error, only the indicator is reset and no scene change follows.
        vHttpNetwork.Request_Account_Mapping(vUserData, aAppVersion, vGameFaceBook.vPPFFaceBook, string.Empty, (error, userInfo) =>
        {
            main.vHttpNetwork.ResetIndicator();
            if (string.IsNullOrEmpty(error))
            {
                if (vUserData.NeedMigration())
                {
                    vUserData.DeleteMigrationPrefs();
                }
                SetPlayerData(userInfo);
                LoadLobby();
            }
        });
    }
    /// <summary>
    /// 플레이어의 데이터를 설정해준다.
    /// </summary>
    /// <param name="pUserInfo">서버에서 받은 계정 정보</param>
    public void SetPlayerData(System.Object pUserInfo)
    {
        // Evaluation star and tutorial level are read before the reset and restored after it, so
        // they survive an account switch. Everything else vUserData.ResetPlayerPrefs clears is
        // refilled from server data.
        int lEvaluationStar = vUserData.aEvaluationStar;
        int lTutorialLevel = vUserData.aTutorialLevel;
        _ResetPlayerPrefs();
        vUserData.SetEvaluationStar(lEvaluationStar);
        vUserData.SetTutorialLevel(lTutorialLevel);
        Dictionary<string, object> lDict = (Dictionary<string, object>)pUserInfo;
        mPPFAccount.SetAccountGuid((string)lDict["BRIBEVEL_LOGIN_ID"]);
        mPPFAccount.SetAccountType((PPFAccount.ACCOUNT_TYPE)int.Parse(lDict["ACCOUNT_TYPE"].ToString()));
        vGameFaceBook.SetServerData(pUserInfo);
        vUserData.SetServerData(pUserInfo);
        int lGsn = int.Parse(lDict["GSN"].ToString());
        // The balance comes from GSN modulo the seed. With GSN 1234 and seed 3 it is 1, because
        // 1233 divides by 3. A seed of 0 gives 0, which SetBalance then ignores.
        SetBalance(GameConfig.get.aBalanceVariationSeed != 0 ? lGsn % GameConfig.get.aBalanceVariationSeed : 0);
        // Reloads the lobby only when already in it. Callers such as CompareAccount load the lobby
        // themselves afterwards.
        if (SceneManager.GetActiveScene().name == vLobbySceneName)
        {
            LoadLobby();
        }
    }

    private void _ResetPlayerPrefs()
    {
        vUserData.ResetPlayerPrefs();
    }

    private void _SyncData()
    {
        // This log snapshot is sent before server state is fetched, so it reports local values as
        // they were before any overwrite.
        vHttpNetwork.SendLoggerLogData(DateTime.Now,
            main.vUserData.aGold,
            main.vUserData.aPlayCount,
            main.vUserData.aGrade,
            main.vUserData.aPlayerRecord.aBestHeight,
            main.vUserData.aPlayerRecord.aSkill1Count,
            main.vUserData.aPlayerRecord.aSkill2Count,
            main.vGameFaceBook.vPPFFaceBook.GetAvailableFirstLogin() ? 0 : 1,
            main.vGameFaceBook.vPPFFaceBook.GetFeedShareCount(),
            main.vGameFaceBook.vPPFFaceBook.GetFeedShareTimestamp());
        // On error, only the indicator is reset and this path does not load the lobby.
        vHttpNetwork.Request_GameUserInfo((lError, lUserInfo) =>
        {
            main.vHttpNetwork.ResetIndicator();
            Dictionary<string, object> lDict = (Dictionary<string, object>)lUserInfo;
            if (string.IsNullOrEmpty(lError))
            {
                mPPFAccount.SetAccountGuid((string)lDict["BRIBEVEL_LOGIN_ID"]);
                mPPFAccount.SetAccountType((PPFAccount.ACCOUNT_TYPE)int.Parse(lDict["ACCOUNT_TYPE"].ToString()));
                vGameFaceBook.SetServerData(lUserInfo);
                vUserData.SetServerData(lUserInfo);
                int lGsn = int.Parse(lDict["GSN"].ToString());
                SetBalance(GameConfig.get.aBalanceVariationSeed != 0 ? lGsn % GameConfig.get.aBalanceVariationSeed : 0);
                LoadLobby();
            }
        });
    }

    /// <summary>
    /// Completes store purchases that never reached the server, one at a time, once the lobby scene
    /// is active, then restarts through the loading scene if there were any.
    /// </summary>
    IEnumerator _FinishPurchases()
    {
        Debug.Log("_FinishPurchases()");
        // Polls every frame until the active scene is the lobby, so the purchase handling below
        // never runs in the loading or stage scenes.
        yield return new WaitUntil(()
          => (SceneManager.GetActiveScene().name == vLobbySceneName));

        bool lNeedRestart = false;
        if (mUnFinishedPurchases != null)
        {
            // Purchases are processed only when connected and the store response code is 0.
            // Otherwise the response stays stored and no restart happens.
            if (vHttpNetwork.aIsConnected && mUnFinishedPurchases.vResponseCode == 0)
            {
                PPIABUnfinishedPurchase lUnfinishedPurchase = mUnFinishedPurchases.vValue as PPIABUnfinishedPurchase;
                int lPurchasesCount = lUnfinishedPurchase.aList.Count;
                if (lPurchasesCount > 0) lNeedRestart = true;
                Debug.Log("_FinishPurchases() : success : " + mUnFinishedPurchases.vResponseCode + " : " + lPurchasesCount);
                foreach (PPIABPurchase lIABPurchase in lUnfinishedPurchase.aList)
                {
                    var lReceipt = lIABPurchase.MakeReceipt("retry");
                    Debug.Log("_FinishPurchases() receipt : " + lReceipt.ToString());

                    // Purchases with the "continue" payload are finished with the store directly,
                    // without a server record.
                    if (lIABPurchase.aUserPayLoad.Equals("continue") == true)
                    {
                        main.vSelleDor.FinishPurchase(lReceipt.GetField("transaction_id").s, lReceipt.GetField("pay_id").s);
                    }
                    else
                    {
                        // lWait makes each character purchase wait for its own server callback
                        // before the loop moves on, so the requests go out strictly one after
                        // another.
                        int lWait = 1;

                        var lJumpCharacterSpec = PPFUtil.GetPlatformCharacterSpecByStoreId(lIABPurchase.aStoreProductId);
                        if (lJumpCharacterSpec == null)
                        {
                            Debug.LogError("FinishPurchase :: Not found Jump Character :: Store ID :: " + lIABPurchase.aStoreProductId);
                        }

                        main.aNetworkProtocol.Request_RecordCharacter(DateTime.Now, lJumpCharacterSpec.aCharacterCode, CharacterChangeType.Unlock, lJumpCharacterSpec.aPriceGold, main.vUserData.aGold, lJumpCharacterSpec.aSpecNo, CharacterUnlockType.IAB, lReceipt.ToString(), null
                        , (error, userInfo) =>
                        {
                            if (string.IsNullOrEmpty(error) == true)
                            {
                                var data = (Dictionary<string, object>)userInfo;
                                // The server's GOLD value is applied as a delta. With a server
                                // value of 500 and local gold of 300, ChangeGold receives +200.
                                int lGold = int.Parse(data["GOLD"].ToString());
                                vUserData.ChangeGold(GoldChangeType.CharacterUnlock, lGold - main.vUserData.aGold);
                                vUserData.UnlockCharacter(lJumpCharacterSpec);
                            }
                            // The purchase is finished with the store on success or when the error
                            // string parses to 106. Other errors leave the store transaction open.
                            if (string.IsNullOrEmpty(error) == true || int.Parse(error) == 106)
                            {
                                main.vSelleDor.FinishPurchase(lReceipt.GetField("transaction_id").s, lReceipt.GetField("pay_id").s);
                            }

                            // Each callback releases the loop and counts down. At zero it drops
                            // the stored response so it is not processed again.
                            lWait = 0;
                            --lPurchasesCount;
                            if (lPurchasesCount <= 0)
                            {
                                lPurchasesCount = 0;
                                mUnFinishedPurchases = null;
                            }
                        });
                        yield return new WaitUntil(()
                              => (lWait <= 0));
                    }
                }
                // Holds the coroutine until the callbacks have brought the remaining count to
                // zero.
                yield return new WaitUntil(()
                      => (lPurchasesCount <= 0));
            }
        }
        // Waits one frame, then restarts through the loading scene whenever the list was
        // non-empty, whatever the individual requests returned.
        yield return null;
        if (lNeedRestart == true)
        {
            main.RestartLoading();
        }
    }
    ///계정 체크 후 계정 매핑 호출 
    IEnumerator _LoadAccountMapping()
    {
        // Waits for the lobby scene, then resets the network indicator and opens the lobby's
        // account info view.
        yield return new WaitUntil(()
              => (SceneManager.GetActiveScene().name == vLobbySceneName));
        main.vHttpNetwork.ResetIndicator();
        LobbyClassBridge.lobbyControl.ActiveAccountInfo();
    }

    /// <summary>
    /// AppVersion 문자열을 게임 버전으로 변환
    /// </summary>
    /// <param name="pAppVersionText">앱 버전</param>
    /// <returns>게임 버전 값</returns>
    public static int ParseAppVersionNumber(string pAppVersionText)
    {
        try
        {
            // Splits on dots and spaces. "1.2.3" gives 1*10000 + 2*100 + 3 = 10203. Fewer than
            // three parts or a non-number logs the error and returns 0.
            string[] lAppVersionSplits = pAppVersionText.Split(cAppPatchVersionSplitChars);
            int lAppVersionNubmer = int.Parse(lAppVersionSplits[0]) * 100 * 100 + int.Parse(lAppVersionSplits[1]) * 100 + int.Parse(lAppVersionSplits[2]);
            return lAppVersionNubmer;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            return 0;
        }
    }

    /// <summary>
    /// AppVersion 문자열을 게임 버전 레이블로 변환
    /// </summary>
    /// <param name="pAppVersionText">앱 버전</param>
    /// <returns>게임 버전 레이블</returns>
    public static string ParseAppVersionLabel(string pAppVersionText)
    {
        try
        {
            // "1.2.3 7" gives "1.2.3". On any failure the input is returned unchanged.
            string[] lAppVersionSplits = pAppVersionText.Split(cAppPatchVersionSplitChars);
            string lAppVersionLabel = lAppVersionSplits[0] + "." + lAppVersionSplits[1] + "." + lAppVersionSplits[2];
            return lAppVersionLabel;
        }
        catch (Exception)
        {
            return pAppVersionText;
        }
    }
    /// <summary>
    /// AppVersion 문자열에서 메이저 패치 버전을 추출
    /// </summary>
    /// <param name="pAppVersionText">앱 버전</param>
    /// <returns>메이저 패치 버전 값</returns>
    public static int ParseAppMajorPatchVersion(string pAppVersionText)
    {
        try
        {
            // The fourth part is the major patch: "1.2.3.4.5" gives 4, and a missing or
            // non-numeric part gives 0.
            string[] lAppVersionSplits = pAppVersionText.Split(cAppPatchVersionSplitChars);
            int lAppPatchVersionIndex = 3;
            int lAppPatchVersionNumber = int.Parse(lAppVersionSplits[lAppPatchVersionIndex]);

            return lAppPatchVersionNumber;
        }
        catch (Exception)
        {
            return 0;
        }
    }
    /// <summary>
    /// AppVersion 문자열에서 마이너 패치 버전을 추출
    /// </summary>
    /// <param name="pAppVersionText">앱 버전</param>
    /// <returns>마이너 패치 버전 값</returns>
    public static int ParseAppMinorPatchVersion(string pAppVersionText)
    {
        try
        {
            string[] lAppVersionSplits = pAppVersionText.Split(cAppPatchVersionSplitChars);
            // The fifth part is the minor patch: "1.2.3.4.5" gives 5, and a missing or non-numeric
            // part gives 0.
            int lAppPatchVersionIndex = 4;
            int lAppPatchVersionNumber = int.Parse(lAppVersionSplits[lAppPatchVersionIndex]);

            return lAppPatchVersionNumber;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    #region FaceBookAPI
    /// <summary>
    /// 페이스북 연동
    /// </summary>
    public void LoginFaceBook()
    {
        Debug.Log(this.name + " | LoginFaceBook");
        // Facebook calls return silently while the HTTP network is disconnected.
        if (vHttpNetwork.aIsConnected == false)
        {
            return;
        }
        vGameFaceBook.RequestLoginWithReadPermissions();
    }
    /// <summary>
    /// 페이스북 친구게시
    /// </summary>
    public void ShareFeedFaceBook()
    {
        Debug.Log(this.name + " | RequestFeedShare");
        if (vHttpNetwork.aIsConnected == false)
        {
            return;
        }
        vGameFaceBook.RequestFeedShare();
    }
    /// <summary>
    /// 페이스북 친구초대
    /// </summary>
    public void AppInviteFaceBook()
    {
        Debug.Log(this.name + " | AppInvite");
        if (vHttpNetwork.aIsConnected == false)
        {
            return;
        }
    }
    public void RefreshAccessToken()
    {
        Debug.Log(this.name + " | RefreshAccessToken");
        // Unlike the other Facebook calls, this one does not check the network connection first.
        vGameFaceBook.RequestRefreshAccessToken();
    }
    #endregion
    #region StoreAPI

    public void OnIABPurchaseSuccess(PPIABResponse pPPIABResponse)
    {
        Debug.Log(this.name + " | OnIABPurchaseSuccess");
        // The "continue" payload routes the receipt to the stage's continue request. Any other
        // payload goes to the lobby character unlock.
        PPIABPurchase lIABPurchase = pPPIABResponse.vValue as PPIABPurchase;
        var lReceipt = lIABPurchase.MakeReceipt("purchase");
        if (lIABPurchase.aUserPayLoad.Equals("continue"))
        {
            // Without a Stage object in the scene, this only logs and returns, and the receipt
            // goes unused.
            Stage lStageObject = FindObjectOfType<Stage>();
            if (lStageObject == null)
            {
                Logger.Log("OnIABPurchaseFailed Find Stage Object Failed - " + this);
                return;
            }

            StartCoroutine(lStageObject._RequestContinue(lIABPurchase.aStoreProductId, lReceipt));
        }
        else
        {
            LobbyClassBridge.lobbyControl.SetCurrentUnlockType(CharacterUnlockType.IAB);
            // A receipt the lobby rejects shows the purchase-fail popup instead of starting the
            // unlock request.
            if (LobbyClassBridge.lobbyControl.SetBribevelIABReceipt(lReceipt) == true)
            {
                StartCoroutine(LobbyClassBridge.lobbyControl._RequestUnlockCharacter());
            }
            else
            {
                LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_PurchaseFail, LobbyManager.RemoveType.All, 0);
            }
        }
    }

    public void OnIABPurchaseFailed(PPIABResponse pPPIABResponse, string pUserPayload)
    {
        PPIABFail lPPIABFail = pPPIABResponse.vValue as PPIABFail;
        Debug.Log(this.name + " | OnIABPurchaseFailed | result code : " + lPPIABFail.aResultCode);
        Stage lStageObject = null;
        // A Stage is looked up only for the "continue" payload. The lobby path does not need one.
        if (pUserPayload.Equals("continue"))
        {
            lStageObject = FindObjectOfType<Stage>();
            if (lStageObject == null)
            {
                Logger.Log("OnIABPurchaseFailed Find Stage Object Failed - " + this);
                return;
            }
        }
        int lFailResultCode = 0;
        // A non-numeric result code leaves 0, which falls into the failure branch below.
        int.TryParse(lPPIABFail.aResultCode, out lFailResultCode);
        // 결제 취소 상황
        if (lFailResultCode == 20000)
        {
            if (pUserPayload.Equals("continue"))
            {
                string failedContinueContent = "ContinueCancel_Content";
                lStageObject.OnFailedContinue(failedContinueContent);
            }
            else
            {
                LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_PurchaseCancle, LobbyManager.RemoveType.All, 0);
            }
        }
        // 결제 실패 상황
        else
        {
            if (pUserPayload.Equals("continue"))
            {
                string failedContinueContent = "ContinueFail_Content";
                lStageObject.OnFailedContinue(failedContinueContent);
            }
            else
            {
                LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_PurchaseFail, LobbyManager.RemoveType.All, 0);
            }
        }
    }

    public void SetUnfinishedPurchases(PPIABResponse pResponse)
    {
        // The field is set before the coroutine starts, because the coroutine reads it only after
        // the lobby is active.
        mUnFinishedPurchases = pResponse;
        StartCoroutine(_FinishPurchases());
    }

    #endregion

    #region Util
    /// <summary>
    ///  가로 세로 비율을 정수 비율로 반환
    /// </summary>
    /// <returns>ex) iPhone 5의 경우 16:9 비 X,Y:  </returns>
    public static float GetScreenRatio()
    {
        // Tries multipliers 1, 2, 3 and so on until width/height times the multiplier rounds to a
        // whole number at two decimals. For 1080x1920, 0.5625 first reaches 9.00 at 16, giving (9,
        // 16).
        Vector2 lRetio = new Vector2(0, 0);
        float lScreenSize = (float)Screen.width / (float)Screen.height;

        int lFirstBasNumber = 0;
        while (true)
        {
            lFirstBasNumber++;
            // Math.Round(value, 2) is compared with the nearest integer, so the loop stops when
            // the product is within about 0.005 of a whole number.
            if (Math.Round(lScreenSize * lFirstBasNumber, 2) == Mathf.RoundToInt((lScreenSize * lFirstBasNumber)))
            {
                break;
            }
        }
        lRetio = new Vector2(((float)Math.Round((lScreenSize * lFirstBasNumber), 2)), (float)lFirstBasNumber);

        // A denominator above 16 is halved and then reduced by 0.5. For y = 18, y becomes 8.5 and
        // x is halved.
        if (lRetio.y > 16)
        {
            lRetio.x = lRetio.x * 0.5f;

            lRetio.y = lRetio.y * 0.5f;
            lRetio.y = lRetio.y - 0.5f;
        }
        // Returns denominator over numerator. (9, 16) from portrait 1080x1920 gives 1.78, while
        // landscape 1920x1080 stops at multiplier 9 with (16, 9) and gives 0.5625.
        return Mathf.Abs(lRetio.y / lRetio.x);
    }

    #endregion
    private void _OnSceneLoaded(Scene pScene, LoadSceneMode pLoadSceneMode)
    {
        // Screens load while the object is inactive in the loading scene are not sent to
        // analytics.
        if (this.gameObject.activeInHierarchy)
            vAnalytics.LogScreen(pScene.name);
    }

    private IEnumerator _QuitApp(float pDelay)
    {
        // realtimeSinceStartup ignores Time.timeScale, so the delay still runs out while gameplay
        // is paused with a time scale of 0.
        float lQuitTime = Time.realtimeSinceStartup + pDelay;
        while (Time.realtimeSinceStartup < lQuitTime)
            yield return null;

        ProcessThreadCollection lProcessThreadCollection = Process.GetCurrentProcess().Threads;
        foreach (ProcessThread lProcessThread in lProcessThreadCollection)
            lProcessThread.Dispose();
        Process.GetCurrentProcess().Kill();
    }

    private int _GetAppVersion()
    {
        try
        {
            // Removing the dots turns "1.2.3" into 123 and "1.10.0" into 1100, which differs from
            // ParseAppVersionNumber's 10203 encoding. A non-numeric result logs the error and
            // falls back to cGameVersionValue.
            string lVersionString = Application.version.Replace(".", string.Empty);
            int lVersionValue = int.Parse(lVersionString);
            return lVersionValue;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            return cGameVersionValue;
        }
    }

    private int GetResetComboOnSamePlatformLandingPref()
    {
        // OldRule always resets the combo (1) and NewRule never does (0). Any other rule type uses
        // the A/B value stored in prefs.
        if (GameConfig.get.aGameRuleType == GameRuleType.OldRule)
        {
            return 1;
        }

        if (GameConfig.get.aGameRuleType == GameRuleType.NewRule)
        {
            return 0;
        }

        // ab test : restart combo on same platform landing
        if (PlayerPrefs.HasKey(cResetComboOnSamePlatformLanding) == false)
        {
            // Random.Range with int arguments excludes the maximum, so values 0 to 49 give 1 and
            // 50 to 99 give 0, an even split. The value is persisted, so it stays the same across
            // launches until prefs are wiped.
            int lValue = UnityEngine.Random.Range(0, 100) >= 50 ? 0 : 1;
            SetResetComboOnSamePlatformLandingPref(lValue);
        }
        return PlayerPrefs.GetInt(cResetComboOnSamePlatformLanding);
    }

    private void SetResetComboOnSamePlatformLandingPref(int pValue)
    {
        PlayerPrefs.SetInt(cResetComboOnSamePlatformLanding, pValue);
    }

    /// <summary>
    /// Version strings are split on both dots and spaces, so "1.2.3 4" yields four parts.
    /// </summary>
    private static readonly char[] cAppPatchVersionSplitChars = { '.', ' ' };
    /// <summary>
    /// The PlayerPrefs key for the combo A/B value. LoadPlay rewrites it after a wipe, and
    /// GetResetComboOnSamePlatformLandingPref creates it when missing.
    /// </summary>
    private static readonly string cResetComboOnSamePlatformLanding = "ResetOnSamePlatform";
}
