/*
 * On release, runs the lobby manager's set-name action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonSetName : ButtonMain {

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetNameAction();
    }
}
