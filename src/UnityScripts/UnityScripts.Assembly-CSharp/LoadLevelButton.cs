/*
 * On click, closes the assigned FadingObjectManager's curtain and waits for it to finish, then
 * waits one more frame. It then loads the named scene, or reloads the active scene when the name
 * is empty.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadLevelButton : MonoBehaviour
{
	public string vLevelName = "";
	public FadingObjectManager vFadingObjectManager = null;
	private void  Start()
	{}
	
	private void  OnClick()
	{
		base.StartCoroutine(LoadLevel(vLevelName));
	}
	
	public IEnumerator  LoadLevel(string pLevelName)
	{
		if (vFadingObjectManager != null)
		{
			yield return base.StartCoroutine(vFadingObjectManager.ScrollObjects(false));
		}
		yield return null;
		if (string.IsNullOrEmpty(pLevelName))
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
		else
		{
			SceneManager.LoadScene(pLevelName);
		}
	}
}
