/*
 * Fades a target's material out and in through its _dissolve float, which fade-out drives to 1 and
 * fade-in drives to 0. Enabling resets the value to 1 and hides the effect object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class VFX_ObjDissolveController : MonoBehaviour {

    public GameObject TargetObj;
    public GameObject VFXObj;

    private Material TargetMat;

    private float DisVol;

    void OnEnable()
    {
        if (TargetObj)
        {
            TargetMat = TargetObj.GetComponent<Renderer>().material;
            TargetMat.SetFloat("_dissolve", 1.0f);
        }
        if (VFXObj)
        {
            VFXObj.SetActive(false);
        }
    }

    void Start () {


    }



    public void ObjFadeOut(){
		StartCoroutine(DissoolvePlus());
	}
	public void ObjFadeIn(){
		StartCoroutine(DissoolveMinus());
	}


    IEnumerator DissoolvePlus()
    {

        if (VFXObj)
        {
            VFXObj.SetActive(false);
        }

        // Twenty steps of 0.05 take the value from 0.05 to 1.0, each after at least 0.015 seconds,
        // about 0.3 seconds in all; TargetMat exists only if TargetObj was set when the object was
        // enabled.
        for (int i = 1; i < 21; i++)
        {
            yield return new WaitForSeconds(0.015f);
            DisVol = i * 0.05f;
            TargetMat.SetFloat("_dissolve", DisVol);
        }
    }

    IEnumerator DissoolveMinus(){
		for(int i=1; i<21; i++){
			yield return new WaitForSeconds(0.015f);
			DisVol = 1.0f-(i*0.05f);
			TargetMat.SetFloat("_dissolve" , DisVol);
		}

        if(VFXObj)
        {
            VFXObj.SetActive(true);
        }
    }


}
