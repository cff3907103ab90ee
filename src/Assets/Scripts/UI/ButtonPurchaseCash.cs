/*
 * Starts an in-app purchase, but only while the lobby's isOnEvent flag is off.
 */
using UnityEngine;

public class ButtonPurchaseCash : ButtonMain 
{
    protected override void ButtonAction()
    {
        if(!LobbyClassBridge.lobbyManager.isOnEvent)
            LobbyClassBridge.lobbyControl.DoInAppPurchase();
    }

}
