/*
 * Forwards a FadingObject's open and close sound requests to the assigned FadingObjectManager,
 * which plays the clips.
 */
using UnityEngine;
[ExecuteInEditMode()]
public class FadingObjectSound : MonoBehaviour
{
	public FadingObjectManager vFadingObjectManager = null;
	private void  Start()
	{}
	
	public void  PlayOpenSound()
	{
		vFadingObjectManager.PlaySound(true);
	}
	
	public void  PlayCloseSound()
	{
		vFadingObjectManager.PlaySound(false);
	}
}
