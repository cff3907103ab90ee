using UnityEngine;

// 콤보 스킬 연출의 기반 클래스 (StagePlayer.vSuperSkill/vHyperSkill)
public class StagePlayerSkill : MonoBehaviour
{
    public StagePlayer vPlayer;

    public Stage aStage { get; private set; }
    public int aComboSkillIdx { get; private set; }
    public bool aIsHyperSkill { get { return aComboSkillIdx == 1; } }
    public bool aIsCancel { get; protected set; }

    public virtual void OnCreate(int pComboSkillIdx)
    {
        aStage = vPlayer.aStage;
        aComboSkillIdx = pComboSkillIdx;
        aIsCancel = false;
    }

    // 스킬 연출 타입 이름의 애니메이터 트리거로 캐스팅 클립을 튼다 (클립 이벤트: 터치 입력 시작/끝)
    public virtual void OnSkillCasting(JumpSkillSpec pJumpSkillSpec)
    {
        aIsCancel = false;
        vPlayer.vAnimator.SetTrigger(pJumpSkillSpec.aVisualHandlerName);
    }

    public virtual void OnCheckSkillCancel(JumpSkillSpec pJumpSkillSpec)
    {
    }

    public virtual void OnSkillActivation(JumpSkillSpec pJumpSkillSpec)
    {
    }

    public virtual void OnSkillEnd(JumpSkillSpec pJumpSkillSpec)
    {
    }

    public virtual int OnGetSkillJumpCount(JumpSkillSpec pJumpSkillSpec)
    {
        return 1;
    }

    public virtual void OnTouchTouchInputStart(JumpSkillSpec pJumpSkillSpec)
    {
    }

    public virtual void OnTouchTouchInputEnd(JumpSkillSpec pJumpSkillSpec)
    {
    }

    public virtual void OnWarpPoint(JumpSkillSpec pJumpSkillSpec)
    {
    }

    public void PlayCharacterSound(AudioClip pAudioClip)
    {
        vPlayer.PlaySound(vPlayer.vCharacterAudioSource, pAudioClip);
    }

    // 스킬 컴포넌트가 없는 캐릭터의 기본 연출
    public static void CastSkill(Stage pStage, StagePlayer pPlayer, JumpSkillSpec pJumpSkillSpec, string pAnimatorTrigger, AudioClip pAudioClip)
    {
        if (!string.IsNullOrEmpty(pAnimatorTrigger))
        {
            pPlayer.vAnimator.SetTrigger(pAnimatorTrigger);
        }

        pPlayer.PlaySound(pPlayer.vCharacterAudioSource, pAudioClip);
    }

    public static void ActivateSkill(Stage pStage, StagePlayer pPlayer, JumpSkillSpec pJumpSkillSpec, AudioClip pAudioClip, bool pIsShowControlUi)
    {
        pPlayer.PlaySound(pPlayer.vCharacterAudioSource, pAudioClip);

        if (pIsShowControlUi)
        {
            pPlayer.ShowControlUi(true);
        }
    }
}
