using System;
using System.Collections;

using UnityEngine;

using static GameNetworkProtocol;

#if UNITY_EDITOR
using UnityEditor;
#endif


public class GameJumpBanner : MonoBehaviour
{

    public enum MoreGameServer
    {
        Develop = 0,
        Live,
    }

    //-----------------------------------------------------------------------
    public delegate void OnMoreGameDownloadedDelegate();

    //-----------------------------------------------------------------------
    public MoreGameServer vMoreGameServer = MoreGameServer.Live;

    private static readonly string cLoginApiMemberIdPrefix_Develop = "http://moregames-dev.example/:more_Web/setUserApp?member_id=";
    private static readonly string cLoginApiMemberIdPrefix_Live = "http://moregames-api.example/:more_Web/setUserApp?member_id=";
    private static readonly string cLoginApiAppIdPrefix_Develop = "&app_id=";
    private static readonly string cLoginApiAppIdPrefix_Live = "&app_id=";

    private static readonly string cDownloadApiAppIdPrefix_Develop = "http://moregames-dev.example/:more_Web/index?app_id=";
    private static readonly string cDownloadApiAppIdPrefix_Live = "http://moregames-api.example/:more_Web/index?app_id=";
    private static readonly string cDownloadApiLocalePrefix = "&locale=";
    private static readonly string cDownloadApiAdsetTypePrefix = "&adset_type=";
    private static readonly string cDownloadApiMemberIdPrefix = "&member_id=";
    //-----------------------------------------------------------------------

    public GameManager vManager;

    public BannerInfo aBannerInfo = null;

    public bool aIsShowBanner = false;

    //-----------------------------------------------------------------------
    public bool aIsValid { get; private set; }

    private bool mIsLogin = false;
    private bool mIsDownloadedList = false;
    private bool mIsDownloadedResources = false;

    //-----------------------------------------------------------------------
    void Awake()
    {
        if (vManager == null) Debug.LogError("vManager is empty - " + this);

        aBannerInfo = null;
        mIsLogin = false;
        mIsDownloadedList = false;
        mIsDownloadedResources = false;
        aIsValid = false;
    }

    //-----------------------------------------------------------------------
    void Start()
    {
        if (!aIsValid)
        {
            StartCoroutine(_DownloadMoreGameInfo());
        }

    }

    //-----------------------------------------------------------------------
    public bool IsReadyBanner()
    {
        return ((aIsShowBanner==false) && mIsDownloadedResources == true && aBannerInfo != null && aBannerInfo.vImageTexture != null);
    }

    //-----------------------------------------------------------------------
    public void SetBannerState()
    {
        aIsShowBanner = true;
    }

    //-----------------------------------------------------------------------
    public bool IsBannerListDownload()
    {
        return mIsDownloadedList;
    }

    //-----------------------------------------------------------------------
    private IEnumerator _DownloadMoreGameInfo()
    {
        while (GameManager.main.aIsAirplaneModeOn ||
            (GameManager.main.vHttpNetwork.aIsConnected == false) ||
                string.IsNullOrEmpty(vManager.vSelleDor.aLoginId))
        {
            yield return null;
        }

        if (!mIsDownloadedList)
        {
            yield return StartCoroutine(_DownLoadBannerList(vManager.vSelleDor.aGDPRLocale));
        }
        
        if (!mIsDownloadedList)
        {
            yield return StartCoroutine(_DownLoadBannerList("GO"));
        }

        if (!mIsDownloadedResources)
        {
            if (aBannerInfo != null && !string.IsNullOrEmpty(aBannerInfo.vImageUrl))
            {
                yield return StartCoroutine(_LoadTextureFire(aBannerInfo, aBannerInfo.vImageUrl));
            }
            mIsDownloadedResources = true;
        }

        aIsValid = true;
    }
    //-----------------------------------------------------------------------
    private IEnumerator _LoadTextureFire(BannerInfo pMoreGameInfo, string pResourceUrl)
    {
        string[] lUrlTokens = pResourceUrl.Split('/');
        string lImageName = lUrlTokens[lUrlTokens.Length - 1];
        string lImageFilePath = Application.temporaryCachePath + "/" + lImageName;

        Texture2D lTexture = null;

        if (System.IO.File.Exists(lImageFilePath) == true)
        {
            // 캐쉬에서 로딩함
            byte[] lImageData = System.IO.File.ReadAllBytes(lImageFilePath);
            lTexture = new Texture2D(2, 2);
            lTexture.LoadImage(lImageData);
        }
        else
        {
            // 웹에서 로딩
            using (WWW lWWW = new WWW(pResourceUrl))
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

            if (lTexture != null)
            {
                try
                {
                    // 캐쉬에 저장
                    byte[] lImageData = lTexture.EncodeToPNG();
                    System.IO.File.WriteAllBytes(lImageFilePath, lImageData);
                }
                catch (System.Exception e)
                {
                    Debug.LogError("_LoadTextureFire() error:" + e);
                }
            }
        }

        pMoreGameInfo.vImageTexture = lTexture;
    }
    //-----------------------------------------------------------------------
    private IEnumerator _DownLoadBannerList(string pTargetLocale)
    {
        if (!mIsDownloadedList)
        {
            int lTargetAppId = GameConfig.@get.aJumpArenaBannerAndroidAppId;

            string lInfoRequestString = (vMoreGameServer == MoreGameServer.Live ? cDownloadApiAppIdPrefix_Live : cDownloadApiAppIdPrefix_Develop) + lTargetAppId.ToString() + cDownloadApiLocalePrefix + pTargetLocale + cDownloadApiAdsetTypePrefix + "MC" + cDownloadApiMemberIdPrefix + vManager.vSelleDor.aLoginId;

            string lInfoJsonString = "";

            using (WWW lInfoRequest = new WWW(lInfoRequestString))
            {
                // 성공, 실패에 상관없이 일단 대기한다.
                yield return lInfoRequest;

                if (lInfoRequest.error != null)
                {
#if !UNITY_5_4_OR_NEWER
            Debug.LogWarning(lInfoRequest.error);
#endif
                    yield break;
                }

                lInfoJsonString = lInfoRequest.text.Replace("\\/", "/");
            }

            try
            {
                var lInfoJson = new CombatJson.JSONObject(lInfoJsonString);

                var lItemList = lInfoJson["content_list"];
                if (lItemList.Count != 1)
                {
                    yield break;
                }

                for (int iItemIndex = 0; iItemIndex < lItemList.Count; ++iItemIndex)
                {
                    var lItem = lItemList.list[iItemIndex];

                    this.aBannerInfo = new BannerInfo();
                    aBannerInfo.vAppId = (int)lItem["app_id"].n;
                    aBannerInfo.vMaterialId = (int)lItem["material_id"].n;
                    aBannerInfo.vPanelType = LobbyMoreGamePanel.PanelType.Link;
                    aBannerInfo.vImageUrl = lItem["thumbnail_url"].s;
                    aBannerInfo.vAndroidLinkUrl = lItem["link_url_aos"].s;
                    aBannerInfo.vAppleLinkUrl = lItem["link_url_ios"].s;
                }
                mIsDownloadedList = true;
            }
            catch (Exception lException)
            {
                Debug.LogError("_DownloadMoreGameInfo() error:" + lException);
            }
        }
    }

    //-----------------------------------------------------------------------
    [Serializable]
    public class BannerInfo
    {
        public int vAppId;
        public int vMaterialId;

        public LobbyMoreGamePanel.PanelType vPanelType;

        public string vImageUrl;

        public string vAndroidLinkUrl;
        public string vAppleLinkUrl;

        public Texture2D vImageTexture;
        public Texture2D vIconTexture;
    }

    //-----------------------------------------------------------------------
    private enum MoreGameResourceType
    {
        Image = 0,
        Icon,
    }
}
