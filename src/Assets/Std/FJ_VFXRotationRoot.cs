/*
 * Turns particle start rotation on Y by a half turn, pi radians, unless the object moved right
 * since the last frame; latePosX starts at 0.
 */
using UnityEngine;

public class FJ_VFXRotationRoot : MonoBehaviour {

    private ParticleSystem Ptc;
    private float latePosX;

    void OnEnable()
    {
        Ptc = gameObject.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        var main = Ptc.main;

        if (latePosX >= gameObject.transform.position.x)
        {
            main.startRotationY = 3.1415926f;
        }
        else
        {
            main.startRotationY = 0.0f;
        }

        latePosX = gameObject.transform.position.x;

    }
}
