using System;
using UnityEngine;

public class Pvp_Hud : MonoBehaviour
{
    [SerializeField]
    public PvpHudInfo myInfo;
    [SerializeField]
    public PvpHudInfo opponentInfo;
    [SerializeField]
    public GameObject distanceObjHigh;
    [SerializeField]
    public GameObject distanceObjLow;
    [SerializeField]
    public UILabel distanceInfoHigh;
    [SerializeField]
    public UILabel distanceInfoLow;
    [SerializeField]
    public GameObject opponentHud;
    [SerializeField]
    public UILabel opponentId;
    [SerializeField]
    public UISprite opponentPortrait;

    void Start()
    {
    }
}
[Serializable]
public class PvpHudInfo
{
    [SerializeField]
    public UILabel currentHeight;
    [SerializeField]
    public UISprite portrait;
    [SerializeField]
    public UISlider sliderMain;
    [SerializeField]
    public UISlider sliderHighLight;
}
