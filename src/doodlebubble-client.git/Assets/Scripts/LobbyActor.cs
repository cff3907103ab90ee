/*
 * Holds references for a lobby actor object: its animators, rank slots and panels, with the actor
 * kind set in currentType.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LobbyActor : MonoBehaviour
{
    public enum Actor
    {
        Door,
        Ranking,
        plate
    }
    /*
     *  액터 오브젝트들을 관리하는 클래스 
     */

    public Actor currentType;
    public Animator actorAnim;
    public Animator panelAnim;
    public List<GameObject> rankSlot;
    public GameObject pannalEnd;
    public GameObject boneRoot;
    public GameObject hidePannal;    //숨겨진패널
    bool isRot;

    // Use this for initialization
    void Start()
    {
        // The first child must carry an Animator; only Ranking actors also need hidePannal
        // assigned.
        actorAnim = this.transform.GetChild(0).GetComponent<Animator>();
        if (currentType == Actor.Ranking)
        {
            panelAnim = hidePannal.GetComponent<Animator>();
        }
    }

}
