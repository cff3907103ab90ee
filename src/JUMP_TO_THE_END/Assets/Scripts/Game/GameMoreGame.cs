/*
 * Fetches a list of promoted apps with store links from a remote service and prepares their images
 * for display. Start runs one coroutine that waits for a connection and a login id, sends a
 * registration request, then downloads a JSON list and parses each item into MoreGameInfo. After
 * that it loads each image and icon from a temp-folder cache or the network. Each step sets its
 * own flag only when it completes, so another run skips finished steps. When all steps are done,
 * aIsValid turns true and aOnMoreGameDownloadedDelegate is invoked, while a separate timer
 * coroutine calls and clears the movie-end callbacks after a delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CombatJson;

public class GameMoreGame : MonoBehaviour
{
	/// <summary>
	/// The login request is a prefix, then the login id, then the app-id parameter and the app id;
	/// vMoreGameServer chooses between the Develop and Live sets.
	/// </summary>
	private static readonly string cLoginApiMemberIdPrefix_Develop	= "http://more-dev.example/:more_Web/setUserApp?member_id=";
	private static readonly string cLoginApiMemberIdPrefix_Live = "http://more-api.example/:more_Web/setUserApp?member_id=";
	private static readonly string cLoginApiAppIdPrefix_Develop      = "&app_id=";
	private static readonly string cLoginApiAppIdPrefix_Live    = "&app_id=";

	/// <summary>
	/// The list request appends the locale, a fixed adset type and the member id after the app id.
	/// </summary>
	private static readonly string cDownloadApiAppIdPrefix_Develop	= "http://more-dev.example/:more_Web/index?app_id=";
	private static readonly string cDownloadApiAppIdPrefix_Live	= "http://more-api.example/:more_Web/index?app_id=";
    private static readonly string cDownloadApiLocalePrefix  =     "&locale=";
    private static readonly string cDownloadApiAdsetTypePrefix  =    "&adset_type=";
    private static readonly string cDownloadApiMemberIdPrefix   =  "&member_id=";

    public GameManager                  vManager;

    public GameJumpBanner               vJumpBanner;

    public enum MoreGameServer
    {
        Develop,      //개발서버
        Live,         //운영서버
    }
    /// <summary>
    /// Any value other than Live selects the Develop addresses.
    /// </summary>
    public MoreGameServer               vMoreGameServer = MoreGameServer.Live;

    /// <summary>
    /// One promoted entry built from a content_list item; its textures stay null until
    /// _LoadTextureFire fills them, and also if loading fails.
    /// </summary>
    [Serializable]
    public class MoreGameInfo
    {
		public int						vAppId;
		public int						vMaterialId;
		public LobbyMoreGamePanel.PanelType			vPanelType;
        public MovieType                vMovieType;
        public string                   vMovieUrl;
        public string                   vImageUrl;
        public string                   vIconUrl;
        public string                   vAndroidLinkUrl;
		public string                   vAppleLinkUrl;
        public Texture2D                vImageTexture;
        public Texture2D                vIconTexture;
    }
    public List<MoreGameInfo>           vMoreGameInfoList;
    public delegate void                OnMoreGameDownloadedDelegate();

    /// <summary>
    /// True only after every step of the download coroutine has finished.
    /// </summary>
    public bool                         aIsValid { get; private set; }
    public OnMoreGameDownloadedDelegate aOnMoreGameDownloadedDelegate { get; set; }

    public string                       aJumpArenaBannerUrl { get { return "https://play.google.com/store/apps/details?id=com.example.game.jumppvp"; } }


    /// <summary>
    /// Progress flags; each is set after its step completes, so a rerun of the coroutine resumes at
    /// the first unfinished step.
    /// </summary>
    bool                                mIsLogin                        = false;
    bool                                mIsDownloadedList               = false;
    bool                                mIsDownloadedResources          = false;

    public enum MovieType
    {
        None,
        Stream,
        Youtube,
    }

    public delegate void                OnMoreGameMovieEndedDelegate();
    public OnMoreGameMovieEndedDelegate aOnMoreGameMovieEndedDelegate { get; set; }

    private enum MoreGameResourceType
    {
        Image,
        Icon
    }

	void Awake()
	{
		if (vManager == null)
		{
            Debug.LogError("vManager is empty - " + this);
		}

        vMoreGameInfoList = new List<MoreGameInfo>();

        mIsLogin = false;
        mIsDownloadedList = false;
        mIsDownloadedResources = false;
        aIsValid = false;
    }


    void Start()
    {
        // Starts the download only if it has not already completed.
        if (aIsValid == false)
            StartCoroutine(_DownloadMoreGameInfo());
    }

    /// <summary>
    /// Delegates accumulate, and each call starts its own timer; the first timer to expire invokes
    /// every delegate registered so far and clears them, so later timers find nothing to call.
    /// </summary>
    public void RegisterMovieEndEvent(OnMoreGameMovieEndedDelegate pOnMoreGameMovieEndedDelegate, float pWaitingDelay)
    {
        aOnMoreGameMovieEndedDelegate += pOnMoreGameMovieEndedDelegate;
        StartCoroutine(_WaitMovieEnd(pWaitingDelay));
    }

    IEnumerator _DownloadMoreGameInfo()
    {
		// Polls once per frame until airplane mode is off, the HTTP network reports a connection
		// and a login id exists.
		while (GameManager.main.aIsAirplaneModeOn || (GameManager.main.vHttpNetwork.aIsConnected == false || string.IsNullOrEmpty(vManager.vSelleDor.aLoginId)))
        {
            yield return null;
        }

        if(mIsLogin == false)
        {
			string lLoginRequestString = (vMoreGameServer != MoreGameServer.Live ? (cLoginApiMemberIdPrefix_Develop + vManager.vSelleDor.aLoginId + cLoginApiAppIdPrefix_Develop + vManager.vSelleDor.aAppId) : (cLoginApiMemberIdPrefix_Live + vManager.vSelleDor.aLoginId + cLoginApiAppIdPrefix_Live + vManager.vSelleDor.aAppId));
			using (var lLoginRequest = new WWW(lLoginRequestString))
            {
                yield return lLoginRequest;

                // A failed request ends the coroutine with mIsLogin and aIsValid still false, so
                // the downloaded callback is not invoked.
                if (lLoginRequest.error != null)
                {
                    yield break;
                }
            }

            mIsLogin = true;
        }

        if(mIsDownloadedList == false)
        {
            string lInfoRequestString = (vMoreGameServer != MoreGameServer.Live ? (cDownloadApiAppIdPrefix_Develop + vManager.vSelleDor.aAppId + cDownloadApiLocalePrefix + vManager.vSelleDor.aLocale + cDownloadApiAdsetTypePrefix + "MC" + cDownloadApiMemberIdPrefix + vManager.vSelleDor.aLoginId) : (cDownloadApiAppIdPrefix_Live + vManager.vSelleDor.aAppId + cDownloadApiLocalePrefix + vManager.vSelleDor.aLocale + cDownloadApiAdsetTypePrefix + "MC" + cDownloadApiMemberIdPrefix + vManager.vSelleDor.aLoginId));
            string lInfoJsonString;
            using (var lInfoRequest = new WWW(lInfoRequestString))
            {
                yield return lInfoRequest;

                if (lInfoRequest.error != null)
                {
                    yield break;
                }

                // Turns escaped slashes written as "\/" into "/" before parsing.
                lInfoJsonString = lInfoRequest.text.Replace("\\/", "/");
            }
            try
            {
                JSONObject lInfoJson = new JSONObject(lInfoJsonString);
                JSONObject lInfoList = lInfoJson["content_list"];

                // Cleared only after a successful response, so a failed request keeps any earlier
                // list.
                vMoreGameInfoList.Clear();
                for (int i = 0; i < lInfoList.Count; ++i)
				{                                                                              
                    JSONObject lInfoEach = lInfoList.list[i];

                    MoreGameInfo lMoreGameInfo = new MoreGameInfo();

					lMoreGameInfo.vAppId = (int)lInfoEach["app_id"].n;
					lMoreGameInfo.vMaterialId = (int)lInfoEach["material_id"].n;
					string lPanelTypeString = lInfoEach["link_text"].s;
					// Matching is case-insensitive, so "Download" and "DOWNLOAD" both select the
					// download panel.
					if(lPanelTypeString.ToLower() == "download")
					{
						lMoreGameInfo.vPanelType = LobbyMoreGamePanel.PanelType.Download;
					}
					else if( lPanelTypeString.ToLower() == "comingsoon" || lPanelTypeString.ToLower() == "coming soon"|| lPanelTypeString.ToLower() == "commingsoon" || lPanelTypeString.ToLower() == "comming soon")
					{
						lMoreGameInfo.vPanelType = LobbyMoreGamePanel.PanelType.CommingSoon;
					}
					else
					{
						// Any other text, including an empty one, gives a link panel.
						lMoreGameInfo.vPanelType = LobbyMoreGamePanel.PanelType.Link;
					}
					string lInfoTypeString = lInfoEach["material_type"].s;
                    // "mov" and "you" are the only material types that carry a movie; any other
                    // type clears the movie URL.
                    if (lInfoTypeString == "mov")
                    {
                        lMoreGameInfo.vMovieType = MovieType.Stream;
                        lMoreGameInfo.vMovieUrl = lInfoEach["material_link"].s;
                    }
                    else if (lInfoTypeString == "you")
                    {
                        lMoreGameInfo.vMovieType = MovieType.Youtube;
                        lMoreGameInfo.vMovieUrl = lInfoEach["material_link"].s;
                    }
                    else
                    {
                        lMoreGameInfo.vMovieType = MovieType.None;
                        lMoreGameInfo.vMovieUrl = string.Empty;
                    }

					lMoreGameInfo.vImageUrl = lInfoEach["thumbnail_url"].s;
                    lMoreGameInfo.vIconUrl = lInfoEach["icon_url"].s;

                    lMoreGameInfo.vAndroidLinkUrl = lInfoEach["link_url_aos"].s;
					lMoreGameInfo.vAppleLinkUrl = lInfoEach["link_url_ios"].s;

                    vMoreGameInfoList.Add(lMoreGameInfo);
				}
            }
            catch (Exception e)
            {
                // A malformed item stops parsing; entries added before it stay in the list, and
                // the step is still marked done below.
                Debug.LogError("_DownloadMoreGameInfo() error:" + e);
            }

            mIsDownloadedList = true;
		}

		if(mIsDownloadedResources == false)
		{
			for(int iInfo = 0; iInfo < vMoreGameInfoList.Count; ++iInfo)
			{
                MoreGameInfo lMoreGameInfo = vMoreGameInfoList[iInfo];
                if (string.IsNullOrEmpty(lMoreGameInfo.vImageUrl) == false)
                {
                    // Resources load one at a time; each yield waits for the nested coroutine to
                    // finish.
                    yield return StartCoroutine(_LoadTextureFire(lMoreGameInfo, vMoreGameInfoList[iInfo].vImageUrl, MoreGameResourceType.Image));
                }
				if (string.IsNullOrEmpty(lMoreGameInfo.vIconUrl) == false)
				{
					yield return StartCoroutine(_LoadTextureFire(lMoreGameInfo, vMoreGameInfoList[iInfo].vIconUrl, MoreGameResourceType.Icon));
				}
			}

			mIsDownloadedResources = true;
		}

        // Reached only when every step succeeded in this run or was already done.
        aIsValid = true;
        if (aOnMoreGameDownloadedDelegate != null)
            aOnMoreGameDownloadedDelegate();
    }

    IEnumerator _LoadTextureFire(MoreGameInfo pMoreGameInfo, string pResourceUrl, MoreGameResourceType pResourceType)
    {
        // The cache key is the last path segment, so "a/b/icon.png" is stored as icon.png in the
        // temporary cache folder, and two URLs ending in the same name share one file.
        string[] lUrlTokens     = pResourceUrl.Split('/');
        string lImageName       = lUrlTokens[lUrlTokens.Length - 1];
        string lImageFilePath   = Application.temporaryCachePath + "/" + lImageName;

        Texture2D lTexture      = null;
        if (File.Exists(lImageFilePath))
        {
            byte[] lByteArray = File.ReadAllBytes(lImageFilePath);
            // A 2x2 placeholder that LoadImage resizes to the decoded image.
            lTexture = new Texture2D(2, 2);
            lTexture.LoadImage(lByteArray);
        }
        else
        {
            using (WWW      lWWW = new WWW(pResourceUrl))
            {
                yield return lWWW;

                if (lWWW.error != null)
                {
                    Debug.LogError("lWWW.error=" + lWWW.error);
                }
				else
				{
					lTexture = lWWW.texture;
				}
            }

            // Re-encoded as PNG before saving under the same file name, whatever the downloaded
            // format.
            if (lTexture != null)
            {
                try
                {
                    byte[] lByteArray = lTexture.EncodeToPNG();
                    File.WriteAllBytes(lImageFilePath, lByteArray);
                }
                catch (Exception e)
                {
                    // A failed write only loses the cached copy; the downloaded texture is still
                    // used.
                    Debug.LogError("_LoadTextureFire() error:" + e);
                }
            }
        }

        // On a download error the texture stays null, and that null is stored.
        if (pResourceType == MoreGameResourceType.Image)
            pMoreGameInfo.vImageTexture = lTexture;
        else if (pResourceType == MoreGameResourceType.Icon)
            pMoreGameInfo.vIconTexture = lTexture;
    }

    IEnumerator     _WaitMovieEnd(float pWaitingDelay)
    {
        // Uses real time, so the wait is not affected by Time.timeScale.
        float lWaitTime = Time.realtimeSinceStartup + pWaitingDelay;
        while (Time.realtimeSinceStartup < lWaitTime)
        {
            yield return null;
        }

        if (aOnMoreGameMovieEndedDelegate != null)
        {
            // Runs every registered delegate and then clears them, so each fires once.
            aOnMoreGameMovieEndedDelegate();
            aOnMoreGameMovieEndedDelegate = null;
        }
    }
}
