/*
 * Moves the selected character one rank up (Upgrade) or down (Retrun) when the lobby control has
 * such a neighbour, then plays the change effects and sound. SetAction is public, and ButtonClose
 * calls it with Retrun after falling back to the base-rank character.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonSelectCostume : ButtonMain
{
    public enum ActionType
    {
        Upgrade,
        Retrun
    }

    public ActionType myType;
    public float activeduration = 0.3f;

    protected override void ButtonAction()
    {
        SetAction(myType);
    }

    public void SetAction(ActionType myType)
    {
        switch (myType)
        {
            case ActionType.Upgrade:
                // A null neighbour means there is no higher or lower rank, and nothing happens.
                if (LobbyClassBridge.lobbyManager.lobbyControl.GetNextRankCharacter(LobbyClassBridge.lobbyManager.lobbyControl.aSelectedCharacterSpec) != null)
                {
                    LobbyClassBridge.lobbyManager.lobbyControl.SelectNextRankCharacter();
                    PlayVfx();
                }
                break;
            case ActionType.Retrun:
                if (LobbyClassBridge.lobbyManager.lobbyControl.GetPrevRankCharacter(LobbyClassBridge.lobbyManager.lobbyControl.aSelectedCharacterSpec) != null)
                {
                    LobbyClassBridge.lobbyManager.lobbyControl.SelectPrevRankCharacter();
                    PlayVfx();
                }
                break;
        }
    }

    /// <summary>
    /// Effect 4 lasts activeduration plus 0.5 s, which is 0.8 s at the default. Button states are
    /// checked after the effects start, whereas ButtonCharChange checks them first.
    /// </summary>
    void PlayVfx()
    {
        LobbyManager lobbyManager = LobbyClassBridge.lobbyManager;

        lobbyManager.DurationCounter(activeduration);
        lobbyManager.StartCoroutine(lobbyManager.VfxCaster(4, lobbyManager.gameObject, Vector3.zero, activeduration + .5f, false, true));
        lobbyManager.StartCoroutine(lobbyManager.VfxCaster(11, lobbyManager.gameObject, new Vector3(90, 0, 0), .5f, false, true));
        lobbyManager.ChkButtonState();

        lobbyManager.lobbySound.PlayOnChangeCharacterAudioClip();
    }
}
