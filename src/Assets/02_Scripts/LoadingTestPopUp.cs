// ----------------------------------------------------------------------
//  LoadingTestPopUp.cs
// ----------------------------------------------------------------------

using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using SelleDor;

using S2STimeTracker;

/// <summary>
/// Debug log panel: while it is enabled, the button that opens it is hidden, and disabling the
/// panel shows the button again.
/// </summary>
public class LoadingTestPopUp : MonoBehaviour
{
    private const float cUpdateLoginInputDelay = 1.0f;

    public Text vLogText;

    public GameObject vPopUpOpenButton = null;


    void Awake()
    {
        if (vLogText == null)
            Debug.Log("vLogText is empty - " + this);

        if (vPopUpOpenButton == null)
            Debug.Log("vPopUpOpenButton is empty - " + this);


        ClearLog();
    }

    void OnEnable()
    {
        vPopUpOpenButton.SetActive(false);
    }

    void OnDisable()
    {
        vPopUpOpenButton.SetActive(true);
    }


    public void ClearLog()
    {
        vLogText.text = string.Empty;
    }

    /// <summary>
    /// Appends without a separator, so callers supply their own line breaks.
    /// </summary>
    public void PrintLog(string pLog)
    {
        vLogText.text += pLog;
    }
}
