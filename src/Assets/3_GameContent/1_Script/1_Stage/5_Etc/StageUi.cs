/*
 * Runs the in-stage HUD and popups for a Stage. It shows current, best and mission heights, gold,
 * buff timers and the time-attack countdown, and passes button and touch input to the stage and
 * its jump protocol. All popups share one panel: _OpenPopUp activates one of six popup objects,
 * saves play data and hides the player gauges. _ClosePopUp shows the gauges again, resumes
 * PlayTime and unpauses the four stage audio sources that the option, tutorial and continue popups
 * paused. Continue popups set aIsWaitContinue, which StopContinue clears before telling the stage
 * to stop the continue. Best-height changes arrive through a user-data delegate that OnEnable
 * subscribes and OnDisable removes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using FyberPlugin;
using UnityEngine;

public class StageUi : MonoBehaviour, IPopUpItem
{
    /// <summary>
    /// Number of SoundLayer values. Awake checks that vLayerAudioSources has this length, and the
    /// sound methods index that array by the enum value.
    /// </summary>
    public const int cSoundLayerCount = 3;

    public enum SoundLayer
    {
        Layer0,
        Layer1,
        Layer2,
    }

    public Stage vStage;
    public Camera vUiCamera;

    public GameObject vTimeAttackModeObject;
    public UISprite vNormalLabTimeSprite;
    public UISprite vWarningLabTimeSprite;
    public UILabel vLapTimeLabel;
    public Color vNormalLabTimeColor = new Color32(255, 255, 255, 255);
    public Color vWarningLabTimeColor = new Color32(255, 85, 85, 255);
    /// <summary>
    /// Multiplies the remaining time before the modulo-1000 test in UpdateLapTime. At 1.5, one
    /// blink cycle spans about 667 units of remaining time.
    /// </summary>
    public float vWarningPromptSpeed = 1.5f;

    public UILabel vBestHeightLabel;
    public UILabel vCurrentHeightLabel;
    public UILabel vBuffStateLabel;
    /// <summary>
    /// Indexed by the integer value of a buff's aType in UpdateBuffState, so the entries must
    /// follow that enum's order and cover every value.
    /// </summary>
    public string [] vBuffNames = new string [] { "Spring", "Shoes", "JumpBoost", "ComboBoost", "Barrier" };
    public UILabel vGoldLabel;
    public GameObject vGoldObj;
    
    public UILabel vMissionLabel;
    public GameObject vMissionObj;
    public GameObject vMissionEffectObj;

    public StagePlayerHudEx[] vPlayerHuds;
    public StagePlayerHeightSlider[] vPlayerHeightSliders;
    public StagePlayerIndicator[] vPlayerIndicators;

    public GameObject [] vPlayerCharacterSelectionObjects;
    /// <summary>
    /// Parallel to vPlayerCharacterSelectionObjects, index for index. SelectCharacter_1 and
    /// SelectCharacter_2 read entries 0 and 1.
    /// </summary>
    public int [] vPlayerCharacterSelectionNos = new int[]{1001, 2001};

    public UIPanel vPopUpPanel;
    public GameObject vGameStartPopUp;
    public GameObject vGameOverPopUp;
    public GameObject vOptionMenuPopUp;
    public GameObject vTutorialPopUp;
    public UIButton vOptionMenuRetryButton;

    public GameObject vContinuePopUp;
    public GameObject vContinueFailPopUp;

    public UIPanel vTouchInputPanel;
    public StageTouchInput vTouchInput;

    public AudioSource[] vLayerAudioSources;

    public GameObject [] vTestObjects;

    /// <summary>
    /// Filled in Awake with the six popups. _OpenPopUp walks every entry, so none may be null.
    /// </summary>
    private GameObject [] mPopUpObjects;
    
    private StageView mView;

    /// <summary>
    /// Scratch buffer shared by several methods. Each user resets Length to 0 before writing, so a
    /// result must be read before the next call.
    /// </summary>
    private StringBuilder mStringBuilder;
    /// <summary>
    /// Set by SelectCharacter so that Start*Mode retries the game even when the mode itself is
    /// unchanged.
    /// </summary>
    private bool mIsPlayerCharacterChanged;
    /// <summary>
    /// Last blink state of the countdown. It lets UpdateLapTime touch the sprites only when the
    /// state flips, and ShowGameMode reuses it.
    /// </summary>
    private bool mIsWarningLapTimeLast;

    /// <summary>
    /// Ensures the time-up BGM is started only once.
    /// </summary>
    private bool mIsWarningBgmPlayer;

    /// <summary>
    /// Starts at -1 in Awake so that the first UpdateCurrentRecordHeight(0) differs from it and
    /// writes "0M".
    /// </summary>
    private int mLastRecordHeight;

    /// <summary>
    /// 0 means no pending mission target. CheckProgressMission sets it, and
    /// UpdateCurrentRecordHeight clears it once the target is passed.
    /// </summary>
    private int mMissionTargetHeight;

    /// <summary>
    /// Becomes true the first time a best-height update arrives after OnEnable.
    /// </summary>
    public bool aIsNewRecord { get; private set; }

    /// <summary>
    /// True while a continue or continue-fail popup waits for an answer.
    /// </summary>
    public bool aIsWaitContinue { get; private set; }

    // Use this for initialization
    void Awake ()
    {
        if (vStage == null)
            Debug.LogError("vStage is empty - " + this);
        if (vUiCamera == null)
            Debug.LogError("vUiCamera is empty - " + this);

        if (vTimeAttackModeObject == null)
            Debug.LogError("vTimeAttackModeObject is empty - " + this);
        if (vNormalLabTimeSprite == null)
            Debug.LogError("vNormalLabTimeSprite is empty - " + this);
        if (vWarningLabTimeSprite == null)
            Debug.LogError("vWarningLabTimeSprite is empty - " + this);
        if (vLapTimeLabel == null)
            Debug.LogError("vLapTimeLabel is empty - " + this);

        // Stays hidden until ShowGameMode shows it for time-attack games.
        vTimeAttackModeObject.SetActive(false);

        if (vBestHeightLabel == null)
            Debug.LogError("vBestHeightLabel is empty - " + this);
        if (vCurrentHeightLabel == null)
            Debug.LogError("vCurrentHeightLabel is empty - " + this);
        if (vBuffStateLabel == null)
            Debug.LogError("vBuffStateLabel is empty - " + this);
        if (vGoldLabel == null)
            Debug.LogError("vGoldLabel is empty - " + this);

        if (vPlayerHuds.Length != GameConfig.get.aMaxPlayerCount)
            Debug.LogError("vPlayerHuds.Length mismatch - " + this);
        for (int i = 0; i < vPlayerHuds.Length; ++i)
        {
            if (vPlayerHuds[i] == null)
                Debug.LogError("vPlayerHuds is empty - " + this);
            // Every HUD starts hidden. ShowPlayerHud only affects HUDs that something else has
            // activated.
            vPlayerHuds[i].gameObject.SetActive(false);
        }

        // Height sliders and indicators are checked and hidden only in PvP play mode.
        if (vStage.vPlayMode == Stage.PlayMode.Pvp)
        {
            if (vPlayerHeightSliders.Length != GameConfig.get.aMaxPlayerCount)
                Debug.LogError("vPlayerHeightSliders.Length mismatch - " + this);
            for (int i = 0; i < vPlayerHeightSliders.Length; ++i)
            {
                if (vPlayerHeightSliders[i] == null)
                    Debug.LogError("vPlayerHeightSliders is empty - " + this);
                vPlayerHeightSliders[i].gameObject.SetActive(false);
            }

            if (vPlayerIndicators.Length != GameConfig.get.aMaxPlayerCount)
                Debug.LogError("vPlayerIndicators.Length mismatch - " + this);
            for (int i = 0; i < vPlayerIndicators.Length; ++i)
            {
                if (vPlayerIndicators[i] == null)
                    Debug.LogError("vPlayerIndicators is empty - " + this);
                vPlayerIndicators[i].gameObject.SetActive(false);
            }
        }

        if (vPopUpPanel == null)
            Debug.LogError("vPopUpPanel is empty - " + this);
        if (vGameStartPopUp == null)
            Debug.LogError("vGameStartPopUp is empty - " + this);
        if (vGameOverPopUp == null)
            Debug.LogError("vGameOverPopUp is empty - " + this);
        if (vOptionMenuPopUp == null)
            Debug.LogError("vOptionMenuPopUp is empty - " + this);
        if (vTutorialPopUp == null)
            Debug.LogError("vTutorialPopUp is empty - " + this);

        if (vLayerAudioSources.Length != cSoundLayerCount)
            Debug.LogError("vLayerAudioSources.Length mismatch - " + this);
        for (int iLayer = 0; iLayer < cSoundLayerCount; ++iLayer)
        {
            if (vLayerAudioSources[iLayer] == null)
                Debug.LogError("vLayerAudioSources[iLayer] is empty - " + this);
        }            

        if (vOptionMenuRetryButton == null)
            Logger.LogError("vOptionMenuRetryButton is empty - " + this);

        if (vContinuePopUp == null)
            Logger.LogError("vContinuePopUp is empty - " + this);
        if (vContinueFailPopUp == null)
            Logger.LogError("vContinueFailPopUp is empty - " + this);

        // The popup panel starts closed. The order of mPopUpObjects does not matter, because
        // _OpenPopUp compares by reference.
        vPopUpPanel.gameObject.SetActive(false);
        mPopUpObjects = new GameObject[6];
        mPopUpObjects[0] = vGameStartPopUp;
        mPopUpObjects[1] = vGameOverPopUp;
        mPopUpObjects[2] = vOptionMenuPopUp;
        mPopUpObjects[3] = vTutorialPopUp;
        mPopUpObjects[4] = vContinuePopUp;
        mPopUpObjects[5] = vContinueFailPopUp;

        if (vTouchInputPanel == null)
            Debug.LogError("vTouchInputPanel is empty - " + this);
        if (vTouchInput == null)
            Debug.LogError("vTouchInput is empty - " + this);

        // Pre-flips the flag so that ToggleTestObjects flips it back. For example, true becomes
        // false here and then true again there, ANDed with aIsTestCheatMenu, so the setting is
        // kept but only takes effect when the cheat menu is enabled.
        GameManager.main.vIsTestShowTestObjects = !GameManager.main.vIsTestShowTestObjects;
        ToggleTestObjects();

        mView = vStage.vView;
        mStringBuilder = new StringBuilder();
        mIsPlayerCharacterChanged = false;
        mIsWarningLapTimeLast = false;
        mIsWarningBgmPlayer = false;
        aIsWaitContinue = false;

        mLastRecordHeight = -1;
        UpdateCurrentRecordHeight(0);

        // Shows 0 gold until the player's reward-gold delegate fires.
        _OnUpdateRewardGold(0);
    }

    private void OnEnable()
    {
        GameManager.main.vUserData.aOnUpdateBestHeightDelegate += _OnUpdateBestHeight;

        PopUpManager.main.AddItem(this);
        PopUpManager.main.aOnQuitDelegate += _OnQuit;

        // Sets aIsNewRecord to true around the initial refresh so that showing the stored best
        // height does not count as a new record. It is then reset to false, so only later delegate
        // calls set it.
        aIsNewRecord = true;
        _OnUpdateBestHeight(GameManager.main.vUserData.aPlayerRecord.aBestHeight);
        aIsNewRecord = false;
    }

    private void OnDisable()
    {
        // Skips unsubscribing when a manager singleton is null.
        if (PopUpManager.main != null)
        {
            PopUpManager.main.RemoveItem(this);
            PopUpManager.main.aOnQuitDelegate -= _OnQuit;
        }

        if (GameManager.main != null)
        {
            GameManager.main.vUserData.aOnUpdateBestHeightDelegate -= _OnUpdateBestHeight;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The StageTest phase opens the start popup. Otherwise, non-PvP stages show the tutorial
        // while the tutorial level is 0 or less.
        if(GameManager.main.aGamePhase == GamePhase.StageTest)
        {
            OpenGameStartPopUp();
        }
        else if (vStage.aIsPvp == false && GameManager.main.vUserData.aTutorialLevel <= 0)
        {
            OpenTutorialPopUp();
        }
        
        // A forced-exit stage disables the option menu's Retry button, both the component and its
        // visual state.
        if (vStage.aIsForceExit == true)
        {
            vOptionMenuRetryButton.enabled = false;
            vOptionMenuRetryButton.SetState(UIButtonColor.State.Disabled, true);
        }

        CheckProgressMission();
    }
    
    private void OnDestroy()
    {
        // Releases any PlayTime pause that an open popup left in place when the stage UI is
        // destroyed.
        if(PlayTime.valid == true)
            PlayTime.get.PauseTime(false);
    }

    public void StartGame()
    {
        vStage.StartPlay();
    }

    public void QuitGame()
    {
        // Requests an interstitial before returning to the lobby.
        GameManager.main.vFyber.RequestInterstitial();
        GameManager.main.QuitToLobby();
    }

    public void RestartGame()
    {
        GameManager.main.RetryGame();
    }

    public void ResetRecord()
    {
        GameManager.main.ResetPlay();
    }

    public void SelectCharacter_1()
    {
        SelectCharacter(vPlayerCharacterSelectionNos[0]);
    }

    public void SelectCharacter_2()
    {
        SelectCharacter(vPlayerCharacterSelectionNos[1]);
    }

    public void SelectCharacter(int pCharacterNo)
    {
        JumpCharacterSpec vJumpCharacterSpec = JumpCharacterSpecTable.get.FindSpec(pCharacterNo);

        // Only the marker whose number equals pCharacterNo stays active. The loop indexes
        // vPlayerCharacterSelectionNos by the objects' index, so it must be at least as long.
        for (int i = 0; i < vPlayerCharacterSelectionObjects.Length; ++i)
        {
            if (vPlayerCharacterSelectionObjects[i] != null)
                vPlayerCharacterSelectionObjects[i].SetActive(vPlayerCharacterSelectionNos[i] == pCharacterNo);
        }

        // Compares spec references. Only a different spec is stored, saved and flagged as changed.
        if(vJumpCharacterSpec != GameManager.main.vUserData.aPlayerCharacterSpec)
        {
            mIsPlayerCharacterChanged = true;

            GameManager.main.vUserData.SetPlayerCharacter(vJumpCharacterSpec);
            GameManager.main.SavePlay();
        }
    }

    public void StartTimeAttackMode()
    {
        // Three cases. A different mode is set and the game restarts. The same mode after a
        // character change restarts so the new character is used. Otherwise the popup just closes
        // and play resumes.
        if (GameManager.main.aGameMode != GameMode.TimeAttack)
        {
            GameManager.main.SetGameMode(GameMode.TimeAttack);

            GameManager.main.RetryGame();
        }
        else if(mIsPlayerCharacterChanged)
        {
            GameManager.main.RetryGame();
        }
        else
        {
            _ClosePopUp();
        }
    }

    public void StartNoLimitMode()
    {
        if (GameManager.main.aGameMode != GameMode.NoLimit)
        {
            GameManager.main.SetGameMode(GameMode.NoLimit);

            GameManager.main.RetryGame();
        }
        else if (mIsPlayerCharacterChanged)
        {
            GameManager.main.RetryGame();
        }
        else
        {
            _ClosePopUp();
        }
    }

    public void ShowGameMode()
    {
        vTimeAttackModeObject.SetActive(GameManager.main.aGameMode == GameMode.TimeAttack);
        if (GameManager.main.aGameMode == GameMode.TimeAttack)
        {
            vNormalLabTimeSprite.gameObject.SetActive(!mIsWarningLapTimeLast);
            vWarningLabTimeSprite.gameObject.SetActive(mIsWarningLapTimeLast);
        }

        JumpPlayer vJumpPlayer = vStage.aControlPlayer.aJumpPlayer;
        // Routes the control player's reward-gold updates to the gold label.
        vJumpPlayer.aOnUpdateRewardGoldDelegate += _OnUpdateRewardGold;
    }

    public void StartContinue()
    {
        vStage.StartContinue();
    }

    public IEnumerator StopContinue()
    {
        // When no continue is pending, it waits one frame and does nothing.
        if (aIsWaitContinue == false)
        {
            yield return null;
            yield break;
        }
        
        // Waits 0.05 s, then clears the flag before telling the stage to stop the continue.
        yield return new WaitForSeconds(0.05f);

        aIsWaitContinue = false;

        vStage.StopContinue();
    }

    public void OpenGameStartPopUp()
    {
        _OpenPopUp(vGameStartPopUp);
    }

    public void OpenGameOverPopUp()
    {
        _OpenPopUp(vGameOverPopUp);
    }

    public void OpenOptionMenuPopUp()
    {
        // Pauses play time and the four stage audio sources; _ClosePopUp resumes them.
        PlayTime.get.PauseTime(true);

        vStage.vCharacterAudioSource.Pause();
        vStage.vPlatformAudioSource.Pause();
        vStage.vItemAudioSource.Pause();
        vStage.vBgmAudioSource.Pause();

        _OpenPopUp(vOptionMenuPopUp);
    }

    public void OpenTutorialPopUp()
    {
        PlayTime.get.PauseTime(true);

        vStage.vCharacterAudioSource.Pause();
        vStage.vPlatformAudioSource.Pause();
        vStage.vItemAudioSource.Pause();
        vStage.vBgmAudioSource.Pause();

        _OpenPopUp(vTutorialPopUp);
        // Puts the stage into tutorial mode after the popup is shown.
        vStage.SetTutorial(true);
        
    }

    public void OpenContinuePopUp()
    {
        // Sets the wait flag first, so a later ClosePopUp runs StopContinue to the end.
        aIsWaitContinue = true;

        PlayTime.get.PauseTime(true);

        vStage.vCharacterAudioSource.Pause();
        vStage.vPlatformAudioSource.Pause();
        vStage.vItemAudioSource.Pause();
        vStage.vBgmAudioSource.Pause();

        _OpenPopUp(vContinuePopUp);
    }

    public void OpenContinueFailPopUp(string pFailKey)
    {
        aIsWaitContinue = true;

        PlayTime.get.PauseTime(true);

        vStage.vCharacterAudioSource.Pause();
        vStage.vPlatformAudioSource.Pause();
        vStage.vItemAudioSource.Pause();
        vStage.vBgmAudioSource.Pause();

        _OpenPopUp(vContinueFailPopUp);
        // The popup is activated before Init sets its localized message from pFailKey.
        vContinueFailPopUp.GetComponent<StageUiContinueFailPopUp>().Init(pFailKey);
    }

    public void ClosePopUp()
    {
        _ClosePopUp();
        // StopContinue only acts when a continue is pending, so closing other popups only resumes
        // play.
        StartCoroutine(StopContinue());
    }

    /// <summary>
    /// Handles a close request by popup state, and every path returns false. With no popup open, it
    /// opens the option menu. On game over, it quits to the lobby. During the tutorial, it ignores
    /// the request. Otherwise, it closes the current popup.
    /// </summary>
    public bool TryClosePopUp()
    {
        if (vPopUpPanel.gameObject.activeInHierarchy == false)
        {
            OpenOptionMenuPopUp();
            return false;
        }

        if (vGameOverPopUp.activeInHierarchy == true)
        {
            QuitGame();
            return false;
        }

        if (vTutorialPopUp.activeInHierarchy == true)
        {
            return false;
        }

        ClosePopUp();
        return false;
    }

    public void ToggleTestObjects()
    {
        GameManager.main.vIsTestShowTestObjects = !GameManager.main.vIsTestShowTestObjects;
        // Test objects can only be shown while GameConfig enables the cheat menu.
        GameManager.main.vIsTestShowTestObjects &= GameConfig.get.aIsTestCheatMenu;

        for (int i = 0; i < vTestObjects.Length; ++i)
        {
            if (vTestObjects[i] != null)
                vTestObjects[i].SetActive(GameManager.main.vIsTestShowTestObjects);
        }
    }
    
    public void StartJumpCharge()
    {
        vStage.aJumpProtocol.Input_Charge();
    }

    public void Jump()
    {        
        vStage.aJumpProtocol.Input_Jump();
    }

    public void UpdateCurrentRecordHeight(int pCurrentRecordHeight)
    {
        // Skips the work when the height is unchanged, so per-frame calls do not rebuild the label
        // text.
        if (mLastRecordHeight == pCurrentRecordHeight)
            return;

        mLastRecordHeight = pCurrentRecordHeight;

        mStringBuilder.Length = 0;
        // The "#,##0" format gives, for example, 12345 as "12,345M".
        mStringBuilder.Append(pCurrentRecordHeight.ToString("#,##0"));
        mStringBuilder.Append("M");
        vCurrentHeightLabel.text = mStringBuilder.ToString();

        // While the run is above the stored best, the best label shows the current height.
        if (GameManager.main.vUserData.aPlayerRecord.aBestHeight < pCurrentRecordHeight)
        {
            vBestHeightLabel.text = GetRecordHeightString(pCurrentRecordHeight);
        }

        // The target is reached only when the height is strictly above it. Clearing it to 0 plays
        // the effect and fade once.
        if (mMissionTargetHeight != 0 && pCurrentRecordHeight > mMissionTargetHeight)
        {
            mMissionTargetHeight = 0;

            vMissionEffectObj.SetActive(true);            
            vMissionLabel.GetComponent<TweenAlpha>().enabled = true;
        }
    }

    public void UpdateBuffState(LinkedList<JumpBuff> pBuffList)
    {
        mStringBuilder.Length = 0;
        for (LinkedListNode<JumpBuff> vNode = pBuffList.First; vNode != null; vNode = vNode.Next)
        {
            JumpBuff vJumpBuff = vNode.Value;
            // One line per buff, with the duration scaled by 0.001 and one decimal, so 2500 shows
            // as "Spring 2.5" for a Spring buff.
            mStringBuilder.AppendFormat("{0} {1:0.0}\n", vBuffNames[(int)vJumpBuff.aType], vJumpBuff.aDurationTime * 0.001f);
        }
        vBuffStateLabel.text = mStringBuilder.ToString();
    }

    public void UpdateLapTime()
    {
        // Remaining time is the limit minus the play time, clamped at 0.
        int vValue = GameConfig.get.aTimeAttackModeTimeLimit - vStage.aControlPlayer.aJumpPlayer.aPlayTime;
        if (vValue < 0)
            vValue = 0;

        int vTotalValue = vValue;
        // For example, 65432 remaining gives vMinute 65 and a remainder of 432, so vCentiSeconds
        // is 43 and the label reads "065:43".
        int vMinute = vValue / 1000;
        vValue -= vMinute * 1000;
        int vCentiSeconds = vValue / 10;

        //시간 표시
        vLapTimeLabel.text = string.Format("{0:D3}:{1:D2}", vMinute, vCentiSeconds);

        if (vTotalValue <= GameConfig.get.aTimeAttackModeWarningTime)
        {
            // Blinks inside the warning window. For example, 5000 × 1.5 = 7500, and 7500 % 1000 =
            // 500, which is not above 500, so the normal sprite shows. With 5200, 7800 % 1000 =
            // 800, so the warning sprite shows.
            bool vIsWarningLapTime = ((int)(vTotalValue * vWarningPromptSpeed) % 1000 > 500);
            if(mIsWarningLapTimeLast != vIsWarningLapTime)
            {
                mIsWarningLapTimeLast = vIsWarningLapTime;
                vNormalLabTimeSprite.gameObject.SetActive(!vIsWarningLapTime);
                vWarningLabTimeSprite.gameObject.SetActive(vIsWarningLapTime);
                vLapTimeLabel.color = (vIsWarningLapTime == false ? vNormalLabTimeColor : vWarningLabTimeColor);
            }

            //BGM Change 조건 추가
            if (!mIsWarningBgmPlayer)
            {
                AssetKey vAssetKey = AssetManager.get.CreateAssetKey(vStage.vPlay.vTimeUpBgmAssetInfo);
                vStage.vPlay.PlayBgm(vAssetKey);
                mIsWarningBgmPlayer = true;

                Debug.Log("mIsWarningBgmPlayer=" + mIsWarningBgmPlayer);
            }
                
        }
    }

    public Vector3 GetUiPosition(Vector3 pWorldPosition)
    {
        // Converts a world point to viewport space with the main camera, then to UI world space
        // with the UI camera. The viewport z, the distance from the main camera, is reused as the
        // distance in front of the UI camera.
        Vector3 vViewportPosition = mView.aMainCamera.WorldToViewportPoint(pWorldPosition);
        Vector3 vUiWorldPosition = vUiCamera.ViewportToWorldPoint(vViewportPosition);
        return vUiWorldPosition;
    }

    public void StartTouchInput(JumpSkillSpec pJumpSkillSpec)
    {
        // Caps the touches by the skill's aMaxTouchCount before showing the input panel.
        vTouchInput.vMaxInputCount = pJumpSkillSpec.aSkillJumpParam.aMaxTouchCount;
        vTouchInputPanel.gameObject.SetActive(true);
    }

    public int EndTouchInput()
    {
        // Returns the count only if the panel was open. Because the panel is hidden here, a second
        // call returns 0.
        if (vTouchInputPanel.gameObject.activeInHierarchy == true)
        {
            vTouchInputPanel.gameObject.SetActive(false);

            return vTouchInput.aTouchCount;
        }

        return 0;
    }

    public string GetRecordHeightString(int pRecordHeight)
    {
        // Overwrites the shared builder's contents.
        mStringBuilder.Length = 0;
        mStringBuilder.Append(pRecordHeight.ToString("#,##0"));
        mStringBuilder.Append("M");
        string vString = mStringBuilder.ToString();
        return vString;
    }

    public void PlaySound(SoundLayer pSoundLayer, AudioClip pAudioClip)
    {
        if (pAudioClip == null)
            return;

        AudioSource vAudioSource = vLayerAudioSources[(int)pSoundLayer];
        // Interrupts any clip already playing on the layer. PlaySoundOneShot instead overlaps
        // clips. A null clip is ignored.
        if (vAudioSource.isPlaying == true)
            vAudioSource.Stop();
        vAudioSource.clip = pAudioClip;
        vAudioSource.Play();
    }

    public void StopSound(SoundLayer pSoundLayer)
    {
        AudioSource vAudioSource = vLayerAudioSources[(int)pSoundLayer];
        if (vAudioSource.isPlaying == true)
            vAudioSource.Stop();
    }

    public void PlaySoundOneShot(SoundLayer pSoundLayer, AudioClip pAudioClip)
    {
        if (pAudioClip == null)
            return;

        AudioSource vAudioSource = vLayerAudioSources[(int)pSoundLayer];
        vAudioSource.PlayOneShot(pAudioClip);
    }

    public void ShowPlayerHud(bool pIsShow)
    {
        for(int i = 0; i < vPlayerHuds.Length; ++i)
        {
            // Only HUDs that are already active get their gauges toggled.
            if(vPlayerHuds[i].gameObject.activeInHierarchy == true)
                vPlayerHuds[i].ShowGauge(pIsShow);
        }
    }

    public void SetWaitContinue(bool pIsWaitContinue)
    {
        aIsWaitContinue = pIsWaitContinue;
    }
    
    // 팝업 이벤트.
    private void _OnQuit()
    {
        OpenOptionMenuPopUp();
    }

    private void _OpenPopUp(GameObject pPopUpObject)
    {
        // Activates the popup that matches pPopUpObject and hides the rest. An object not in the
        // list leaves all six hidden while the panel still opens.
        for (int i = 0; i < mPopUpObjects.Length; ++i)
        {
            mPopUpObjects[i].SetActive(mPopUpObjects[i] == pPopUpObject);
        }

        vPopUpPanel.gameObject.SetActive(true);

        // Play data is saved each time any popup opens.
        GameManager.main.SavePlay();

        if (pPopUpObject == vGameOverPopUp)
        {
            // The game-over popup also hides the current-height label.
            vCurrentHeightLabel.gameObject.SetActive(false);
        }
        
        ShowPlayerHud(false);
    }

    private void _ClosePopUp()
    {
        ShowPlayerHud(true);

        vPopUpPanel.gameObject.SetActive(false);

        PlayTime.get.PauseTime(false);

        vStage.vCharacterAudioSource.UnPause();
        vStage.vPlatformAudioSource.UnPause();
        vStage.vItemAudioSource.UnPause();
        vStage.vBgmAudioSource.UnPause();
    }
        
    // 유저 데이터 관련 이벤트.

    private void _OnUpdateBestHeight(int pBestHeight)
    {
        // Any best-height update outside the initial OnEnable refresh marks a new record.
        if(aIsNewRecord == false)
        {
            aIsNewRecord = true;
            Debug.Log("aIsNewRecord=" + aIsNewRecord);
        }
        vBestHeightLabel.text = GetRecordHeightString(pBestHeight);        
    }

    private void _OnUpdateRewardGold(int pRewardGold)
    {
        mStringBuilder.Length = 0;
        // Gold is shown as a plain integer, without the grouping used for heights.
        mStringBuilder.Append(pRewardGold.ToString());
        vGoldLabel.text = mStringBuilder.ToString();
    }

    private void CheckProgressMission()
    {
        // The mission target is shown in place of gold while missions are not all cleared and not
        // skipped. Otherwise mMissionTargetHeight stays 0, so no mission effect can trigger.
        if (GameManager.main.vUserData.aMissionRecord.aIsMissionAllClear == false && GameMissionSimulator.get.aSkipMission == false)
        {
            mMissionTargetHeight =  GameMissionSimulator.get.aCurTarget.aHeight;            
            // "N0" adds group separators, so 1500 becomes "1,500M".
            vMissionLabel.text = string.Format("{0}M", mMissionTargetHeight.ToString("N0"));

            vMissionObj.SetActive(true);
            vGoldObj.SetActive(false);
        }
        else
        {
            vMissionObj.SetActive(false);
            vGoldObj.SetActive(true);
        }
    }
}
