/*
 * Keeps this object shown only when the localizing language is Korean, checking again on each
 * enable. Its button click goes to the lobby control's cooling-off detail.
 */
using UnityEngine;

public class CheckCoolingOff : MonoBehaviour 
{
    void OnEnable()
    {
        UpdateCoolingOffState();
    }

    public void OnClickCoolingOffButton()
    {
        LobbyClassBridge.lobbyControl.OnClickCoolingOffDetail();
    }

    public void UpdateCoolingOffState()
    {
        gameObject.SetActive(LocalizingTable.get.aLanguage == LocalizingLanguage.Korean);
    }
}
