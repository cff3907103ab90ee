// ----------------------------------------------------------------------
//  TitleLocalizing.cs
//
//  change logo
// ----------------------------------------------------------------------

using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using SelleDor;

using S2STimeTracker;

/// <summary>
/// Each time it is enabled, shows exactly one of three logos, chosen from the saved language
/// preference or, when none is saved, from the system language.
/// </summary>
public class TitleLocalizing : MonoBehaviour
{

    public GameObject vLogoObject = null;
    public GameObject vLogoObject_cn = null;
    public GameObject vLogoObject_tw = null;

    void Awake()
    {
        if (vLogoObject == null)
            Debug.Log("vLogoObject is empty - " + this);
        if (vLogoObject_cn == null)
            Debug.Log("vLogoObject_cn is empty - " + this);
        if (vLogoObject_tw == null)
            Debug.Log("vLogoObject_tw is empty - " + this);
    }


    void OnEnable()
    {
        UpdateLogo();
    }

    public void UpdateLogo()
    {

        // An empty stored value counts as no preference.
        string curLocalizingLanguage = PlayerPrefs.GetString(cLocalizingLanguagePrefKey, string.Empty);

        if (string.IsNullOrEmpty(curLocalizingLanguage) == true)
        {
            // Only the two Chinese system languages get their own logo; every other language falls
            // back to English.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.ChineseSimplified:
                    curLocalizingLanguage = "ChineseSimplified";
                    break;
                case SystemLanguage.ChineseTraditional:
                    curLocalizingLanguage = "ChineseTraditional";
                    break;
                default:
                    curLocalizingLanguage = "English";
                    break;
            }
        }

        GameObject targetObj = null;
        // Case-sensitive comparison; any saved value other than the two Chinese names, e.g.
        // "Korean", selects the default logo.
        if (string.Compare(curLocalizingLanguage, "ChineseSimplified") == 0)
        {
            targetObj = vLogoObject_cn;
        }
        else if (string.Compare(curLocalizingLanguage, "ChineseTraditional") == 0)
        {
            targetObj = vLogoObject_tw;
        }
        else
        {
            targetObj = vLogoObject;
        }

        // Each logo is active only if it is the target, so the other two are switched off.
        vLogoObject.SetActive(vLogoObject == targetObj);
        vLogoObject_cn.SetActive(vLogoObject_cn == targetObj);
        vLogoObject_tw.SetActive(vLogoObject_tw == targetObj);

    }


    /// <summary>
    /// PlayerPrefs key holding the name of the chosen language.
    /// </summary>
    private static readonly string cLocalizingLanguagePrefKey = "LocalizingLanguage";

}
