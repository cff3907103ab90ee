/*
 * Presents one JumpPlayer on the stage: each frame it moves this object to the jump object's
 * coordinate, turns the character model, drives the Animator, HUD, PvP height slider and opponent
 * indicator, and plays effects and sounds. Awake prepares cutscene instances and boost materials,
 * and OnCreatePlayer then binds the stage, player, HUD pieces and the private _On handlers as
 * delegates; Update and LateUpdate rely on that binding. When an IJumpPlayerSync is set, a locally
 * driven player records its coordinate and each handled event, while a network-updating player
 * reads them back and replays the events through the same handlers in _UpdateSyncActionEvent.
 * Long-lived effects sit in StageFx fields that are swapped only through SetDurationFx and
 * destroyed in OnDisable.
 */
using UnityEngine;
using System.Collections;

public class StagePlayer : MonoBehaviour
{
	public Transform aTransform { get; private set; }
	public Stage aStage { get; private set; }
	public JumpPlayer aJumpPlayer { get; private set; }
	public JumpObject aJumpObject { get; private set; }
	public CharacterView aCharacterView { get; private set; }
	/// <summary>
	/// Becomes aComboSkill when a cast skill's visual handler name is "SuperJump"; it is created
	/// with index 0, which warp-point replay maps back to this field.
	/// </summary>
	public StagePlayerSkill vSuperSkill;
	public StagePlayerSkill vHyperSkill;
	/// <summary>
	/// Skill object driving the current combo skill, set in _OnSkillCasting and cleared in
	/// _OnLanding; null when no such skill is in play.
	/// </summary>
	public StagePlayerSkill aComboSkill {get; private set; }
	/// <summary>
	/// Material slot on each character renderer that holds the boost material; Awake empties this
	/// slot and _SetBoostMaterials writes the saved material or null back into it.
	/// </summary>
	public int vBoostMaterialIdx = 1;
	public Transform vHudRoot;
	public Transform vCharacterRoot;
	/// <summary>
	/// Toggled by ShowCharacter; Awake also removes their boost-slot materials into
	/// mBoostMaterials, index for index.
	/// </summary>
	public Renderer[] vCharacterRenderers;
	private const float cCharacterRotationSpeed = 720f;
	/// <summary>
	/// Current yaw of vCharacterRoot in degrees, kept so _RotateCharacter can blend from wherever
	/// the model is now.
	/// </summary>
	private float mCharacterDirectionY;
	/// <summary>
	/// True when velocity X was negative at the last _UpdateFlip; Update compares it each frame so
	/// the flip runs only when the sign changes.
	/// </summary>
	private bool mIsFlipped;
	/// <summary>
	/// Yaw targets for each CharacterView; an unflipped Side view uses vRightViewRotationY and a
	/// flipped one vLeftViewRotationY.
	/// </summary>
	public float vBackViewRotationY;
	public float vFrontViewRotationY = 180f;
	public float vLeftViewRotationY = 90f;
	public float vRightViewRotationY = -90f;
	public Animator vAnimator;
	public Transform vCenterFxRoot;
	public Transform vCenterStackFxRoot;
	public Transform vHeadFxRoot;
	public Transform vFootsFxRoot;
	public Transform vTrailFxRoot;
	public Transform[] vLinkPointRoots;
	public Transform vChestFxRoot;
	/// <summary>
	/// Parallel to vEventFxAssetInfos: _OnPlayEventFx uses the same event index into both, spawning
	/// the effect at and under this node.
	/// </summary>
	public Transform[] vEventFxNodes;
	public AssetInfo[] vEventFxAssetInfos;
	/// <summary>
	/// These infos are turned into the m…AssetKey fields by _InitFxAssetKeys during OnCreatePlayer;
	/// only the keys are used at run time.
	/// </summary>
	public AssetInfo vJumpBoostAssetInfo = new AssetInfo("Fxs/Fx_JumpBoost", "Prefabs0");
	public AssetInfo vJumpBoostAlarmAssetInfo = new AssetInfo("Fxs/Fx_JumpBoostAlarm", "Prefabs0");
	public AssetInfo vComboCountAssetInfo = new AssetInfo("Fxs/Fx_ComboCount", "Prefabs0");
	public AssetInfo vComboBoostAssetInfo = new AssetInfo("Fxs/Fx_ComboBoost", "Prefabs0");
	public AssetInfo vGetComboAssetInfo = new AssetInfo("Fxs/Fx_GetCombo", "Prefabs0");
	public AssetInfo vGetComboBoostAssetInfo = new AssetInfo("Fxs/Fx_GetComboBoost", "Prefabs0");
	public AssetInfo vGetBarrierAssetInfo = new AssetInfo("Fxs/Fx_GetBarrier", "Prefabs0");
	public AssetInfo vGetJumpBoostAssetInfo = new AssetInfo("Fxs/Fx_GetJumpBoost", "Prefabs0");
	public AssetInfo vGetSpringAssetInfo = new AssetInfo("Fxs/Fx_GetSpring", "Prefabs0");
	public AssetInfo vItemGetAssetInfo = new AssetInfo("Fxs/Fx_ItemGet", "Prefabs0");
	public AssetInfo vJumpDustAssetInfo = new AssetInfo("Fxs/Fx_JumpDust", "Prefabs0");
	public AssetInfo vBoostJumpEffectAssetInfo = new AssetInfo("Fxs/Fx_BoostJumpEffect", "Prefabs0");
	public AssetInfo vJumpMudAssetInfo = new AssetInfo("Fxs/Fx_JumpMud", "Prefabs0");
	public AssetInfo vMoveDustAssetInfo = new AssetInfo("Fxs/Fx_MoveDust", "Prefabs0");
	public AssetInfo vMoveMudAssetInfo = new AssetInfo("Fxs/Fx_MoveMud", "Prefabs0");
	public AssetInfo vBarrierAssetInfo = new AssetInfo("Fxs/Fx_Barrier", "Prefabs0");
	public AssetInfo vBarrierAlarmAssetInfo = new AssetInfo("Fxs/Fx_BarrierAlarm", "Prefabs0");
	private AssetKey mJumpBoostAssetKey;
	private AssetKey mJumpBoostAlarmAssetKey;
	private AssetKey mComboCountAssetKey;
	private AssetKey mComboBoostAssetKey;
	private AssetKey mGetComboAssetKey;
	private AssetKey mGetComboBoostAssetKey;
	private AssetKey mGetBarrierAssetKey;
	private AssetKey mGetJumpBoostAssetKey;
	private AssetKey mGetSpringAssetKey;
	private AssetKey mItemGetAssetKey;
	private AssetKey mJumpDustAssetKey;
	private AssetKey mBoostJumpEffectAssetKey;
	private AssetKey mJumpMudAssetKey;
	private AssetKey mMoveDustAssetKey;
	private AssetKey mMoveMudAssetKey;
	private AssetKey mBarrierAssetKey;
	private AssetKey mBarrierAlarmAssetKey;
	/// <summary>
	/// Same length as vEventFxAssetInfos, with a null entry wherever the info is null.
	/// </summary>
	private AssetKey[] mEventFxAssetKeys;
	public int vWarpTrailShowCount = 7;
	public AudioSource vCharacterAudioSource;
	public AudioSource vPlatformAudioSource;
	public AudioSource vItemAudioSource;
	public AudioSource vBgmAudioSource;
	public AudioClip vJumpStartAudioClip;
	public AudioClip vNormalJumpAudioClip;
	public AudioClip vNormalBoostJumpAudioClip;
	public AudioClip vSpringJumpAudioClip;
	public AudioClip vSpringBoostJumpAudioClip;
	public AudioClip vBeltMoveAudioClip;
	public AudioClip vMudMoveAudioClip;
	public AudioClip vDieAudioClip;
	/// <summary>
	/// When true, Update ties Animator speed to horizontal speed while standing on a platform.
	/// </summary>
	public bool vIsSyncStepAnimation = true;
	/// <summary>
	/// Prefab references on input; Awake replaces each non-null entry with an instance, so the
	/// indices below address those instances.
	/// </summary>
	public Slate.Cutscene[] vCutscenes;
	/// <summary>
	/// When true, PlayCutscene returns before playing anything.
	/// </summary>
	public bool vIsTestDisableCutscene = false;
	public string vTimeUpGameOverActionName = "Finish";
	public int vTimeUpCutsceneIdx = 2;
	public string vFlameTouchGameOverActionName = "Die";
	public int vFlameTouchCutsceneIdx = 3;
	/// <summary>
	/// Effects with no lifetime of their own, owned by this player; each is replaced or destroyed
	/// only through SetDurationFx so the previous one is never left behind.
	/// </summary>
	private StageFx mMovingFx;
	private StageFx mSlowFx;
	private StageFx mJumpBoostFx;
	private StageFx mJumpBoostAlarmFx;
	private StageFx mComboBoostFx;
	private StageFx mBarrierFx;
	private StageFx mBarrierAlarmFx;
	/// <summary>
	/// One slot per vLinkPointRoots entry, sized in Awake.
	/// </summary>
	private StageFx[] mLinkPointFxs;
	/// <summary>
	/// Jump count from the last _OnJumping call; reset to 0 on landing.
	/// </summary>
	public int aJumpUpCount { get; private set; }
	public StagePlayerHudEx aHud { get; private set; }
	public StagePlayerHeightSlider aHeightSlider { get; private set; }
	public StagePlayerIndicator aIndicator { get; private set; }
	public bool aIsShowCharacter { get; private set; }
	public bool aIsShowBuffEffect { get; private set; }
	/// <summary>
	/// Per renderer, the material taken from slot vBoostMaterialIdx in Awake, or null when that
	/// renderer had none there.
	/// </summary>
	private Material[] mBoostMaterials;
	public IJumpPlayerSync aJumpPlayerSync { get; private set; }
	/// <summary>
	/// Recording and updating are opposite once a sync is set; OnCreatePlayer resets both to false,
	/// so SetJumpPlayerSync has to follow it to take effect.
	/// </summary>
	public bool aIsSyncRecording { get; private set; }
	public bool aIsSyncUpdating { get; private set; }

	/// <summary>
	/// Picks the target yaw in SetCharacterView; only Side keeps following the movement direction
	/// in _UpdateFlip.
	/// </summary>
	public enum CharacterView
	{
		Side,
		Front,
		OppositeSide,
		Left,
		Right,
		Back
	}

	/// <summary>
	/// Logs each missing inspector reference but carries on; the setup below still runs.
	/// </summary>
	private void Awake()
	{
		// 필수요소 체크
		if (vSuperSkill == null)
		{
			Debug.LogError("vSuperSkill is empty - " + this);
		}

		if(vHyperSkill == null)
		{
			Debug.LogError("vHyperSkill is empty - " + this);
		}

		if (vHudRoot == null)
		{
			Debug.LogError("vHudRoot is empty - " + this);
		}

		if (vCharacterRoot == null)
		{
			Debug.LogError("vCharacterRoot is empty - " + this);
		}

		if (vAnimator == null)
		{
			Debug.LogError("vAnimator is empty - " + this);
		}

		if (vCenterFxRoot == null)
		{
			Debug.LogError("vCenterFxRoot is empty - " + this);
		}

		if (vCenterStackFxRoot == null)
		{
			Debug.LogError("vCenterStackFxRoot is empty - " + this);
		}

		if (vHeadFxRoot == null)
		{
			Debug.LogError("vHeadFxRoot is empty - " + this);
		}

		if (vFootsFxRoot == null)
		{
			Debug.LogError("vFootsFxRoot is empty - " + this);
		}

		if (vTrailFxRoot == null)
		{
			Debug.LogError("vTrailFxRoot is empty - " + this);
		}

		if (vChestFxRoot == null)
		{
			Debug.LogError("vChestFxRoot is empty - " + this);
		}

		for (int i = 0; i < vLinkPointRoots.Length; ++i)
		{
			if (vLinkPointRoots[i] == null)
			{
				Debug.LogError("vLinkPointRoots[" + i + "] is empty - " + this);
			}
		}

		aTransform = transform;
		// Each non-null cutscene prefab is instantiated as a child of this player at zero local
		// offset and unit scale, and the instance overwrites the prefab entry so PlayCutscene and
		// StopCutScene act on the copy.
		for (int i = 0; i < vCutscenes.Length; ++i)
		{
			if (vCutscenes[i] != null)
			{
				Slate.Cutscene lCutScene = ResourceUtil.InstantiateComponentObject<Slate.Cutscene>(vCutscenes[i]);
				Transform lCutSceneTransform = lCutScene.transform;
				lCutSceneTransform.parent = aTransform;
				lCutSceneTransform.localPosition = Vector3.zero;
				lCutSceneTransform.localScale = Vector3.one;
				vCutscenes[i] = lCutScene;
			}
		}

		// Starts in the Side view facing right (not flipped), matching the yaw applied to the
		// model.
		mCharacterDirectionY = vRightViewRotationY;
		aCharacterView = CharacterView.Side;
		mIsFlipped = false;
		vCharacterRoot.localRotation = Quaternion.Euler(0f, mCharacterDirectionY, 0f);
		mLinkPointFxs = new StageFx[vLinkPointRoots.Length];

		aJumpUpCount = 0;
		aIsShowCharacter = true;
		aIsShowBuffEffect = true;

		// Done here so mBoostMaterials exists before any buff removal calls _SetBoostMaterials,
		// which indexes it per renderer.
		_LoadBoostMaterials();
	}

	/// <summary>
	/// Destroys every duration and link-point effect, drops the jump player and object, and hides
	/// the HUD pieces; since aJumpObject is cleared, Update depends on OnCreatePlayer running again
	/// before this component is next enabled.
	/// </summary>
	private void OnDisable()
	{
		SetDurationFx(ref mMovingFx, null, 0);
		SetDurationFx(ref mSlowFx, null, 0);
		SetDurationFx(ref mJumpBoostFx, null, 0);
		SetDurationFx(ref mJumpBoostAlarmFx, null, 0);
		SetDurationFx(ref mComboBoostFx, null, 0);
		SetDurationFx(ref mBarrierFx, null, 0);
		SetDurationFx(ref mBarrierAlarmFx, null, 0);
		ResetLinkPointFxs();

		aJumpPlayer = null;
		aJumpObject = null;

		if (aHud != null)
		{
			aHud.gameObject.SetActive(false);
		}
		if (aHeightSlider != null)
		{
			aHeightSlider.gameObject.SetActive(false);
		}
		if (aIndicator != null)
		{
			aIndicator.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		aTransform.position = CoordXY.ToWorld(aJumpObject.aCoord);

		// Zero velocity counts as not flipped, so stopping does not turn a right-facing model
		// around.
		if (mIsFlipped != (aJumpObject.aVelocityX < 0))
		{
			_UpdateFlip();
		}

		if (vIsSyncStepAnimation)
		{
			if (aJumpObject.aIsBottomLanding)
			{
				// On a platform the walk cycle scales with horizontal speed times the character's
				// landing animation scale; in the air the Animator runs at normal speed 1.
				vAnimator.speed = aJumpObject.aObjectSpeedX * aJumpPlayer.aCharacterSpec.aLandAnimationSpeedScale;
			}
			else
			{
				vAnimator.speed = 1f;
			}
		}

		// aHud has no null check here and is assigned in OnCreatePlayer.
		aHud.UpdateJumpCharge(aJumpPlayer.GetChargePercent());
		if (aHeightSlider != null)
		{
			aHeightSlider.UpdateHeight();
		}
		// Only players other than the controlled one feed the off-screen indicator.
		if (this != aStage.aControlPlayer && aIndicator != null)
		{
			// Signed distance outside the visible band: with a view top of 10 and y of 13 it is 3,
			// with a bottom of 0 and y of -2 it is -2, and anywhere between it is 0.
			float lDistance;
			if (aTransform.position.y > aStage.vView.aViewAreaTop)
			{
				lDistance = aTransform.position.y - aStage.vView.aViewAreaTop;
			}
			else if (aTransform.position.y < aStage.vView.aViewAreaBottom)
			{
				lDistance = aTransform.position.y - aStage.vView.aViewAreaBottom;
			}
			else
			{
				lDistance = 0f;
			}

			// Positive when this player's record height is above the controlled player's.
			int lDiffCount = aJumpPlayer.aRecordHeight - aStage.aControlPlayer.aJumpPlayer.aRecordHeight;
			aIndicator.UpdateDistance(lDistance, lDiffCount);
		}

		// A locally driven player stores its coordinate every frame for the other side to replay.
		if (this.aIsSyncRecording)
		{
			aJumpPlayerSync.RecordCoord(aJumpObject.aCoord);
		}
		// A replayed player takes the synced coordinate, then drains every queued action event
		// this frame until PopActionEvent returns None, running each through the same handlers
		// that local events use.
		if (this.aIsSyncUpdating)
		{
			CoordXY lSyncCoord = aJumpPlayerSync.GetCoord();
			aJumpPlayer.UpdateSyncCoord(lSyncCoord);

			int lEventParam1;
			int lEventParam2;
			JumpPlayerActionEvent lActionEvent;
			while ((lActionEvent = aJumpPlayerSync.PopActionEvent(out lEventParam1, out lEventParam2)) != JumpPlayerActionEvent.None)
			{
				_UpdateSyncActionEvent(lActionEvent, lEventParam1, lEventParam2);
			}
		}
	}

	/// <summary>
	/// Runs after Update has moved this object, so the HUD is placed at the player's new position
	/// for this frame.
	/// </summary>
	private void LateUpdate()
	{
		// 플레이어의 hud를 옮겨준다.
		aHud.aTransform.position = aStage.vUi.GetUiPosition(vHudRoot.position);
		// The world position is projected into UI space, then local z is set to 0 so the HUD stays
		// on the UI plane.
		Vector3 lFixedHudRootPosition = aHud.aTransform.localPosition;
		lFixedHudRootPosition.z = 0f;
		aHud.aTransform.localPosition = lFixedHudRootPosition;
	}

	/// <summary>
	/// Must run after Awake: it uses aTransform and the cutscene-independent state Awake set, and
	/// everything it binds is needed by Update, LateUpdate and the handlers.
	/// </summary>
	public void OnCreatePlayer(Stage pStage, JumpPlayer pJumpPlayer)
	{
		aStage = pStage;
		aJumpPlayer = pJumpPlayer;
		aJumpObject = pJumpPlayer.aJumpObject;
		aTransform.position = CoordXY.ToWorld(aJumpObject.aCoord);
		_UpdateFlip();

		// Hud 셋팅
		aHud = aStage.vUi.vPlayerHuds[pJumpPlayer.aPlayerIdx];
		aHud.Init(pJumpPlayer);

		// HeightSlider 셋팅
		if (aStage.aIsPvp)
		{
			// In PvP the locally driven player uses slider 0 and the network-updating player uses
			// slider 1; only the latter gets an indicator.
			int lHudIdx = (pJumpPlayer.aIsNetworkUpdating ? 1 : 0);
			aHeightSlider = aStage.vUi.vPlayerHeightSliders[lHudIdx];
			aHeightSlider.Init(pJumpPlayer);

			// Indicator 셋팅
			if (pJumpPlayer.aIsNetworkUpdating)
			{
				aIndicator = aStage.vUi.vPlayerIndicators[pJumpPlayer.aPlayerIdx];
				aIndicator.Init();
			}
		}

		// player의 이벤트 리스너 셋팅
		aJumpObject.aOnJumpingDelegate = _OnJumping;
		aJumpObject.aOnTakingOffDelegate = _OnTakingOff;
		aJumpObject.aOnFallingDelegate = _OnFalling;
		aJumpObject.aOnPreLandingDelegate = _OnPreLanding;
		aJumpObject.aOnLandingDelegate = _OnLanding;
		aJumpObject.aOnSkillCastingDelegate = _OnSkillCasting;
		aJumpObject.aOnGetSkillJumpCountDelegate = _OnGetSkillJumpCount;
		aJumpObject.aOnSkillActivationDelegate = _OnSkillActivation;
		aJumpPlayer.aOnItemCaptureDelegate = _OnItemCapture;
		aJumpPlayer.aOnComboCountUpdateDelegate = _OnComboCountUpdate;
		aJumpPlayer.aOnBuffAddDelegate = _OnBuffAdd;
		aJumpPlayer.aOnBuffAlarmDelegate = _OnBuffAlarm;
		aJumpPlayer.aOnBuffRemoveDelegate = _OnBuffRemove;
		aJumpPlayer.aOnDieDelegate = _OnDie;

		// Fills the HUD combo display once so it is correct before the first combo change.
		_OnComboCountUpdate();
		// Needs aStage set above, as the keys are validated through its FX manager.
		_InitFxAssetKeys();

		// Indices 0 and 1 are the same values _UpdateSyncActionEvent maps back to vSuperSkill and
		// vHyperSkill for warp-point events.
		vSuperSkill.OnCreate(0);
		vHyperSkill.OnCreate(1);
		aComboSkill = null;

		aIsSyncRecording = false;
		aIsSyncUpdating = false;
	}

	/// <summary>
	/// Returns early when the view is unchanged, so no coroutine starts; otherwise it picks a yaw
	/// and rotates toward it over pRotationTime seconds.
	/// </summary>
	public void SetCharacterView(CharacterView pCharacterView, float pRotationTime)
	{
		if (aCharacterView == pCharacterView)
		{
			return;
		}

		aCharacterView = pCharacterView;

		float lTargetRotationY;
		switch (aCharacterView)
		{
		case CharacterView.Side:
			{
				lTargetRotationY = (mIsFlipped ? vLeftViewRotationY : vRightViewRotationY);
			}
			break;
		case CharacterView.Front:
			{
				lTargetRotationY = vFrontViewRotationY;
			}
			break;
		// Faces away from the nearer side: at or right of the centre X the model takes the
		// left-view yaw, otherwise the right-view yaw.
		case CharacterView.OppositeSide:
			{
				if (aJumpObject.aCoordX >= GameConfig.get.aCenterX)
				{
					lTargetRotationY = vLeftViewRotationY;
				}
				else
				{
					lTargetRotationY = vRightViewRotationY;
				}
			}
			break;
		case CharacterView.Left:
			{
				lTargetRotationY = vLeftViewRotationY;
			}
			break;
		case CharacterView.Right:
			{
				lTargetRotationY = vRightViewRotationY;
			}
			break;
		// Back and any other value use vBackViewRotationY.
		default:
			{
				lTargetRotationY = vBackViewRotationY;
			}
			break;
		}
		StartCoroutine(_RotateCharacter(lTargetRotationY, pRotationTime));
	}

	public void PlayCutscene(int pCutsceneIdx)
	{
		if (vIsTestDisableCutscene)
		{
			return;
		}

		// Replayed players never play cutscenes.
		if (aIsSyncUpdating)
		{
			return;
		}

		// An index past the end or an empty slot is logged and ignored.
		if (vCutscenes.Length <= pCutsceneIdx || vCutscenes[pCutsceneIdx] == null)
		{
			Debug.LogError("vCutscenes[" + pCutsceneIdx + "] is empty - " + this);
			return;
		}

		vCutscenes[pCutsceneIdx].Play();
	}

	/// <summary>
	/// Rewinds every cutscene instance; StartContinue uses this to clear a game-over cutscene.
	/// </summary>
	public void StopCutScene()
	{
		for (int i = 0; i < vCutscenes.Length; ++i)
		{
			if (vCutscenes[i] != null)
			{
				vCutscenes[i].Rewind();
			}
		}
	}

	/// <summary>
	/// Touch input reaches the combo skill only while a skill spec is playing and a combo skill is
	/// selected.
	/// </summary>
	public void GetTouchTouchInputStart()
	{
		if (aJumpObject.aPlayingSkillSpec == null)
		{
			return;
		}

		if (aComboSkill  != null)
		{
			aComboSkill.OnTouchTouchInputStart(aJumpObject.aPlayingSkillSpec);
		}
	}

	public void GetTouchTouchInputEnd()
	{
		if (aJumpObject.aPlayingSkillSpec == null)
		{
			return;
		}

		if (aComboSkill != null)
		{
			aComboSkill.OnTouchTouchInputEnd(aJumpObject.aPlayingSkillSpec);
		}
	}

	public void SetWarpPoint()
	{
		_OnSetWarpPoint(aJumpObject.aPlayingSkillSpec, aComboSkill);
	}

	public void PlayEventFx(int pEventIdx)
	{
		_OnPlayEventFx(pEventIdx);
	}

	/// <summary>
	/// Stops whatever the source is playing first; a null clip therefore only stops it, which
	/// StopPlaySounds uses.
	/// </summary>
	public void PlaySound(AudioSource pAudioSource, AudioClip pAudioClip)
	{
		if (pAudioSource == null)
		{
			return;
		}

		if (pAudioSource.isPlaying)
		{
			pAudioSource.Stop();
		}

		if (pAudioClip == null)
		{
			return;
		}

		pAudioSource.clip = pAudioClip;
		pAudioSource.Play();
	}

	/// <summary>
	/// Unlike PlaySound, this layers the clip over what is already playing instead of replacing it.
	/// </summary>
	public void PlaySoundOneShot(AudioSource pAudioSource, AudioClip pAudioClip, float pVolume)
	{
		if (pAudioSource == null)
		{
			return;
		}
		if (pAudioClip == null)
		{
			return;
		}
		pAudioSource.PlayOneShot(pAudioClip, pVolume);
	}

	/// <summary>
	/// Destroys the effect currently in rFx, then stores a new player effect for pAssetKey at the
	/// given link point, or null when the key is null.
	/// </summary>
	public void SetDurationFx(ref StageFx rFx, AssetKey pAssetKey, int pLinkPointIdx = 0)
	{
		if (rFx != null)
		{
			rFx.Destroy();
		}

		if (pAssetKey != null)
		{
			StageFx lStageFx = aStage.vFxManager.CreatePlayerFx(pAssetKey, this, pLinkPointIdx);
			// 만약 지속시간이 있는 이펙트를 만들면 Destroy 후 다시 생성하니 에러가 발생한다.
			if (lStageFx.vDurationTime > 0f)
			{
				Debug.LogError("duration time is not zero - " + lStageFx);
			}
			rFx = lStageFx;
		}
		else
		{
			rFx = null;
		}
	}

	/// <summary>
	/// Clears only the slots that hold an effect, passing each slot's own index.
	/// </summary>
	public void ResetLinkPointFxs()
	{
		for (int i = 0; i < mLinkPointFxs.Length; ++i)
		{
			if (mLinkPointFxs[i] != null)
			{
				SetDurationFx(ref mLinkPointFxs[i], null, i);
			}
		}
	}

	/// <summary>
	/// pLinkPointIdx must be within vLinkPointRoots, because mLinkPointFxs was sized from it.
	/// </summary>
	public void SetLinkPointFx(int pLinkPointIdx, AssetKey LinkPointFxAssetKey)
	{
		SetDurationFx(ref mLinkPointFxs[pLinkPointIdx], LinkPointFxAssetKey, pLinkPointIdx);
	}

	public void ShowCharacter(bool pIsShowCharacter)
	{
		aIsShowCharacter = pIsShowCharacter;

		for (int i = 0; i < vCharacterRenderers.Length; ++i)
		{
			if (vCharacterRenderers[i] != null)
			{
				// Only renderers whose state differs are touched.
				if (vCharacterRenderers[i].enabled != pIsShowCharacter)
				{
					vCharacterRenderers[i].enabled = pIsShowCharacter;
				}
			}
		}		
		// The combined value is passed and stored, so hiding the character also clears
		// aIsShowBuffEffect; showing it again leaves buff effects hidden until
		// ShowBuffEffect(true) is called, as _OnFalling does.
		this.ShowBuffEffect(this.aIsShowBuffEffect && this.aIsShowCharacter);
	}

	public void ShowBuffEffect(bool pIsShowBuffEffect)
	{
		aIsShowBuffEffect = pIsShowBuffEffect;
		// Buff effects show only when both flags are true; alarm and moving-dust effects are not
		// affected here.
		bool lRealIsShowBuffEffect = (aIsShowBuffEffect && aIsShowCharacter);

		if (mSlowFx != null)
		{
			mSlowFx.Show(lRealIsShowBuffEffect);
		}
		if (mJumpBoostFx != null)
		{
			mJumpBoostFx.Show(lRealIsShowBuffEffect);
		}
		if (mComboBoostFx != null)
		{
			mComboBoostFx.Show(lRealIsShowBuffEffect);
		}
		if (mBarrierFx != null)
		{
			mBarrierFx.Show(lRealIsShowBuffEffect);
		}
	}

	/// <summary>
	/// Stops the platform loop, hides the gauge for non-replayed players, hides buff effects, then
	/// plays the game-over animation and cutscene.
	/// </summary>
	public void ShowGameOverAction(JumpPlayer.GameOverState pGameOverState)
	{
		StopPlaySounds();

		if (!aIsSyncUpdating)
		{
			this.ShowControlUi(false, true);
		}

		ShowBuffEffect(false);

		switch (pGameOverState)
		{
		case JumpPlayer.GameOverState.TimeUp:
			{
				vAnimator.Play(vTimeUpGameOverActionName);
				PlayCutscene(vTimeUpCutsceneIdx);
				break;
			}
		// Falling uses the same animation and cutscene as FlameTouch.
		case JumpPlayer.GameOverState.Falling:
		case JumpPlayer.GameOverState.FlameTouch:
			{
				vAnimator.Play(vFlameTouchGameOverActionName);
				PlayCutscene(vFlameTouchCutsceneIdx);
				break;
			}
		}

		if (aIsSyncRecording)
		{
			// The game-over state travels as the first parameter and is cast back in
			// _UpdateSyncActionEvent.
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.GameOver, (int)pGameOverState, 0);
		}
	}

	public void StartContinue()
	{
		StopCutScene();
	}

	public void ShowControlUi(bool pIsShowGauge, bool pIsCutscene = false)
	{
		aHud.ShowGauge(pIsShowGauge);

		// 스테이지 아이템 숨기기
		aStage.HideOnSkillObjects(pIsCutscene);
	}

	/// <summary>
	/// A null sync leaves both flags as they were; otherwise a network-updating sync makes this
	/// player replay and any other sync makes it record.
	/// </summary>
	public void SetJumpPlayerSync(IJumpPlayerSync pJumpPlayerSync)
	{
		this.aJumpPlayerSync = pJumpPlayerSync;
		if (pJumpPlayerSync != null)
		{
			this.aIsSyncRecording = !pJumpPlayerSync.aIsNetworkUpdating;
			this.aIsSyncUpdating = pJumpPlayerSync.aIsNetworkUpdating;
		}
	}

	public void StopPlaySounds()
	{
		PlaySound(vPlatformAudioSource, null);
	}

	/// <summary>
	/// The timer starts at the first frame's deltaTime, and each frame blends from the current yaw
	/// rather than the starting one, so it closes in faster than linear: with 0.5 s and 0.1 s
	/// frames the factors are 0.2, 0.4, 0.6 and 0.8, then the yaw snaps to the target.
	/// </summary>
	private IEnumerator _RotateCharacter(float pRotationY, float pRotationTime)
	{
		for (float lRotationTimer = Time.deltaTime; lRotationTimer < pRotationTime; lRotationTimer += Time.deltaTime)
		{
			float lLerpFactor = lRotationTimer / pRotationTime;
			mCharacterDirectionY = MathUtil.LerpDegree(mCharacterDirectionY, pRotationY, lLerpFactor);
			vCharacterRoot.localRotation = Quaternion.Euler(0f, mCharacterDirectionY, 0f);
			yield return null;
		}

		mCharacterDirectionY = pRotationY;
		vCharacterRoot.localRotation = Quaternion.Euler(0f, mCharacterDirectionY, 0f);

		// Re-applies facing so a finished turn into Side view matches the current movement
		// direction.
		_UpdateFlip();
	}

	/// <summary>
	/// mIsFlipped always follows velocity, but the yaw changes only in Side view; other views keep
	/// their fixed yaw.
	/// </summary>
	private void _UpdateFlip()
	{
		mIsFlipped = (aJumpObject.aVelocityX < 0);
		if (aCharacterView == CharacterView.Side)
		{
			mCharacterDirectionY = (mIsFlipped ? vLeftViewRotationY : vRightViewRotationY);
			vCharacterRoot.localRotation = Quaternion.Euler(0f, mCharacterDirectionY, 0f);
		}
	}

	/// <summary>
	/// Sets jump animation flags, swaps the landed dust for a one-shot jump effect, silences the
	/// platform loop and plays the jump-start sound for plain jumps.
	/// </summary>
	private void _OnJumping(JumpSkillSpec pJumpSkillSpec, int pJumpCount)
	{
		aJumpUpCount = pJumpCount;

		vAnimator.SetInteger("Count", pJumpCount);

		vAnimator.SetBool("turnR", false);
		vAnimator.SetBool("turnL", false);
		// An active skill jump on a character flagged for passive jump-up fires the jumpUp
		// trigger; every other jump uses the jump bool.
		if (pJumpSkillSpec != null && pJumpSkillSpec.aActivationType == JumpSkillActivationType.Active && aJumpPlayer.aCharacterSpec.aIsPassiveJumpUp)
		{
			vAnimator.SetTrigger("jumpUp");
		}
		else
		{
			vAnimator.SetBool("jump", true);
		}
		vAnimator.SetBool("land", false);

		// 점프 먼지 이펙트
		SetDurationFx(ref mMovingFx, null, 0);
		aStage.vFxManager.CreatePlayerFx(aJumpObject.aBottomPlatform.aType == JumpMapPlatformType.Mud ? mJumpMudAssetKey : mJumpDustAssetKey, this, 0);
		if (aJumpObject.CheckIsJumpBoost())
		{
			aStage.vFxManager.CreatePlayerFx(mBoostJumpEffectAssetKey, this, 0);
		}

		if (vPlatformAudioSource != null && vPlatformAudioSource.isPlaying)
		{
			vPlatformAudioSource.Stop();
		}
		if (pJumpSkillSpec == null && vJumpStartAudioClip != null)
		{
			PlaySound(vCharacterAudioSource, vJumpStartAudioClip);
		}

		if (this.aIsSyncRecording)
		{
			// A null spec is sent as 0, which _UpdateSyncActionEvent turns back into null.
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnJumping, pJumpSkillSpec == null ? 0 : pJumpSkillSpec.aSpecNo, pJumpCount);
		}
		// On a replayed player the jump object is told about the jump so its own state follows the
		// recording.
		if (this.aIsSyncUpdating)
		{
			aJumpPlayer.aJumpObject.UpdateSyncJump(pJumpSkillSpec);
		}
	}

	private void _OnTakingOff(JumpSkillSpec pJumpSkillSpec)
	{
		// Only plain jumps play a take-off sound; skill jumps are silent here.
		if (pJumpSkillSpec == null)
		{
			AudioClip lAudioClip;
			switch (aJumpObject.aBottomPlatform.aType)
			{
			case JumpMapPlatformType.Spring:
				{
					// A buff jump speed scale above 1000 picks the boost clip, so 1200 plays the
					// boost clip and 1000 the normal one.
					lAudioClip = (aJumpObject.aBuffJumpSpeedScale > 1000 ? vSpringBoostJumpAudioClip : vSpringJumpAudioClip);
					break;
				}
			default:
				{
					lAudioClip = (aJumpObject.aBuffJumpSpeedScale > 1000 ? vNormalBoostJumpAudioClip : vNormalJumpAudioClip);
					break;
				}
			}
			PlaySound(vCharacterAudioSource, lAudioClip);
		}

		if (this.aIsSyncRecording)
		{
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnTakingOff, pJumpSkillSpec == null ? 0 : pJumpSkillSpec.aSpecNo, 0);
		}
	}

	/// <summary>
	/// Marks the top of the jump and shows buff effects again after a cutscene cast may have hidden
	/// them.
	/// </summary>
	private void _OnFalling()
	{
		vAnimator.SetBool("MaxHeight", true);
		vAnimator.SetBool("land", false);

		ShowBuffEffect(true);

		if (vPlatformAudioSource != null && vPlatformAudioSource.isPlaying)
		{
			vPlatformAudioSource.Stop();
		}

		// The direction arrow appears for combo skills without landing movement, pointing by the
		// current horizontal direction.
		if (aJumpObject.aPlayingSkillSpec != null && aJumpObject.aPlayingSkillSpec.aActivationType == JumpSkillActivationType.Combo
			&& aJumpObject.aPlayingSkillSpec.aIsLandingMovement == false)
		{
			aHud.ShowDirectionArrow((aJumpObject.aVelocityX < 0));
		}

		if (aIsSyncRecording)
		{
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnFalling, 0, 0);
		}
	}

	private void _OnPreLanding()
	{
		vAnimator.SetBool("land", true);

		if (aIsSyncRecording)
		{
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnPreLanding, 0, 0);
		}
	}

	/// <summary>
	/// Ends any combo skill, restores alarm effects, resets animation flags and starts the
	/// platform's moving effect and loop sound.
	/// </summary>
	private void _OnLanding(JumpSkillSpec pJumpSkillSpec)
	{
		// 스킬 발동이 없는 착지에서 숨겨지므로 여기서 한다
		if (aComboSkill == null)
		{
			// The gauge is restored only for a recording player; without a sync nothing is
			// re-shown here.
			if (aIsSyncRecording)
			{
				ShowControlUi(true, false);
			}
		}

		if (aComboSkill != null)
		{
			aComboSkill.OnSkillEnd(pJumpSkillSpec);

			// A replayed hyper skill calls FadeOut(false), pairing the FadeOut(true) from
			// _OnSkillCasting.
			if (aComboSkill.aIsHyperSkill && this.aIsSyncUpdating)
			{
				aStage.vView.vOpponentSkillFading.FadeOut(false);
			}

			aComboSkill = null;
		}

		aJumpUpCount = 0;

		if (mJumpBoostAlarmFx != null)
		{
			mJumpBoostAlarmFx.Show(true);
		}

		if (mBarrierAlarmFx != null)
		{
			mBarrierAlarmFx.Show(true);
		}

		vAnimator.SetBool("MaxHeight", false);
		vAnimator.SetBool("land", true);
		vAnimator.SetBool("turnR", false);
		vAnimator.SetBool("turnL", false);
		vAnimator.SetBool("jump", false);

		// The moving effect loops for as long as the player stands here and is removed again on
		// the next jump.
		SetDurationFx(ref mMovingFx, aJumpObject.aBottomPlatform.aType == JumpMapPlatformType.Mud ? mMoveMudAssetKey : mMoveDustAssetKey, 0);

		AudioClip lAudioClip;
		switch (aJumpObject.aBottomPlatform.aType)
		{
		case JumpMapPlatformType.ConveyerLeft:
		case JumpMapPlatformType.ConveyerRight:
			{
				lAudioClip = vBeltMoveAudioClip;
				break;
			}
		case JumpMapPlatformType.Mud:
			{
				lAudioClip = vMudMoveAudioClip;
				break;
			}
		// Other platforms get a null clip, which just stops the platform source.
		default:
			{
				lAudioClip = null;
				break;
			}
		}
		PlaySound(vPlatformAudioSource, lAudioClip);

		// Skills with landing movement keep the arrow after landing.
		if (pJumpSkillSpec == null || pJumpSkillSpec.aIsLandingMovement == false)
		{
			aHud.HideDirectionArrow();
		}

		if (aIsSyncRecording)
		{
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnLanding, pJumpSkillSpec == null ? 0 : pJumpSkillSpec.aSpecNo, 0);
		}
	}

	/// <summary>
	/// Hides alarm effects for the cast, feeds the Animator the velocity and offset from centre,
	/// and picks which combo skill, if any, handles the spec.
	/// </summary>
	private void _OnSkillCasting(JumpSkillSpec pJumpSkillSpec)
	{
		if (mJumpBoostAlarmFx != null)
		{
			mJumpBoostAlarmFx.Show(false);
		}

		if (mBarrierAlarmFx != null)
		{
			mBarrierAlarmFx.Show(false);
		}

		if (pJumpSkillSpec.aIsCutscene)
		{
			ShowBuffEffect(false);
		}

		vAnimator.SetFloat("VelocityX", aJumpObject.aVelocityX * 0.001f);
		// Coordinates are scaled by 0.001: at coordinate X 1500 with centre 1000 the value is 0.5;
		// exactly at the centre it is set to Mathf.Epsilon so it is never zero.
		float lPositionX = (aJumpObject.aCoordX - GameConfig.get.aCenterX) * 0.001f;
		if (lPositionX == 0f)
		{
			lPositionX = Mathf.Epsilon;
		}
		vAnimator.SetFloat("PositionX", lPositionX);

		// Only these two handler names select a combo skill; any other spec is cast through the
		// static StagePlayerSkill.CastSkill.
		switch (pJumpSkillSpec.aVisualHandlerName)
		{
			case "SuperJump": aComboSkill = vSuperSkill; break;
			case "HyperJump": aComboSkill = vHyperSkill; break;
			default: aComboSkill = null; break;
		}

		if (aComboSkill != null)
		{
			aComboSkill.OnSkillCasting(pJumpSkillSpec);
		}
		else
		{
			StagePlayerSkill.CastSkill(aStage, this, pJumpSkillSpec, string.Empty, null);
		}

		// For a hyper skill a local player loses its control UI, while a replayed opponent's skill
		// fades the opponent view instead.
		if (aComboSkill != null && aComboSkill.aIsHyperSkill)
		{
			if (aIsSyncUpdating == false)
			{
				this.ShowControlUi(false, pJumpSkillSpec.aIsCutscene);
			}
			else
			{
				aStage.vView.vOpponentSkillFading.FadeOut(true);
			}

		}

		if (aIsSyncRecording)
		{
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnSkillCasting, pJumpSkillSpec == null ? 0 : pJumpSkillSpec.aSpecNo, 0);
		}
	}

	/// <summary>
	/// Without a combo skill a skill counts as one jump.
	/// </summary>
	private int _OnGetSkillJumpCount(JumpSkillSpec pJumpSkillSpec)
	{
		if (aComboSkill != null)
		{
			return aComboSkill.OnGetSkillJumpCount(pJumpSkillSpec);
		}
		else
		{
			return 1;
		}
	}

	private void _OnSkillActivation(JumpSkillSpec pJumpSkillSpec)
	{
		if (aComboSkill != null)
		{
			aComboSkill.OnSkillActivation(pJumpSkillSpec);
		}
		else
		{
			StagePlayerSkill.ActivateSkill(aStage, this, pJumpSkillSpec, null, false);
		}

		if (aIsSyncRecording)
		{
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnSkillActivation, pJumpSkillSpec == null ? 0 : pJumpSkillSpec.aSpecNo, 0);
		}
	}

	/// <summary>
	/// Every capture spawns the generic item effect, plus a type-specific one when there is a key;
	/// Slow and unlisted types add none.
	/// </summary>
	private void _OnItemCapture(JumpMapItem pMapItem)
	{
		AssetKey lAssetKey = null;
		switch (pMapItem.aType)
		{
		case JumpMapItemType.Spring:
			{
				lAssetKey = mGetSpringAssetKey;
				break;
			}
		case JumpMapItemType.Slow:
			{
				break;
			}
		case JumpMapItemType.ComboUp:
			{
				lAssetKey = mGetComboAssetKey;

				// The combo count effect shows a tile chosen by the pickup's count minus one, so a
				// +3 pickup shows tile 2.
				StageFx lStageFx = aStage.vFxManager.CreatePlayerFx(mComboCountAssetKey, this, 0);
				lStageFx.UpdateTile(pMapItem.aComboUpCount - 1);
				break;
			}
		case JumpMapItemType.Barrier:
			{
				lAssetKey = mGetBarrierAssetKey;
				break;
			}
		case JumpMapItemType.JumpBoost:
			{
				lAssetKey = mGetJumpBoostAssetKey;
				break;
			}
		case JumpMapItemType.ComboBoost:
			{
				lAssetKey = mGetComboBoostAssetKey;
				break;
			}
		default:
			{
				break;
			}
		}

		aStage.vFxManager.CreatePlayerFx(mItemGetAssetKey, this, 0);
		if (lAssetKey != null)
		{
			aStage.vFxManager.CreatePlayerFx(lAssetKey, this, 0);
		}

		aStage.PlayItemCaptureSound(pMapItem.aType);

		if (aIsSyncRecording)
		{
			// _UpdateSyncActionEvent ignores this event, so a replayed player shows no capture
			// effects from it.
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnItemCapture, pMapItem.aIdx, 0);
		}
	}

	private void _OnComboCountUpdate()
	{
		aHud.UpdateComboCount(aJumpPlayer.aCharacterSpec.aComboSkillSpecs, aJumpPlayer.aReadyToSkillIdx, aJumpPlayer.aComboCount);
	}

	/// <summary>
	/// Each steady buff effect is created only if absent, so a repeated buff does not restart it;
	/// Slow creates nothing here.
	/// </summary>
	private void _OnBuffAdd(JumpBuffType pJumpBuffType)
	{
		switch (pJumpBuffType)
		{
		case JumpBuffType.Slow:
			{
				break;
			}
		case JumpBuffType.JumpBoost:
			{
				if (mJumpBoostFx == null)
				{
					SetDurationFx(ref mJumpBoostFx, mJumpBoostAssetKey, 0);
				}
				break;
			}
		case JumpBuffType.ComboBoost:
			{
				if (mComboBoostFx == null)
				{
					SetDurationFx(ref mComboBoostFx, mComboBoostAssetKey, 0);
				}
				break;
			}
		case JumpBuffType.Barrier:
			{
				if (mBarrierFx == null)
				{
					SetDurationFx(ref mBarrierFx, mBarrierAssetKey, 0);
				}
				break;
			}
		default:
			{
				break;
			}
		}

		if (aIsSyncRecording)
		{
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnBuffAdd, (int)pJumpBuffType, 0);
		}
	}

	/// <summary>
	/// Replaces the steady effect with its alarm version for JumpBoost and Barrier; other buffs
	/// have no alarm effect.
	/// </summary>
	private void _OnBuffAlarm(JumpBuffType pJumpBuffType)
	{
		switch (pJumpBuffType)
		{
		case JumpBuffType.JumpBoost:
			{
				SetDurationFx(ref mJumpBoostFx, null, 0);
				SetDurationFx(ref mJumpBoostAlarmFx, mJumpBoostAlarmAssetKey, 0);
				break;
			}
		case JumpBuffType.Barrier:
			{
				SetDurationFx(ref mBarrierFx, null, 0);
				SetDurationFx(ref mBarrierAlarmFx, mBarrierAlarmAssetKey, 0);
				break;
			}
		default:
			{
				break;
			}
		}

		if (aIsSyncRecording)
		{
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnBuffAlarm, (int)pJumpBuffType, 0);
		}
	}

	/// <summary>
	/// Removes both the steady and the alarm effect of the buff; removing JumpBoost also empties
	/// the boost material slot.
	/// </summary>
	private void _OnBuffRemove(JumpBuffType pJumpBuffType, JumpPlayer.BuffRemoveType pPlayerBuffRemoveType)
	{
		switch (pJumpBuffType)
		{
		case JumpBuffType.Slow:
			{
				SetDurationFx(ref mSlowFx, null, 0);
				break;
			}
		case JumpBuffType.JumpBoost:
			{
				SetDurationFx(ref mJumpBoostFx, null, 0);
				SetDurationFx(ref mJumpBoostAlarmFx, null, 0);
				_SetBoostMaterials(false);
				break;
			}
		case JumpBuffType.ComboBoost:
			{
				SetDurationFx(ref mComboBoostFx, null, 0);
				break;
			}
		case JumpBuffType.Barrier:
			{
				SetDurationFx(ref mBarrierFx, null, 0);
				SetDurationFx(ref mBarrierAlarmFx, null, 0);
				break;
			}
		default:
			{
				break;
			}
		}

		if (aIsSyncRecording)
		{
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnBuffRemove, (int)pJumpBuffType, (int)pPlayerBuffRemoveType);
		}
	}

	/// <summary>
	/// Stops the platform loop and background music, then layers the die sound; this event is not
	/// recorded for sync.
	/// </summary>
	private void _OnDie()
	{
		StopPlaySounds();

		if (vBgmAudioSource != null && vBgmAudioSource.isPlaying == true)
		{
			vBgmAudioSource.Stop();
		}

		PlaySoundOneShot(vCharacterAudioSource, vDieAudioClip, 1f);
	}

	/// <summary>
	/// A null spec returns before anything is recorded.
	/// </summary>
	private void _OnSetWarpPoint(JumpSkillSpec pJumpSkillSpec, StagePlayerSkill pComboSkill)
	{
		if (pJumpSkillSpec == null)
		{
			return;
		}

		if (pComboSkill != null)
		{
			pComboSkill.OnWarpPoint(pJumpSkillSpec);
		}

		if (aIsSyncRecording)
		{
			// The combo skill index goes in the second parameter, or -1 without one, which replay
			// maps to null.
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnSetWarpPoint, pJumpSkillSpec.aSpecNo, (pComboSkill != null ? pComboSkill.aComboSkillIdx : -1));
		}
	}

	/// <summary>
	/// pEventIdx must be valid for both mEventFxAssetKeys and vEventFxNodes.
	/// </summary>
	private void _OnPlayEventFx(int pEventIdx)
	{
		aStage.vFxManager.CreateFx(mEventFxAssetKeys[pEventIdx], vEventFxNodes[pEventIdx].position, vEventFxNodes[pEventIdx]);

		if (aIsSyncRecording)
		{
			aJumpPlayerSync.RecordActionEvent(JumpPlayerActionEvent.OnPlayEventFx, pEventIdx, 0);
		}
	}

	private void _InitFxAssetKeys()
	{
		mJumpBoostAssetKey = aStage.vFxManager.ValidateFxAssetKey(vJumpBoostAssetInfo);
		mJumpBoostAlarmAssetKey = aStage.vFxManager.ValidateFxAssetKey(vJumpBoostAlarmAssetInfo);
		mComboCountAssetKey = aStage.vFxManager.ValidateFxAssetKey(vComboCountAssetInfo);
		mComboBoostAssetKey = aStage.vFxManager.ValidateFxAssetKey(vComboBoostAssetInfo);
		mGetComboAssetKey = aStage.vFxManager.ValidateFxAssetKey(vGetComboAssetInfo);
		mGetComboBoostAssetKey = aStage.vFxManager.ValidateFxAssetKey(vGetComboBoostAssetInfo);
		mGetBarrierAssetKey = aStage.vFxManager.ValidateFxAssetKey(vGetBarrierAssetInfo);
		mGetJumpBoostAssetKey = aStage.vFxManager.ValidateFxAssetKey(vGetJumpBoostAssetInfo);
		mGetSpringAssetKey = aStage.vFxManager.ValidateFxAssetKey(vGetSpringAssetInfo);
		mItemGetAssetKey = aStage.vFxManager.ValidateFxAssetKey(vItemGetAssetInfo);
		mJumpDustAssetKey = aStage.vFxManager.ValidateFxAssetKey(vJumpDustAssetInfo);
		mBoostJumpEffectAssetKey = aStage.vFxManager.ValidateFxAssetKey(vBoostJumpEffectAssetInfo);
		mJumpMudAssetKey = aStage.vFxManager.ValidateFxAssetKey(vJumpMudAssetInfo);
		mMoveDustAssetKey = aStage.vFxManager.ValidateFxAssetKey(vMoveDustAssetInfo);
		mMoveMudAssetKey = aStage.vFxManager.ValidateFxAssetKey(vMoveMudAssetInfo);
		mBarrierAssetKey = aStage.vFxManager.ValidateFxAssetKey(vBarrierAssetInfo);
		mBarrierAlarmAssetKey = aStage.vFxManager.ValidateFxAssetKey(vBarrierAlarmAssetInfo);

		// Null infos leave null keys at the same index.
		mEventFxAssetKeys = new AssetKey[vEventFxAssetInfos.Length];
		for (int i = 0; i < vEventFxAssetInfos.Length; ++i)
		{
			if (vEventFxAssetInfos[i] != null)
			{
				mEventFxAssetKeys[i] = aStage.vFxManager.ValidateFxAssetKey(vEventFxAssetInfos[i]);
			}
		}
	}

	/// <summary>
	/// Renderer.materials returns a new array, so the renderer is given a rebuilt one: with
	/// materials body, boost, eyes and vBoostMaterialIdx 1, the boost material is saved and the
	/// renderer gets body, null, eyes, starting the character without it.
	/// </summary>
	private void _LoadBoostMaterials()
	{
		mBoostMaterials = new Material[vCharacterRenderers.Length];
		for (int i = 0; i < vCharacterRenderers.Length; ++i)
		{
			// Renderers with too few slots or an empty slot keep their materials and a null entry
			// in mBoostMaterials.
			if (vCharacterRenderers[i] != null && vCharacterRenderers[i].materials.Length > vBoostMaterialIdx && vCharacterRenderers[i].materials[vBoostMaterialIdx] != null)
			{
				mBoostMaterials[i] = vCharacterRenderers[i].materials[vBoostMaterialIdx];

				Material[] lMaterials = new Material[vCharacterRenderers[i].materials.Length];
				for (int j = 0; j < lMaterials.Length; ++j)
				{
					lMaterials[j] = j != vBoostMaterialIdx ? vCharacterRenderers[i].materials[j] : null;
				}
				vCharacterRenderers[i].materials = lMaterials;
			}
		}
	}

	/// <summary>
	/// Rebuilds each affected renderer's array with the saved boost material or null in the boost
	/// slot, leaving the other slots as they are.
	/// </summary>
	private void _SetBoostMaterials(bool pIsEnableBoostMaterials)
	{
		for (int i = 0; i < vCharacterRenderers.Length; ++i)
		{
			if (vCharacterRenderers[i] != null && mBoostMaterials[i] != null)
			{
				Material[] lMaterials = new Material[vCharacterRenderers[i].materials.Length];
				for (int j = 0; j < lMaterials.Length; ++j)
				{
					lMaterials[j] = j != vBoostMaterialIdx ? vCharacterRenderers[i].materials[j] : (pIsEnableBoostMaterials ? mBoostMaterials[i] : null);
				}
				vCharacterRenderers[i].materials = lMaterials;
			}
		}
	}

	/// <summary>
	/// Decodes the two integer parameters written by RecordActionEvent and calls the matching
	/// handler; a spec number of 0 or less means no skill spec.
	/// </summary>
	private void _UpdateSyncActionEvent(JumpPlayerActionEvent pActionEvent, int pEventParam1, int pEventParam2)
	{
		switch (pActionEvent)
		{
			case JumpPlayerActionEvent.GameOver:
			{
				JumpPlayer.GameOverState lGameOverState = (JumpPlayer.GameOverState)pEventParam1;
				ShowGameOverAction(lGameOverState);
				break;
			}
			case JumpPlayerActionEvent.OnJumping:
			{
				JumpSkillSpec lJumpSkillSpec = (pEventParam1 <= 0 ? null : JumpSkillSpecTable.get.FindSpec(pEventParam1));
				int lJumpCount = pEventParam2;
				_OnJumping(lJumpSkillSpec, lJumpCount);
				break;
			}
			case JumpPlayerActionEvent.OnTakingOff:
			{
				JumpSkillSpec lJumpSkillSpec = (pEventParam1 <= 0 ? null : JumpSkillSpecTable.get.FindSpec(pEventParam1));
				_OnTakingOff(lJumpSkillSpec);
				break;
			}
			case JumpPlayerActionEvent.OnFalling:
			{
				_OnFalling();
				break;
			}
			case JumpPlayerActionEvent.OnPreLanding:
			{
				_OnPreLanding();
				break;
			}
			case JumpPlayerActionEvent.OnLanding:
			{
				JumpSkillSpec lJumpSkillSpec = (pEventParam1 <= 0 ? null : JumpSkillSpecTable.get.FindSpec(pEventParam1));
				_OnLanding(lJumpSkillSpec);
				break;
			}
			case JumpPlayerActionEvent.OnSkillCasting:
			{
				JumpSkillSpec lJumpSkillSpec = (pEventParam1 <= 0 ? null : JumpSkillSpecTable.get.FindSpec(pEventParam1));
				_OnSkillCasting(lJumpSkillSpec);
				break;
			}
			case JumpPlayerActionEvent.OnSkillActivation:
			{
				JumpSkillSpec lJumpSkillSpec = (pEventParam1 <= 0 ? null : JumpSkillSpecTable.get.FindSpec(pEventParam1));
				_OnSkillActivation(lJumpSkillSpec);
				break;
			}
			// Item captures are not replayed.
			case JumpPlayerActionEvent.OnItemCapture:
			{
				break;
			}
			case JumpPlayerActionEvent.OnBuffAdd:
			{
				JumpBuffType lJumpBuffType = (JumpBuffType)pEventParam1;
				_OnBuffAdd(lJumpBuffType);
				break;
			}
			case JumpPlayerActionEvent.OnBuffAlarm:
			{
				JumpBuffType lJumpBuffType = (JumpBuffType)pEventParam1;
				_OnBuffAlarm(lJumpBuffType);
				break;
			}
			case JumpPlayerActionEvent.OnBuffRemove:
			{
				JumpBuffType lJumpBuffType = (JumpBuffType)pEventParam1;
				JumpPlayer.BuffRemoveType lPlayerBuffRemoveType = (JumpPlayer.BuffRemoveType)pEventParam2;
				_OnBuffRemove(lJumpBuffType, lPlayerBuffRemoveType);
				break;
			}
			case JumpPlayerActionEvent.OnSetWarpPoint:
			{
				JumpSkillSpec lJumpSkillSpec = (pEventParam1 <= 0 ? null : JumpSkillSpecTable.get.FindSpec(pEventParam1));
				StagePlayerSkill lComboSkill;
				// 0 and 1 are the indices given to vSuperSkill and vHyperSkill in OnCreatePlayer;
				// -1 or anything else means no combo skill.
				switch (pEventParam2)
				{
					case 0: lComboSkill = vSuperSkill; break;
					case 1: lComboSkill = vHyperSkill; break;
					default: lComboSkill = null; break;
				}
				_OnSetWarpPoint(lJumpSkillSpec, lComboSkill);
				break;
			}
			case JumpPlayerActionEvent.OnPlayEventFx:
			{
				int lEventIdx = pEventParam1;
				_OnPlayEventFx(lEventIdx);
				break;
			}
		}
	}
}
