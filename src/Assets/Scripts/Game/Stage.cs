/*
 * Runs one play session of the jump stage. Awake checks the inspector references, creates the
 * global config and spec-table singletons, picks the balance set and builds the sound lookups.
 * Start then hooks the network protocol's room and player callbacks, and a coroutine waits for the
 * protocol to be ready before joining a room. Entering a room loads the map and starts
 * _UpdatePlay, which runs each frame for the locally controlled player until it reaches a
 * game-over state, while LateUpdate scrolls the view after the viewed player. Game over shows an
 * overlay for a fixed time and then opens either the game-over popup or a one-time paid continue,
 * and a continue restarts the play loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage : MonoBehaviour
{
    /// <summary>
    /// Pvp makes Awake load vPvpBalanceNo, makes StartPlay open the start popup and makes
    /// _OnEnterRoom turn on the room's slow check.
    /// </summary>
    public PlayMode vPlayMode;
    public StageMap vMap;
    public StageView vView;
    public StageNetwork vNetwork;
    public StageUi vUi;
    public StageFxManager vFxManager;
    public MaterialTransitionManager vMaterialTransitionManager;
    public StagePlay vPlay;
    /// <summary>
    /// Each non-null entry is activated in Awake. Entry 0 is also searched for a child named Quad2,
    /// whose MeshRenderer carries the height tint.
    /// </summary>
    public GameObject[] vEnableOnStartObjects;
    public GameObject[] vDestroyOnStartObjects;
    /// <summary>
    /// Toggled by HideOnSkillObjects.
    /// </summary>
    public GameObject[] vHideOnSkillObjects;
    public GameObject vTimeUpGameOverObject;
    public GameObject vFlameTouchGameOverObject;
    public AudioSource vCharacterAudioSource;
    public AudioSource vPlatformAudioSource;
    public AudioSource vItemAudioSource;
    public AudioSource vBgmAudioSource;
    public AudioClip vDefaultItemCaptureAudioClip;
    public AudioClip vSpringItemCaptureAudioClip;
    public AudioClip vComboUpItemCaptureAudioClip;
    public AudioClip vBarrierItemCaptureAudioClip;
    public AudioClip vJumpBoostItemCaptureAudioClip;
    public AudioClip[] vAudioClips;
    /// <summary>
    /// Seconds _UpdateGameOver waits while the time-up overlay shows, before it opens a popup.
    /// </summary>
    public float vTimeUpGameOverTime = 2.5f;
    public float vFlameTouchGameOverTime = 2.3f;
    public string vPlayerName = "LocalPlayer";
    public int vPvpBalanceNo;
    /// <summary>
    /// Every play count that divides evenly by this uses vSpecialBalanceNo. With the defaults,
    /// counts 0, 5 and 10 load balance 4 and all other counts restore the normal balance.
    /// </summary>
    public int vSpecialBalancePlayInterval = 5;
    public int vSpecialBalanceNo = 4;
    public bool vIsTestRanking;
    public bool vIsTestOfflineMatch;
    /// <summary>
    /// Both limits are passed to the room's SetPvpSlow, only in Pvp mode.
    /// </summary>
    public int vPvpSlowCheckRange = 1000;
    public int vPvpSlowVelocityLimit = 1000;
    /// <summary>
    /// Seconds _UpdatePlay waits before it starts a fresh run that is not a continue.
    /// </summary>
    public float vStartDelay = 1;

    // 안전한 스킬 점프 착지 설정
    public bool vIsSafeSkillJumpLanding = true;
    /// <summary>
    /// Given in meters and converted to map coordinates through GameConfig when each player spawns.
    /// </summary>
    public float vSafeSkillJumpLandingLimit = 3.8f;
    /// <summary>
    /// Built in Awake from vAudioClips and keyed by clip name. FindSound reads it.
    /// </summary>
    private Dictionary<string, AudioClip> mSoundDictionary;
    /// <summary>
    /// Set on the first _UpdatePlay. The offset is the overlay's position minus the camera's y, so
    /// ShowGameOver can put the overlay back at the same height relative to the camera.
    /// </summary>
    private Transform mFlameTouchGameOverTransform;
    private Vector3 mFlameTouchGameOverLocalOffset;
    /// <summary>
    /// True only while the loop in _UpdatePlay runs. It gates LateUpdate's scrolling.
    /// </summary>
    private bool mIsUpdateScrollView;
    /// <summary>
    /// A one-time request for LateUpdate to reset the scroll. SetViewPlayer sets it.
    /// </summary>
    private bool mIsResetScrollView;
    /// <summary>
    /// A first game over offers a continue only when the record height is at or above this value.
    /// </summary>
    public int vMinContinueRecordHeight = 1000;
    private MeshRenderer mHeightEffectRenderer;
    /// <summary>
    /// True while StartLerpHeightEffect runs, so only one tint blend is active at a time.
    /// </summary>
    private bool mHeightEffectStart;

    public IJumpProtocol aJumpProtocol { get; private set; }
    public JumpRoom aJumpRoom { get; private set; }
    /// <summary>
    /// Indexed by each JumpPlayer's aPlayerIdx and sized when a room is entered. A slot stays null
    /// until its player spawns.
    /// </summary>
    public StagePlayer[] aPlayers { get; private set; }
    public StagePlayer aControlPlayer { get; private set; } // 자신이 조작하는 Player
    public StagePlayer aViewPlayer { get; private set; } // 카메라로 바라보는 Player
    public DateTime aStartTime { get; private set; }
    public int aPlayTime { get; private set; }
    public bool aIsPvp { get; private set; }
    public AudioClip[] aItemCaptureAudioClips { get; private set; } // 점프맵 아이템 이펙트 사운드 목록
    /// <summary>
    /// Read from GameManager in Awake. When it is set, game over quits the game instead of opening
    /// a popup.
    /// </summary>
    public bool aIsForceExit { get; private set; }
    /// <summary>
    /// Set when the control player is respawned by a continue. It blocks a second continue offer
    /// and keeps the original start time.
    /// </summary>
    public bool aIsContinue { get; private set; }
    public bool aIsTutorial { get; private set; }
    
    private void Awake()
    {
        // A missing reference is only logged, and Awake keeps going.
        if (vMap == null)
        {
            Debug.LogError("vMap is empty - " + this);
        }

        if (vView == null)
        {
            Debug.LogError("vView is empty - " + this);
        }

        if (vNetwork == null)
        {
            Debug.LogError("vNetwork is empty - " + this);
        }

        if (vUi == null)
        {
            Debug.LogError("vUi is empty - " + this);
        }

        if (vFxManager == null)
        {
            Debug.LogError("vFxManager is empty - " + this);
        }

        if (vMaterialTransitionManager == null)
        {
            Debug.LogError("vMaterialTransitionManager is empty - " + this);
        }

        if (vPlay == null)
        {
            Debug.LogError("vPlay is empty - " + this);
        }

        if (vCharacterAudioSource == null)
        {
            Debug.LogError("vCharacterAudioSource is empty - " + this);
        }

        if (vPlatformAudioSource == null)
        {
            Debug.LogError("vPlatformAudioSource is empty - " + this);
        }

        if (vItemAudioSource == null)
        {
            Debug.LogError("vItemAudioSource is empty - " + this);
        }

        if (vBgmAudioSource == null)
        {
            Debug.LogError("vBgmAudioSource is empty - " + this);
        }

        if (vDefaultItemCaptureAudioClip == null)
        {
            Debug.LogError("vDefaultItemCaptureAudioClip is empty - " + this);
        }

        if (vSpringItemCaptureAudioClip == null)
        {
            Debug.LogError("vSpringItemCaptureAudioClip is empty - " + this);
        }

        if (vComboUpItemCaptureAudioClip == null)
        {
            Debug.LogError("vComboUpItemCaptureAudioClip is empty - " + this);
        }

        if (vBarrierItemCaptureAudioClip == null)
        {
            Debug.LogError("vBarrierItemCaptureAudioClip is empty - " + this);
        }

        if (vJumpBoostItemCaptureAudioClip == null)
        {
            Debug.LogError("vJumpBoostItemCaptureAudioClip is empty - " + this);
        }

        for (int aIndex = 0; aIndex < vEnableOnStartObjects.Length; aIndex++)
        {
            if (vEnableOnStartObjects[aIndex] != null)
            {
                vEnableOnStartObjects[aIndex].SetActive(true);
            }
        }

        for (int aIndex = 0; aIndex < vDestroyOnStartObjects.Length; aIndex++)
        {
            if (vDestroyOnStartObjects[aIndex] != null)
            {
                DestroyObject(vDestroyOnStartObjects[aIndex]);
            }
        }

        if (vTimeUpGameOverObject == null)
        {
            Debug.LogError("vTimeUpGameOverObject is empty - " + this);
        }

        if (vFlameTouchGameOverObject == null)
        {
            Debug.LogError("vFlameTouchGameOverObject is empty - " + this);
        }

        // These singletons are created before any room or player exists, because spawning and the
        // play loop read GameConfig through GameConfig.@get.
        Config.CreateSingleton();
        LocalizingTable.CreateSingleton();
        GameConfig.CreateSingleton();

        PlayTime.CreateSingletonObject();
        JumpMapPlatformSpecTable.CreateSingleton();
        JumpMapMovingPlatformSpecTable.CreateSingleton();
        JumpMapItemSpecTable.CreateSingleton();
        JumpMapEnvironmentSpecTable.CreateSingleton();
        JumpSkillSpecTable.CreateSingleton();
        JumpCharacterSpecTable.CreateSingleton();
        JumpAccountGradeSpecTable.CreateSingleton();
        JumpShopItemSpecTable.CreateSingleton();

        aStartTime = DateTime.Now;
        aPlayTime = 0;
        aIsPvp = vPlayMode == PlayMode.Pvp;
        aIsContinue = false;
        aIsForceExit = GameManager.main.aIsForceExit;
        aIsTutorial = false;

        // Example: with an interval of 5, a play count of 10 loads the special balance, and a play
        // count of 7 restores the normal one.
        if (!aIsPvp)
        {
            if (GameManager.main.vUserData.aPlayCount % vSpecialBalancePlayInterval == 0)
            {
                GameManager.main.LoadBalance(vSpecialBalanceNo);
            }
            else
            {
                GameManager.main.RestoreBalance();
            }
        }
        else
        {
            GameManager.main.LoadBalance(vPvpBalanceNo);
        }

        // There is one clip per item type. Every slot starts as the default capture sound, and the
        // four typed items then get their own clip, so any other type plays the default.
        aItemCaptureAudioClips = new AudioClip[(int)JumpMapItemType.Count];

        for (int tmpI = 0; tmpI < (int)JumpMapItemType.Count; tmpI++)
        {
            aItemCaptureAudioClips[tmpI] = vDefaultItemCaptureAudioClip;
        }

        aItemCaptureAudioClips[(int)JumpMapItemType.Spring] = vSpringItemCaptureAudioClip;
        aItemCaptureAudioClips[(int)JumpMapItemType.ComboUp] = vComboUpItemCaptureAudioClip;
        aItemCaptureAudioClips[(int)JumpMapItemType.Barrier] = vBarrierItemCaptureAudioClip;
        aItemCaptureAudioClips[(int)JumpMapItemType.JumpBoost] = vJumpBoostItemCaptureAudioClip;
        mSoundDictionary = new Dictionary<string, AudioClip>();

        // Dictionary.Add throws when two clips share a name, which would stop the rest of Awake.
        for (int tmpI = 0; tmpI < vAudioClips.Length; tmpI++)
        {
            if (vAudioClips[tmpI] != null)
            {
                mSoundDictionary.Add(vAudioClips[tmpI].name, vAudioClips[tmpI]);
            }
        }

        // Both game-over overlays start hidden. ShowGameOver turns on the one that matches the
        // game-over state.
        vTimeUpGameOverObject.SetActive(false);
        vFlameTouchGameOverObject.SetActive(false);
        mIsUpdateScrollView = false;
        mIsResetScrollView = false;

        // If entry 0 or its Quad2 child is missing, mHeightEffectRenderer stays null and
        // _UpdateHeightEffectShader does nothing.
        if (vEnableOnStartObjects[0] != null)
        {
            Transform tmpTransform = vEnableOnStartObjects[0].transform.Find("Quad2");
            if (tmpTransform != null)
            {
                mHeightEffectRenderer = tmpTransform.GetComponent<MeshRenderer>();
            }
        }

        // The protocol is prepared in Awake so that Start can read vNetwork.aJumpProtocol.
        vNetwork.InitProtocol();
    }

    // Use this for initialization
    void Start()
    {
        PlayTime.@get.AccelTime(false);

        aJumpProtocol = vNetwork.aJumpProtocol;
        // The callbacks are assigned before StartPlay joins a room, so events raised by that join
        // reach this stage.
        aJumpProtocol.aOnEnterRoomDelegate = _OnEnterRoom;
        aJumpProtocol.aOnLeaveRoomDelegate = _OnLeaveRoom;
        aJumpProtocol.aOnSpawnPlayerDelegate = _OnSpawnPlayer;
        aJumpProtocol.aOnRemovePlayerDelegate = _OnRemovePlayer;
        aJumpProtocol.aOnRespawnPlayerDelegate = _OnRespawnPlayer;
        aJumpProtocol.aOnStartPlayDelegate = _OnStartPlay;
        StartCoroutine(StartPlay());
    }

    void LateUpdate()
    {
        // Runs after the frame's Update, so the view follows the player's final position. The
        // scroll direction depends on whether the viewed player's play center is down.
        if (mIsUpdateScrollView)
        {
            StageView.ScrollDirection tmpDirection = aViewPlayer.aJumpPlayer.aIsPlayCenterIsDown ?
                StageView.ScrollDirection.Down :
                StageView.ScrollDirection.Up;
            vView.UpdateScrollView(aViewPlayer.aTransform.position.y, tmpDirection, mIsResetScrollView);
            // The reset request is used by a single update only.
            mIsResetScrollView = false;
        }
    }

    private void OnApplicationPause(bool pPause)
    {
        // Pausing during live play opens the option menu, unless the tutorial popup is showing.
        if (pPause)
        {
            if (aControlPlayer.aJumpPlayer.aGameOverState == JumpPlayer.GameOverState.None)
            {
                if (!vUi.vTutorialPopUp.activeInHierarchy)
                {
                    vUi.OpenOptionMenuPopUp();
                }
            }
        }
    }

    public void OnFailedContinue(string pFailKey)
    {
        vUi.ClosePopUp();
        vUi.OpenContinueFailPopUp(pFailKey);
    }

    /// <summary>
    /// Sends the continue request with the control player's record height and the store receipt,
    /// then yields until the callback sets lWait.
    /// </summary>
    public IEnumerator _RequestContinue(string pStoreProductId, CombatJson.JSONObject pReceipt)
    {
        bool lWait = false;
        GameManager.main.vHttpNetwork.Request_Continue(aControlPlayer.aJumpPlayer.aRecordHeight, pReceipt.ToString(), pStoreProductId, DateTime.Now, (pError, pUserInfo) =>
        {
            int lTmpError;
            // TryParse leaves 0 when the error is empty or not a number. The purchase is finished
            // and logged on an empty error or on code 106. Only an empty error starts the
            // continue, so code 106 still opens the fail popup.
            int.TryParse(pError, out lTmpError);
            if (string.IsNullOrEmpty(pError) || lTmpError == 106)
            {
                GameManager.main.vSelleDor.FinishPurchase(pReceipt.GetField("transaction_id").s, pReceipt.GetField("pay_id").s);

                GameManager.main.vAnalytics.LogInAppContinue();
            }

            vUi.SetWaitContinue(false);

            if (string.IsNullOrEmpty(pError))
            {
                vUi.ClosePopUp();
                vUi.StartContinue();
            }
            else
            {
                vUi.ClosePopUp();
                vUi.OpenContinueFailPopUp("ContinueFail_Content");
            }

            lWait = true;
        });

        yield return new WaitUntil(() => lWait);
    }

    public IEnumerator StartPlay()
    {
        if (aIsPvp)
        {
            vUi.OpenGameStartPopUp();
        }

        // Polls once per frame until the protocol reports that it is ready.
        while (!aJumpProtocol.aIsReady)
        {
            yield return null;
        }

        aJumpProtocol.CreateOrJoinRoom(GameManager.main.vUserData.aDisplayName, GameManager.main.vUserData.aPlayerCharacterSpec);
    }

    public void PlayItemCaptureSound(JumpMapItemType pJumpMapItemType)
    {
        // Stopping first makes a new capture restart the sound instead of overlapping it. Only one
        // item sound plays at a time.
        if (vItemAudioSource.isPlaying)
        {
            vItemAudioSource.Stop();
        }

        vItemAudioSource.clip = aItemCaptureAudioClips[(int)pJumpMapItemType];
        vItemAudioSource.Play();
    }

    /// <summary>
    /// Returns null when no clip in vAudioClips has this name.
    /// </summary>
    public AudioClip FindSound(string pSoundKey)
    {
        AudioClip lAudioClip;

        if (mSoundDictionary.TryGetValue(pSoundKey, out lAudioClip))
        {
            return lAudioClip;
        }

        return null;
    }

    public void HideOnSkillObjects(bool pIsHide)
    {
        for (int tmpI = 0; tmpI < vHideOnSkillObjects.Length; tmpI++)
        {
            // Only objects not already in the target state are toggled. Hiding (true) deactivates
            // the active ones, and showing (false) activates the inactive ones.
            if (vHideOnSkillObjects[tmpI] != null && vHideOnSkillObjects[tmpI].activeInHierarchy == pIsHide)
            {
                vHideOnSkillObjects[tmpI].SetActive(!pIsHide);
            }
        }
    }

    public void ShowHeightSliders(bool pIsShow)
    {
        // Null slots are skipped because aPlayers fills only as players spawn.
        for (int tmpI = 0; tmpI < aPlayers.Length; tmpI++)
        {
            if (aPlayers[tmpI] != null && aPlayers[tmpI].aHeightSlider != null)
            {
                aPlayers[tmpI].aHeightSlider.ShowHeightSlider(pIsShow);
            }
        }
    }

    public void ShowIndicators(bool pIsShow)
    {
        for (int tmpI = 0; tmpI < aPlayers.Length; tmpI++)
        {
            if (aPlayers[tmpI] != null && aPlayers[tmpI].aIndicator != null)
            {
                aPlayers[tmpI].aIndicator.ShowIndicator(pIsShow);
            }
        }
    }

    public void SetViewPlayer(StagePlayer pPlayer)
    {
        // A null player is ignored. Otherwise the next LateUpdate resets the scroll to the new
        // player's height.
        if (pPlayer == null)
        {
            return;
        }

        aViewPlayer = pPlayer;
        mIsResetScrollView = true;
    }

    public void StartContinue()
    {
        vView.vPlayerSkillFading.FadeOut(false);
        aJumpProtocol.StartContinue();
    }

    public void StopContinue()
    {
        vUi.OpenGameOverPopUp();
    }

    public void SetTutorial(bool pIsTutorial)
    {
        aIsTutorial = pIsTutorial;
    }

    private void _OnEnterRoom(JumpRoom pJumpRoom)
    {
        aJumpRoom = pJumpRoom;
        // The test flag from GameManager is copied onto the room's map before the map is loaded.
        aJumpRoom.aMap.aTestIsNoPlatform = GameManager.main.vIsTestNoPlatform;

        if (aIsPvp)
        {
            aJumpRoom.SetPvpSlow(vPvpSlowCheckRange, vPvpSlowVelocityLimit);
        }

        // Sized from the room so that _OnSpawnPlayer can store each player by aPlayerIdx.
        aPlayers = new StagePlayer[aJumpRoom.aPlayers.Length];
        vMap.Load(pJumpRoom.aMap);
        StartCoroutine(_UpdatePlay());
    }

    private void _OnLeaveRoom(JumpRoom pJumpRoom)
    {
        aJumpRoom = null;
    }

    private void _OnSpawnPlayer(JumpPlayer pJumpPlayer)
    {
        // Creates the character's stage prefab from its spec's asset key, then copies the combo
        // and safe-landing settings onto its jump player.
        StagePlayer lStagePlayer = AssetManager.@get.InstantiateComponentObject<StagePlayer>(pJumpPlayer.aCharacterSpec.aStagePrefabAssetKey);
        lStagePlayer.OnCreatePlayer(this, pJumpPlayer);
        lStagePlayer.aJumpPlayer.aIsResetComboOnSamePlatformLanding = GameManager.main.aResetComboOnSamePlatformLanding == 1;
        lStagePlayer.aJumpPlayer.aJumpObject.aIsSafeSkillJumpLanding = vIsSafeSkillJumpLanding;
        lStagePlayer.aJumpPlayer.aJumpObject.aSafeSkillJumpLandingLimit = GameConfig.@get.GetMeterToCoord(vSafeSkillJumpLandingLimit);
        aPlayers[pJumpPlayer.aPlayerIdx] = lStagePlayer;

        // A player that is not driven by network updates is the local one. It becomes both the
        // control player and the view player, and it gets the stage's audio sources.
        if (!pJumpPlayer.aIsNetworkUpdating)
        {
            aControlPlayer = lStagePlayer;
            aViewPlayer = lStagePlayer;
            aControlPlayer.aJumpPlayer.aTestIsBarrierOn = GameManager.main.vIsTestBarrierOn;
            aControlPlayer.vCharacterAudioSource = vCharacterAudioSource;
            aControlPlayer.vPlatformAudioSource = vPlatformAudioSource;
            aControlPlayer.vItemAudioSource = vItemAudioSource;
            aControlPlayer.vBgmAudioSource = vBgmAudioSource;
        }
    }

    private void _OnRespawnPlayer(JumpPlayer pJumpPlayer)
    {
        // Because aIsContinue is set, the new loop skips the start delay and keeps aStartTime.
        aIsContinue = true;
        aPlayers[pJumpPlayer.aPlayerIdx].StartContinue();
        aControlPlayer.ShowControlUi(true, false);
        // A new play loop is started because the previous _UpdatePlay ended at game over.
        StartCoroutine(_UpdatePlay());
    }

    private void _OnRemovePlayer(JumpPlayer pJumpPlayer)
    {
    }

    private void _OnStartPlay()
    {
        Debug.Log("_OnStartPlay()");
    }

    private IEnumerator _UpdatePlay()
    {
        // Resets the view to height 0 before the player is known.
        vView.UpdateScrollView(0, StageView.ScrollDirection.Up);

        // Example: with the overlay at y 2 and the camera at y 0, the stored offset y is 2. If the
        // camera is at 150 at game over, the overlay is placed at 152.
        if (mFlameTouchGameOverTransform == null)
        {
            mFlameTouchGameOverTransform = vFlameTouchGameOverObject.transform;
            mFlameTouchGameOverLocalOffset = mFlameTouchGameOverTransform.position;
            mFlameTouchGameOverLocalOffset.y -= vView.aCameraTransform.position.y;
        }

        // Waits until _OnSpawnPlayer has set the local player.
        while (aControlPlayer == null)
        {
            yield return null;
        }

        aControlPlayer.ShowControlUi(false);

        // log
        GameManager.main.vAnalytics.LogCharacterUsage(aControlPlayer.aJumpPlayer.aCharacterSpec);

        GameManager.main.vFyber.aIsRetryRequest = false;
        vUi.ShowGameMode();

        vPlay.PlayBgm(null);

        // A continue keeps the time of the original run.
        if (!aIsContinue)
        {
            aStartTime = DateTime.Now;
        }

        mIsUpdateScrollView = true;

        while (true)
        {
            aPlayTime = aControlPlayer.aJumpPlayer.aPlayTime;

            // The record height comes from the max jump height and drives both the tint and the UI
            // counter on every frame.
            int lTmpRecordHeight = GameConfig.@get.GetRecordHeight(aControlPlayer.aJumpPlayer.aMaxJumpHeight);
            _UpdateHeightEffectShader(lTmpRecordHeight);

            vUi.UpdateCurrentRecordHeight(lTmpRecordHeight);

            // Runs only for a fresh run whose player is not yet playing. It waits vStartDelay
            // seconds and then starts play and shows the control UI.
            if (!aIsContinue && !aControlPlayer.aJumpPlayer.aIsPlaying)
            {
                yield return new WaitForSeconds(vStartDelay);
                aControlPlayer.aJumpPlayer.StartPlay();
                aControlPlayer.ShowControlUi(true, false);
            }
            
            GameMode lGameMode = GameManager.main.aGameMode;
            switch (lGameMode)
            {
                case GameMode.Jump:
                    vUi.UpdateLapTime();

                    // The play time limit applies only in Jump mode. Reaching it calls SetTimeUp,
                    // and the loop exits once the game-over state is no longer None.
                    if (aControlPlayer.aJumpPlayer.aPlayTime >= GameConfig.@get.aTimeAttackModeTimeLimit)
                    {
                        aControlPlayer.aJumpPlayer.SetTimeUp();
                    }
                    break;
            }

            if (aControlPlayer.aJumpPlayer.aGameOverState != JumpPlayer.GameOverState.None)
            {
                break;
            }

            yield return null;
        }

        // Scrolling stops before the game-over sequence, and the Fyber retry flag is set back to
        // true.
        mIsUpdateScrollView = false;

        GameManager.main.vFyber.aIsRetryRequest = true;
        yield return StartCoroutine(_UpdateGameOver(aControlPlayer.aJumpPlayer.aGameOverState));
    }

    /// <summary>
    /// Example: a height of 1200 picks the first color, 700 the second and 300 the third. Because
    /// this runs every frame and skips while a blend is running, a new blend toward the current
    /// band starts as soon as the previous one ends.
    /// </summary>
    void _UpdateHeightEffectShader(int pHeight)
    {
        if (mHeightEffectStart || mHeightEffectRenderer == null)
        {
            return;
        }

        Color32 lColor;

        if (pHeight >= 1000)
        {
            lColor = new Color32(206, 154, 61, 255);
        }
        else if (pHeight >= 500)
        {
            lColor = new Color32(131, 71, 44, 255);
        }
        else
        {
            lColor = new Color32(1, 4, 26, 255);
        }

        StartCoroutine(StartLerpHeightEffect(lColor));
    }

    IEnumerator StartLerpHeightEffect(Color pTargetColor)
    {
        mHeightEffectStart = true;

        float lValue = 0f;
        Color lOriginalColor = mHeightEffectRenderer.material.GetColor("_TintColor");

        while(true)
        {
            // The blend factor grows by twice the frame time, so a blend takes about 0.5 seconds,
            // or about 30 frames at 60 fps.
            lValue += Time.deltaTime * 2;

            Color lColor = Color.Lerp(lOriginalColor, pTargetColor, lValue);
            mHeightEffectRenderer.material.SetColor("_TintColor", lColor);

            // Color.Lerp clamps the factor, so the last color written is exactly the target before
            // the loop breaks.
            if (lValue >= 1f)
            {
                break;
            }

            yield return null;
        }

        mHeightEffectStart = false;
    }

    private IEnumerator _UpdateGameOver(JumpPlayer.GameOverState pGameOverState)
    {
        // ShowGameOver turns on the overlay and returns how long to wait.
        yield return new WaitForSeconds(ShowGameOver(pGameOverState));

        if (aIsForceExit)
        {
            vUi.QuitGame(); // 검은색 배경에서 복귀
            yield break;
        }
        
        // Example: a record of 999 opens the game-over popup. A first game over at 1200 that is
        // not in the tutorial offers the continue.
        if (aIsTutorial || aIsContinue || GameConfig.@get.GetRecordHeight(aControlPlayer.aJumpPlayer.aMaxJumpHeight) < vMinContinueRecordHeight)
        {
            vUi.OpenGameOverPopUp();
        }
        else
        {
            // Before the continue popup opens, the cutscene stops, the bottom flame's
            // PullDownScroll gets the player's Y coordinate, and both overlays are hidden.
            aControlPlayer.StopCutScene();

            aJumpRoom.aMap.aBottomFlame.PullDownScroll(aControlPlayer.aJumpObject.aCoordY);

            vFlameTouchGameOverObject.SetActive(false);
            vTimeUpGameOverObject.SetActive(false);

            vUi.OpenContinuePopUp();
        }
    }

    /// <summary>
    /// Time-up waits vTimeUpGameOverTime. Falling and FlameTouch share the flame overlay, which is
    /// placed at the stored offset from the camera's current y. Any other state shows no overlay
    /// and returns 0, but the game-over BGM and the character action still run.
    /// </summary>
    private float ShowGameOver(JumpPlayer.GameOverState pGameOverState)
    {
        float lResult = 0f;

        switch (pGameOverState)
        {
            case JumpPlayer.GameOverState.TimeUp:
                {
                    vTimeUpGameOverObject.SetActive(true);
                    lResult = vTimeUpGameOverTime;
                    break;
                }
            case JumpPlayer.GameOverState.Falling:
            case JumpPlayer.GameOverState.FlameTouch:
                {
                    Vector3 lTmpPosition = mFlameTouchGameOverLocalOffset;
                    lTmpPosition.y += vView.aCameraTransform.position.y;
                    mFlameTouchGameOverTransform.position = lTmpPosition;
                    vFlameTouchGameOverObject.SetActive(true);
                    lResult = vFlameTouchGameOverTime;
                    break;
                }
        }

        vPlay.PlayGameOverBgm(pGameOverState);
        aControlPlayer.ShowGameOverAction(pGameOverState);
        
        return lResult;
    }

    public enum PlayMode
    {
        Single,
        Pvp
    }
}
