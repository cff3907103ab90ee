/*
 * Shows a launch screen once: on first start it translates the listed UI Text and UILabel contents
 * through a LocalizingTable and waits for LaunchGame, which asks for any missing Android
 * permissions, stores a PlayerPrefs flag and loads the game scene. On later starts Awake finds the
 * flag and loads that scene at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using SelleDor.Unity;
using SelleDor.Unity.Constants.Android;

public class LaunchControl : MonoBehaviour {
    /** Please add the fonts to this list, which listed needle to UILable not Text */
    public Text[] vLocalizingTexts;
    public UILabel[] vLocalizingLabels;

    /** Please change the localizing filename, another scene's localizing file */
    public string vLocalizingTablePath = "LaunchLocalizingTableCSV";
    public string vGameSceneName = "Patch";

    /// <summary>
    /// Awake only checks whether this key exists; the stored value is never read.
    /// </summary>
    private static readonly string cLaunchHistroyPrefKey = "LaunchHistory";

    private LocalizingTable mLocalizingTable;

    private void Awake()
    {
        if (PlayerPrefs.HasKey(cLaunchHistroyPrefKey))
        {
            SceneManager.LoadScene(vGameSceneName);
        }
        else
        {
            mLocalizingTable = new LocalizingTable(vLocalizingTablePath);
            // The table is created only on this branch, and UpdateLocalizingAssets reads it.
            UpdateLocalizingAssets();
        }
    }

    /** If you change the scene, You should call this method */
    public void UpdateLocalizingAssets()
    {
        for (int i = 0; i < vLocalizingTexts.Length; i++)
        {
            if (vLocalizingTexts[i] != null)
                vLocalizingTexts[i].text = mLocalizingTable.GetLocalizingText(vLocalizingTexts[i].text);
        }

        for (int i = 0; i < vLocalizingLabels.Length; i++)
        {
            if (vLocalizingLabels[i] != null)
                vLocalizingLabels[i].text = mLocalizingTable.GetLocalizingText(vLocalizingLabels[i].text);
        }
    }

    public void LaunchGame()
    {
        GrantPermissions();

        // Once saved, the next Awake skips localization and goes straight to the game scene.
        PlayerPrefs.SetString(cLaunchHistroyPrefKey, "Launched");
        SceneManager.LoadScene(vGameSceneName);
    }

    public void GrantPermissions()
    {
        PPUtils.Log("PP::GrantPermissions");

        Permission[] denieds = PPPlugController.Instance.HasPermissions(new Permission[] { Permission.WRITE_EXTERNAL_STORAGE, Permission.GET_ACCOUNTS });

        // Only permissions reported as denied are requested, and either result is just logged.
        if (denieds.Length > 0)
        {
            PPPlugController.Instance.GrantPermissions(denieds, new PPEventHandler((string msg) =>
            {
                PPUtils.Log("GrantPermissions succ: ", msg);
            }, (string msg) =>
            {
                PPUtils.Log("GrantPermissions fail: ", msg);
            }));
        }
    }
}
