/*
 * Drives a EULA and privacy-policy agreement popup. Awake builds two scrollable text panels from
 * line arrays supplied by the loading control, stacking one cloned text field per line and sizing
 * each root to fit. Two checkbox flags start agreed; ButtonAction toggles them, opens or closes
 * the detail panels, and only lets the loading control close the popup when both flags are set.
 * When either flag is off, ChkButtonStatus swaps the enabled play button for a disabled one, and
 * pressing play shows a warning instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class EulaControll : MonoBehaviour {

	public bool agreeEula = true;
	public bool agreePlicy = true;

	public GameObject eulraRoot;
	public GameObject plicyRoot;

	public GameObject wanningPopup;
	public LoadingControl loadingControl;
	public GameObject textField;

	public GameObject buttonEnable;
	public GameObject buttonDisable;

	public GameObject buttonEula;
	public GameObject buttonEulaChk;
	public GameObject buttonPlicy;
	public GameObject buttonPlicyChk;

	public GameObject eulaObj;
	public GameObject plicyObj;

	public Scrollbar eulaScroll;
	public Scrollbar plicyScroll;


	// Use this for initialization
	void Awake () 
	{
		// Runs in Awake so both panels are filled and the flags reset before Start or any
		// ButtonAction call.
		Initailize();        
	}

	void Start ()
	{
	}
	// Update is called once per frame
	void Update () 
	{
		// Escape hides only the detail panels; the checkbox flags and buttons keep their state.
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			eulaObj.SetActive(false);
			plicyObj.SetActive(false);
		}
	}

	/// <summary>
	/// The type string picks the action; a string that matches no case does nothing.
	/// </summary>
	public void ButtonAction(string type)
	{
		switch (type) {
			case "ChkEula":
				// Flips the flag and shows the check mark only while agreed; ChkButtonStatus then
				// updates the play button to match.
				if(agreeEula == true)
				{
					agreeEula = false;
					buttonEulaChk.SetActive(false);
				}
				else
				{
					agreeEula = true;
					buttonEulaChk.SetActive(true);
				}
				ChkButtonStatus ();
				break;

			case "ChkPlicy":
				if(agreePlicy == true)
				{
					agreePlicy = false;
					buttonPlicyChk.SetActive(false);
				}
				else
				{
					agreePlicy = true;
					buttonPlicyChk.SetActive(true);
				}
				ChkButtonStatus ();
				break;

			case "AgreeNPlay":
                    
				// Both boxes must be checked; otherwise the warning popup is shown and the EULA
				// popup stays open.
				if( agreePlicy == true && agreeEula == true)
					loadingControl.CloseEulaPopUp();
				else
					ActiveWanning();
				break;


			case "DetailEula":

				eulaObj.SetActive(true);
				break;

			case "DetailPlicy":

				plicyObj.SetActive(true);
				break;


			case "CloseEula":
				eulaObj.SetActive(false);
				break;
			

			case "ClosePlicy":

				plicyObj.SetActive(false);
				break;

		}
	}


	private void Initailize()
	{
		string[] eulaTitle = this.loadingControl.LoadEulaStrings();
		string[] policyTitle = this.loadingControl.LoadPrivacyPolicyStrings();

		// Both panels are switched on while the text is laid out and switched off again at the end
		// of this method.
		eulaObj.SetActive(true);
		plicyObj.SetActive(true);
		agreeEula = true;
		agreePlicy = true;
		buttonDisable.gameObject.SetActive(false);
		buttonEnable.gameObject.SetActive(true);

		if(loadingControl == null)
		{
			Debug.LogError ("loadingControl is empty");
		}

		// Running vertical offset: each line is placed at the current offset, then the offset
		// moves down by that line's height. Example: heights 30 and 50 give positions 0 and -30
		// and a total of -80, so the root becomes 80 tall.
		float totalSizeOfText = 0;


		// 라인수만큼 text 필드를 추가하고 문장을 채워넣는다. 
		for(int i = 0; i < eulaTitle.Length; i++)
		{	
			RectTransform rt = eulraRoot.GetComponent<RectTransform> ();

			Text txtField = (Instantiate(textField) as GameObject).GetComponent<Text>();
			txtField.text = eulaTitle[i];


			txtField.transform.SetParent(eulraRoot.transform); 
	
			ContentSizeFitter contentSizeFitter = txtField.GetComponent<ContentSizeFitter>();
			RectTransform textRT = txtField.GetComponent<RectTransform> ();
			txtField.transform.localPosition = new Vector3 (0f, totalSizeOfText, 0f);
			textRT.localScale = new Vector3 (1f, 1f, 1f);
			// Makes the size fitter resize the text now, so rect.height on the next line is the
			// fitted height of this line.
			contentSizeFitter.SetLayoutVertical();

			totalSizeOfText -= textRT.rect.height;

			//pannal size refresh
			if(i == eulaTitle.Length - 1)
			{
				// After the last line the root's height becomes the summed height and it returns
				// to its local origin; with an empty array the loop never runs and the root keeps
				// its size.
				float sizdelta = Mathf.Abs( totalSizeOfText );
				rt.sizeDelta = new Vector2(rt.rect.width , sizdelta);
				rt.transform.localPosition = new Vector3 (0f, 0f, 0f);
			}

		}
		// Reset so the policy lines start at the top of their own root.
		totalSizeOfText = 0;

		for(int i = 0; i < policyTitle.Length; i++)
		{	

			Text txtField = (Instantiate(textField) as GameObject).GetComponent<Text>();
			txtField.text = policyTitle[i];
			
			
			txtField.transform.SetParent(plicyRoot.transform); 
			
			ContentSizeFitter contentSizeFitter = txtField.GetComponent<ContentSizeFitter>();
			RectTransform textRT = txtField.GetComponent<RectTransform> ();
			txtField.transform.localPosition = new Vector3 (0f, totalSizeOfText, 0f);
			textRT.localScale = new Vector3 (1f, 1f, 1f);
			contentSizeFitter.SetLayoutVertical();
			
			totalSizeOfText -= textRT.rect.height;
			
			//pannal size refresh
			if(i == policyTitle.Length - 1)
			{
				float sizdelta = Mathf.Abs( totalSizeOfText );
				RectTransform rt = plicyRoot.GetComponent<RectTransform> ();
				rt.sizeDelta = new Vector2(rt.rect.width , sizdelta);
				rt.transform.localPosition = new Vector3 (0f, 0f, 0f);
			}
		}

		eulaObj.SetActive(false);
		plicyObj.SetActive(false);
		wanningPopup.SetActive (false);
	}


	private void ChkButtonStatus()
	{
		// The play button is enabled only when both flags are true.
		if (agreePlicy && agreeEula) {
			buttonEnable.SetActive(true);
			buttonDisable.SetActive(false);

		}
		else
		{
			buttonEnable.SetActive(false);
			buttonDisable.SetActive(true);
		}
	}

	public void ActiveWanning ()
	{
		wanningPopup.SetActive (true);
	}

	public void DeactiveWanning ()
	{
		wanningPopup.SetActive (false);
	}

}
