/*
 * Drives the startup version check. Awake hides both update pop-ups, and OnEnable subscribes to
 * GamePatcher's version-check callback before Start triggers CheckVersion. The callback then loads
 * the loading scene, shows the forced or optional app-update pop-up, or patches data sheets first.
 * OnCallAppPatch opens the Android update URL, and OnCancelAppPatch continues to the loading
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PatchControl : MonoBehaviour
{
    public GameObject popUp_UpdateChoice;
    public GameObject popUp_UpdateCompulsory;
    public string vLoadingSceneName = "Loading";
    public bool vLogPatchResult = true;

    void Awake()
    {
        popUp_UpdateCompulsory.SetActive(false);
        popUp_UpdateChoice.SetActive(false);
    }

    void Start()
    {
        GamePatcher.main.CheckVersion();
    }

    void OnEnable()
    {
        GamePatcher.main.aOnVersionCheckDelegate += _OnVersionCheck;
    }

    void OnDisable()
    {
        // The null check lets this component be disabled when no patcher instance exists.
        if (GamePatcher.main != null)
        {
            GamePatcher.main.aOnVersionCheckDelegate -= _OnVersionCheck;
        }
    }

    public void OnCallAppPatch()
    {
        Application.OpenURL(GameConfig.get.aUpdateUrlAndroid);
    }

    public void OnCancelAppPatch()
    {
        SceneManager.LoadScene(vLoadingSceneName);
    }

    void _OnVersionCheck(bool pIsLatestVersion, GamePatcher.VersionInfo pInstalledVersionInfo, GamePatcher.VersionInfo pPatchVersionInfo)
    {
        if (pIsLatestVersion)
        {
            if (vLogPatchResult)
            {
                Debug.LogWarning("[INFO] version check ok");
            }
            SceneManager.LoadScene(vLoadingSceneName);
        }
        else
        {
            // The checks run in order: a lower installed major version forces an update, a lower
            // minor version offers one, any other app version number difference just continues,
            // and equal versions mean only the data sheets are outdated. For example, installed
            // major 1, minor 3 against patch major 1, minor 4 opens the optional pop-up.
            if (pInstalledVersionInfo.vAppMajorPatchVersion < pPatchVersionInfo.vAppMajorPatchVersion)
            {
                Debug.LogWarning("[INFO] app major version changed");
                _OpenForcedAppPatchWindow();
            }
            else if (pInstalledVersionInfo.vAppMinorPatchVersion < pPatchVersionInfo.vAppMinorPatchVersion)
            {
                Debug.LogWarning("[INFO] app minor version changed");
                _OpenOptionalAppPatchWindow();
            }
            else if (pInstalledVersionInfo.vAppVersionNumber != pPatchVersionInfo.vAppVersionNumber)
            {
                Debug.LogWarning("[INFO] app version changed");
                SceneManager.LoadScene(vLoadingSceneName);
            }
            else
            {
                Debug.LogWarning("[INFO] data sheets patch required");
                StartCoroutine(_PatchDataSheets());
            }
        }
    }

    void _OpenForcedAppPatchWindow()
    {
        popUp_UpdateCompulsory.SetActive(true);
    }

    void _OpenOptionalAppPatchWindow()
    {
        popUp_UpdateChoice.SetActive(true);
    }

    System.Collections.IEnumerator _PatchDataSheets()
    {
        // Waits for the patcher's data sheet coroutine to finish before switching scenes.
        yield return StartCoroutine(GamePatcher.main.PatchDataSheets());

        SceneManager.LoadScene(vLoadingSceneName);
    }
}
