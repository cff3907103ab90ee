using UnityEngine;

public class AddLocalData : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if(LobbyClassBridge.lobbyControl != null) {
        }
	}
}
