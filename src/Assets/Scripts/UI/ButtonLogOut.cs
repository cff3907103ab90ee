/*
 * On release, asks the lobby control to log the player out.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonLogOut : ButtonMain {

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyControl.DoLogOut();
    }
}
