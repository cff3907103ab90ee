/*
 * Stretches the background texture to fill the whole screen in UIRoot units, once at Start. It
 * converts pixel size by the ratio of the root's activeHeight to Screen.height.
 */
using UnityEngine;
public class FEBackground : MonoBehaviour
{
	public UITexture vBackground = null;
	private UIRoot mRoot = null;
	private void  Awake()
	{
		if (vBackground == null)
		{
			Debug.LogError("Not Exist Background Texture - " + gameObject.name);
		}
	}
	
	private void  Start()
	{
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		// Example: an activeHeight of 1440 on a 1280x720 screen gives a ratio of 2, so the texture
		// becomes 2560x1440.
		var lPixelRatio = (float)mRoot.activeHeight / (float)Screen.height;
		vBackground.width = Mathf.CeilToInt(Screen.width * lPixelRatio);
		vBackground.height = Mathf.CeilToInt(Screen.height * lPixelRatio);
	}
}
