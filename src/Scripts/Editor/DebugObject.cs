/*
 * Editor-placed helper objects that are turned off in play mode, either as a whole object or only
 * by disabling the renderer.
 */
using UnityEngine;

public class DebugObject : MonoBehaviour {
	
	public enum Action {
		InactivateOnPlay,
		HideOnPlay,
		Static,
	};
	
	public Action action = Action.InactivateOnPlay;

	void Start() 
	{
		if (action == Action.InactivateOnPlay && Application.isPlaying)
		{
			gameObject.SetActive(false);
        }
		else if (action == Action.HideOnPlay && GetComponent<Renderer>() != null && Application.isPlaying)
		{
			GetComponent<Renderer>().enabled = false;
		}
	}
}
