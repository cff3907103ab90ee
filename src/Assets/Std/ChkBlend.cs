using UnityEngine;

public class ChkBlend : MonoBehaviour {

    public Renderer rend;
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

    }

    public void SetValue(float Value)
    {
        rend = GameObject.Find("PlaneDtoE").GetComponent<Renderer>();
        rend.material.SetFloat(
			"_blendPow1",
			Value);
    }
}
