/*
 * Saves a screenshot named by number, for example id 3 gives Capture3.png.
 */
using UnityEngine;

public class Capture : MonoBehaviour {

    private int id;


	// Use this for initialization
	void Start () {
	
	}
	
	void CaptureImmage ( int id) {
        ScreenCapture.CaptureScreenshot("Capture"+id.ToString() + ".png");
    }
}
