using UnityEngine;

public class CameraFOVByIPhoneX : MonoBehaviour
{
    public float vFOV;

    // Use this for initialization
    void Start()
    {

    }


}
