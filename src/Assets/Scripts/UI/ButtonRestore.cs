/*
 * On release, asks the lobby control to run its restore.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonRestore : ButtonMain {
    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyControl.DoRestore();
    }
}
