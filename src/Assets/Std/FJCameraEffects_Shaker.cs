using UnityEngine;

public class TestScr : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void CamShake(){
		Debug.Log("Shake~");
	}
}
