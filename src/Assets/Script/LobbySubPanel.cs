using System.Collections.Generic;
using UnityEngine;

public class LobbySubPanel : MonoBehaviour {

    public List<LobbyButtonSprite> buttons = new List<LobbyButtonSprite>();
    public GameObject popupRoot;
    public Animator anim;
}
