/*
 * Routes animation-event calls, which arrive by method name with a string argument, to lobby
 * objects. Start looks those objects up once by scene name, so SetEvent relies on both being
 * present before any event fires.
 */
using UnityEngine;
using System.Collections;

public class AnimEventDeliver : MonoBehaviour {

    LobbyManager lobbyManager;
    LobbyButtons rankButton;


    void Start()
    {
        GameObject vObj;
        vObj = GameObject.Find("LobbySystem");
        lobbyManager = vObj.GetComponent<LobbyManager>();
        rankButton = GameObject.Find("3dUI_ButtonRankingRoot").GetComponent<LobbyButtons>();
    }
	/// <summary>
	/// Unknown action names fall through the switch and do nothing; the cases that use RankSlider
	/// or the parent's LobbyGradeActor look them up on every call.
	/// </summary>
	void SetEvent(string Action){
        switch (Action)
        {
            case "ReloadData":
                lobbyManager.rankInfo.RefreshRanking();
                break;
            case "SliderFocus":
                RankSlider rs = GetComponentInParent<RankSlider>();
                rs.SetFocusSliderPos();        //카메라와 슬라이더의 위치를 맞춰준다.
                break;
            case "EndEvent":
                rankButton.isOn = false;
                // Even a zero delay puts the reset of lobbyManager.delayTime off until the
                // coroutine resumes on a later frame.
                StartCoroutine(ActionDelay(0, 0.0f));
                break;
            case "ReloadGrade":
                // Restores the pre-lobby grade actor and returns to the Lobby state before running
                // button 8's action and hiding the grade actor.
                lobbyManager.PrelobbyGradeActor.SetPreGradeActor();
                lobbyManager.SetState(LobbyManager.UiState.Lobby);
                lobbyManager.Buttons[8].ButtonAction();
                lobbyManager.lobbyGradeActor.gameObject.SetActive(false);
                break;
            case "GradeActionA":
                LobbyGradeActor vGradeActorA = this.transform.parent.GetComponent<LobbyGradeActor>();
                vGradeActorA.CastingVfx(0);
                break;
            case "GradeActionB":
                LobbyGradeActor vGradeActorB = this.transform.parent.GetComponent<LobbyGradeActor>();
                vGradeActorB.CastingVfx(1);
                break;
        }
    }

    IEnumerator ActionDelay(int id , float delay)
    {
        yield return new WaitForSeconds(delay);
        switch (id)
        {
            case 0:
                lobbyManager.delayTime = 0;
                break;
        }

    }
	
}
