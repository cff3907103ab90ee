using System.Collections;
using UnityEngine;

public class LobbyVfxCtr : MonoBehaviour
{
	public IEnumerator RemoveVfx(float duration)
	{
		yield return new WaitForSeconds(duration);
		LobbyClassBridge.lobbyManager.activatedVfxs.Remove(gameObject);
		gameObject.SetActive(false);
	}
}
