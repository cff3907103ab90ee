/*
 * Wraps the Facebook Unity SDK for the game. On Awake it initializes the SDK, or reports app
 * activation if the SDK is already initialized. Each public Request method checks the status from
 * GetCurrentStatus, which is built from FB.IsInitialized and FB.IsLoggedIn, before calling the
 * SDK. Login, feed share, app invite and token refresh results go to delegate properties that
 * callers set beforehand, while friend list and app request failures are only logged.
 * SetServerData copies the server's login flag, share count and last share time into vPPFFaceBook.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class GameFaceBook : MonoBehaviour
{
    /// <summary> 페이스북 앱 주소 </summary>
    public string vFaceBookAppURL;
    /// <summary> 공유할 페이지의 URL </summary>
    public string vLinkURL;
    /// <summary> 공유할 링크 미리보기 이미지 </summary>
    public string vLinkPrevImageURL;
    public string vLinkName = string.Empty;
    public string vLinkCaption = string.Empty;
    public string vLinkDescription = string.Empty;
    public GameManager vManager;
    public PPFFaceBook vPPFFaceBook = new PPFFaceBook(); 

    /// <summary>
    /// Matches GetCurrentStatus: None means the SDK is not initialized, Init means it is
    /// initialized with no login, and LoggedIn means it is initialized and logged in.
    /// </summary>
    public enum FaceBookStatus
    {
        None = 0,
        Init = 1,
        LoggedIn = 2,
    }

    private static readonly string cAppRequestMessage = "test message";
    private static readonly string cAppRequestData = "test data";
    private static readonly string cAppRequestTitle = "test title";
    /// <summary>
    /// Graph API path for the first page of the friend list, with three entries per page;
    /// RequestFriendList uses a non-empty pNext instead of this path.
    /// </summary>
    private static readonly string cFriendlistQuery = "/me/friends?field=name,id,picture&limit=3";

    private AccessToken mCurrentAccessToken; 

    /// <summary>
    /// The handlers for login, feed share, app invite and token refresh invoke these delegates
    /// directly with no null check, so assign each one before making the matching request.
    /// </summary>
    public FacebookDelegate<ILoginResult> OnLoginCallback { get; set; }        
    public FacebookDelegate<IShareResult> OnFeedShareCallback { get; set; }
    public FacebookDelegate<IAppInviteResult> OnAppInviteCallback { get; set; }
    public FacebookDelegate<IAccessTokenRefreshResult> OnAccessTokenRefreshCallback { get; set; }
    public FacebookDelegate<IGraphResult> OnScreenShotCallback { get; set; }


    /// <summary>
    /// Missing inspector references are only logged, and initialization goes on. FB.Init runs only
    /// while the status is None; otherwise ActivateApp is called here, because no new init callback
    /// will follow.
    /// </summary>
    private void Awake()
    {
        if (vManager == null)
        {
            Debug.LogError("vmanager is empty - " + this);
        }
        if (vLinkURL == null)
        {
            Debug.LogError("vLingURL is empty - " + this);
        }
        if (vFaceBookAppURL == null)
        {
            Debug.LogError("vFaceBookAppURL is empty - " + this);
        }
        
        if (GetCurrentStatus() == FaceBookStatus.None)
        {
            FB.Init(OnInitComplete, OnHideUnity);
        }
        else
        {
            FB.ActivateApp(); 
        } 
    }

    private void Start()
    {        
    }


    private void Update()
    {
    }

    /// <summary>
    /// pUserInfo must be a Dictionary&lt;string, object&gt; with all three keys. A bad cast, a
    /// missing key or an unparsable value throws before vPPFFaceBook is changed. For example,
    /// FACEBOOK_LOGIN "2" gives 2 &gt;= 1, so SetFirstLogin runs, while "0" skips it; the count and
    /// timestamp are applied in both cases.
    /// </summary>
    public void SetServerData(object pUserInfo)
    {
        var userInfo = (Dictionary<string, object>)pUserInfo;

        int kFaceBookLogin = int.Parse(userInfo["FACEBOOK_LOGIN"].ToString());
        var kFaceBookShareTimestamp = System.DateTime.Parse(userInfo["FACEBOOK_SHARE_TIMESTAMP"].ToString());
        int kFaceBookShareCount = int.Parse(userInfo["FACEBOOK_SHARE_COUNT"].ToString()); 

        if (kFaceBookLogin >= 1)
        {
            vPPFFaceBook.SetFirstLogin();
        }

        vPPFFaceBook.SetFeedShareCount(kFaceBookShareCount);
        vPPFFaceBook.SetDailyFeedShare(kFaceBookShareTimestamp); 
    }

    /// <summary>
    /// Runs only in the Init state, so a session that is already logged in or an uninitialized SDK
    /// just logs. It asks for the public_profile and email read permissions, and the result comes
    /// back through OnLoginComplete.
    /// </summary>
    public void RequestLoginWithReadPermissions()
    {
        if (GetCurrentStatus() == FaceBookStatus.Init)
        {
            List<string> kPermissionsList = new List<string>();
            kPermissionsList.Add("public_profile");
            kPermissionsList.Add("email");

            FB.LogInWithReadPermissions(kPermissionsList, OnLoginComplete);
        }
        else
        {
            Debug.Log(this + " RequestLoginWithReadPermissions | " + GetCurrentStatus() + " | 현재는 로그인할 수 없습니다.");
        }
    }

    /// <summary>
    /// Allowed in both the Init and LoggedIn states.
    /// </summary>
    public void RequestLogout()
    {
        if (GetCurrentStatus() != FaceBookStatus.None)
        {
            FB.LogOut();
        }
        else
        {
            Debug.Log(this + " RequestLogout | " + GetCurrentStatus() + " | 현재는 로그아웃할 수 없습니다.");
        }
    }

    /// <summary>
    /// Needs LoggedIn. vLinkURL and vLinkPrevImageURL become Uri objects here, so a null or
    /// malformed value throws before the SDK is called.
    /// </summary>
    public void RequestFeedShare()
    {
        if (GetCurrentStatus() == FaceBookStatus.LoggedIn)
        {
            FB.FeedShare
                (
                    null,
                    new System.Uri(vLinkURL),
                    vLinkName, 
                    vLinkCaption, 
                    vLinkDescription,
                    new System.Uri(vLinkPrevImageURL),
                    string.Empty,
                    OnFeedShareComplete
                );
        }
        else
        {
            Debug.Log(this + " RequestFeedShare | " + GetCurrentStatus() + " | 현재는 피드를 쉐어할 수 없습니다.");
        }
    }

    /// <summary>
    /// Has no status check, unlike the other requests.
    /// </summary>
    public void RequestAppInvite()
    {
        FB.Mobile.AppInvite(new System.Uri(vFaceBookAppURL),
                            new System.Uri(vLinkPrevImageURL),
                            OnAppInviteComplete);
    }

    /// <summary>
    /// pFriendsID is passed as the recipient list; OnAppRequestComplete only reacts to cancellation
    /// or error.
    /// </summary>
    public void RequestAppRequest(List<string> pFriendsID)
    {
        if (GetCurrentStatus() == FaceBookStatus.LoggedIn)
        {
            FB.AppRequest(cAppRequestMessage,
                          OGActionType.SEND,
                          null, 
                          pFriendsID,
                          cAppRequestData,
                          cAppRequestTitle,
                          OnAppRequestComplete);
        }
        else
        {
            Debug.Log(this + " RequestAppRequest | " + GetCurrentStatus() + " | 현재는 게임요청을 할 수 없습니다.");
        }
    }

    /// <summary>
    /// An empty pNext requests the first page with cFriendlistQuery, and any other value is sent as
    /// the Graph path itself. A null pNext throws at Equals.
    /// </summary>
    public void RequestFriendList(string pNext)
    {
        if (GetCurrentStatus() == FaceBookStatus.LoggedIn)
        {
            if (pNext.Equals(string.Empty) == true)
            {
                FB.API(cFriendlistQuery, HttpMethod.GET, OnFriendListComplete);
            }
            else
            {
                FB.API(pNext, HttpMethod.GET, OnFriendListComplete);
            }
        }
        else
        {
            Debug.Log(this + " RequestFriendList | " + GetCurrentStatus() + " | 현재는 친구목록을 조회 할 수 없습니다.");
        }
    }

    /// <summary>
    /// Does nothing at all when the SDK is not initialized.
    /// </summary>
    public void RequestRefreshAccessToken()
    {
        if (GetCurrentStatus() != FaceBookStatus.None)
        {
            FB.Mobile.RefreshCurrentAccessToken(OnRefreshAccessTokenComplete);
        }
    }

    private void OnFeedShareComplete(IShareResult pResult)
    {
        OnFeedShareCallback(pResult);
    }

    private void OnLoginComplete(ILoginResult pResult)
    {
        OnLoginCallback(pResult);
    }

    /// <summary>
    /// Counts as success only when the request is not cancelled and has no error; otherwise it
    /// logs.
    /// </summary>
    private void OnFriendListComplete(IGraphResult pResult)
    {
        if (pResult.Cancelled == false && pResult.Error == null)
        {
        }
        else
        {
            Debug.Log(this + " OnFriendListComplete | 친구목록 조회가 취소되었습니다.");
        }
    }

    private void OnAppRequestComplete(IAppRequestResult pResult)
    {
        if (pResult.Cancelled == false && pResult.Error == null)
        {

        }
        else
        {
            Debug.Log(this + " OnAppRequestComplete | 게임요청이 취소되었습니다.");
        }
    }

    private void OnGetUserInfoComplete(IGraphResult pResult)
    {
        if (pResult.Cancelled == false && pResult.Error == null)
        {

        }
        else
        {
            Debug.Log(this + " OnGetUserInfoComplete | 현재는 유저정보를 가져올수 없습니다.");
        }
    }

    private void OnRefreshAccessTokenComplete(IAccessTokenRefreshResult pResult)
    {
        OnAccessTokenRefreshCallback(pResult);
    }

    private void OnAppInviteComplete(IAppInviteResult pResult)
    {
        OnAppInviteCallback(pResult);
    }

    /// <summary>
    /// Checks the status again because this callback reports completion, not success; app
    /// activation is sent only when the SDK really ended up initialized.
    /// </summary>
    private void OnInitComplete()
    {
        if (GetCurrentStatus() == FaceBookStatus.Init || GetCurrentStatus() == FaceBookStatus.LoggedIn)
        {
            Debug.Log("FaceBook SDK 초기화");
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("FaceBook SDK 초기화를 실패했습니다.");
        }
    }

    /// <summary>
    /// The SDK passes false while its UI covers the game. A timeScale of 0 freezes time-scaled
    /// updates, and showing the game sets it to 1, not to whatever scale was in use before.
    /// </summary>
    private void OnHideUnity(bool pIsGameShown)
    {
        if (pIsGameShown == false)
        {
            Time.timeScale = 0.0f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }

        Debug.Log(this + " - OnHideUnity | isGameShown | " + pIsGameShown);
    }

    /// <summary>
    /// The login flag is read only after initialization is confirmed, so LoggedIn always means the
    /// SDK is also initialized.
    /// </summary>
    public FaceBookStatus GetCurrentStatus()
    {
        if (FB.IsInitialized == true)
        {
            if (FB.IsLoggedIn == true)
            {
                return FaceBookStatus.LoggedIn;
            }
            else
            {
                return FaceBookStatus.Init;
            }
        }
        else
        {
            return FaceBookStatus.None;
        } 
    }
}
