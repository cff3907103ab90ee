// Stand-in for NGUI's UIEventTrigger (the NGUI plug-in is not available here): the scene's binding of a press and
// a release on an object (NGUI's OnPress message) to methods, as the Stage scene's play area has it.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		if (enabled && UICamera.aAcceptsInput) EventDelegate.Execute(pressed ? onPress : onRelease);
	}
}
