/*
 * Plays the fairy-and-cat more-games intro, guarded by the shared isMoreOn flag on the more-game
 * controller, so a second call while it is active does nothing.
 */
using UnityEngine;
using System.Collections;

public class MoreGameActor : MonoBehaviour {
    public Animator fairy;
    public Animator cat;
    public GameObject Actor;
    public GameObject catSfx;
    public LocalizingText localInfo;
    // Use this for initialization
    void Start () {
    }
    public void MoreGameAction() {
        if (!LobbyClassBridge.moreGameCtr.isMoreOn)
        {
            LobbyClassBridge.moreGameCtr.isMoreOn = true;
            // Disabling and then re-enabling restarts the actor's animators from their default
            // state.
            Actor.SetActive(false);
            Actor.SetActive(true);
            fairy.SetTrigger("start");
            catSfx.SetActive(true);
            StartCoroutine("AnimRandom");
        }
    }
    public void ExitAction() {
        fairy.SetTrigger("exit");
        LobbyClassBridge.moreGameCtr.isMoreOn = false;
        catSfx.SetActive(false);
    }
    IEnumerator AnimRandom()
    {
        do
        {
            yield return null;
            // The integer form of Range excludes its upper bound, so waits run from 4 to 14
            // seconds; if the flag is cleared mid-wait, one more cat trigger still fires.
            int waitRandomKey = Random.Range(4,15);
            yield return new WaitForSeconds(waitRandomKey);
            cat.SetTrigger("random");
            if (!LobbyClassBridge.moreGameCtr.isMoreOn)
                break;
        } while (LobbyClassBridge.moreGameCtr.isMoreOn);
    }

}
