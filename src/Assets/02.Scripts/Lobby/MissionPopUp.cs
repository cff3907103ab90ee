/*
 * Drives the daily mission popup. It shows either the current rival's card with stage progress,
 * character model and reward, or, once all missions are cleared, a countdown to the next local
 * midnight. Each enable sets a fixed ambient light color and fills the popup, and each disable
 * puts back the ambient color captured in Awake. The countdown coroutine ticks once per second
 * and, at zero, rebuilds the popup through ShowMissionInfo. Closing clears the simulator's
 * new-target flag, then calls the assigned delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class MissionPopUp : MonoBehaviour
{
	public GameObject vMissionObj;
	public GameObject vNoticeObj;
	public Text vTargetName;
	public Text vTargetCharacter;
	public Text vTargetBestHeight;
	public Text vRewardGold;
	public Text vRemainTime;
	public Text vCurStage;
	public Text vTotalStage;
	public Transform vMissionEffectPos;
	public GameObject vMissionEffectPrefab;
	public Transform vCharPos;
	
	private int mCharacterCode = 0;
	private Action mOnClickCloseButtonDelegate = null;
	public Action aOnClickCloseButtonDelegate
	{
		get
		{
			return mOnClickCloseButtonDelegate;
		}
		set
		{
			mOnClickCloseButtonDelegate = value;
		}
	}

	/// <summary>
	/// Fixed ambient color used while the popup is enabled; it is also the restore value until
	/// Awake captures the scene's own color.
	/// </summary>
	private static readonly Color sOriginalLightColor = new Color(0.700468349f, 0.698961914f, 0.7426471f);
	private Color mPrevAmbientLight = sOriginalLightColor;
	private AudioSource mNGUIAudioSouce = null;

	void Awake()
	{
	    // Captured only once, so OnDisable restores the ambient color as it was when this
	    // component awoke, not as it was at the last enable.
	    mPrevAmbientLight = RenderSettings.ambientLight;
	}

	void Start()
	{
		GameObject ld = (GameObject)GameObject.Instantiate(vMissionEffectPrefab);
		// Start runs once, so one effect instance is created. Setting parent keeps the world
		// transform, so the local values are reset afterwards to place the effect exactly on
		// vMissionEffectPos.
		ld.transform.parent = vMissionEffectPos;
		ld.transform.localPosition = Vector3.zero;
		ld.transform.localRotation = Quaternion.identity;
		ld.transform.localScale = Vector3.one;
	}
	
	void OnEnable()
	{
		RenderSettings.ambientLight = sOriginalLightColor;
		ShowMissionInfo();
	}

	void OnDisable()
	{
	    RenderSettings.ambientLight = mPrevAmbientLight;
	}

	public void OnClickCloseButton()
	{
		// The flag is cleared before the delegate runs, so the delegate already sees the target as
		// no longer new.
		GameMissionSimulator.get.aIsNewTarget = false;

		if (mOnClickCloseButtonDelegate != null)
		{
			mOnClickCloseButtonDelegate();
		}
	}

	public void StopNGUISound()
	{
		if(mNGUIAudioSouce != null)
		{
			mNGUIAudioSouce.Stop();
		}
	}

	private void ShowMissionInfo()
	{
		Scene activeScene = SceneManager.GetActiveScene();
		// In the Lobby scene, the popup is left unfilled until the lobby manager exists and has
		// checked the daily mission.
		if (activeScene.name == "Lobby")
		{
			if (LobbyClassBridge.lobbyManager == null || LobbyClassBridge.lobbyManager.aIsCheckedDailyMission == false) return;
		}

		GameManager.main.vUserData.UpdateMissionInfo(false);

		if (GameManager.main.vUserData.aMissionRecord.aIsMissionAllClear)
		{
			vMissionObj.SetActive(false);
			vNoticeObj.SetActive(true);

			// Each pass through this branch starts a countdown, which calls back into this method
			// when it reaches zero.
			StartCoroutine(UpdateRemainTime());
		}
		else
		{
			vMissionObj.SetActive(true);
			vNoticeObj.SetActive(false);

			//... 사운드 추가해 준다.
			PlaySFXSound();

			vCurStage.text = GameManager.main.vUserData.aMissionRecord.aMissionStage.ToString();
			vTotalStage.text = GameMissionSimulator.get.aCurStage.aDayCount.ToString();

			MissionUserInfo lCurTarget = GameMissionSimulator.get.aCurTarget;
			vTargetName.text = lCurTarget.aNickName;
            vTargetBestHeight.text = lCurTarget.aHeight.ToString() + "m";

			JumpCharacterSpec lCharacterSpec = JumpCharacterSpecTable.get.FindSpecByCharacterCode(lCurTarget.aCharacterCode);
			// mCharacterCode starts at 0, so the first target builds a model unless its code is 0.
			// After that, the model is rebuilt only when the target's character changes.
			if (mCharacterCode != lCurTarget.aCharacterCode)
			{
				if (vCharPos.childCount > 0)
				{
					while (vCharPos.childCount > 0)
					{
						Transform childTrans = vCharPos.GetChild(0);
						// Unparenting makes childCount drop at once. Destruction waits until the
						// end of the frame, so without this step the loop would keep finding the
						// same child.
						childTrans.parent = null;
						GameObject.DestroyObject(childTrans.gameObject);
					}
				}

                mCharacterCode = lCurTarget.aCharacterCode;

				GameObject lTargetModel = AssetManager.get.InstantiateObject<GameObject>(lCharacterSpec.aLobbyPrefabAssetKey);
				Transform lModelTransform = lTargetModel.transform;
				// The model and all its children take this popup's layer before the model is
				// placed at vCharPos with identity local values.
				ObjectUtil.ChangeLayersRecursively(lModelTransform, gameObject.layer);
				lModelTransform.parent = vCharPos;
				lModelTransform.localPosition = Vector3.zero;
				lModelTransform.localRotation = Quaternion.identity;
				lModelTransform.localScale = Vector3.one;
			}

			vTargetCharacter.text = LocalizingTable.get.GetLocalizingText(lCharacterSpec.aLabelKey);
			vRewardGold.text = GameMissionSimulator.get.GetRewardGoldStr(lCurTarget.aHeight);
		}
	}

	private IEnumerator UpdateRemainTime()
	{
		// The target is the start of tomorrow in local time; at 22:30:15 the first tick shows
		// 01:29:45.
		DateTime lOneDayAfter = DateTime.Now.AddDays(1);
		DateTime lNextTime = new DateTime(lOneDayAfter.Year, lOneDayAfter.Month, lOneDayAfter.Day); ;
		while (true)
		{
			TimeSpan lRemainTimeSpan = lNextTime - DateTime.Now;
			if (lRemainTimeSpan.TotalSeconds <= 0)
			{
				ShowMissionInfo();
				yield break;
			}
			else
			{
				// Only hours, minutes and seconds are shown, which is enough because the span
				// stays under one day.
				vRemainTime.text = String.Format("{0:00}:{1:00}:{2:00}",
					lRemainTimeSpan.Hours, lRemainTimeSpan.Minutes, lRemainTimeSpan.Seconds);
			}

			yield return new WaitForSeconds(1);
		}
	}

	private void PlaySFXSound()
	{
		Scene activeScene = SceneManager.GetActiveScene();
		if (activeScene.name == "Lobby")
		{
			if(LobbyClassBridge.lobbySound != null)
			{
				//로비에서 초기 진입 시에만 사운드 재생시킴
				if(!LobbyClassBridge.lobbyManager.aIsDailyMissionSFXMute)
				{
					LobbyClassBridge.lobbySound.PlayOnMissionVSClip();
				}
				// The mute flag suppresses only one showing and is cleared right after it is
				// checked.
				LobbyClassBridge.lobbyManager.aIsDailyMissionSFXMute = false;
			}
		}
		else
		{
			// Outside the lobby the VS clip plays through NGUI, and the returned source is kept so
			// that StopNGUISound can cut it off.
			mNGUIAudioSouce = NGUITools.PlaySound(SoundManager.main.LoadSound(AssetManager.get.CreateAssetKey("Sounds0", "SFX_VS")));
		}
	}

	// TEST CODE
	[ContextMenu("MissionComplete")]
	private void TestMissionComplete()
	{
		GameManager.main.vUserData.SetMissionStageCompleted();
		Debug.Log("<color=yellow> [TEST-CODE] Mission Complete</color>");
	}

	[ContextMenu("Remove Mission PlayerPref.")]
	private void TestRemoveMissionPlayerPref()
	{
		GameManager.main.vUserData.ResetMissionPlayerPref();
		Debug.Log("<color=yellow> [TEST-CODE] Remove Mission PlayerPref</color>");
	}
}
