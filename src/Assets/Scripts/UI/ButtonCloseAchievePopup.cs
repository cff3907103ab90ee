/*
 * Hides both achievement pop-ups as soon as the pointer goes down, not on release. It handles the
 * event itself instead of going through ButtonMain, so no click sound plays.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonCloseAchievePopup : MonoBehaviour , IPointerDownHandler
{
    // Use this for initialization
    void Start ()
    {
		
	}


    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("DN");
        LobbyClassBridge.lobbyManager.achievementPopUP.SetActive(false);
        LobbyClassBridge.lobbyManager.achievementPopUPOffline.SetActive(false);
    }
}
