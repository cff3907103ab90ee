/*
 * Shows the smoothed frame rate in the assigned GUIText every frame.
 */
using UnityEngine;

public class FpsGuiText : MonoBehaviour {
    public GUIText vGUIText;

	void Start () {
        if (vGUIText == null)
            Debug.LogError("vGUIText is empty - " + this);
	}

	void Update () {
        vGUIText.text = "FPS " + 1.0f / Time.smoothDeltaTime;
	}
}
