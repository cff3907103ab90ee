using System.Collections.Generic;
using UnityEngine;

public class UiTag : MonoBehaviour {

    public enum TagType
    {
        infoTex,
        icon,
        buttonTex,
        highLframe,
    }

    public TagType currentType;
    public List<Sprite> swarpTarget;
}
