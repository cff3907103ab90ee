using UnityEngine;

public class BillboardObject : MonoBehaviour
{
    public Camera vCamera;



    // Use this for initialization
    void Start()
    {
        transform.localScale = new Vector3(-1.0f, 1.0f, -1.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (vCamera == null)
        {
            return;
        }

        transform.LookAt(vCamera.transform.position, Vector3.up);
    }
}
