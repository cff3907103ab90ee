/*
 * Runs the stage game-over popup: when enabled, it books the play's gold, saves the play, reports
 * it to the server, then animates the height, combo and item-use counters and their gold one after
 * another. _UpdatePopUp is the one coroutine that does this. It then loops for as long as it runs,
 * animating extra gold that _ShowRewardedVideo or the Facebook callbacks leave in
 * mRewardedVideoGoldCounter and mRewardedFaceBookGoldCounter. Update polls rewarded-video
 * availability each frame and, while logged in, redraws the Facebook button. OnEnable must reset
 * those counters and register the Facebook callbacks before the coroutine starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Facebook.Unity;

public class StageUiGameOverPopUp : MonoBehaviour
{
	/// <summary>
	/// Seconds; it is the default of vRecordHeightShowDelayBase, the fixed part of the height
	/// count-up time.
	/// </summary>
	public const float cRewardedVideoStartDelay = 1.0f;

	public StageUi vUi;
	public GameObject vNewRecordObject;
	public UILabel vRecordHeightLabel;
	public UILabel vMaxComboCountLabel;
	public UILabel vItemUseCountLabel;
	public UILabel vRewardGoldLabel;
	public GameObject vMaxComboCountBonusObject;
	public GameObject vItemUseCountBonusObject;
	public UITexture vNextGradeIconTexture;
	public UILabel vNextGradeRecordHeightLabel;
	public UILabel vNextGradeRemainingLabel;
	public UILabel vNextGradeRewardGoldLabel;
	public GameObject vRewardedVideoAvailableObject;
	public GameObject vRewardedVideoNotAvailableObject;
	public UILabel vRewardedVideoLabel;
	public UILabel vRewardedVideoRemainingTimeLabel;
	public UILabel vRewardedVideoNotAvailableLabel;
	
	public GameObject vPopupFaceBookAlert;
	public GameObject vButtonFaceBookObject;
	public GameObject vButtonNoFaceBookObject;
	public GameObject vFaceBookPheed;
	public GameObject vFaceBookPheedNonReward;
	public GameObject vFaceBookNotPheed;

	public UIButton vFaceBookPheedButton;
	public UISprite vFaceBookPheedIconSprite;
	public GameObject vFaceBookPheedLabelObject;
	public UILabel vFaceBookPheedRewardLabel;
	public GameObject vFaceBookPheedNonRewardLabelObject;
	public UIButton vFaceBookPheedNonRewardButton;
	
	public float vRecordHeightShowDelayBase = cRewardedVideoStartDelay;
	/// <summary>
	/// Extra count-up seconds per metre of record height: at 0.001, a 500 m run adds 0.5 s to the
	/// 1.0 s base, so the height counts up for 1.5 s.
	/// </summary>
	public float vRecordHeightShowDelayScale = 0.001f;
	public float vRecordHeightPostDelay = 0.5f;
	public float vMaxComboCountShowDelay = 0.5f;
	public float vMaxComboCountPostDelay = 0.25f;
	public float vItemUseCountShowDelay = 0.5f;
	public float vItemUseCountPostDelay = 0.25f;
	public float vRewardedVideoGoldCountPreDelay = 1.0f;	// 게임오버 후 광고 보상까지 대기시간
	/// <summary>
	/// Length in seconds of the count-up that moves an extra reward (mission, video or Facebook)
	/// into the gold total.
	/// </summary>
	public float vRewardedVideoGoldCountShowDelay = 0.5f;
	/// <summary>
	/// Prefix and postfix wrap a pending bonus in NGUI colour markup, so 50 shows as "
	/// [FFC000]+50[-]" after the gold number.
	/// </summary>
	public string vRewardedVideoGoldCounterTextPrefix = " [FFC000]+";
	public string vRewardedVideoGoldCounterTextPostfix = "[-]";

	public AudioClip vHeightProgressAudioClip;
	public AudioClip vGoldIncrementAudioClip;
	public AudioClip vNewRecordAudioClip;
	public AudioClip vBonusAudioClip;

	public StageUiMissionResultPopUp vMissionResultPopUp;

	/// <summary>
	/// True once the provider reports a stage video ready; Update stops polling while it or
	/// mIsRewardedVideoShowing is set.
	/// </summary>
	private bool mIsRewardedVideoAvailable = false;
	/// <summary>
	/// Set for the whole run of _ShowRewardedVideo so a second tap cannot start another video.
	/// </summary>
	private bool mIsRewardedVideoShowing = false;
	/// <summary>
	/// Gold earned from the last watched video that has not yet been counted into the label;
	/// _UpdatePopUp clears it after animating.
	/// </summary>
	private int mRewardedVideoGoldCounter = 0;
	/// <summary>
	/// Gold from a Facebook first login or feed share waiting for the same count-up; set by the
	/// callbacks in SetFaceBookCallback.
	/// </summary>
	private int mRewardedFaceBookGoldCounter = 0;

	// Asset References.
	void Awake()
	{
		// Each unassigned inspector reference is only logged here; execution continues, so a
		// missing one fails later where it is used.
		if (vUi == null) Debug.LogError("vUi is empty - " + this);
		if (vNewRecordObject == null) Debug.LogError("vNewRecordObject is empty - " + this);
		if (vRecordHeightLabel == null) Debug.LogError("vRecordHeightLabel is empty - " + this);
		if (vMaxComboCountLabel == null) Debug.LogError("vMaxComboCountLabel is empty - " + this);
		if (vItemUseCountLabel == null) Debug.LogError("vItemUseCountLabel is empty - " + this);
		if (vRewardGoldLabel == null) Debug.LogError("vRewardGoldLabel is empty - " + this);
		if (vMaxComboCountBonusObject == null) Debug.LogError("vMaxComboCountBonusObject is empty - " + this);
		if (vItemUseCountBonusObject == null) Debug.LogError("vItemUseCountBonusObject is empty - " + this);
		if (vNextGradeIconTexture == null) Debug.LogError("vNextGradeIconTexture is empty - " + this);
		if (vNextGradeRecordHeightLabel == null) Debug.LogError("vNextGradeRecordHeightLabel is empty - " + this);
		if (vNextGradeRemainingLabel == null) Debug.LogError("vNextGradeRemainingLabel is empty - " + this);
		if (vNextGradeRewardGoldLabel == null) Debug.LogError("vNextGradeRewardGoldLabel is empty - " + this);
		if (vRewardedVideoAvailableObject == null) Debug.LogError("vRewardedVideoAvailableObject is empty - " + this);
		if (vRewardedVideoNotAvailableObject == null) Debug.LogError("vRewardedVideoNotAvailableObject is empty - " + this);
		if (vRewardedVideoLabel == null) Debug.LogError("vRewardedVideoLabel is empty - " + this);
		if (vRewardedVideoRemainingTimeLabel == null) Debug.LogError("vRewardedVideoRemainingTimeLabel is empty - " + this);
		if (vRewardedVideoNotAvailableLabel == null) Debug.LogError("vRewardedVideoNotAvailableLabel is empty - " + this);
		if (vHeightProgressAudioClip == null) Debug.LogError("vHeightProgressAudioClip is empty - " + this);
		if (vGoldIncrementAudioClip == null) Debug.LogError("vGoldIncrementAudioClip is empty - " + this);
		if (vNewRecordAudioClip == null) Debug.LogError("vNewRecordAudioClip is empty - " + this);
		if (vBonusAudioClip == null) Debug.LogError("vBonusAudioClip is empty - " + this);
		if (vButtonFaceBookObject == null) Debug.LogError("vButtonFaceBookObject is empty - " + this);
		if (vButtonNoFaceBookObject == null) Debug.LogError("vButtonNoFaceBookObject is empty - " + this);
		if (vFaceBookPheedButton == null) Debug.LogError("vFaceBookPheedButton is empty - " + this);
		if (vFaceBookPheedLabelObject == null) Debug.LogError("vFaceBookPheedLabelObject is empty - " + this);
		if (vFaceBookPheedRewardLabel == null) Debug.LogError("vFaceBookPheedRewardLabel is empty - " + this);
		if (vFaceBookPheed == null) Debug.LogError("vFaceBookPheed is empty - " + this);
		if (vFaceBookPheedNonReward == null) Debug.LogError("vFaceBookPheedNonReward is empty - " + this);
		if (vFaceBookNotPheed == null) Debug.LogError("vFaceBookNotPheed is empty - " + this);
		if (vFaceBookPheedNonRewardLabelObject == null) Debug.LogError("vFaceBookPheedNonRewardObject is empty - " + this);
		
	}

	void OnEnable()
	{
		// The popup is reused, so every activation starts with no video state and no pending bonus
		// gold before the coroutine reads them.
		mIsRewardedVideoAvailable = false;
		mIsRewardedVideoShowing = false;
		mRewardedVideoGoldCounter = 0;
		mRewardedFaceBookGoldCounter = 0;
		// Callbacks are assigned with "=", so this popup replaces whatever handlers were on the
		// shared GameFaceBook object before.
		SetFaceBookCallback();

		_UpdateFaceBookToken();

		StartCoroutine(_UpdatePopUp());
	}

	void Update()
	{
		// Polling happens only while no video is known to be ready and none is playing; otherwise
		// the countdown label would overwrite the wait text set in _ShowRewardedVideo.
		if (!mIsRewardedVideoAvailable && !mIsRewardedVideoShowing)
		{
			if (GameManager.main.vFyber.CheckRewardedVideoAvailable(GameFyber.RewardedVideoType.Stage))
			{
				Debug.Log("if (GameManager.main.vFyber.CheckRewardedVideoAvailable(GameFyber.RewardedVideoType.Stage))");
				mIsRewardedVideoAvailable = true;
				// A newly available video starts with no pending reward, so the label shows no
				// stale "+N".
				mRewardedVideoGoldCounter = 0;
				_UpdateRewardedVideoButtonState();
			}
			else
			{
				// While no video is ready, the label shows the provider's wait time, refreshed
				// every frame.
				vRewardedVideoRemainingTimeLabel.text = GameManager.main.vFyber.GetRewardedVideoRemainingTimeString(GameFyber.RewardedVideoType.Stage);
			}
		}

		// Redrawn every frame while logged in so the feed-share countdown ticks down and the
		// button switches once sharing becomes available.
		if (GameManager.main.vGameFaceBook.GetCurrentStatus() == GameFaceBook.FaceBookStatus.LoggedIn)
		{
			_UpdateFaceBookButtonState();
		}
	}

	public void ShowRewardedVideo()
	{
		// Re-entry guard: taps during a running video are ignored.
		if (!mIsRewardedVideoShowing)
		{
			StartCoroutine(_ShowRewardedVideo());
		}
	}

	private IEnumerator _UpdatePopUp()
	{
		// Without a controlled player there is nothing to report, so the popup does no bookkeeping
		// and no animation.
		if(vUi.vStage.aControlPlayer == null)
		{
			yield break;
		}
		// The first NGUI camera is the one whose input is blocked during the count-up when a
		// mission is completed.
		UICamera lNGUICamera = UICamera.list[0];

		JumpPlayer lJumpPlayer = vUi.vStage.aControlPlayer.aJumpPlayer;

		// play cost 사용
		GameManager.main.vUserData.IncrementPlayCount();
		GameManager.main.vUserData.UpdateRanking(true);

		// 보상 처리
		GameManager.main.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.PlayReward, lJumpPlayer.aRewardGold);

		int lMissionRewardGold = 0;
		// Mission completion is judged from this run's record height; on success the reward gold
		// is booked now but shown only after the mission popup closes.
		bool lMissionCompleted = GameMissionSimulator.@get.IsMissionCompleted(lJumpPlayer.aRecordHeight);
		if(lMissionCompleted)
		{
			// Input stays off until the combo and item counters finish, so the player cannot leave
			// before the mission popup opens.
			lNGUICamera.useTouch = false;
			lNGUICamera.useMouse = false;

			lMissionRewardGold = GameMissionSimulator.@get.GetRewardGold();
			GameManager.main.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.Mission, lMissionRewardGold);
		}
		
		// 플레이 정보 저장
		GameManager.main.SavePlay();

		// 로그 남기기
		GameManager.main.vAnalytics.LogHeight(lJumpPlayer.aRecordHeight);
		GameManager.main.vAnalytics.LogDaycount_Height(lJumpPlayer.aRecordHeight);
		GameManager.main.vAnalytics.LogGameOverState(lJumpPlayer.aGameOverState);

		// The video button is set up before the count-up starts so it shows the current
		// availability at once.
		_UpdateRewardedVideoButtonState();
		
		// 다음 계급이 없으면 현재 계급을 승급 계급으로 임시 세팅한다.
		int lNextGrade = GameManager.main.vUserData.aGrade - 1;
		bool lIsSameGrade = (lNextGrade < 1);
		if(lIsSameGrade)
		{
			lNextGrade = GameManager.main.vUserData.aGrade;
		}
		JumpAccountGradeSpec lNextGradeSpec = JumpAccountGradeSpecTable.@get.FindSpec(lNextGrade);
		// Moving up compares against the entry at index aGameRankingDataCount in the next grade;
		// staying at the top grade compares against index 1.
		int lRankingIdx = (lIsSameGrade) ? 1 : GameConfig.@get.aGameRankingDataCount;
		GameRankingData lNextGradeRankingData = GameManager.main.vRankingSimulator.GetData(lNextGrade, lRankingIdx);

		vNextGradeIconTexture.mainTexture = AssetManager.@get.Load<Texture>(lNextGradeSpec.aIconAssetKey);
		vNextGradeRecordHeightLabel.text = lNextGradeRankingData.aRecord.aBestHeight.ToString() + " m";
		// Distance still needed, from the stored best before this run is saved: a target of 1200 m
		// with a best of 900 m shows "+300 m".
		vNextGradeRemainingLabel.text = "+" + (lNextGradeRankingData.aRecord.aBestHeight - GameManager.main.vUserData.aPlayerRecord.aBestHeight) + " m";
		// No grade-up gold is offered when there is no higher grade.
		vNextGradeRewardGoldLabel.text = (!lIsSameGrade) ? lNextGradeSpec.aRandUpGold.ToString() : "0";

		// 최고기록 저장
		if (lJumpPlayer.aRecordHeight >= GameManager.main.vUserData.aPlayerRecord.aBestHeight)
		{
			GameManager.main.vUserData.SetBestHeight(lJumpPlayer.aRecordHeight);
			GameManager.main.vUserData.SetSkill1Count(lJumpPlayer.aSkillCounts[0]);
			GameManager.main.vUserData.SetSkill2Count(lJumpPlayer.aSkillCounts[1]);
		}

		// 서버방식의 네트워크 프로토콜. 이름을 바꾸지 않는 이유는 기존에 사용하는 클라이언트 프로토콜 이름과 맞추기 위함
		GameManager.main.aNetworkProtocol.Request_RecordPlay(System.DateTime.Now, vUi.vStage.aStartTime, lJumpPlayer.aCharacterSpec.aCharacterCode, lJumpPlayer.aRecordHeight, GameManager.main.vUserData.aPlayerRecord.aBestHeight, lJumpPlayer.aSkillCounts[0], lJumpPlayer.aSkillCounts[1], GameManager.main.vUserData.aTotalRanking, lJumpPlayer.aRewardGold, GameManager.main.vUserData.aGold, GameNetworkProtocol.PlayEndType.GameOver, null, (pError, pUserInfo) =>
		{
			Debug.Log(this.name + " : Request Record Play Response Delegate : " + pError);

			if (string.IsNullOrEmpty(pError))
			{
				Dictionary<string, object> lUserInfo = (Dictionary<string, object>)pUserInfo;

				// Each field is parsed with int.Parse, so a missing key or a non-numeric value
				// throws inside the callback.
				int lSvrBestHeight = int.Parse(lUserInfo["BEST_HEIGHT"].ToString());
				int lSvrFirstSkillCount = int.Parse(lUserInfo["FIRST_SKILL_COUNT"].ToString());
				int lSvrSecondSkillCount = int.Parse(lUserInfo["SECOND_SKILL_COUNT"].ToString());
				int lSvrPlayCount = int.Parse(lUserInfo["PLAY_COUNT"].ToString());
				int lSvrGold = int.Parse(lUserInfo["GOLD"].ToString());

				// 최고 기록 갱신시
				if (GameManager.main.vUserData.aPlayerRecord.aBestHeight <= lSvrBestHeight)
				{
					GameManager.main.vUserData.SetBestHeight(lSvrBestHeight);
					GameManager.main.vUserData.SetSkill1Count(lSvrFirstSkillCount);
					GameManager.main.vUserData.SetSkill2Count(lSvrSecondSkillCount);
					
					GameManager.main.vGameCenter.UpdateAchievementHeight(lSvrBestHeight);
					GameManager.main.vGameCenter.UpdateBestHeight(lSvrBestHeight);
				}

				GameManager.main.vUserData.SetPlayCount(lSvrPlayCount);
				// Applies the difference so local gold ends equal to the server's: local 1000 and
				// server 1050 gives a +50 change.
				GameManager.main.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.PlayReward, lSvrGold - GameManager.main.vUserData.aGold);
			}
		});
		// The result widgets are reset because the popup is reused and keeps the texts of the last
		// game.
		vNewRecordObject.SetActive(false);
		vRecordHeightLabel.text = "0";
		vMaxComboCountLabel.text = "0";
		vItemUseCountLabel.text = "0";
		vRewardGoldLabel.text = "0";
		vMaxComboCountBonusObject.SetActive(false);
		vItemUseCountBonusObject.SetActive(false);

		vUi.PlaySound(StageUi.SoundLayer.Layer0, vHeightProgressAudioClip);
		int lRecordHeightStart = 0;
		int lRecordHeightEnd = lJumpPlayer.aRecordHeight;
		int lRecordHeightGoldStart = 0;
		// Gold from height alone; each later stage continues from where the previous stage ended.
		int lRecordHeightGoldEnd = GameConfig.@get.GetJumpHeightRewardGold(lJumpPlayer.aRecordHeight);

		// Drawn once here because Update only redraws the Facebook button while logged in.
		_UpdateFaceBookButtonState();
		float lRecordHeightShowTimer = 0.0f;
		// Longer runs count up for longer; see vRecordHeightShowDelayScale for a worked value.
		float lRecordHeightShowDelay = vRecordHeightShowDelayBase + (vRecordHeightShowDelayScale * lJumpPlayer.aRecordHeight);
		do
		{
			lRecordHeightShowTimer += Time.deltaTime;
			// The timer is clamped so the last frame lands exactly on the end values and the loop
			// condition ends it.
			if (lRecordHeightShowTimer > lRecordHeightShowDelay) lRecordHeightShowTimer = lRecordHeightShowDelay;
			// Fraction of the count-up elapsed: 0.75 s of 1.5 s gives 0.5, so a 500 m record shows
			// 250 m.
			float lLerpFactor = lRecordHeightShowTimer / lRecordHeightShowDelay;
			int lDisplayHeight = Mathf.RoundToInt(Mathf.Lerp(lRecordHeightStart, lRecordHeightEnd, lLerpFactor));
			int lDisplayGold = Mathf.RoundToInt(Mathf.Lerp(lRecordHeightGoldStart, lRecordHeightGoldEnd, lLerpFactor));
			vRecordHeightLabel.text = vUi.GetRecordHeightString(lDisplayHeight);
			vRewardGoldLabel.text = lDisplayGold.ToString();
			// A video watched during the count-up keeps its "+N" visible, because each frame
			// rewrites the label.
			if (mRewardedVideoGoldCounter > 0)
			{
				vRewardGoldLabel.text += _GetRewardedVideoGoldCounterText(mRewardedVideoGoldCounter);
			}
			yield return null;
		} while (lRecordHeightShowTimer < lRecordHeightShowDelay);
		vUi.StopSound(StageUi.SoundLayer.Layer0);

		int lPlaySoundLayerIdx = 0;
		// The new-record banner follows the stage UI's own flag, not the best-height comparison
		// above.
		if (vUi.aIsNewRecord)
		{
			vNewRecordObject.SetActive(true);
			// The modulo cycles one-shot sounds over three layers (0, 1, 2, 0, ...) so
			// back-to-back clips do not cut each other off.
			vUi.PlaySoundOneShot((StageUi.SoundLayer)((lPlaySoundLayerIdx++) % 3), vNewRecordAudioClip);
			yield return new WaitForSeconds(vRecordHeightPostDelay);
		}

		int lMaxComboCountStart = 0;
		int lMaxComboCountEnd = lJumpPlayer.aMaxComboCount;
		int lMaxComboCountGoldStart = lRecordHeightGoldEnd;
		// Combo gold is stacked on top of the height gold: 100 from height plus 30 from combos
		// counts 100 to 130.
		int lMaxComboCountGoldEnd = lRecordHeightGoldEnd + GameConfig.@get.GetMaxComboCountRewardGold(lJumpPlayer.aMaxComboCount);
		// If combos earn no gold, the whole stage is skipped and the combo label stays at "0".
		if (lMaxComboCountGoldStart < lMaxComboCountGoldEnd)
		{
			vUi.PlaySoundOneShot((StageUi.SoundLayer)((lPlaySoundLayerIdx++) % 3), vGoldIncrementAudioClip);
			float lMaxComboCountShowTimer = 0.0f;
			do
			{
				lMaxComboCountShowTimer += Time.deltaTime;
				if (lMaxComboCountShowTimer > vMaxComboCountShowDelay) lMaxComboCountShowTimer = vMaxComboCountShowDelay;
				float lLerpFactor = lMaxComboCountShowTimer / vMaxComboCountShowDelay;
				int lDisplayCount = Mathf.RoundToInt(Mathf.Lerp(lMaxComboCountStart, lMaxComboCountEnd, lLerpFactor));
				int lDisplayGold = Mathf.RoundToInt(Mathf.Lerp(lMaxComboCountGoldStart, lMaxComboCountGoldEnd, lLerpFactor));
				vMaxComboCountLabel.text = lDisplayCount.ToString();
				vRewardGoldLabel.text = lDisplayGold.ToString();
				if (mRewardedVideoGoldCounter > 0)
				{
					vRewardGoldLabel.text += _GetRewardedVideoGoldCounterText(mRewardedVideoGoldCounter);
				}
				yield return null;
			} while (lMaxComboCountShowTimer < vMaxComboCountShowDelay);
			vMaxComboCountBonusObject.SetActive(true);
			vUi.PlaySoundOneShot((StageUi.SoundLayer)((lPlaySoundLayerIdx++) % 3), vBonusAudioClip);
			yield return new WaitForSeconds(vMaxComboCountPostDelay);
		}

		int lItemUseCountStart = 0;
		int lItemUseCountEnd = lJumpPlayer.aItemUseCount;
		int lItemUseCountGoldStart = lMaxComboCountGoldEnd;
		// Item-use gold is stacked on the combo total in the same way and skipped when it adds
		// nothing.
		int lItemUseCountGoldEnd = lMaxComboCountGoldEnd + GameConfig.@get.GetItemUseCountRewardGold(lJumpPlayer.aItemUseCount);
		if (lItemUseCountGoldStart < lItemUseCountGoldEnd)
		{
			vUi.PlaySoundOneShot((StageUi.SoundLayer)((lPlaySoundLayerIdx++) % 3), vGoldIncrementAudioClip);
			float lItemUseCountShowTimer = 0.0f;
			do
			{
				lItemUseCountShowTimer += Time.deltaTime;
				if (lItemUseCountShowTimer > vItemUseCountShowDelay) lItemUseCountShowTimer = vItemUseCountShowDelay;
				float lLerpFactor = lItemUseCountShowTimer / vItemUseCountShowDelay;
				int lDisplayCount = Mathf.RoundToInt(Mathf.Lerp(lItemUseCountStart, lItemUseCountEnd, lLerpFactor));
				int lDisplayGold = Mathf.RoundToInt(Mathf.Lerp(lItemUseCountGoldStart, lItemUseCountGoldEnd, lLerpFactor));
				vItemUseCountLabel.text = lDisplayCount.ToString();
				vRewardGoldLabel.text = lDisplayGold.ToString();
				if (mRewardedVideoGoldCounter > 0)
				{
					vRewardGoldLabel.text += _GetRewardedVideoGoldCounterText(mRewardedVideoGoldCounter);
				}
				yield return null;
			} while (lItemUseCountShowTimer < vItemUseCountShowDelay);
			vItemUseCountBonusObject.SetActive(true);
			vUi.PlaySoundOneShot((StageUi.SoundLayer)((lPlaySoundLayerIdx++) % 3), vBonusAudioClip);
			yield return new WaitForSeconds(vItemUseCountPostDelay);
		}

		lNGUICamera.useTouch = true;
		lNGUICamera.useMouse = true;

		// The mission popup is shown only after the counters finish, and extra rewards wait until
		// the player closes it.
		if(lMissionCompleted)
		{
			vMissionResultPopUp.ShowPopUp(lJumpPlayer.aRecordHeight);
			while(vMissionResultPopUp.gameObject.activeSelf)
			{
				yield return null;
			}
		}

		// 광고에 의한 보상 처리.
		int lCurrentGold = lItemUseCountGoldEnd;
		// This loop never exits by itself; it keeps picking up bonus gold until the coroutine
		// stops, for example when the popup's GameObject is deactivated.
		while (true)
		{
			if (mRewardedVideoGoldCounter > 0 || mRewardedFaceBookGoldCounter > 0 || lMissionRewardGold > 0)
			{
				int lRewardedGoldCounter = 0;
				
				// Mission gold is picked first, then video gold, then Facebook gold; only the one
				// picked is animated in this pass.
				if (lMissionRewardGold > 0)
				{
					lRewardedGoldCounter = lMissionRewardGold;
				}
				else
				{
					if (mRewardedVideoGoldCounter > 0)
					{
						lRewardedGoldCounter = mRewardedVideoGoldCounter;
					}
					else
					{
						lRewardedGoldCounter = mRewardedFaceBookGoldCounter;
					}
				}

				// Shows the old total with the pending "+N" for vRewardedVideoGoldCountPreDelay
				// seconds before moving it over.
				vRewardGoldLabel.text = lCurrentGold.ToString() + _GetRewardedVideoGoldCounterText(lRewardedGoldCounter);
				yield return new WaitForSeconds(vRewardedVideoGoldCountPreDelay);
				vUi.PlaySoundOneShot((StageUi.SoundLayer)((lPlaySoundLayerIdx++) % 3), vGoldIncrementAudioClip);
				int lRewardedVideoGoldCountStart = 0;
				int lRewardedVideoGoldCountEnd = lRewardedGoldCounter;
				int lRewardedVideoGoldCountGoldStart = lCurrentGold;
				int lRewardedVideoGoldCountGoldEnd = lCurrentGold + lRewardedGoldCounter;
				float lRewardedVideoGoldCountShowTimer = 0.0f;
				do
				{
					lRewardedVideoGoldCountShowTimer += Time.deltaTime;
					if (lRewardedVideoGoldCountShowTimer > vRewardedVideoGoldCountShowDelay) lRewardedVideoGoldCountShowTimer = vRewardedVideoGoldCountShowDelay;
					float lLerpFactor = lRewardedVideoGoldCountShowTimer / vRewardedVideoGoldCountShowDelay;
					int lDisplayCount = Mathf.RoundToInt(Mathf.Lerp(lRewardedVideoGoldCountStart, lRewardedVideoGoldCountEnd, lLerpFactor));
					int lDisplayGold = Mathf.RoundToInt(Mathf.Lerp(lRewardedVideoGoldCountGoldStart, lRewardedVideoGoldCountGoldEnd, lLerpFactor));
					vRewardGoldLabel.text = lDisplayGold.ToString();
					// The "+N" shrinks as the total grows: with +50 halfway through, the total
					// shows +25 and the suffix shows "+25".
					int lRewardedVideoDisplayCount = lRewardedGoldCounter - lDisplayCount;
					if (lRewardedVideoDisplayCount > 0)
					{
						vRewardGoldLabel.text += _GetRewardedVideoGoldCounterText(lRewardedVideoDisplayCount);
					}
					yield return null;
				} while (lRewardedVideoGoldCountShowTimer < vRewardedVideoGoldCountShowDelay);
				// All three sources are cleared after one animation, so anything else pending at
				// the same time is not animated; the count-up only changes the label, because the
				// gold was booked when it was earned.
				lMissionRewardGold = 0;
				mRewardedVideoGoldCounter = 0;
				mRewardedFaceBookGoldCounter = 0;
				lCurrentGold += lRewardedGoldCounter;
			}
			else
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Shows the video button or its placeholder, and either the wait-time label or the
	/// not-available label depending on whether the provider is connected.
	/// </summary>
	private void _UpdateRewardedVideoButtonState()
	{
		vRewardedVideoAvailableObject.SetActive(mIsRewardedVideoAvailable);
		vRewardedVideoNotAvailableObject.SetActive(!mIsRewardedVideoAvailable);
		vRewardedVideoRemainingTimeLabel.gameObject.SetActive(GameManager.main.vFyber.CheckConnected());
		vRewardedVideoNotAvailableLabel.gameObject.SetActive(!GameManager.main.vFyber.CheckConnected());
		if (mIsRewardedVideoAvailable)
		{
			// The button advertises the configured stage reward, while the amount actually
			// credited comes from the provider after the video.
			vRewardedVideoLabel.text = "+" + GameConfig.@get.aStageRewardedVideoRewardGold;
		}
	}

	private IEnumerator _ShowRewardedVideo()
	{
		// Clearing availability at once hides the button, and the showing flag stops Update from
		// setting availability again.
		mIsRewardedVideoShowing = true;
		mIsRewardedVideoAvailable = false;
		_UpdateRewardedVideoButtonState();
		vRewardedVideoRemainingTimeLabel.text = GameFyber.cWaitButtonLabel;

		// Asks the provider again every frame until a video is Ready, then stops.
		while (GameManager.main.vFyber.aRewardedVideoState != GameFyber.RewardedVideoState.Ready)
		{
			GameManager.main.vFyber.RequestRewardedVideo();
			yield return null;
		}

		GameManager.main.vFyber.ShowRewardedVideo(GameFyber.RewardedVideoType.Stage);
		// Waits with no timeout until the provider marks the video as watched; if that never
		// happens, this coroutine and the showing flag stay as they are.
		while (!GameManager.main.vFyber.aIsUserViewedRewardedVideo)
		{
			yield return null;
		}

		// Setting this counter hands the reward to _UpdatePopUp, whose count-up or reward loop
		// shows and then clears it.
		mRewardedVideoGoldCounter = GameManager.main.vFyber.aRewardedVideoRewardGold;

		// 골드 추가.
		GameManager.main.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.StageRewardedVideoReward, mRewardedVideoGoldCounter);

		// 플레이 정보 저장
		GameManager.main.SavePlay();

		Debug.LogWarning("lRewardGold=" + mRewardedVideoGoldCounter + " GameManager.main.vUserData.aGold=" + GameManager.main.vUserData.aGold);
		
		// Provider state is reset only after the reward is taken, so aIsUserViewedRewardedVideo
		// cannot credit the same video again.
		GameManager.main.vFyber.ResetRewardedVideo();
		// Adds "+N" at once; the running count-up rewrites the label each frame with the suffix
		// too, and the reward loop later animates it.
		vRewardGoldLabel.text += _GetRewardedVideoGoldCounterText(mRewardedVideoGoldCounter);
		mIsRewardedVideoShowing = false;
	}

	/// <summary>
	/// Builds the bonus suffix from the two inspector strings, e.g. 50 becomes prefix + "50" +
	/// postfix.
	/// </summary>
	private string _GetRewardedVideoGoldCounterText(int pRewardedVideoGoldCounter)
	{
		string lRet = vRewardedVideoGoldCounterTextPrefix + pRewardedVideoGoldCounter.ToString() + vRewardedVideoGoldCounterTextPostfix;
		return lRet;
	}

	private void _UpdateFaceBookButtonState()
	{
		// With airplane mode on or no HTTP connection, only the not-shareable panel shows and no
		// button gets a click handler.
		if(GameManager.main.aIsAirplaneModeOn || GameManager.main.vHttpNetwork.aIsConnected == false)
		{
			vFaceBookNotPheed.SetActive(true);
			vFaceBookPheed.SetActive(false);
			vFaceBookPheedNonReward.SetActive(false);
			return;
		}

		vFaceBookNotPheed.SetActive(false);
		PPFFaceBook lPPFFaceBook = GameManager.main.vGameFaceBook.vPPFFaceBook;

		LocalizingLabel lLocalizingLabel;
		UILabel lRewardLabel;

		// Each status shows one panel and replaces its button's handler: None offers login; Init
		// offers login with the first-login reward if still available; LoggedIn offers the daily
		// share or a countdown.
		switch (GameManager.main.vGameFaceBook.GetCurrentStatus())
		{
			case GameFaceBook.FaceBookStatus.None:
				vFaceBookPheed.SetActive(false);
				vFaceBookPheedNonReward.SetActive(true);

				lLocalizingLabel = vFaceBookPheedNonRewardLabelObject.GetComponent<LocalizingLabel>();
				lRewardLabel = vFaceBookPheedNonRewardLabelObject.GetComponent<UILabel>();
				lLocalizingLabel.vLocalizingKey = "GameOverPopUp_LogIn";
				lLocalizingLabel.UpdateLabel();

				// Clearing before adding stops handlers from piling up, since Update calls this
				// every frame while logged in.
				vFaceBookPheedNonRewardButton.onClick.Clear();
				vFaceBookPheedNonRewardButton.onClick.Add(new EventDelegate(this, "LoginFaceBook"));

				break;
			case GameFaceBook.FaceBookStatus.Init:
				if (lPPFFaceBook.GetAvailableFirstLogin())
				{
					vFaceBookPheed.SetActive(true);
					vFaceBookPheedNonReward.SetActive(false);
					vFaceBookPheedRewardLabel.text = string.Format("+{0}", lPPFFaceBook.GetFirstLoginReward());
					lLocalizingLabel = vFaceBookPheedLabelObject.GetComponent<LocalizingLabel>();
					lRewardLabel = vFaceBookPheedLabelObject.GetComponent<UILabel>();

					vFaceBookPheedButton.onClick.Clear();
					vFaceBookPheedButton.onClick.Add(new EventDelegate(this, "LoginFaceBook"));
				}
				else
				{
					vFaceBookPheed.SetActive(false);
					vFaceBookPheedNonReward.SetActive(true);

					lLocalizingLabel = vFaceBookPheedNonRewardLabelObject.GetComponent<LocalizingLabel>();
					lRewardLabel = vFaceBookPheedNonRewardLabelObject.GetComponent<UILabel>();

					vFaceBookPheedNonRewardButton.onClick.Clear();
					vFaceBookPheedNonRewardButton.onClick.Add(new EventDelegate(this, "LoginFaceBook"));
				}
				// Both Init branches share this key; only the panel and button differ.
				lLocalizingLabel.vLocalizingKey = "GameOverPopUp_LogIn";
				lLocalizingLabel.UpdateLabel();

				break;
			case GameFaceBook.FaceBookStatus.LoggedIn:
				if (lPPFFaceBook.GetAvailableDailyFeedShare())
				{
					vFaceBookPheed.SetActive(true);
					vFaceBookPheedNonReward.SetActive(false);
					lLocalizingLabel = vFaceBookPheedLabelObject.GetComponent<LocalizingLabel>();
					lRewardLabel = vFaceBookPheedLabelObject.GetComponent<UILabel>();
					lLocalizingLabel.vLocalizingKey = "GameOverPopUp_Pheed";
					lLocalizingLabel.UpdateLabel();
					// The reward shown is read from PPFFaceBook, the same value credited in
					// OnFeedShareCallback.
					vFaceBookPheedRewardLabel.text = string.Format("+{0}", GameManager.main.vGameFaceBook.vPPFFaceBook.GetFeedShareReward());

					vFaceBookPheedButton.onClick.Clear();
					vFaceBookPheedButton.onClick.Add(new EventDelegate(this, "ShareFeedFaceBook"));
				}
				else
				{
					vFaceBookNotPheed.SetActive(true);
					vFaceBookPheed.SetActive(false);
					vFaceBookPheedNonReward.SetActive(false);

					lLocalizingLabel = vFaceBookNotPheed.GetComponentInChildren<LocalizingLabel>();
					lRewardLabel = vFaceBookNotPheed.GetComponentInChildren<UILabel>();

					// The localizing component is disabled so it does not overwrite the countdown
					// written below.
					lLocalizingLabel.enabled = false;
					TimeSpan lTimeSpan = lPPFFaceBook.GetFeedShareRemainTimeStamp();
					// Pads each part to two digits: 1 h 5 m 9 s shows "01 : 05 : 09".
					// TimeSpan.Hours drops whole days.
					lRewardLabel.text = string.Format("{0:d2} : {1:d2} : {2:d2}", lTimeSpan.Hours, lTimeSpan.Minutes, lTimeSpan.Seconds);
				}
				break;
		}
	}

	private void _UpdateFaceBookToken()
	{
		// Asks GameManager to refresh the access token when PPFFaceBook allows a daily refresh;
		// OnAccessTokenRefreshCallback then records that day's refresh.
		if(GameManager.main.vGameFaceBook.vPPFFaceBook.GetAvailableDailyRefreshToken())
		{
			GameManager.main.RefreshAccessToken();
		}
	}

	private void SetFaceBookCallback()
	{
		// The lambdas below capture this PPFFaceBook instance and this popup, so they update this
		// popup's counters and widgets.
		PPFFaceBook lPPFFaceBook = GameManager.main.vGameFaceBook.vPPFFaceBook;

		GameManager.main.vGameFaceBook.OnLoginCallback = (ILoginResult pResult) =>
		{
			if (pResult.Error == null && !pResult.Cancelled)
			{
				// The first-login reward is booked locally, flagged and queued for the count-up
				// before the server replies.
				if (lPPFFaceBook.GetAvailableFirstLogin())
				{
					lPPFFaceBook.SetFirstLogin();
					GameManager.main.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.FaceBookFirstLogin, lPPFFaceBook.GetFirstLoginReward());
					mRewardedFaceBookGoldCounter = lPPFFaceBook.GetFirstLoginReward();
					// The server reply reconciles gold by the difference from its total; the
					// analytics event is logged only when the server reports a first login.
					GameManager.main.vHttpNetwork.Request_FaceBook_FirstLogin(lPPFFaceBook.GetFirstLoginReward(), DateTime.Now, string.Empty, (pError, pUserInfo) => 
							{
								if (string.IsNullOrEmpty(pError))
								{
									Dictionary<string, object> lUserInfo = (Dictionary<string, object>)pUserInfo;

									int lSvrGold = int.Parse(lUserInfo["GOLD"].ToString());
									int _SvrFaceBookLogin = int.Parse(lUserInfo["FACEBOOK_LOGIN"].ToString());

									if (_SvrFaceBookLogin >= 1)
									{
										lPPFFaceBook.SetFirstLogin();
										GameManager.main.vAnalytics.LogFaceBookFirstLogin();
									}

									GameManager.main.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.FaceBookFirstLogin, lSvrGold - GameManager.main.vUserData.aGold);
								}
							});
				}
				// Refreshed after a successful login so the panel switches at once to the share
				// offer or its countdown.
				_UpdateFaceBookButtonState();
			}
			else
			{
				// Any error or cancel only opens the alert popup; no gold or flags change.
				vPopupFaceBookAlert.SetActive(true);
			}
		};

		GameManager.main.vGameFaceBook.OnFeedShareCallback = (IShareResult pResult) =>
		{
			if (pResult.Error == null && !pResult.Cancelled)
			{
				// The reward is granted only once per daily window; a share outside it still
				// refreshes the button but earns nothing.
				if (lPPFFaceBook.GetAvailableDailyFeedShare())
				{
					lPPFFaceBook.SetDailyFeedShare();
					GameManager.main.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.FaceBookFeedShare, lPPFFaceBook.GetFeedShareReward());
					GameManager.main.vAnalytics.LogFaceBookFeedShare();
					mRewardedFaceBookGoldCounter = lPPFFaceBook.GetFeedShareReward();
					GameManager.main.vHttpNetwork.Request_FaceBook_FeedShare(lPPFFaceBook.GetFeedShareReward(), lPPFFaceBook.GetFeedShareCount(),
						lPPFFaceBook.GetFeedShareTimestamp(), DateTime.Now, string.Empty, (pError, pUserInfo) =>
						{
							if (string.IsNullOrEmpty(pError))
							{
								Dictionary<string, object> lUserInfo = (Dictionary<string, object>)pUserInfo;

								int lSvrGold = int.Parse(lUserInfo["GOLD"].ToString());
								// Adopts the server's share count; the analytics event is logged a
								// second time only when the server count differs from the local
								// one.
								int lSvrFaceBookFeedShareCount = int.Parse(lUserInfo["FACEBOOK_SHARE_COUNT"].ToString());

								if (lSvrFaceBookFeedShareCount != lPPFFaceBook.GetFeedShareCount())
								{
									GameManager.main.vAnalytics.LogFaceBookFeedShare();
								}

								lPPFFaceBook.SetDailyFeedShare();
								lPPFFaceBook.SetFeedShareCount(lSvrFaceBookFeedShareCount);

								// Aligns local gold with the server's total, as in the login
								// callback.
								GameManager.main.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.FaceBookFirstLogin, lSvrGold - GameManager.main.vUserData.aGold);
							}
						});
				}
				_UpdateFaceBookButtonState();
			}
			else
			{
				vPopupFaceBookAlert.SetActive(true);
			}
		};

		GameManager.main.vGameFaceBook.OnAppInviteCallback = (IAppInviteResult pResult) =>
		{
			if (pResult.Error == null && !pResult.Cancelled)
			{
				GameManager.main.vAnalytics.LogFaceBookAppInvite();
				_UpdateFaceBookButtonState();
			}
			else
			{
				vPopupFaceBookAlert.SetActive(true);
			}
		};

		GameManager.main.vGameFaceBook.OnAccessTokenRefreshCallback = (pResult) =>
		{
			if (pResult.Error == null && !pResult.Cancelled)
			{
				// The daily refresh is recorded only when the refresh worked and the status is
				// still LoggedIn, so otherwise _UpdateFaceBookToken asks again next time.
				if (GameManager.main.vGameFaceBook.GetCurrentStatus().Equals(GameFaceBook.FaceBookStatus.LoggedIn))
				{
					lPPFFaceBook.SetDailyRefreshToken();
				}
			}
		};
	}

	/// <summary>
	/// Button handlers named by string in the EventDelegates above; renaming them breaks those
	/// buttons without a compile error.
	/// </summary>
	public void LoginFaceBook()
	{
		GameManager.main.LoginFaceBook();
	}

	public void ShareFeedFaceBook()
	{
		GameManager.main.ShareFeedFaceBook();
	}	

	public void InviteFriendFaceBook()
	{

	}

	/// <summary>
	/// Hides the alert popup that the Facebook callbacks open on an error or cancel.
	/// </summary>
	public void OnPopupFaceBookAlertClose()
	{
		vPopupFaceBookAlert.SetActive(false);
	}
}
