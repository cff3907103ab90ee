/*
 * Builds local push notifications from LocalPushConfig target days and localized text, then
 * registers them with PPPlugController as alarms when the app loses focus or quits. A PlayerPrefs
 * flag behind aIsPushAllow decides whether anything is scheduled. LocalNotificationInfo holds each
 * entry's text, colors and day, hour and minute offsets, turns itself into a JSON payload and
 * computes its delay from now. Init_Notification runs from Awake and fills the list that
 * SetNotification reads, so the list stays empty until it has run.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using SelleDor.Unity;
using LibShare;

public class LocalNotificationMgr : MonoBehaviour
{
    /// <summary>
    /// Filled by Init_Notification with ids 1 to N in target-day order, so rebuilding gives the
    /// same ids again.
    /// </summary>
    private List<LocalNotificationInfo> mNotiInfoList = new List<LocalNotificationInfo>();
    private const string cLocalPushAllow = "LOCAL_PUSH_ALLOW";

    /// <summary>
    /// Stored as an int under cLocalPushAllow. Any nonzero value reads as true, and a key that was
    /// never written reads as 0, so pushes stay off until set. The setter writes only 1 or 0.
    /// </summary>
    public bool aIsPushAllow
    {
        get
        {
            int flag = PlayerPrefs.GetInt(cLocalPushAllow, 0);
            bool value;

            if (flag == 0)
            {
                value = false;
            }
            else
            {
                value = true;
            }
            

            return value;
        }
        set
        {
            int flag;
            if (value)
            {
                flag = 1;
            }
            else
            {
                flag = 0;
            }


            PlayerPrefs.SetInt(cLocalPushAllow, flag);
        }
    }

    void Awake()
    {
        Init_Notification();
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Acts only on losing focus, for example when the app goes to the background, so alarms
        // are registered as the player leaves.
        if (!focusStatus)
        {
            CancelAllNotification();
            SetNotification();
        }
    }

    void OnApplicationQuit()
    {
        CancelAllNotification();
        SetNotification();
    }

    public void Init_Notification()
    {
        // Clearing first keeps repeated calls from adding duplicate entries.
        mNotiInfoList.Clear();

        List<int> listTargetDays = LocalPushConfig.get.aListTargetDays;

        for (int i = 0; i < listTargetDays.Count; ++i)
        {
            LocalNotificationInfo notiInfo = new LocalNotificationInfo();
            notiInfo.id = i + 1;

            // Only a target day of exactly 1 gets the "today" texts; every other value, including
            // 0, gets the "next days" texts.
            if (listTargetDays[i] == 1)
            {
                notiInfo.title = LocalizingTable.get.GetLocalizingText("Local_Push_Title_Today");
                notiInfo.body = LocalizingTable.get.GetLocalizingText("Local_Push_Content_Today");
            }
            else
            {
                notiInfo.title = LocalizingTable.get.GetLocalizingText("Local_Push_Title_NextDays");
                notiInfo.body = LocalizingTable.get.GetLocalizingText("Local_Push_Content_NextDays");
            }


            notiInfo.title_color = LocalPushConfig.get.aTitleFontColor;
            notiInfo.content_color = LocalPushConfig.get.aContentFontColor;
            notiInfo.noti_bg_color = LocalPushConfig.get.aContentBGColor;
            notiInfo.noti_bg_image_url = LocalPushConfig.get.aContentExpandImgURL;
            notiInfo.day = listTargetDays[i];
            notiInfo.hour = LocalPushConfig.get.aTargetHour;
            notiInfo.min = LocalPushConfig.get.aTargetMin;

            mNotiInfoList.Add(notiInfo);
        }

        // Sent to the plugin unconditionally, separate from the aIsPushAllow preference, which
        // SetNotification checks on its own.
        PPPlugController.Instance.SetLocalPushAllow(true);
    }

    public void SetNotification()
    {
        Logger.Log("SetNotification!!!!!!!!!!!!!!!!!! " + aIsPushAllow);

        if (!aIsPushAllow)
            return;

        DateTime today = DateTime.Now;
        // Midnight at the start of the current local day; each entry's offsets are added to it.
        // For example, day 1, hour 20, min 30 gives tomorrow at 20:30.
        DateTime startTime = new DateTime(today.Year, today.Month, today.Day, 0, 0, 0);

        for (int idx = 0; idx < mNotiInfoList.Count; ++idx)
        {
            // Each alarm gets its id, its delay in milliseconds from now, and its JSON payload.
            PPPlugController.Instance.RegisterAlarm(mNotiInfoList[idx].id, mNotiInfoList[idx].GetDateTimeToMilsec(startTime),
                                                                           mNotiInfoList[idx].LocalNotiInfoToJson());
        }
    }

    public void CancelAllNotification()
    {
    }
}

public class LocalNotificationInfo
{
    public int       id;
    public string    title;                         // 제목
    public string    body;                          // 내용

    public string    title_color;                   // 제목 폰트 컬러
    public string    content_color;                 // 컨텐츠 폰트 컬러
    public string    noti_bg_color;                 // noti 배경 컬러
    public string    noti_bg_image_url;             // noti 배경이미지

    public int       day;
    public int       hour;
    public int       min;

    public string LocalNotiInfoToJson()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("type", "game");
        dic.Add("title", title);                     // 제목
        dic.Add("content", body);                    // 내용
           

        dic.Add("title_color", title_color);         // 제목 폰트 컬러
        dic.Add("content_color", content_color);     // 컨텐츠 폰트 컬러
        dic.Add("noti_bg_color", noti_bg_color);     // noti 배경 컬러

        // The image key is left out when the URL is null or empty. The other keys are always
        // added, even when their values are null.
        if(!string.IsNullOrEmpty(noti_bg_image_url))
            dic.Add("noti_bg_image_url", noti_bg_image_url); // noti 배경 이미지

        dic.Add("priority", "max");

        return LibShare.Json.Serialize(dic);
    }

    /// <summary>
    /// Negative once the target has passed. For example, day 0, hour 9, min 0 called at 10:00
    /// returns -3,600,000.
    /// </summary>
    public long GetDateTimeToMilsec(DateTime pStartTime)
    {
        DateTime target = pStartTime.AddDays(day).AddHours(hour).AddMinutes(min);

        TimeSpan date = target - DateTime.Now;

        return (long)date.TotalMilliseconds;
    }

    /// <summary>
    /// Same target moment as GetDateTimeToMilsec, returned as a DateTime without subtracting the
    /// current time.
    /// </summary>
    public DateTime GetAddDateTime(DateTime pStartTime)
    {
        return pStartTime.AddDays(day).AddHours(hour).AddMinutes(min);
    }
}
