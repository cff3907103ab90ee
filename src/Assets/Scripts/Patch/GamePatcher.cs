using System.Collections;
using UnityEngine;

/// <summary>
/// 앱 버전 체크 : 설치된 앱 버전(Application.version)과 패치 버전 정보("a.b.c 메이저패치.마이너패치")를 비교한다.
/// </summary>
public class GamePatcher : MonoBehaviour
{
    public class VersionInfo
    {
        public int vAppVersionNumber;
        public int vAppMajorPatchVersion;
        public int vAppMinorPatchVersion;
        public string vAppVersionLabel;

        public VersionInfo(string pAppVersionText)
        {
            vAppVersionNumber = GameManager.ParseAppVersionNumber(pAppVersionText);
            vAppMajorPatchVersion = GameManager.ParseAppMajorPatchVersion(pAppVersionText);
            vAppMinorPatchVersion = GameManager.ParseAppMinorPatchVersion(pAppVersionText);
            vAppVersionLabel = GameManager.ParseAppVersionLabel(pAppVersionText);
        }
    }

    public delegate void OnVersionCheckDelegate(bool pIsLatestVersion, VersionInfo pInstalledVersionInfo, VersionInfo pPatchVersionInfo);

    /// <summary>
    /// 패치 버전 정보 텍스트 (Resources)
    /// </summary>
    public string vPatchVersionPath = "PatchVersion";

    private static GamePatcher sMain;
    public static GamePatcher main
    {
        get
        {
            if (sMain == null)
            {
                sMain = new GameObject("GamePatcher").AddComponent<GamePatcher>();
                DontDestroyOnLoad(sMain.gameObject);
            }
            return sMain;
        }
    }

    public OnVersionCheckDelegate aOnVersionCheckDelegate { get; set; }
    public VersionInfo aInstalledVersionInfo { get; private set; }
    public VersionInfo aPatchVersionInfo { get; private set; }
    public bool aIsLatestVersion { get; private set; }

    public void CheckVersion()
    {
        aInstalledVersionInfo = new VersionInfo(Application.version);
        TextAsset lPatchVersion = Resources.Load<TextAsset>(vPatchVersionPath);
        aPatchVersionInfo = lPatchVersion == null ? aInstalledVersionInfo : new VersionInfo(lPatchVersion.text.Trim());
        aIsLatestVersion = aInstalledVersionInfo.vAppVersionNumber == aPatchVersionInfo.vAppVersionNumber
            && (aInstalledVersionInfo.vAppMajorPatchVersion > aPatchVersionInfo.vAppMajorPatchVersion
                || (aInstalledVersionInfo.vAppMajorPatchVersion == aPatchVersionInfo.vAppMajorPatchVersion
                    && aInstalledVersionInfo.vAppMinorPatchVersion >= aPatchVersionInfo.vAppMinorPatchVersion));
        Debug.Log("GamePatcher : installed " + Application.version + " patch " + (lPatchVersion == null ? "-" : lPatchVersion.text.Trim()) + " latest " + aIsLatestVersion);

        if (aOnVersionCheckDelegate != null)
        {
            aOnVersionCheckDelegate(aIsLatestVersion, aInstalledVersionInfo, aPatchVersionInfo);
        }
    }

    /// <summary>
    /// 데이터 시트는 앱과 함께 설치되므로 받을 것이 없다.
    /// </summary>
    public IEnumerator PatchDataSheets()
    {
        yield return null;
    }
}
