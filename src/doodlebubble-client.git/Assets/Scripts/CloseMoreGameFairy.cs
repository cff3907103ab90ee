/*
 * On a pointer click, reports the Cat more-game button to the lobby control, stores it as the
 * manager's current button, then runs the actor's exit.
 */
using UnityEngine;

using UnityEngine.EventSystems;



public class CloseMoreGameFairy : MonoBehaviour,IPointerClickHandler{
    public MoreGameActor moreGameActor;
    void Start()
    {

    }

	public void OnPointerClick(PointerEventData eventData)
	{
        LobbyClassBridge.lobbyControl.OnMoreGameButtonClick(LobbyControl.MoreGameButton.Cat);
        LobbyClassBridge.lobbyManager.currentMoreBtn = LobbyControl.MoreGameButton.Cat;
        moreGameActor.ExitAction();
	}
}
