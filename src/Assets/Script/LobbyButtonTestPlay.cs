/*
 * Hides its own object on wake-up unless test free play is on.
 */
using UnityEngine;

public class LobbyButtonTestPlay : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        if (GameConfig.get.aIsTestFreePlay == false)
        {
            gameObject.SetActive(false);
            return;
        }
	}
}
