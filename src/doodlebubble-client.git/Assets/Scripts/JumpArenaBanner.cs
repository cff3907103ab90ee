/*
 * Shows a lobby banner popup in one of two modes. Init sets its image, reward text and which parts
 * are visible, using user data and config. On click, the banner either opens a web page or asks
 * the server for the banner reward before opening the arena link. mIsRecvBanner and mIsClickBanner
 * carry state from the click to OnApplicationFocus, which runs when the player returns to the app.
 * Init must run first, because it sets aBannerType and aBannerSpriteType.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class JumpArenaBanner : MonoBehaviour
{
	public enum BANNER_SPRITE_TYPE
	{
		NONE,
		GLOBAL,
		CHINESE_SIMPLIFIED,
		CHINESE_TRADITIONAL
	}

	public GameObject vRewardResultPopup;
	public GameObject vInternetNeedPopup;

	public Text vRewardPopupText;
	public Text vRewardPopupContent;
	public RawImage vBannerTex;
	public Image vBannerImg;
	public GameObject vBannerFreeDown;
	public GameObject vRewardInfo;
	public Text vRewardValue;

	/// <summary>
	/// Indexed by BANNER_SPRITE_TYPE cast to int, so it needs at least four sprites in enum order,
	/// NONE first.
	/// </summary>
	public Sprite[] vArrBannerSprites;

	private BANNER_TYPE aBannerType;
	private BANNER_SPRITE_TYPE aBannerSpriteType;
	private bool mIsRecvBanner = false;
	private bool mIsRequestBannerReward = false;
	private bool mIsClickBanner = false;
	
	public void Init(BANNER_TYPE pBannerType)
	{
		aBannerType = pBannerType;

		// Reward info shows only while aBannerRecvReward is 0, the same check OnClickBanner uses
		// before requesting the reward.
		bool lIsRecvReward = (GameManager.main.vUserData.aBannerRecvReward == 0);
		if(aBannerType == BANNER_TYPE.JUMPARENA_BANNER)
		{
			vBannerTex.texture = GameManager.main.vMoreGame.vJumpBanner.aBannerInfo.vImageTexture as Texture;
			vRewardValue.text = GameConfig.get.aJumpArenaBannerReward.ToString ("#,##0");
			vRewardInfo.SetActive(lIsRecvReward);
		}
		else
		{
			if(GameManager.main.vMoreGame.vJumpBanner.IsBannerListDownload())
			{
				// ToUpper lets "cn" match as well as "CN". TW or HK picks traditional, and any
				// other locale picks global.
				string lLocale = GameManager.main.vSelleDor.aGDPRLocale.ToUpper();
				if(lLocale == "CN")
					aBannerSpriteType = BANNER_SPRITE_TYPE.CHINESE_SIMPLIFIED;
				else if(lLocale == "TW" || lLocale == "HK")
					aBannerSpriteType = BANNER_SPRITE_TYPE.CHINESE_TRADITIONAL;
				else
					aBannerSpriteType = BANNER_SPRITE_TYPE.GLOBAL;
				

				vRewardInfo.SetActive(lIsRecvReward);
				vBannerFreeDown.SetActive(true);
			}
			else
			{
				// With no banner list downloaded, the NONE sprite is shown. OnClickBanner then
				// opens the daily link instead of requesting a reward.
				aBannerSpriteType = BANNER_SPRITE_TYPE.NONE;
				vRewardInfo.SetActive(false);
				vBannerFreeDown.SetActive(false);
			}

			vBannerImg.sprite = vArrBannerSprites[(int)aBannerSpriteType];
			// Daily mode adds a plus sign, so a reward of 1500 shows "+1,500", while arena mode
			// shows "1,500".
			vRewardValue.text = GameConfig.get.aJumpArenaBannerReward.ToString ("+#,##0");
		}

		
		_SetRewardResultPopup();
	}

	
	// =================================================================================== //
	// public

	public void OnClickBanner()
	{
		Logger.LogWarning("OnClickBanner Click");

		// This runs before the network check, so the daily link opens even when offline.
		if(aBannerType == BANNER_TYPE.DAILY_BANNER && aBannerSpriteType == BANNER_SPRITE_TYPE.NONE)
		{	
			GameManager.main.vAnalytics.LogAttendanceBanner();

			Application.OpenURL("http://banner.example/daily");
			return;
		}

		if(GameManager.main.aIsAirplaneModeOn || GameManager.main.vHttpNetwork.aIsConnected == false)
		{
			ShowInternetNeedPopup(true);
			return;
		}
		
		GameUserData lUserData = GameManager.main.vUserData;
		LobbyControl lobbyControl = LobbyClassBridge.lobbyControl;
		
		if(aBannerType == BANNER_TYPE.JUMPARENA_BANNER)
			GameManager.main.vAnalytics.LogJumpArenaBannerClick();
		else
			GameManager.main.vAnalytics.LogJumpArenaBannerReward();

		int lReward =  GameConfig.get.aJumpArenaBannerReward;
		// Set before the request so OnApplicationFocus can close the arena popup on return, even
		// if no reward was granted.
		mIsClickBanner = true;
		if(GameManager.main.vUserData.aBannerRecvReward == 0)
		{
			GameManager.main.vHttpNetwork.Request_BannerReward(lReward, DateTime.Now, delegate(string pError, object pUserInfo) {
				if(string.IsNullOrEmpty(pError))
				{
					Dictionary<string, object> lReapData = (Dictionary<string, object>)pUserInfo;
					
					bool lIsReward = bool.Parse(lReapData["BANNER_REWARD"].ToString());
					DateTime lRewardDate = DateTime.Parse(lReapData["BANNER_REWARD_TIME"].ToString());
					lUserData.SetBannerRecvReward(true);
					lUserData.SetBannerDate(lRewardDate);

					if(lIsReward)
					{
						int lRewardGold = int.Parse(lReapData["GOLD"].ToString());
						// The server sends a gold total, so the change is that total minus the
						// local balance. With 1000 local and 1500 returned, 500 is added.
						lUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.BannerReward, lRewardGold-lUserData.aGold);
						lobbyControl.vUserCoinLabel.text = lUserData.aGold.ToString();
						mIsRecvBanner = true;
					}
					// The link opens only after a response with no error. On error nothing opens
					// and no flags change.
					Application.OpenURL(GameManager.main.vMoreGame.aJumpArenaBannerUrl);
				}
			});
		}
		else
			Application.OpenURL(GameManager.main.vMoreGame.aJumpArenaBannerUrl);
		
	}
	
	public void OnClickPopupClose()
	{
		LobbyClassBridge.lobbyManager.SetPanelClose(LobbyManager.PanalType.Popup_JumpArenaBanner);
		LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Lobby);
		GameManager.main.vMoreGame.vJumpBanner.SetBannerState();
	}
	
	public void OnApplicationFocus(bool pFocus)
	{
		// The reward case comes first. Re-running Init refreshes the banner from the updated user
		// data.
		if(mIsRecvBanner && pFocus == true)
		{
			mIsRecvBanner = false;
			ShowRewardResultPopup(true);
			Init(aBannerType);
		}
		else if(aBannerType == BANNER_TYPE.JUMPARENA_BANNER && mIsClickBanner == true)
		{
			if(pFocus == true)
			{
				mIsClickBanner = false;
				OnClickPopupClose();
			}
		}
	}
	
	public void ShowInternetNeedPopup(bool pShow)
	{
		vInternetNeedPopup.SetActive(pShow);
	}
	
	public void ShowRewardResultPopup(bool pShow)
	{
		vRewardResultPopup.SetActive(pShow);
		// In arena mode, hiding the result popup also closes the whole banner panel.
		if(pShow == false && aBannerType == BANNER_TYPE.JUMPARENA_BANNER)
			OnClickPopupClose();
	}
	
	// =================================================================================== //
	// private

	private void _SetRewardResultPopup()
	{
		string lRewardText = GameConfig.get.aJumpArenaBannerReward.ToString ("#,##0");
		vRewardPopupText.text = lRewardText;
		
		string lRewardPopupContent = LocalizingTable.get.GetLocalizingText("AdRewardPopUp_RewardInfo");
		// The localized text is a format string, and its placeholder receives the formatted reward
		// amount.
		vRewardPopupContent.text = string.Format(lRewardPopupContent, lRewardText);
	}
}
