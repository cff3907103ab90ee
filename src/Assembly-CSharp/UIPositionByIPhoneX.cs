using UnityEngine;

public class UIPositionByIPhoneX : MonoBehaviour
{
    public float vYOffset;
    public float vScale;
    // Use this for initialization
    void Start()
    {
    }


}
