/*
 * Shows the trial character button as enabled or disabled, depending on whether the user data
 * allows a trial, and while it is disabled shows the time left until it opens. Update polls the
 * user data every frame, and mEnabled holds the last state applied, so the button is only changed
 * when the state flips. While the button is disabled, the countdown text is rewritten every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TrialCharacterInfo : MonoBehaviour
{
	public ButtonMain vTrialCharacterButton;
	public Sprite vTrialCharacterEnabled;
	public Sprite vTrialCharacterDisabled;
	public Image vButtonImage;
	public LocalizingText vLocalizingText;
	public Text vText;

	bool mEnabled;
	
	void Awake()
	{
		if (vTrialCharacterButton == null) Logger.LogError("vTrialCharacterButton is empty - " + this);
		if (vTrialCharacterEnabled == null) Logger.LogError("vTrialCharacterEnabled is empty - " + this);
		if (vTrialCharacterDisabled == null) Logger.LogError("vTrialCharacterDisabled is empty - " + this);
		if (vButtonImage == null) Logger.LogError("vButtonImage is empty - " + this);
		if (vLocalizingText == null) Logger.LogError("vLocalizingText is empty - " + this);
		if (vText == null) Logger.LogError("vText is empty - " + this);
	}

	void OnEnable()
	{
		// mEnabled is set to the opposite of the wanted state so the equality check in
		// _UpdateStatus cannot skip. For example, if a trial is possible, mEnabled becomes false
		// and _UpdateStatus(true) applies the enabled look.
		mEnabled = !GameManager.main.vUserData.CanTrialCharacter();
		_UpdateStatus(!mEnabled);
		_UpdateText();
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		_UpdateStatus(GameManager.main.vUserData.CanTrialCharacter());
		_UpdateText();
	}

	void _UpdateStatus(bool pEnabled)
	{
		// If the state matches the one last applied there is nothing to change, which keeps the
		// per-frame call cheap.
		if (mEnabled == pEnabled) return;

		mEnabled = pEnabled;
		vTrialCharacterButton.enabled = mEnabled;
		vLocalizingText.enabled = mEnabled;
		vButtonImage.sprite = mEnabled ? vTrialCharacterEnabled : vTrialCharacterDisabled;
	}

	void _UpdateText()
	{
		if (mEnabled) return;

		DateTime openDateTime = GameManager.main.vUserData.OpenTrialCharacterDateTime();
        TimeSpan remainTimeSpan = openDateTime - DateTime.Now;
		// Days are dropped from the display: 1 day, 2 hours, 3 minutes and 4 seconds left shows 02
		// : 03 : 04.
		vText.text = string.Format("{0:d2} : {1:d2} : {2:d2}",
			remainTimeSpan.Hours, remainTimeSpan.Minutes, remainTimeSpan.Seconds);
	}
}
