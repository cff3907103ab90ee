/*
 * Shows a localized failure message in the continue-fail popup. StageUi activates the popup and
 * calls Init with a key, and OnClose returns to StageUi.ClosePopUp.
 */
using UnityEngine;

public class StageUiContinueFailPopUp : MonoBehaviour
{
    public StageUi vUi;
    public UIButton vButtonConfirm;
    public UILabel vLabelFail;

    // Use this for initialization
    void Awake ()
    {
        if (vUi == null)
            Logger.LogError("vUi is empty - " + this);
        if (vButtonConfirm == null)
            Logger.LogError("vButtonConfirm is empty - " + this);
        if (vLabelFail == null)
            Logger.LogError("vLabelFail is empty - " + this);
	}

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void Init(string pFailKey)
    {
        vLabelFail.text = LocalizingTable.get.GetLocalizingText(pFailKey);
        // Refreshes the label font after its text changes.
        LocalizingLabel.UpdateLocalizingFont(vLabelFail);
    }

    public void OnClose()
    {
        Logger.Log("OnClose - " + this);
        vUi.ClosePopUp();
    }
}
