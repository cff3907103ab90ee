/*
 * Logs an attendance-banner analytics event on release, then opens vURL with the system's default
 * handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonBanner : ButtonMain
{
    public string vURL;

    protected override void ButtonAction()
    {
        GameManager.main.vAnalytics.LogAttendanceBanner();
        Application.OpenURL(vURL);
    }
}
