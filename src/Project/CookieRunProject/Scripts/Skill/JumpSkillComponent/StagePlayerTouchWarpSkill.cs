/*
 * A jump skill in which the player taps during casting to set how many warp jumps follow; each
 * warp hides the character and slides a trail effect toward the player's center. A coroutine reads
 * touches from the stage UI and spawns effects for each new touch. When input ends, the jump count
 * is set by the touch type and passed to the animator as "Count". Each warp point starts a scroll
 * coroutine that takes the next interval index, which activation resets to zero. The trail offset
 * carries over from one warp to the next, and mIsCheckSkillCancel makes the cancel check run only
 * once per cast.
 */
using UnityEngine;
using System.Collections;

public class StagePlayerTouchWarpSkill : StagePlayerSkill
{
    /// <summary>
    /// JumpCount makes one jump per touch, up to the maximum jump count; EscapeCount gives either
    /// every jump or none, depending on whether aMaxTouchCount touches were reached.
    /// </summary>
    public enum TouchType
    {
        JumpCount,
        EscapeCount
    }

    const float cDebugSphereShowDelay = 0.01f;
    const float cDebugSphereRadius = 0.1f;

    public TouchType vTouchType;
    public AssetInfo vTouchJumpUpAssetInfo = new AssetInfo("Fxs/Fx_Verdandi_CherrySwordCast", "Prefabs0");
    public AssetInfo vWarpPointAssetInfo = new AssetInfo("Fxs/Fx_Verdandi_WarpPoint", "Prefabs0");
    public AssetInfo vWarpTrailAssetInfo = new AssetInfo("Fxs/Fx_Verdandi_WarpTrail", "Prefabs0");

    public bool vIsStopAnimationInWarpScroll = true;
    public AudioClip vWarpAudioClip;

    public NightHandControll vNightHandControll;
    public AssetInfo vTouchFxAssetInfo;

    public bool vIsAutoFullTouch;
    public bool vIsShakeOnTouch;

    /// <summary>
    /// Zero means the jump count is not yet set, so OnTouchTouchInputEnd keeps working it out while
    /// it stays zero, including after an EscapeCount cancel.
    /// </summary>
    int mJumpInputCount;
    /// <summary>
    /// Index into aJumpUpIntervalTimes for the next warp, increased after each OnWarpPoint.
    /// </summary>
    int mJumpUpIdx;
    /// <summary>
    /// Offset from the player to the trail root, kept between warps so each warp's blend starts
    /// where the last one ended.
    /// </summary>
    Vector3 mWarpTrailPositionOffset;

    Coroutine mWarpScrollCoroutine;

    AssetKey mTouchJumpUpAssetKey;
    AssetKey mWarpPointAssetKey;
    AssetKey mWarpTrailAssetKey;
    StageFx mWarpTrailFx;

    AssetKey mTouchFxAssetKey;

    bool mIsCheckSkillCancel;

    public override void OnCreate(int pComboSkillIdx)
    {
        base.OnCreate(pComboSkillIdx);

        // A key stays null when its asset info is invalid, and every later spawn checks for null
        // first.
        mTouchJumpUpAssetKey = vTouchJumpUpAssetInfo.CheckValid() ? aStage.vFxManager.ValidateFxAssetKey(vTouchJumpUpAssetInfo) : null;
        mWarpPointAssetKey = vWarpPointAssetInfo.CheckValid() ? aStage.vFxManager.ValidateFxAssetKey(vWarpPointAssetInfo) : null;
        mWarpTrailAssetKey = vWarpTrailAssetInfo.CheckValid() ? aStage.vFxManager.ValidateFxAssetKey(vWarpTrailAssetInfo) : null;

        if (vNightHandControll != null ) vNightHandControll.gameObject.SetActive(false);

        if (vTouchFxAssetInfo.CheckValid())
        {
            mTouchFxAssetKey = aStage.vFxManager.ValidateFxAssetKey(vTouchFxAssetInfo);
        }
    }

    public override void OnSkillCasting(JumpSkillSpec pJumpSkillSpec)
    {
        base.OnSkillCasting(pJumpSkillSpec);

        mJumpInputCount = 0;

        mIsCheckSkillCancel = false;

        if ( vNightHandControll != null ) vNightHandControll.gameObject.SetActive(true);
    }

    public override void OnCheckSkillCancel(JumpSkillSpec pJumpSkillSpec)
    {
        // Only the first call in a cast does any work; when aMaxTouchCount is not positive,
        // aIsCancel keeps the value the base class gave it.
        if( mIsCheckSkillCancel ) return;
        mIsCheckSkillCancel = true;

        if (pJumpSkillSpec.aSkillJumpParam.aMaxTouchCount <= 0) return;

        aIsCancel = false;

        switch(vTouchType)
        {
            case TouchType.EscapeCount:
                {
                    // EndTouchInput returns the final touch count; for example, with a maximum of
                    // 5 and 3 touches, the skill cancels.
                    int lTouchCount = aStage.vUi.EndTouchInput();
                    if(lTouchCount < pJumpSkillSpec.aSkillJumpParam.aMaxTouchCount) aIsCancel = true;
                }

                break;
        }
    }

    public override void OnSkillActivation(JumpSkillSpec pJumpSkillSpec)
    {
        base.OnSkillActivation(pJumpSkillSpec);

        vPlayer.ResetLinkPointFxs();

        if ( vNightHandControll != null ) vNightHandControll.gameObject.SetActive(false);

        mJumpUpIdx = 0;
        // Taken before the first warp so the first trail blend starts from the trail root's
        // resting offset.
        mWarpTrailPositionOffset = vPlayer.vTrailFxRoot.position - vPlayer.aTransform.position;
    }

    public override void OnSkillEnd(JumpSkillSpec pJumpSkillSpec)
    {
        base.OnSkillEnd(pJumpSkillSpec);

        mJumpInputCount = 0;

        vPlayer.ShowControlUi(true);
    }

    public override int OnGetSkillJumpCount(JumpSkillSpec pJumpSkillSpec)
    {
        // Makes sure the count is set before it is read, even if the input-end callback has not
        // run yet.
        OnTouchTouchInputEnd(pJumpSkillSpec);
        return mJumpInputCount;
    }

    public override void OnTouchTouchInputStart(JumpSkillSpec pJumpSkillSpec)
    {
        if (vIsAutoFullTouch == false)
        {
            StartCoroutine(_GetTouchTouchInput(pJumpSkillSpec));
        }
    }

    public override void OnTouchTouchInputEnd(JumpSkillSpec pJumpSkillSpec)
    {
        // The cancel decision must come first, because the EscapeCount branch reads aIsCancel.
        if(!mIsCheckSkillCancel) OnCheckSkillCancel(pJumpSkillSpec);

        // Once a positive count is set, later calls keep it and don't end touch input again.
        if (mJumpInputCount > 0) return;

        if (vIsAutoFullTouch == false)
        {
            switch (vTouchType)
            {
                case TouchType.JumpCount:
                    {
                        int lTouchCount = aStage.vUi.EndTouchInput();
                        // At least one jump: 0 touches with a maximum of 3 gives 1 jump, and 7
                        // touches gives 3.
                        if (lTouchCount < 1) lTouchCount = 1;

                        mJumpInputCount = Mathf.Min(lTouchCount, pJumpSkillSpec.aSkillJumpParam.aMaxJumpCount);
                     }
                    break;

                case TouchType.EscapeCount:

                    if(aIsCancel)
                    {
                        mJumpInputCount = 0;
                        vPlayer.SetCharacterView(StagePlayer.CharacterView.Side, .25f);
                    }
                    else
                       mJumpInputCount = pJumpSkillSpec.aSkillJumpParam.aMaxJumpCount;

                    break;
            }
        }
        else
        {
            // Auto full touch skips the UI and always grants the maximum jump count.
            mJumpInputCount = pJumpSkillSpec.aSkillJumpParam.aMaxJumpCount;
        }

        vPlayer.vAnimator.SetInteger("Count", mJumpInputCount);
    }

    public override void OnWarpPoint(JumpSkillSpec pJumpSkillSpec)
    {
        // A new warp stops a scroll that is still running and releases the position lock that
        // scroll may have set.
        if (mWarpScrollCoroutine != null)
        {
            StopCoroutine(mWarpScrollCoroutine);
            vPlayer.aJumpObject.aIsPositionLock = false;
        }

        mWarpScrollCoroutine = StartCoroutine(_WarpScroll(pJumpSkillSpec.aSkillJumpParam, mJumpUpIdx++));
    }

    IEnumerator _GetTouchTouchInput(JumpSkillSpec pInputSkillSpec)
    {
        aStage.vUi.StartTouchInput(pInputSkillSpec);

        int lLinkPointCount = 0;

        // Polls once per frame while the panel is active; the inner loop catches up when several
        // touches arrive in one frame, and handles each touch with a zero-based link index.
        while (aStage.vUi.vTouchInputPanel.gameObject.activeInHierarchy)
        {
            while (lLinkPointCount < aStage.vUi.vTouchInput.aTouchCount)
            {
                lLinkPointCount++;

                if (mTouchJumpUpAssetKey != null) vPlayer.SetLinkPointFx(lLinkPointCount - 1, mTouchJumpUpAssetKey);

                if (vNightHandControll != null)
                {
                    vNightHandControll.InputEvent(lLinkPointCount);
                }

                if( mTouchFxAssetKey != null)
                {
                    aStage.vFxManager.CreatePlayerFx(mTouchFxAssetKey, vPlayer);
                }
                
                if( vIsShakeOnTouch ) aStage.vView.Shake();
            }

            yield return null;
        }
    }

    IEnumerator _WarpScroll(JumpSkillSpec.SkillJumpParam pSkillJumpParam, int pWarpIdx)
    {
        while (vPlayer.aJumpUpCount <= 0) yield return null;
        yield return null;

        // The jump-up time is in milliseconds, so 300 becomes 0.3 seconds.
        float lJumpUpDelay = pSkillJumpParam.aJumpUpTime * 0.001f;
        Vector3 lWarpTrailPositionOffsetStart = mWarpTrailPositionOffset;
        Vector3 lWarpTrailPositionOffsetEnd = vPlayer.vCenterFxRoot.position - vPlayer.aTransform.position;

        if (vWarpAudioClip != null) PlayCharacterSound(vWarpAudioClip);
        if (vIsStopAnimationInWarpScroll)
        {
            vPlayer.ShowCharacter(false);
            vPlayer.vAnimator.speed = 0f;
        }

        mWarpTrailFx = null;
        vPlayer.SetDurationFx(ref mWarpTrailFx, mWarpTrailAssetKey);
        if (mWarpTrailFx != null)
        {
            // The trail faces 0 degrees when the end offset lies to the right of the start, and is
            // turned 180 degrees otherwise.
            mWarpTrailFx.aTransform.rotation = Quaternion.Euler(0f, lWarpTrailPositionOffsetStart.x < lWarpTrailPositionOffsetEnd.x ? 0f : 180f, 0f);
        }

        // The timer starts at one frame's delta, so the blend factor is never zero; for example, a
        // 0.3 delay with 0.1-second frames gives factors of about 0.33 and 0.67 before the loop
        // exits.
        for (float lJumpUpTimer = Time.deltaTime, lDebugSphereShowTimer = cDebugSphereShowDelay; lJumpUpTimer < lJumpUpDelay; lJumpUpTimer += Time.deltaTime)
        {
            // Each frame the transform snaps to the jump object's coordinate, and the end offset
            // is measured again because the center root moves too.
            vPlayer.aTransform.position = CoordXY.ToWorld(vPlayer.aJumpObject.aCoord);
            lWarpTrailPositionOffsetEnd = vPlayer.vCenterFxRoot.position - vPlayer.aTransform.position;

            float lLerpFactor = lJumpUpTimer / lJumpUpDelay;
            mWarpTrailPositionOffset = Vector3.Lerp(lWarpTrailPositionOffsetStart, lWarpTrailPositionOffsetEnd, lLerpFactor);
            vPlayer.vTrailFxRoot.position = vPlayer.aTransform.position + mWarpTrailPositionOffset;

            lDebugSphereShowTimer -= Time.deltaTime;

            yield return null;
        }

        // Stores the final offset so the next warp blends from this point.
        mWarpTrailPositionOffset = lWarpTrailPositionOffsetEnd;

        if (mWarpTrailFx != null)
        {
            vPlayer.SetDurationFx(ref mWarpTrailFx, null);
        }

        if (vIsStopAnimationInWarpScroll)
        {
            vPlayer.vAnimator.speed = 1f;
            vPlayer.ShowCharacter(true);
        }

        // Holds the jump object in place while the warp point effect spawns and the interval runs;
        // pWarpIdx must be within aJumpUpIntervalTimes, whose values are in milliseconds.
        vPlayer.aJumpObject.aIsPositionLock = true;
        yield return null;

        if (mWarpPointAssetKey != null) aStage.vFxManager.CreatePlayerFx(mWarpPointAssetKey, vPlayer);

        yield return new WaitForSeconds(pSkillJumpParam.aJumpUpIntervalTimes[pWarpIdx] * 0.001f);

        vPlayer.aJumpObject.aIsPositionLock = false;
        // Cleared so the next OnWarpPoint does not try to stop a coroutine that has already
        // finished.
        mWarpScrollCoroutine = null;
    }
}
