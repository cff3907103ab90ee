/*
 * Drives the terms agreement pop-up for two clauses, service and private info. Init builds each
 * clause's detail text from its TextAsset and starts with the disabled agree button and no check
 * marks. String commands sent to ButtonAction toggle the agreements, open or close the detail
 * pop-ups, and record full agreement once both clauses are checked. IsAllAgree turns true only
 * after AgreeNPlay with both checked, while IsAllAgreeAuto reads the two flags directly.
 */
using UnityEngine;

public class ClauseAgreePopup : MonoBehaviour
{

    [System.Serializable]
    public class ClauseAgreeData
    {
        public TextAsset vTextAsset;
        public GameObject vRoot;
        public GameObject vPopup;
        public GameObject vButtonChk;

        public void Init(GameObject textField)
        {
            string[] loadlist = LoadClauseAgreeText();
            vPopup.SetActive(true);

            float total_rect_height = 0;

            for (int i = 0; i < loadlist.Length; i++)
            {
                RectTransform r_r = vRoot.GetComponent<RectTransform>();
                UnityEngine.UI.Text tempText = Instantiate(textField).GetComponent<UnityEngine.UI.Text>();
                tempText.text = loadlist[i];
                // SetParent keeps the world placement by default, which can change the scale, so
                // the scale is set back to 1 below.
                tempText.transform.SetParent(vRoot.transform);
                UnityEngine.UI.ContentSizeFitter sizeFitter = tempText.GetComponent<UnityEngine.UI.ContentSizeFitter>();
                RectTransform r = tempText.GetComponent<RectTransform>();
                tempText.transform.localPosition = new Vector3(0, total_rect_height, 0);
                r.localScale = new Vector3(1, 1, 1);
                // The size fitter resizes the line to its text here, so its height is known for
                // the next line's offset.
                sizeFitter.SetLayoutVertical();

                total_rect_height -= r.rect.height;


                // The root is resized to the summed height and moved back to its origin only after
                // the last line has been placed.
                if (i == loadlist.Length - 1)
                {
                    float tempValue = Mathf.Abs(total_rect_height);
                    r_r.sizeDelta = new Vector2(r_r.rect.width, tempValue);
                    r_r.transform.localPosition = new Vector3(0, 0, 0);
                }
            }
            vPopup.SetActive(false);
        }

        public void SetPopupActive(bool pActive)
        {
            vPopup.SetActive(pActive);
        }

        public void SetCheckActive(bool pActive)
        {
            vButtonChk.SetActive(pActive);
        }

        public string[] LoadClauseAgreeText()
        {
            return TextUtil.LoadLines(vTextAsset.text);
        }
    }

    public GameObject textField;
    public GameObject buttonEnable;
    public GameObject buttonDisable;

    public ClauseAgreeData vServiceInfo;
    public ClauseAgreeData vPrivateInfo;

    public bool agreeEula;
    public bool agreePlicy;

    /// <summary>
    /// Set only by the AgreeNPlay command; this code never clears it.
    /// </summary>
    private bool mIsAllAgree;

    public bool aIsServicePopupActive { get { return vServiceInfo.vPopup.activeSelf; } }
    public bool aIsPrivatePopupActive { get { return vPrivateInfo.vPopup.activeSelf; } }

    private bool aIsServiceAgree { get { return vServiceInfo.vButtonChk.activeSelf; } }
    private bool aIsPrivateAgree { get { return vPrivateInfo.vButtonChk.activeSelf; } }

    void Start()
    {
    }

    /// <summary>
    /// Escape or Backspace closes both detail pop-ups when either one is open, leaving the
    /// agreement pop-up itself up.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace))
        {
            if (aIsServicePopupActive || aIsPrivatePopupActive)
            {
                vServiceInfo.SetPopupActive(false);
                vPrivateInfo.SetPopupActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the pop-up, builds both clause texts, then starts with the disabled agree button and
    /// no check marks.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(true);
        vServiceInfo.Init(textField);
        vPrivateInfo.Init(textField);
        buttonDisable.SetActive(true);
        buttonEnable.SetActive(false);
        vServiceInfo.SetCheckActive(false);
        vPrivateInfo.SetCheckActive(false);
    }

    public bool IsAllAgreeAuto()
    {
        if (agreeEula && agreePlicy)
        {
            return true;
        }

        return false;
    }
    

    public bool IsAllAgree()
    {
        return mIsAllAgree;
    }

    /// <summary>
    /// Unknown command strings are ignored. The two Chk commands flip their flag and mirror it on
    /// the check mark, and AgreeNPlay does nothing unless both flags are set.
    /// </summary>
    public void ButtonAction(string type)
    {
        switch (type)
        {
            case "ChkEula":
                agreeEula = !agreeEula;
                vServiceInfo.SetCheckActive(agreeEula);
                ChkButtonStatus();
                break;
            case "ChkPlicy":
                agreePlicy = !agreePlicy;
                vPrivateInfo.SetCheckActive(agreePlicy);
                ChkButtonStatus();
                break;
            case "AgreeNPlay":
                if (agreePlicy && agreeEula)
                {
                    mIsAllAgree = true;
                }
                break;
            case "DetailEula":
                vServiceInfo.SetPopupActive(true);
                break;
            case "DetailPlicy":
                vPrivateInfo.SetPopupActive(true);
                break;
            case "CloseEula":
                vServiceInfo.SetPopupActive(false);
                break;
            case "ClosePlicy":
                vPrivateInfo.SetPopupActive(false);
                break;
        }
    }

    /// <summary>
    /// Exactly one of the enabled and disabled agree buttons is shown; the enabled one appears only
    /// when both clauses are checked.
    /// </summary>
    void ChkButtonStatus()
    {
        if (agreePlicy && agreeEula)
        {
            buttonEnable.SetActive(true);
            buttonDisable.SetActive(false);
        }
        else
        {
            buttonEnable.SetActive(false);
            buttonDisable.SetActive(true);
        }

    }
}
