/*
 * Runs a continue popup with a countdown. Start sets a five-second timer and calls PlayTime's
 * PauseTime(false). The continue button and its price are enabled only when the HTTP network
 * reports a connection; otherwise the button is disabled and an offline label is shown. Each frame
 * the timer drains and the progress bar shows the remaining fraction, and at zero the popup closes
 * itself. Pressing continue disables both buttons, freezes the countdown and starts a store
 * purchase.
 */
using UnityEngine;

public class StageUiContinuePopUp : MonoBehaviour
{
	// public
	public StageUi vUi;
	
	public UIButton vButtonContinue;
	public UIButton vButtonClose;

	public UILabel vLabelRemainTime;
	public UILabel vLabelPrice;

	public UIProgressBar vProgressBarRemainTime;

	// private, protected
	private float mRemainTime;
	private bool mStopUpdateTime;
	/// <summary>
	/// Full countdown length in seconds, and also the divisor for the progress bar fraction.
	/// </summary>
	private float mWaitTime = 5.0f;

	// private, protected - unity
	void Awake()
	{
		if (vUi == null)
		{
			Logger.LogError("vUi is empty - " + this);
		}

		if (vLabelRemainTime == null)
		{
			Logger.LogError("vLabelRemainTime is empty - " + this);
		}
		if (vLabelPrice == null)
		{
			Logger.LogError("vLabelPrice is empty - " + this);
		}
		if (vProgressBarRemainTime == null)
		{
			Logger.LogError("vProgressBarRemainTime is empty - " + this);
		}

		if (vButtonContinue == null)
		{
			Logger.LogError("vButtonContinue is empty - " + this);
		}
		if (vButtonClose == null)
		{
			Logger.LogError("vButtonClose is empty - " + this);
		}
	}

	void Start()
	{
		mStopUpdateTime = false;
		mRemainTime = mWaitTime;

		PlayTime.get.PauseTime(false);

		if (GameManager.main.vHttpNetwork.aIsConnected == true)
		{
			SetButtonEnabled(vButtonContinue, true);
			vButtonContinue.SetState(UIButtonColor.State.Normal, true);

			vLabelPrice.text = "$ " + GameConfig.get.aContinuePrice;
		}
		else
		{
			SetButtonEnabled(vButtonContinue, false);
			vButtonContinue.SetState(UIButtonColor.State.Disabled, true);

			vLabelPrice.text = LocalizingTable.get.GetLocalizingText("ButtonCommOffline");
		}

		vLabelRemainTime.text = LocalizingTable.get.GetLocalizingText("ContinuePopup_Content");
	}

	void Update()
	{
		_UpdateRemainTime();
	}

	// public - OnClick
	public void OnClose()
	{
		Logger.Log("OnClose - " + this);

		vUi.ClosePopUp();
	}
	public void OnContinue()
	{
		Logger.Log("OnContinue - " + this);

		SetButtonEnabled(vButtonContinue, false);
		SetButtonEnabled(vButtonClose, false);

		// Stops _UpdateRemainTime, so the countdown cannot close the popup while the purchase is
		// under way.
		mStopUpdateTime = true;

		GameManager.main.vSelleDor.Purchase(PPFUtil.GetPlatformStoreContinueProductKey(), "continue"); 
	}

	// private, protected
	private void _UpdateRemainTime()
	{
		if (mStopUpdateTime == true)
			return;

		mRemainTime -= Time.deltaTime;

		// With 0.02s left and a 0.05s frame the timer reaches -0.03, which is clamped to 0 before
		// closing. Returning here skips the bar update.
		if (mRemainTime <= 0.0f)
		{
			mRemainTime = 0.0f;
			OnClose();
			return;
		}

		// For example, 2.5s left of 5 sets the bar to 0.5.
		vProgressBarRemainTime.Set(mRemainTime / mWaitTime, false);
	}

	/// <summary>
	/// Also switches any scale or offset effect on the same object, so a disabled button stops
	/// reacting visually as well.
	/// </summary>
	private void SetButtonEnabled(UIButton pButton, bool pEnabled)
	{
		pButton.enabled = pEnabled;

		UIButtonScale lButtonScale = pButton.gameObject.GetComponent<UIButtonScale>();
		if (lButtonScale != null)
			lButtonScale.enabled = pEnabled;

		UIButtonOffset lButtonOffset = pButton.gameObject.GetComponent<UIButtonOffset>();
		if (lButtonOffset != null)
			lButtonOffset.enabled = pEnabled;
	}
}
