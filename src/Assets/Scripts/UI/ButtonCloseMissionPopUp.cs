/*
 * Closes the mission pop-up in a way that depends on the active scene. In the Lobby scene it uses
 * the ButtonClose panel logic and lobby sounds. In any other scene it just hides the pop-up and
 * plays sounds through NGUITools.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonCloseMissionPopUp : ButtonClose
{
    public MissionPopUp vMissionPopUp;
    public bool vVSClickSound;

    private bool aIsLobbySecne
    {
        get { return SceneManager.GetActiveScene().name == "Lobby"; }
    }

    protected override void ButtonAction()
    {
        if (aIsLobbySecne)
            base.ButtonAction();
        else
            vMissionPopUp.gameObject.SetActive(false);

        // This runs in both scenes, after the pop-up has been closed or hidden.
        vMissionPopUp.OnClickCloseButton();
    }

    protected override void PlaySound()
    {
        if (aIsLobbySecne)
        {
            if (vVSClickSound)
                LobbyClassBridge.lobbySound.PlayOnMissionBtnClick();
            else
                LobbyClassBridge.lobbySound.PlayOnListLobbyvBtnClick();
        }
        else
        {
            if (vVSClickSound)
            {
                // The pop-up's own sound is stopped before the VS sound plays.
                vMissionPopUp.StopNGUISound();
                NGUITools.PlaySound(SoundManager.main.LoadSound(AssetManager.get.CreateAssetKey("Sounds0", "BTN_VS")));
            }
            else
                NGUITools.PlaySound(SoundManager.main.LoadSound(AssetManager.get.CreateAssetKey("Sounds0", "BTN_CLICK")));
        }
    }
}
