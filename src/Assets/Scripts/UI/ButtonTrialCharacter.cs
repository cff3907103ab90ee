/*
 * Passes the click to the lobby control: when vTrialStart is set the start-trial handler runs,
 * otherwise the trial-character handler runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonTrialCharacter : ButtonMain {

    public bool vTrialStart;

    protected override void ButtonAction()
    {
        if (vTrialStart)
            LobbyClassBridge.lobbyControl.OnClickStartTrialCharacter();
        else
            LobbyClassBridge.lobbyControl.OnClickTrialCharacter();
    }
}
