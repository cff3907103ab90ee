/*
 * Fills the mission result popup with the current mission target's nickname, character name, icon,
 * height and gold reward, plus the player's height and the gap between the two. ShowPopUp picks
 * the next-mission message from the recorded stage, shows the popup, plays a win sound and starts
 * a coroutine that records stage completion. OnClickOK stops that sound, hides the result panel
 * and opens the next-mission popup, whose close callback deactivates this whole object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageUiMissionResultPopUp : MonoBehaviour
{
  public GameObject vPopUpObj;
  public UILabel vMyHeight;
  public UILabel vHeightDiff;
  public UILabel vTargetName;
  public UILabel vTargetCharacter;
  public UILabel vTargetHeight;
  public UILabel vRewardGold;


  public UITexture vTargetIcon;
  public LocalizingLabel vNextMessage;

  public MissionPopUp vNextMissionPopUp;

  public StageUiGameOverPopUp vGameOverPopUp;


  private AudioSource mAudioSource;


  public void ShowPopUp(int pHeight)
  {
    // 미션 기록 갱신.
    MissionUserInfo lMissionUserInfo = GameMissionSimulator.get.aCurTarget;
    vTargetName.text = lMissionUserInfo.aNickName;


    JumpCharacterSpec lSpecData = JumpCharacterSpecTable.get.FindSpecByCharacterCode(lMissionUserInfo.aCharacterCode); 
    vTargetCharacter.text = LocalizingTable.get.GetLocalizingText(lSpecData.aLabelKey);
    vTargetHeight.text = string.Format("{0}m", lMissionUserInfo.aHeight);

    vTargetIcon.mainTexture = AssetManager.get.Load<Texture>(lSpecData.aIconAssetKey);

    vRewardGold.text = GameMissionSimulator.get.GetRewardGoldStr(lMissionUserInfo.aHeight);

    vMyHeight.text = string.Format("{0}m", pHeight);
    // Player height minus target height, so the value is negative when the player fell short; 120
    // against 100 gives "20m)".
    vHeightDiff.text = string.Format("{0}m)", pHeight - lMissionUserInfo.aHeight);

    // 다음 미션.
    if ((GameManager.main.vUserData.aMissionRecord.aMissionStage + 1) > GameMissionSimulator.get.aStageDayCount)
    {
      // Chosen when the stage after the recorded one exceeds aStageDayCount; a record of 5 with 5
      // days gives 6 > 5.
      vNextMessage.vLocalizingKey = "MissionResult_Next";
      vNextMessage.UpdateLabel();
    }
    else
    {
      vNextMessage.vLocalizingKey = "MissionResult_Next_Stage";
      vNextMessage.UpdateLabel();
    }

    // Activation has to come before StartCoroutine, which Unity rejects on an inactive object.
    gameObject.SetActive(true);

    // 기존 승리 사운드 중복 방지
    mAudioSource = NGUITools.PlaySound( SoundManager.main.LoadSound( AssetManager.get.CreateAssetKey("Sounds0", "SFX_MISSION_WINNER") ) );

    StartCoroutine(StageCompleted());
  }


  IEnumerator StageCompleted()
  {
    // Completion is recorded one frame later, after the message above was already chosen from the
    // earlier record.
    yield return null;

    GameManager.main.vUserData.SetMissionStageCompleted();
  }


  public void OnClickOK()
  {
    // Null when OnClickOK runs before any ShowPopUp.
    if(mAudioSource != null)
      mAudioSource.Stop();

    vPopUpObj.SetActive(false);

    // Assigned with "=", so any earlier close handler is replaced by this one on each click.
    vNextMissionPopUp.aOnClickCloseButtonDelegate = delegate () 
    {
      gameObject.SetActive(false);
    };
    vNextMissionPopUp.gameObject.SetActive(true); // 다음 미션 보여주기
 
  }
}
