/*
 * Sends game requests to an HTTP server one at a time through a first-in-first-out packet queue.
 * Each public Request_ method builds a GameLogger record and checks mIsServerOnline. When offline
 * it replies to the caller with an error, stores the record in GameManager.main.vLogger for later
 * replay, or does both. When online it wraps the record in an HttpPacket and queues it. Update
 * starts _SendPacket whenever packets are waiting and no send is running. _SendPacket picks a
 * _Request_ method by log type, which builds a WWWForm and starts vHttpConnector.Request, then
 * waits until the bound response callback marks the packet complete. Those callbacks also update
 * mIsServerOnline, so a successful check-alive request opens the gate for the other requests, and
 * a failure closes it again. A small timer shows a loading popup after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sending depends on Update and StartCoroutine, so the component must sit on an active GameObject
/// for queued packets to leave. Callers see only the public Request_ methods; the matching private
/// _Request_ methods run later, from the send coroutine.
/// </summary>
public class GameHttpNetwork : MonoBehaviour, IGameNetworkProtocol
{
    //! 접속서버 설정 
    public enum ConnectionServer
    {
        /// <summary>
        /// Live is also the fallback in _GetServerUrl for any value not matched by another case.
        /// </summary>
        Live,
        Develop,
        /// <summary>
        /// Local makes _GetServerUrl return vLocalServerUrl instead of a GameConfig value.
        /// </summary>
        Local
    }

    /// <summary>
    /// 매니저 게임 객체
    /// </summary>
    public GameManager vManager;

    /// <summary>
    /// HttpConnector
    /// </summary>
    public HttpConnector vHttpConnector;

    /// <summary>
    /// 로컬 서버 url
    /// </summary>
    public string vLocalServerUrl = "http://127.0.0.1:38300/";

    /// <summary>
    /// 접속 서버 설정 정보
    /// </summary>
    public ConnectionServer vConnectionServer;

    /// <summary>
    /// USN
    /// </summary>
    private string mUsnText;

    /// <summary>
    /// 서버 연결 확인 상태
    /// </summary>
    private bool mIsServerOnline;

    /// <summary>
    /// 네트웍 연결 코루틴
    /// </summary>
    private Coroutine mConnectNetworkCoroutine;

    /// <summary>
    /// 패킷 전송 코루틴
    /// </summary>
    private Coroutine mSendPacketCoroutine;

    /// <summary>
    /// 로그 대기 큐
    /// </summary>
    private Queue<HttpPacket> mLogQueue;

    /// <summary>
    /// 전송 로그큐 lock 객체
    /// </summary>
    private readonly object mLogQueueLock = new object();

    /// <summary>
    /// 인디케이터 플레그 접근 lock 객체
    /// </summary>
    private readonly object mIndicatorLock = new object();

    /// <summary>
    /// 인디케이터 호출 지연 시간
    /// </summary>
    private const float cIndicatorDelayTime = 0.1f;

    /// <summary>
    /// 인디케이터 활성화 호출 시간
    /// </summary>
    private float mIndicatorCallTime;

    /// <summary>
    /// The time mIndicatorCallTime must reach before the popup is shown. SetIndicator raises it by
    /// cIndicatorDelayTime only when no wait is pending, and both reset paths set it back to zero,
    /// so in practice the threshold is 0.1 seconds.
    /// </summary>
    private float mIndicatorActiveTime;

    /// <summary>
    /// 온라인 체크 콜백 딜리게이트
    /// </summary>
    public GameNetworkProtocol.OnOnlineResponseDelegate aOnOnlineResponseDelegate { get; set; }

    /// <summary>
    /// 네트웍 연결 됫을 경우 true
    /// </summary>
    public bool aIsConnected { get { return mIsServerOnline; } }

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // This only logs. Execution continues, and later code still dereferences vManager, for
        // example for analytics in Request_RecordGold.
        if (vManager == null)
        {
            Debug.LogError("vManager is empty - " + this);
        }

        // Every send and the logout go through vHttpConnector, so a missing reference shows up
        // later as a failure at send time, not here.
        if(vHttpConnector == null)
        {
            Debug.LogError("vHttpConnector is empty - " + this);
        }

        // The identifier stays empty until an online login packet is actually sent, and
        // _DisconnectNetwork empties it again.
        mUsnText = string.Empty;
        // The queue is created here, and Update reads its Count every frame. Awake runs before the
        // first Update, so the queue always exists when Update checks it.
        mLogQueue = new Queue<HttpPacket>();
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // The indicator timer advances every frame, whether or not any packet is being sent.
        UpdateIndicator(Time.deltaTime);
        // Checking the handle keeps at most one _SendPacket running from here, which preserves
        // request order and leaves one HTTP request in flight at a time.
        if (mSendPacketCoroutine == null && mLogQueue.Count > 0)
        {
            // The handle is stored so the guard above holds. _SendPacket sets it back to null
            // after it drains the queue.
            mSendPacketCoroutine = StartCoroutine(_SendPacket());
        }
    }

    private void OnDisable()
    {
        // Update's guard looks only at this handle, so clearing it lets Update start a new
        // _SendPacket once the component runs again.
        mSendPacketCoroutine = null;
    }

    private void OnApplicationQuit()
    {
        // The logout is sent only while the online flag is set. DisconnectNetwork has the same
        // guard.
        if(aIsConnected == true)
        {
            DisconnectNetwork();
        }
    }

    /// <summary>
    /// 네트웍 초기화
    /// </summary>
    public void InitNetwork()
    {
        // After this, every gated request fails or is stored until a check-alive reply sets the
        // flag again. Packets already queued are left in place.
        mIsServerOnline = false;
        mConnectNetworkCoroutine = null;
    }

    /// <summary>
    /// 네트웍 연결
    /// </summary>
    /// <param name="pUsnText"></param>
    /// <param name="pTag"></param>
    public void ConnectNetwork(string pUsnText, string pTag)
    {
        if (aIsConnected == true)
        {
            return;
        }
    }

    /// <summary>
    /// 네트웍 연결 종료
    /// </summary>
    public void DisconnectNetwork()
    {
        // When already offline, the connect coroutine, the logout and the identifier reset are all
        // skipped.
        if(aIsConnected == false)
        {
            return;
        }

        _DisconnectNetwork();
    }

    /// <summary>
    /// 서버 상태 변경 
    /// </summary>
    public void SetServerStatus(bool pIsServerOnline)
    {
        // Lets outside code force the gate open or closed. The next check-alive, login or game
        // response can overwrite the value again.
        mIsServerOnline = pIsServerOnline;
    }

    /// <summary>
    /// 연결상태 확인
    /// </summary>
    public void Request_Check_Alive(GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        // Check-alive skips the online check because its reply is what sets mIsServerOnline. It
        // still waits in the queue behind any packets queued earlier.
        HttpPacket lHttpPacket = new HttpPacket(new GameLogger.CheckAliveData(), pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// 온라인 로그인 요청
    /// </summary>
    public void Request_Online_Login(string pBribevelLoginId, int pAccountType, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        // The record is built before the online check. When offline it is discarded and only the
        // error reaches the caller.
        GameLogger.OnlineLoginData lLogData = new GameLogger.OnlineLoginData();
        lLogData.vBribevelLoginId = pBribevelLoginId;
        lLogData.vAccountType = pAccountType;
        lLogData.vTag = pTag;

        if(mIsServerOnline == false)
        {
            // The callback runs synchronously, before this method returns, with null data. Callers
            // must be ready to receive the reply during their own call.
            pResponseDelegate("ERROR : No Server Online", null);
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

	/// <summary>
	/// 게임 유저 정보
	/// </summary>
	/// <param name="pResponseDelegate"></param>
	public void Request_GameUserInfo(GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		// No record is stored while offline. The caller gets the same immediate error as for
		// login.
		if( mIsServerOnline == false )
		{
			pResponseDelegate("ERROR : No Server Online", null);
			return;
		}

		// The request carries no fields. The reply data reaches the caller only if the response
		// contains a USER_INFO entry, as handled in _BindOnRecvGamePacket.
		HttpPacket lHttpPacket = new HttpPacket(new GameLogger.GameUserInfoData(), pResponseDelegate);
		_EnQueue(lHttpPacket);
	}

    /// <summary>
    /// 닉네임 변경 요청
    /// </summary>
    /// <param name="pNickname"></param>
    /// <param name="pLogTime"></param>
    /// <param name="pResponseDelegate"></param>
    public void Request_Change_Nickname(string pNickname, DateTime pLogTime, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        GameLogger.ChangeNicknameData lLogData = new GameLogger.ChangeNicknameData();
        lLogData.vNickname = pNickname;
        lLogData.vLogTime = pLogTime;
        lLogData.vTag = pTag;

        // Offline, a nickname change is stored in vLogger for replay and also reported to the
        // caller as an error. It is the only public request shown that does both.
        if (mIsServerOnline == false)
        {
            // 큐에 넣고 저장해놓는다. 연결 회복되면자연스럽게..로그인처리되면 동기화 된다.. 
            GameManager.main.vLogger.EnqueueLogData(lLogData);
            // This error text differs from the offline message the other requests use, so callers
            // can tell that the change was stored rather than dropped.
            pResponseDelegate("ERROR : EnQueueData", null);
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// 계정 매핑 요청
    /// </summary>
    public void Request_Account_Mapping(GameUserData pUserData, int pAppVersion, PPFFaceBook pPPFFaceBook, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        // Here the online check comes before the record is built, so nothing is read from
        // pUserData or pPPFFaceBook while offline.
        if( mIsServerOnline == false )
        {
            pResponseDelegate("ERROR : No Server Online", null);
            return;
        }

        GameLogger.AccountMappingData lLogData = new GameLogger.AccountMappingData();
        // The migration branch copies the aMigration values and zeroes the Facebook fields without
        // reading pPPFFaceBook. The other branch reads the current user data and the Facebook
        // state. Attendance, banner, app version and tag are copied the same way in both branches.
        if (pUserData.NeedMigration() == true)
        {
            lLogData.vNickname = pUserData.aMigrationDisplayName;
            lLogData.vGold = pUserData.aMigrationGold;
            lLogData.vGrade = pUserData.aMigrationGrade;
            lLogData.vCharSelection = pUserData.aMigrationCharSpecNo;
            lLogData.vCharState = pUserData.aMigrationcharSpecList;
            lLogData.vPlayCount = pUserData.aMigrationPlayCount;
            lLogData.vBestHeight = pUserData.aMigrationBestHeight;
            lLogData.vFirstSkillCount = pUserData.aMigrationFirstSkillCount;
            lLogData.vSecondSkillCount = pUserData.aMigrationSecondSkillCount;
            lLogData.vAttendanceNo = pUserData.aAttendanceNo;
            lLogData.vDayCount = pUserData.aAttendanceDayCount;
            lLogData.vBannerClick = pUserData.aBannerRecvReward;
            lLogData.vAppVersion = pAppVersion;
            lLogData.vFaceBookLogin = 0;
            // A default DateTime is DateTime.MinValue, and it is still run through
            // NodeUtil.GetLocalJavaScriptMilliseconds when the form is built.
            lLogData.vFaceBookFeed = new DateTime();
            lLogData.vFaceBookFeedCount = 0;
            // vStartDay is text that _Request_Account_Mapping later passes to DateTime.Parse, so
            // it must be in a form the current culture accepts, or the send throws.
            lLogData.vStartDay = pUserData.aMigrationStartDay;
			lLogData.vTag = pTag;
        }
        else
        {
            lLogData.vNickname = pUserData.aDisplayName;
            lLogData.vGold = pUserData.aGold;
            lLogData.vGrade = pUserData.aGrade;
            lLogData.vCharSelection = pUserData.aPlayerCharacterSpec.aSpecNo;
            // The character list is encoded into vCharState here, and _Request_Account_Mapping
            // sends it through ToString.
            lLogData.vCharState = pUserData.EncodeCharacterSpecList(pUserData.aCharacterSpecList);
			lLogData.vPlayCount = pUserData.aPlayCount;
            lLogData.vBestHeight = pUserData.aPlayerRecord.aBestHeight;
            lLogData.vFirstSkillCount = pUserData.aPlayerRecord.aSkill1Count;
            lLogData.vSecondSkillCount = pUserData.aPlayerRecord.aSkill2Count;
            lLogData.vAttendanceNo = pUserData.aAttendanceNo;
            lLogData.vDayCount = pUserData.aAttendanceDayCount;
            lLogData.vBannerClick = pUserData.aBannerRecvReward;
            lLogData.vAppVersion = pAppVersion;
            // The value is inverted: 0 when GetAvailableFirstLogin returns true, and 1 when the
            // first login has already been used.
            lLogData.vFaceBookLogin = (pPPFFaceBook.GetAvailableFirstLogin()) ? 0 : 1;
            lLogData.vFaceBookFeed = pPPFFaceBook.GetFeedShareTimestamp();
            lLogData.vFaceBookFeedCount = pPPFFaceBook.GetFeedShareCount();
            lLogData.vStartDay = pUserData.aStartDay;
            lLogData.vTag = pTag;
        }
        
        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// 캐릭터 선택 하기
    /// </summary>
    /// <param name="pCharSelection"></param>
    public void Request_Current_Character(int pCharSelection, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        // A character selection is neither stored nor retried offline. The caller only gets the
        // error.
        if (mIsServerOnline == false)
        {
            pResponseDelegate("ERROR : No Server Online", null);
            return;
        }

        GameLogger.CurrentCharacterData lLogData = new GameLogger.CurrentCharacterData();
        lLogData.vCharSelection = pCharSelection;

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// 게임 플레이 정보 Log에 기록 하기
    /// </summary>
    /// <param name="pResponseDelegate"></param>
    public void Request_RecordPlay(DateTime pLogTime, DateTime pStartTime, int pPlayCharacterCode, int pRecordHeight, int pBestHeight, 
        int pSkillACount, int pSkillBCount, int pTotalRanking, int pRewardGold, int pFinalGold, GameNetworkProtocol.PlayEndType pPlayEndType, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        GameLogger.RecordPlayData lLogData = new GameLogger.RecordPlayData();
        lLogData.vLogTime = pLogTime;
        lLogData.vStartTime = pStartTime;
        lLogData.vPlayCharacterCode = pPlayCharacterCode;
        lLogData.vRecordHeight = pRecordHeight;
        lLogData.vBestHeight = pBestHeight;
        lLogData.vSkillACount = pSkillACount;
        lLogData.vSkillBCount = pSkillBCount;
        lLogData.vTotalRanking = pTotalRanking;
        lLogData.vRewardGold = pRewardGold;
        lLogData.vFinalGold = pFinalGold;
        lLogData.vPlayEndType = pPlayEndType;
        lLogData.vTag = pTag;

        // Offline, a play record is stored silently and pResponseDelegate is never called, so
        // callers cannot rely on a reply in this case.
        if (mIsServerOnline == false)
        {
            GameManager.main.vLogger.EnqueueLogData(lLogData);		//< 큐에 넣고 저장해놓는다. 연결 회복되면 자연스럽게 로그인에서 보낸다
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// Grade Rank 업!
    /// </summary>
    /// <param name="pGrade"></param>
    public void Request_RecordGrade(int pGrade, int pRewardGold, DateTime pLogTime, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        GameLogger.GradeData lLogData = new GameLogger.GradeData();
        lLogData.vGrade = pGrade;
        lLogData.vRewardGold = pRewardGold;
        lLogData.vLogTime = pLogTime;

        // A grade record is stored offline without calling the caller's delegate, as with play
        // records.
        if (mIsServerOnline == false)
        {
            GameManager.main.vLogger.EnqueueLogData(lLogData);
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// 현재 골드 상태를 기록
    /// </summary>
    public void Request_RecordGold(DateTime pLogTime, int pChangeGold, GameNetworkProtocol.GoldChangeType pGoldChangeType, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        // 보상을 받은경우 Analytics 에 로그를 기록한다.
        if (pChangeGold > 0)
        {
            // Analytics is logged before the online check, so rewards are counted even when
            // offline. Zero and negative changes are not sent to analytics.
            vManager.vAnalytics.LogGoldReward(pGoldChangeType, pChangeGold);
        }

        GameLogger.RecordGoldData lLogData = new GameLogger.RecordGoldData();
        lLogData.vLogTime = pLogTime;
        lLogData.vChangeGold = pChangeGold;
        lLogData.vGoldChangeType = pGoldChangeType;
        lLogData.vTag = pTag;

        // Offline, the gold record is stored for replay and no reply is given.
        if (mIsServerOnline == false)
        {
            GameManager.main.vLogger.EnqueueLogData(lLogData);
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// 페이스북 최초 로그인
    /// </summary>
    /// <param name="pChangeGold"></param>
    /// <param name="pLogTime"></param>
    /// <param name="pResponseDelegate"></param>
    public void Request_FaceBook_FirstLogin(int pChangeGold, DateTime pLogTime, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        GameLogger.FaceBookLoginData lLogData = new GameLogger.FaceBookLoginData();
        lLogData.vChangeGold = pChangeGold;
        lLogData.vLogTime = pLogTime;
        lLogData.vTag = pTag;

        // An offline first-login record is stored and replayed later without a caller reply.
        if (mIsServerOnline == false)
        {
            GameManager.main.vLogger.EnqueueLogData(lLogData);
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// 페이스북 피드 공유
    /// </summary>
    /// <param name="pChangeGold"></param>
    /// <param name="pShareCount"></param>
    /// <param name="pFeedShareTimeStamp"></param>
    /// <param name="pLogTime"></param>
    /// <param name="pResponseDelegate"></param>
    public void Request_FaceBook_FeedShare(int pChangeGold, int pShareCount,
        DateTime pFeedShareTimeStamp, DateTime pLogTime, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        GameLogger.FaceBookFeedShareData lLogData = new GameLogger.FaceBookFeedShareData();
        lLogData.vChangeGold = pChangeGold;
        lLogData.vFeedShareCount = pShareCount;
        lLogData.vFeedShareTime = pFeedShareTimeStamp;
        lLogData.vLogTime = pLogTime;
        lLogData.vTag = pTag;

        // An offline feed-share record is stored the same way, without a caller reply.
        if (mIsServerOnline == false)
        {
            GameManager.main.vLogger.EnqueueLogData(lLogData);
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// 캐릭터 구매, 해금 정보
    /// </summary>
    /// <param name="pLogTime"></param>
    /// <param name="pChangeCharacter"></param>
    /// <param name="pCharacterChangeType"></param>
    /// <param name="pChangeGold"></param>
    /// <param name="pFinalGold"></param>
    public void Request_RecordCharacter(DateTime pLogTime, int pChangeCharacter, GameNetworkProtocol.CharacterChangeType pCharacterChangeType,
                                        int pChangeGold, int pFinalGold, int pChangeCharacterSpecNo, GameNetworkProtocol.CharacterUnlockType pCharacterUnlockType,
                                        string pReceipt, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        GameLogger.RecordCharacterData lLogData = new GameLogger.RecordCharacterData();
        lLogData.vLogTime = pLogTime;
        lLogData.vChangeCharacter = pChangeCharacter;
        lLogData.vCharacterChangeType = pCharacterChangeType;
        lLogData.vChangeGold = pChangeGold;
        lLogData.vFinalGold = pFinalGold;
        lLogData.vChangeCharacterSpecNo = pChangeCharacterSpecNo;
        lLogData.vCharacterUnlockType = pCharacterUnlockType;
        lLogData.vReceipt = pReceipt;
        lLogData.vTag = pTag;

        // Purchase and unlock records are not stored offline. Only this error, which has no space
        // after the colon, goes to the caller.
        if (mIsServerOnline == false)
        {
            pResponseDelegate("ERROR: No Server Online", null);
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// 이어계속 하기
    /// </summary>
    /// <param name="pLogTime"></param>
    public void Request_Continue(int pRecordHeight, string pReceipt, string pStoreProductId,
                                 DateTime pLogTime, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        GameLogger.ContinueData lLogData = new GameLogger.ContinueData();
        lLogData.vLogTime = pLogTime;
        lLogData.vHeight = pRecordHeight;
        lLogData.vReceipt = pReceipt;
        lLogData.vProductName = pStoreProductId;

        // A continue request is dropped offline, and the caller gets the error immediately.
        if (mIsServerOnline == false)
        {
            pResponseDelegate("ERROR: No Server Online", null);
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// 유저 정보 동기화 
    /// </summary>
    /// <param name="pCurrentGold"></param>
    /// <param name="pPlayCount"></param>
    /// <param name="pGrade"></param>
    /// <param name="pBestHeight"></param>
    /// <param name="pFirstSkillCount"></param>
    /// <param name="pSecondSkillCount"></param>
    /// <param name="pFaceBookLogin"></param>
    /// <param name="pFaceBookFeedCount"></param>
    /// <param name="pFaceBookFeedTime"></param>
    /// <param name="pLogTime"></param>
    /// <param name="pResponseDelegate"></param>
    public void Request_SyncPlayer(int pCurrentGold, int pPlayCount, int pGrade, int pBestHeight,
                                    int pFirstSkillCount, int pSecondSkillCount, int pFaceBookLogin, int pFaceBookFeedCount,
                                    DateTime pFaceBookFeedTime, DateTime pLogTime, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        GameLogger.SyncPlayerData lLogData = new GameLogger.SyncPlayerData();
        lLogData.vCurrentGold = pCurrentGold;
        lLogData.vPlayCount = pPlayCount;
        lLogData.vGrade = pGrade;
        lLogData.vBestHeight = pBestHeight;
        lLogData.vFirstSkillCount = pFirstSkillCount;
        lLogData.vSecondSkillCount = pSecondSkillCount;
        lLogData.vFaceBookLogin = pFaceBookLogin;
        lLogData.vFaceBookFeedCount = pFaceBookFeedCount;
        lLogData.vFaceBookFeedTime = pFaceBookFeedTime;
        lLogData.vLogTime = pLogTime;

        // A sync request is not stored offline, so the caller must resend it after reconnecting.
        if (mIsServerOnline == false)
        {
            pResponseDelegate("ERROR: No Server Online", null);
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// Attendance records carry no tag. Offline they are stored for replay without calling the
    /// caller's delegate.
    /// </summary>
    public void Request_Attendance(int pAttendanceNo, int pDayCount, int pRewardGold, DateTime pLogTime, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        GameLogger.RecordAttendanceData lLogData = new GameLogger.RecordAttendanceData();
        lLogData.vNumber = pAttendanceNo;
        lLogData.vDayCount = pDayCount;
        lLogData.vRewardGold = pRewardGold;
        lLogData.vLogTime = pLogTime;

        if (mIsServerOnline == false)
        {
            GameManager.main.vLogger.EnqueueLogData(lLogData);
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    public void Request_BannerReward(int pRewardGold, DateTime pLogTime, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        GameLogger.BannerReward lLogData = new GameLogger.BannerReward();
        lLogData.vRewardGold = pRewardGold;
        lLogData.vLogTime = pLogTime;

        // Offline, the banner reward record is stored silently, like attendance.
        if (mIsServerOnline == false)
        {
            GameManager.main.vLogger.EnqueueLogData(lLogData);
            return;
        }

        HttpPacket lHttpPacket = new HttpPacket(lLogData, pResponseDelegate);
        _EnQueue(lHttpPacket);
    }

    /// <summary>
    /// 서버 단위 로그 전송하기
    /// </summary>
    /// <param name="pLogTime"></param>
    /// <param name="pCurrentGold"></param>
    /// <param name="pPlayCount"></param>
    /// <param name="pGrade"></param>
    /// <param name="pBestHeight"></param>
    /// <param name="pFirstSkillCount"></param>
    /// <param name="pSecondSkillCount"></param>
    /// <param name="pFaceBookLogin"></param>
    /// <param name="pFaceBookFeedCount"></param>
    /// <param name="pFaceBookFeedTime"></param>
    public void SendLoggerLogData(DateTime pLogTime, int pCurrentGold, int pPlayCount, int pGrade, int pBestHeight,
                                    int pFirstSkillCount, int pSecondSkillCount, int pFaceBookLogin, int pFaceBookFeedCount, DateTime pFaceBookFeedTime)
    {
        // This clears the public callback property, then moves every stored vLogger record into
        // the send queue until DequeueLogData returns null. It does not check mIsServerOnline.
        // Replayed packets have no caller delegate, so _BindOnRecvGamePacket alone handles their
        // results; a failure other than LoginError stores the record again.
        aOnOnlineResponseDelegate = null;
        GameLogger.LogData lLogData = null;
        do
        {
            lLogData = GameManager.main.vLogger.DequeueLogData();
            if (lLogData != null)
            {
                // A null delegate is allowed because every bound callback checks vResponseDelegate
                // before invoking it.
                HttpPacket lHttpPacket = new HttpPacket(lLogData, null);
                _EnQueue(lHttpPacket);
            }
            else
            {
                break;
            }
        } while (lLogData != null);
    }

    /// <summary>
    /// 서버 Url 정보 가져오기
    /// </summary>
    /// <returns></returns>
    private string _GetServerUrl()
    {
        string lServerUrl = string.Empty;

        // The result is used only by the check-alive path, which copies it into
        // vHttpConnector.vUrl.
        switch (vConnectionServer)
        {
            case ConnectionServer.Local:
                lServerUrl = vLocalServerUrl;
                break;

            case ConnectionServer.Develop:
                lServerUrl = GameConfig.@get.aDevelopServerUrl;
                break;

            case ConnectionServer.Live: 
            // Any enum value not listed above falls through to the live URL.
            default:
                lServerUrl = GameConfig.@get.aLiveServerUrl;
                break;
        }

        return lServerUrl;
    }

    /// <summary>
    /// 게임 OsCode 리턴
    /// </summary>
    /// <returns></returns>
    private int _GetOsCode()
    {
        // Every non-editor build reports ANDROID and the editor reports WEB. No other platform is
        // distinguished.
        if (Application.isEditor == false)
        {
            return (int)GameNetworkProtocol.OsVersionType.ANDROID;
        }
        else
        {
            return (int)GameNetworkProtocol.OsVersionType.WEB;
        }
    }

    /// <summary>
    /// 네트웍 연결 종료
    /// </summary>
    private void _DisconnectNetwork()
    {
        // A pending connect coroutine is stopped first so it cannot change state after the
        // disconnect.
        if (mConnectNetworkCoroutine != null)
        {
            StopCoroutine(mConnectNetworkCoroutine);
            mConnectNetworkCoroutine = null;
        }

        if (mIsServerOnline == true)
        {
            // The logout bypasses the queue and starts at once with an empty form and no callback,
            // so it can overlap a packet that is already in flight.
            WWWForm lWWWForm = new WWWForm();
            StartCoroutine(vHttpConnector.Request(lWWWForm, "logout", null));

            // The flag is cleared right away, without waiting for the logout reply, so gated
            // requests start failing or being stored immediately.
            mIsServerOnline = false;
        }

        mUsnText = string.Empty;
    }

    /// <summary>
    /// 서버 접속 확인
    /// </summary>
    private void _Request_Check_Alive(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        // In this class only check-alive assigns vHttpConnector.vUrl from vConnectionServer. Other
        // packets use whatever URL the connector already holds, so a check-alive should go out
        // first after vConnectionServer changes.
        vHttpConnector.vUrl = _GetServerUrl();
        StartCoroutine(vHttpConnector.Request(new WWWForm(), "onlineCheckAlive", pOnResponseDelegate));
    }

    /// <summary>
    /// 온라인 로그인 요청
    /// </summary>
    private void _Request_Online_Login(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        // The as-cast depends on _SendPacket sending only OnlineLogin packets here. Any other
        // record type would leave this null.
        GameLogger.OnlineLoginData lOnlineLoginData = pHttpPacket.vLogData as GameLogger.OnlineLoginData;
        // The device identifier is read at send time and kept in mUsnText until a disconnect
        // empties it.
        mUsnText = SystemInfo.deviceUniqueIdentifier;

        WWWForm lWWWForm = new WWWForm();
        lWWWForm.AddField("usn", mUsnText);
        lWWWForm.AddField("bribevelLoginId", lOnlineLoginData.vBribevelLoginId);
        lWWWForm.AddField("accountType", lOnlineLoginData.vAccountType);
        lWWWForm.AddField("os", _GetOsCode());
        lWWWForm.AddField("ver", GameManager.main.aAppVersion);
        // The local log time is taken when the packet leaves the queue, not when
        // Request_Online_Login was called, so a queue delay shifts it.
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(DateTime.Now).ToString());
        // A null or empty tag is sent as an empty string, so the field is always present. The
        // other requests handle tags the same way.
        lWWWForm.AddField("tag", (!string.IsNullOrEmpty(lOnlineLoginData.vTag) ? lOnlineLoginData.vTag : string.Empty));

        StartCoroutine(vHttpConnector.Request(lWWWForm, "onlineLogin", pOnResponseDelegate));
    }

	/// <summary>
	/// 게임 유저 정보 요청
	/// </summary>
	/// <param name="pHttpPacket"></param>
	/// <param name="pOnResponseDelegate"></param>
	private void _Request_GameUserInfo(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
	{
		// The request carries no fields.
		WWWForm lWWWForm = new WWWForm();
		StartCoroutine(vHttpConnector.Request(lWWWForm, "onlineGameUserInfo", pOnResponseDelegate));
	}

    /// <summary>
    /// 닉네임 변경 요청
    /// </summary>
    /// <param name="pHttpPacket"></param>
    /// <param name="pOnResponseDelegate"></param>
    private void _Request_Change_Nickname(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.ChangeNicknameData lChangeNickname = pHttpPacket.vLogData as GameLogger.ChangeNicknameData;

        WWWForm lWWWForm = new WWWForm();
        lWWWForm.AddField("nickname", lChangeNickname.vNickname);
        // Unlike login, the time comes from the record, so a nickname change replayed later keeps
        // its original time.
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lChangeNickname.vLogTime).ToString());
        lWWWForm.AddField("tag", (!string.IsNullOrEmpty(lChangeNickname.vTag) ? lChangeNickname.vTag : string.Empty));

        StartCoroutine(vHttpConnector.Request(lWWWForm, "onlineSetNickname", pOnResponseDelegate));
    }

	/// <summary>
	/// 계정 매핑 요청
	/// </summary>
	/// <param name="pHttpPacket"></param>
	/// <param name="pOnResponseDelegate"></param>
	private void _Request_Account_Mapping(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.AccountMappingData lAccountMapping = pHttpPacket.vLogData as GameLogger.AccountMappingData;

        WWWForm lWWWForm = new WWWForm();
        // The field set mirrors AccountMappingData. os and logTimeLocal are computed at send time,
        // not read from the record.
        lWWWForm.AddField("nickname", lAccountMapping.vNickname);
        lWWWForm.AddField("gold", lAccountMapping.vGold);
        lWWWForm.AddField("grade", lAccountMapping.vGrade);
        lWWWForm.AddField("charSelection", lAccountMapping.vCharSelection);
        // The encoded character state is sent as its string form.
        lWWWForm.AddField("charState", lAccountMapping.vCharState.ToString());
        lWWWForm.AddField("playCount", lAccountMapping.vPlayCount);
        lWWWForm.AddField("bestHeight", lAccountMapping.vBestHeight);
        lWWWForm.AddField("firstSkillCount", lAccountMapping.vFirstSkillCount);
        lWWWForm.AddField("secondSkillCount", lAccountMapping.vSecondSkillCount);
        lWWWForm.AddField("gameVersion", lAccountMapping.vAppVersion);
        lWWWForm.AddField("os", _GetOsCode());
        lWWWForm.AddField("attendanceNo", lAccountMapping.vAttendanceNo);
        lWWWForm.AddField("dayCount", lAccountMapping.vDayCount);
        lWWWForm.AddField("facebookLogin", lAccountMapping.vFaceBookLogin);
        // In the migration branch this converts DateTime.MinValue, so the server receives that
        // sentinel value.
        lWWWForm.AddField("facebookFeed", NodeUtil.GetLocalJavaScriptMilliseconds(lAccountMapping.vFaceBookFeed).ToString());
        lWWWForm.AddField("facebookFeedCount", lAccountMapping.vFaceBookFeedCount);
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(DateTime.Now).ToString());
        // vStartDay is parsed and then converted to local milliseconds. The field name is regDate
        // even though the source is the start day.
        lWWWForm.AddField("regDate", NodeUtil.GetLocalJavaScriptMilliseconds(DateTime.Parse(lAccountMapping.vStartDay)).ToString());
        lWWWForm.AddField("tag", (!string.IsNullOrEmpty(lAccountMapping.vTag) ? lAccountMapping.vTag : string.Empty));
        lWWWForm.AddField("bannerReward", lAccountMapping.vBannerClick);

        StartCoroutine(vHttpConnector.Request(lWWWForm, "accountMapping", pOnResponseDelegate));
    }

    /// <summary>
    /// 게임 플레이 정보 요청
    /// </summary>
    /// <param name="pHttpPacket"></param>
    /// <param name="pOnResponseDelegate"></param>
    private void _Request_RecordPlay(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.RecordPlayData lRecordPlayData = pHttpPacket.vLogData as GameLogger.RecordPlayData;

        WWWForm lWWWForm = new WWWForm();
        // logTime and logTimeLocal come from the same DateTime, converted once as UTC and once as
        // local time. startTime is sent only as UTC.
        lWWWForm.AddField("logTime", NodeUtil.GetUtcJavaScriptMilliseconds(lRecordPlayData.vLogTime).ToString());
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lRecordPlayData.vLogTime).ToString());
        lWWWForm.AddField("startTime", NodeUtil.GetUtcJavaScriptMilliseconds(lRecordPlayData.vStartTime).ToString());
        lWWWForm.AddField("playChar", lRecordPlayData.vPlayCharacterCode);
        lWWWForm.AddField("recordHeight", lRecordPlayData.vRecordHeight);
        lWWWForm.AddField("bestHeight", lRecordPlayData.vBestHeight);
        lWWWForm.AddField("skillA", lRecordPlayData.vSkillACount);
        lWWWForm.AddField("skillB", lRecordPlayData.vSkillBCount);
        lWWWForm.AddField("totalRanking", lRecordPlayData.vTotalRanking);
        lWWWForm.AddField("rewardGold", lRecordPlayData.vRewardGold);
        lWWWForm.AddField("finalGold", lRecordPlayData.vFinalGold);
        // Enums are sent as their integer values, so reordering PlayEndType changes what the
        // server receives.
        lWWWForm.AddField("playEndType", (int)lRecordPlayData.vPlayEndType);
        lWWWForm.AddField("tag", (!string.IsNullOrEmpty(lRecordPlayData.vTag) ? lRecordPlayData.vTag : string.Empty));

        StartCoroutine(vHttpConnector.Request(lWWWForm, "onlineLogPlay", pOnResponseDelegate));
    }

    /// <summary>
    /// 캐릭터 선택 
    /// </summary>
    /// <param name="pOnResponseDelegate"></param>
    private void _Request_Current_Character(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.CurrentCharacterData lCurrentCharacterData = pHttpPacket.vLogData as GameLogger.CurrentCharacterData;

        WWWForm lWWWForm = new WWWForm();
        // The request carries one field and no time or tag.
        lWWWForm.AddField("charSelection", lCurrentCharacterData.vCharSelection);

        StartCoroutine(vHttpConnector.Request(lWWWForm, "currentCharacter", pOnResponseDelegate));
    }

    /// <summary>
    /// 등급 정보 요청
    /// </summary>
    private void _Request_RecordGrade(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.GradeData lGradeData = pHttpPacket.vLogData as GameLogger.GradeData;

        WWWForm lWWWForm = new WWWForm();
        // Grade records send only local time, with no UTC logTime field.
        lWWWForm.AddField("grade", lGradeData.vGrade);
        lWWWForm.AddField("rewardGold", lGradeData.vRewardGold);
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lGradeData.vLogTime).ToString());

        StartCoroutine(vHttpConnector.Request(lWWWForm, "onlineLogGrade", pOnResponseDelegate));
    }

    /// <summary>
    /// 골드 정보 요청
    /// </summary>
    private void _Request_RecordGold(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.RecordGoldData lGoldData = pHttpPacket.vLogData as GameLogger.RecordGoldData;

        WWWForm lWWWForm = new WWWForm();
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lGoldData.vLogTime).ToString());
        lWWWForm.AddField("changeGold", lGoldData.vChangeGold);
        // The change type goes out as an int, and the tag is normalised to empty text.
        lWWWForm.AddField("changeType", (int)lGoldData.vGoldChangeType);
        lWWWForm.AddField("tag", (!string.IsNullOrEmpty(lGoldData.vTag) ? lGoldData.vTag : string.Empty));

        StartCoroutine(vHttpConnector.Request(lWWWForm, "onlineLogGold", pOnResponseDelegate));
    }

    /// <summary>
    /// 페이스북 최초 로그인
    /// </summary>
    /// <param name="pHttpPacket"></param>
    /// <param name="pOnResponseDelegate"></param>
    private void _Request_FaceBook_FirstLogin(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.FaceBookLoginData lFacebookLoginData = pHttpPacket.vLogData as GameLogger.FaceBookLoginData;

        WWWForm lWWWForm = new WWWForm();
        lWWWForm.AddField("changeGold", lFacebookLoginData.vChangeGold);
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lFacebookLoginData.vLogTime).ToString());
        lWWWForm.AddField("tag", (!string.IsNullOrEmpty(lFacebookLoginData.vTag) ? lFacebookLoginData.vTag : string.Empty));

        StartCoroutine(vHttpConnector.Request(lWWWForm, "onlineLogFaceBookFirstLogin", pOnResponseDelegate));
    }

    /// <summary>
    /// 페이스북 피드 공유 정보 요청
    /// </summary>
    private void _Request_FaceBook_FeedShare(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.FaceBookFeedShareData lFacebookFeedShareData = pHttpPacket.vLogData as GameLogger.FaceBookFeedShareData;

        WWWForm lWWWForm = new WWWForm();
        lWWWForm.AddField("changeGold", lFacebookFeedShareData.vChangeGold);
        lWWWForm.AddField("shareCount", lFacebookFeedShareData.vFeedShareCount);
        // Both the share time and the log time are converted to local JavaScript milliseconds.
        lWWWForm.AddField("feedShareTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lFacebookFeedShareData.vFeedShareTime).ToString());
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lFacebookFeedShareData.vLogTime).ToString());
        lWWWForm.AddField("tag", (!string.IsNullOrEmpty(lFacebookFeedShareData.vTag) ? lFacebookFeedShareData.vTag : string.Empty));

        StartCoroutine(vHttpConnector.Request(lWWWForm, "onlineLogFaceBookFeedShare", pOnResponseDelegate));
    }

    /// <summary>
    /// 캐릭터 구매, 해금 정보 요청
    /// </summary> 
    /// <param name="pHttpPacket"></param>
    /// <param name="pOnResponseDelegate"></param>
    private void _Request_RecordCharacter(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.RecordCharacterData lRecordCharacterData = pHttpPacket.vLogData as GameLogger.RecordCharacterData;

        WWWForm lWWWForm = new WWWForm();
        // Like play records, this sends both a UTC and a local form of one log time.
        lWWWForm.AddField("logTime", NodeUtil.GetUtcJavaScriptMilliseconds(lRecordCharacterData.vLogTime).ToString());
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lRecordCharacterData.vLogTime).ToString());
        lWWWForm.AddField("changeChar", lRecordCharacterData.vChangeCharacter);
        // Both enums are sent as their integer values.
        lWWWForm.AddField("changeType", (int)lRecordCharacterData.vCharacterChangeType);
        lWWWForm.AddField("changeGold", lRecordCharacterData.vChangeGold);
        lWWWForm.AddField("finalGold", lRecordCharacterData.vFinalGold);
        lWWWForm.AddField("changeCharSpecNo", lRecordCharacterData.vChangeCharacterSpecNo);
        lWWWForm.AddField("unlockType", (int)lRecordCharacterData.vCharacterUnlockType);
        lWWWForm.AddField("receipt", lRecordCharacterData.vReceipt);
        lWWWForm.AddField("tag", (!string.IsNullOrEmpty(lRecordCharacterData.vTag) ? lRecordCharacterData.vTag : string.Empty));

        StartCoroutine(vHttpConnector.Request(lWWWForm, "onlineLogChar", pOnResponseDelegate));
    }

    /// <summary>
    /// 이어계속 하기 로그 요청
    /// </summary>
    /// <param name="pHttpPacket"></param>
    /// <param name="pOnResponseDelegate"></param>
    private void _Request_Continue(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.ContinueData lContinueData = pHttpPacket.vLogData as GameLogger.ContinueData;

        WWWForm lWWWForm = new WWWForm();
        lWWWForm.AddField("logTime", NodeUtil.GetUtcJavaScriptMilliseconds(lContinueData.vLogTime).ToString());
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lContinueData.vLogTime).ToString());
        // The store product id is sent under the field name productName.
        lWWWForm.AddField("productName", lContinueData.vProductName);
        lWWWForm.AddField("receipt", lContinueData.vReceipt);
        lWWWForm.AddField("recordHeight", lContinueData.vHeight);

        StartCoroutine(vHttpConnector.Request(lWWWForm, "jumpContinue", pOnResponseDelegate));
    }

    /// <summary>
    /// 유저 정보 동기화 요청
    /// </summary>
    /// <param name="pHttpPacket"></param>
    private void _Request_SyncPlayer(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.SyncPlayerData lSyncPlayerData = pHttpPacket.vLogData as GameLogger.SyncPlayerData;

        WWWForm lWWWForm = new WWWForm();
        // Only the log time is sent as both UTC and local. The feed time is sent as local only.
        lWWWForm.AddField("logTime", NodeUtil.GetUtcJavaScriptMilliseconds(lSyncPlayerData.vLogTime).ToString());
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lSyncPlayerData.vLogTime).ToString());
        lWWWForm.AddField("currentGold", lSyncPlayerData.vCurrentGold);
        lWWWForm.AddField("playCount", lSyncPlayerData.vPlayCount);
        lWWWForm.AddField("grade", lSyncPlayerData.vGrade);
        lWWWForm.AddField("bestHeight", lSyncPlayerData.vBestHeight);
        lWWWForm.AddField("firstSkillCount", lSyncPlayerData.vFirstSkillCount);
        lWWWForm.AddField("secondSkillCount", lSyncPlayerData.vSecondSkillCount);
        lWWWForm.AddField("faceBookLogin", lSyncPlayerData.vFaceBookLogin);
        lWWWForm.AddField("faceBookFeedCount", lSyncPlayerData.vFaceBookFeedCount);
        lWWWForm.AddField("faceBookFeedTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lSyncPlayerData.vFaceBookFeedTime).ToString());

        StartCoroutine(vHttpConnector.Request(lWWWForm, "syncPlayer", pOnResponseDelegate));
    }

    /// <summary>
    /// 출석 정보 요청
    /// </summary>
    private void _Request_Attendance(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.RecordAttendanceData lRecordAttendanceData = pHttpPacket.vLogData as GameLogger.RecordAttendanceData;

        WWWForm lWWWForm = new WWWForm();
        // The record field vNumber is sent as attendanceNo.
        lWWWForm.AddField("logTime", NodeUtil.GetUtcJavaScriptMilliseconds(lRecordAttendanceData.vLogTime).ToString());
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lRecordAttendanceData.vLogTime).ToString());
        lWWWForm.AddField("attendanceNo", lRecordAttendanceData.vNumber);
        lWWWForm.AddField("dayCount", lRecordAttendanceData.vDayCount);
        lWWWForm.AddField("rewardGold", lRecordAttendanceData.vRewardGold);

        StartCoroutine(vHttpConnector.Request(lWWWForm, "onlineLogAttendance", pOnResponseDelegate));
    }

    /// <summary>
    /// 배너 보상로그
    /// </summary>
    private void _Request_BannerReward(HttpPacket pHttpPacket, HttpConnector.OnResponseDelegate pOnResponseDelegate)
    {
        GameLogger.BannerReward lBannerRewardData = pHttpPacket.vLogData as GameLogger.BannerReward;

        WWWForm lWWWForm = new WWWForm();
        // The request sends the reward and two forms of one log time, with no tag.
        lWWWForm.AddField("logTime", NodeUtil.GetUtcJavaScriptMilliseconds(lBannerRewardData.vLogTime).ToString());
        lWWWForm.AddField("logTimeLocal", NodeUtil.GetLocalJavaScriptMilliseconds(lBannerRewardData.vLogTime).ToString());
        lWWWForm.AddField("rewardGold", lBannerRewardData.vRewardGold);

        StartCoroutine(vHttpConnector.Request(lWWWForm, "jumparenaBanner", pOnResponseDelegate));
    }

    /// <summary>
    /// 로그 큐 등록하기
    /// </summary>
    /// <param name="pPacketData"></param>
    private void _EnQueue(HttpPacket pPacketData)
    {
        // The same lock guards enqueue and dequeue, so adding packets and taking them out never
        // interleave on the queue itself.
        lock (mLogQueueLock)
        {
            mLogQueue.Enqueue(pPacketData);
        }
    }

    /// <summary>
    /// 로그 큐 리턴하기
    /// </summary>
    private HttpPacket _DeQueue()
    {
        HttpPacket lHttpPacket = null;
        lock (mLogQueueLock)
        {
            // Queue.Dequeue throws when the queue is empty. The only caller, _SendPacket, calls
            // this only after seeing Count > 0.
            lHttpPacket = mLogQueue.Dequeue();
        }

        return lHttpPacket;
    }

    /// <summary>
    /// 로그 정보 큐 처리 하기
    /// </summary>
    /// <returns></returns>
    private IEnumerator _SendPacket()
    {
        // Count is read again on every pass, so packets queued while an earlier one was waiting
        // are sent in the same run.
        while (mLogQueue.Count > 0)
        {
            HttpPacket lHttpPacket = _DeQueue();

            // Check-alive and login get their own response binders, and every other known type
            // uses the game binder. A new LogType needs a case here, or its packets only log an
            // error.
            switch (lHttpPacket.vLogData.vLogType)
            {
                case GameLogger.LogType.CheckAlive: _Request_Check_Alive(lHttpPacket, _BindOnRecvAlivePacket(lHttpPacket)); break;
                case GameLogger.LogType.OnlineLogin: _Request_Online_Login(lHttpPacket, _BindOnRecvLoginPacket(lHttpPacket)); break;
                case GameLogger.LogType.ChangeNickname: _Request_Change_Nickname(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
				case GameLogger.LogType.GameUserInfo: _Request_GameUserInfo(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.AccountMapping: _Request_Account_Mapping(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.CurrentCharacter: _Request_Current_Character(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.RecordPlay: _Request_RecordPlay(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.RecordGrade: _Request_RecordGrade(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.RecordGold: _Request_RecordGold(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.RecordFaceBookFirstLogin: _Request_FaceBook_FirstLogin(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.RecordFaceBookFeedShare: _Request_FaceBook_FeedShare(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.SyncPlayer: _Request_SyncPlayer(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.RecordCharacter: _Request_RecordCharacter(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.RecordAttendance: _Request_Attendance(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.Continue: _Request_Continue(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                case GameLogger.LogType.BannerReward: _Request_BannerReward(lHttpPacket, _BindOnRecvGamePacket(lHttpPacket)); break;
                default:
                    // The packet is marked complete here because no response will ever arrive for
                    // it. Without this, the wait below would block the queue for good.
                    Debug.LogError("_SencPacket() : LogType was not founds");
                    lHttpPacket.vIsSendComplete = true; 
                    break;
            }

            //< 패킷 전송 완료를 기다린다.
            yield return new WaitUntil(() => { return lHttpPacket.vIsSendComplete; });
        }

        // After one more frame the handle is cleared. A packet that arrives during that frame is
        // picked up by Update on the next frame.
        yield return null;

        mSendPacketCoroutine = null;
    }

    /// <summary>
    /// 연결 확인 OnResponseDelegate 바인딩
    /// </summary>
    /// <param name="pHttpPacket"></param>
    /// <returns></returns>
    private HttpConnector.OnResponseDelegate _BindOnRecvAlivePacket(HttpPacket pHttpPacket)
    {
        HttpConnector.OnResponseDelegate lOnResponseDelegate = 
            delegate(Dictionary<string, object> pResponse, HttpConnector.ErrorCode pErrorCode, string pErrorMessage)
            {
                // Any error code other than None marks the server offline, including LoginError,
                // which the other binders treat differently.
                mIsServerOnline = (pErrorCode == HttpConnector.ErrorCode.None);
                Debug.Log("OnRecvAlivePacket : ErrorCode : " + pErrorCode + " mIsServerOnline : " + mIsServerOnline);

                if (pHttpPacket.vResponseDelegate != null)
                {
                    // The caller gets only the error message. Data is always null for check-alive.
                    pHttpPacket.vResponseDelegate.Invoke(pErrorMessage, null);
                }

                // _SendPacket waits on this flag, so the next queued packet is sent only after
                // this line runs.
                pHttpPacket.vIsSendComplete = true;
            };

        return lOnResponseDelegate;
    }

    /// <summary>
    /// 로그인 OnResponseDelegate 바인딩
    /// </summary>
    /// <param name="pHttpPacket"></param>
    /// <returns></returns>
    private HttpConnector.OnResponseDelegate _BindOnRecvLoginPacket(HttpPacket pHttpPacket)
    {
        HttpConnector.OnResponseDelegate lOnResponseDelegate = 
            delegate (Dictionary<string, object> pResponse, HttpConnector.ErrorCode pErrorCode, string pErrorMessage)
            {
                Debug.Log("OnRecvLoginPacket : ErrorCode" + pErrorCode + " mIsServerOnline : " + mIsServerOnline);

                object lResponseData = null;
                // On success the whole response dictionary is passed to the caller. No login
                // failure is stored for replay.
                if( pErrorCode == HttpConnector.ErrorCode.None )
                {
                    lResponseData = pResponse;
                }
                else if(pErrorCode != HttpConnector.ErrorCode.LoginError)
                {
                    // LoginError keeps the server marked online, while any other failure closes
                    // the gate for all gated requests.
                    mIsServerOnline = false;
                }

                if (pHttpPacket.vResponseDelegate != null)
                {
                    pHttpPacket.vResponseDelegate.Invoke(pErrorMessage, lResponseData);
                }

                pHttpPacket.vIsSendComplete = true;
            };

        return lOnResponseDelegate;
    }

    /// <summary>
    /// 게임 패킷 OnResponseDelegate 바인딩
    /// </summary>
    /// <param name="pHttpPacket"></param>
    /// <returns></returns>
    private HttpConnector.OnResponseDelegate _BindOnRecvGamePacket(HttpPacket pHttpPacket)
    {
        HttpConnector.OnResponseDelegate lOnResponseDelegate = 
            delegate(Dictionary<string, object> pResponse, HttpConnector.ErrorCode pErrorCode, string pErrorMessage)
            {
                Debug.Log("OnRecvGamePacket : " + pHttpPacket.vLogData.vLogType + " :  ErrorCode :" + pErrorCode + " mIsServerOnline : " + mIsServerOnline);

                object lResponseData = null;
                if (pErrorCode == HttpConnector.ErrorCode.None)
                {
                    // Only the USER_INFO entry is forwarded. A successful response without it
                    // reaches the caller as null data, which looks like a failure with an empty
                    // message.
                    if (pResponse.ContainsKey("USER_INFO")) { lResponseData = pResponse["USER_INFO"]; }
                }
                else if (pErrorCode != HttpConnector.ErrorCode.LoginError)
                {
                    // For failures other than LoginError, the record is stored again for replay
                    // and the server is marked offline. For example, a RecordPlay that fails on a
                    // network error goes back into vLogger, and later RecordPlay calls are stored
                    // directly until a check-alive succeeds.
                    GameManager.main.vLogger.EnqueueLogData(pHttpPacket.vLogData);
                    mIsServerOnline = false;
                }

                if (pHttpPacket.vResponseDelegate != null)
                {
                    // Even for replayed packets, which carry a null delegate, the completion flag
                    // is still set below.
                    pHttpPacket.vResponseDelegate.Invoke(pErrorMessage, lResponseData);
                }

                pHttpPacket.vIsSendComplete = true;
            };

        return lOnResponseDelegate;
    }

    #region * 인디케이터
    //! 인디케이터 활성화
    public void SetIndicator()
    {
        // Without a lobby the timer is never started, so the popup cannot be shown.
        if (LobbyClassBridge.lobbyControl == null) { return; }

        // 이미 호출 대기 중일 경우
        if (mIndicatorCallTime != 0f)
        {
            // A pending wait is not extended, so repeated calls within the delay still show the
            // popup only once.
            return;
        }

        // 기존 호출시간 초기화 및 타이밍 연장
        lock(mIndicatorLock)
        {
            // Seeding with this frame's delta makes the call time nonzero, which is how
            // UpdateIndicator tells a wait is pending. For example, 0.016 becomes the starting
            // value.
            mIndicatorCallTime = Time.deltaTime;
            // With the reset paths zeroing this value, it is 0.1 after a call here.
            mIndicatorActiveTime += cIndicatorDelayTime;
        }
    }

    //! 인디케이터 체크
    private void UpdateIndicator(float pElapsedTime)
    {
        // 호출 대기 중이 아닌 경우
        if( mIndicatorCallTime == 0f )
        {
            // A zero call time means no wait is pending, so nothing accumulates.
            return;
        }

        lock(mIndicatorLock)
        {
            // For example, starting at 0.016 with 0.016-second frames, the value goes 0.032, 0.048
            // and so on, and crosses 0.1 on the sixth frame.
            mIndicatorCallTime += pElapsedTime;
        }

        // Once the threshold is reached, both timers reset first and then the popup is turned on.
        // A later SetIndicator starts a fresh 0.1-second wait.
        if( mIndicatorCallTime >= mIndicatorActiveTime )
        {
            // 시간 초기화
            lock (mIndicatorLock)
            {
                // Zeroing both values ends the wait and keeps the threshold from growing across
                // calls.
                mIndicatorCallTime = 0f;
                mIndicatorActiveTime = 0f;
            }

            // 인디케이터
            LobbyClassBridge.lobbyControl.DataLoadPopupOnOff(true);
        }
    }

    //! 인디케이터 리셋
    public void ResetIndicator()
    {
        // Without a lobby, the popup and the timers are left unchanged.
        if (LobbyClassBridge.lobbyControl == null) { return; }

        // 인디케이터 종료
        LobbyClassBridge.lobbyControl.DataLoadPopupOnOff(false);

        // 시간 초기화
        lock (mIndicatorLock)
        {
            // The reset cancels any pending wait, so a popup that was due is not shown after
            // ResetIndicator.
            mIndicatorCallTime = 0f;
            mIndicatorActiveTime = 0f;
        }

    }
    #endregion
}
