/*
 * Shows a GDPR consent popup in one of three layouts chosen by Init. Each layout stores its own
 * close action: LOADING quits the app, OPTION just hides the popup, and NOTICE resets the type to
 * OPTION and hides. Agreeing from the loading layout saves the consent through the game manager
 * and records it for IsAgreeClick, while disagreeing in the option layout moves to the notice
 * layout.
 */
using UnityEngine;

public class GDPRAgreePopup : MonoBehaviour
{
	public enum GDPR_AGREE_POPUP_TYPE
	{
		LOADING,
		OPTION,
		NOTICE
	}

	public GameObject vCloseButton;
	public GameObject vTypeLoadingRoot;
	public GameObject vTypeOptionRoot;
	public GameObject vTypeNoticeRoot;

	
	private GDPR_AGREE_POPUP_TYPE aType;
	private System.Action aClosePopupAction;
	private bool aIsAgree;
	
	private void Update()
	{
		// Only the LOADING layout quits on Escape or Backspace release.
		if(aType == GDPR_AGREE_POPUP_TYPE.LOADING)
		{
			if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace))
			{
				GameManager.main.QuitApp();
			}
		}
	}


	public void Init(GDPR_AGREE_POPUP_TYPE pType)
	{
		aType = pType;
		this.gameObject.SetActive(true);

		if(aType == GDPR_AGREE_POPUP_TYPE.LOADING)
		{
			vTypeLoadingRoot.SetActive(true);
			vTypeOptionRoot.SetActive(false);
			vTypeNoticeRoot.SetActive(false);
			vCloseButton.SetActive(true);

			aClosePopupAction = ()=>{GameManager.main.QuitApp(); } ;

		}
		else if (aType == GDPR_AGREE_POPUP_TYPE.OPTION)
		{
			vTypeLoadingRoot.SetActive(false);
			vTypeOptionRoot.SetActive(true);
			vTypeNoticeRoot.SetActive(false);
			
			aClosePopupAction = ()=>{this.OnCloseGDPRPopup();} ;
			vCloseButton.SetActive(true);
		}
		else
		{
			vTypeLoadingRoot.SetActive(false);
			vTypeOptionRoot.SetActive(false);
			vTypeNoticeRoot.SetActive(true);

			aClosePopupAction = ()=>{aType = GDPR_AGREE_POPUP_TYPE.OPTION; this.OnCloseGDPRPopup();} ;
			vCloseButton.SetActive(false);
		}
	}


	// =================================================================================== //
	// public

	public void OnClickGDPRUrl()
	{
		Application.OpenURL(GameConfig.get.aEvsavoGDPRUrl);
	}

	public void OnCloseGDPRPopup()
	{

		this.gameObject.SetActive(false);
	}
	
	public void OnClickCloseBtn()
	{
		if(aClosePopupAction != null)
		{
			aClosePopupAction();
			// Cleared after one run, so further clicks do nothing until Init sets a new action.
			aClosePopupAction = null;
		}
	}

	public void OnClickLoadingAgreeBtn()
	{
		GameManager.main.vSelleDor.SetGDPRPlayerPref(true);
		aIsAgree = true;
		this.OnCloseGDPRPopup();
	}

	public bool IsAgreeClick()
	{
		return aIsAgree;
	}

	public void OnClickOptionDisAgreeBtn()
	{
		// Re-running Init swaps to the notice root, hides the close button and replaces the close
		// action.
		this.Init(GDPR_AGREE_POPUP_TYPE.NOTICE);
		
	}
	
	public void OnClickNoticeDisAgreeBtn()
	{
		GameManager.main.QuitApp();
	}
}
