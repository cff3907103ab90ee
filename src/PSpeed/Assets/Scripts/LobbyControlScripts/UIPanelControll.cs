using UnityEngine;

// 패널 하나 : 자기 PanalType 으로 LobbyManager.uiPanelControlls 에 등록된다
public class UIPanelControll : MonoBehaviour
{
	public LobbyManager.PanalType panalType;

	void Awake()
	{
		FindObjectOfType<LobbyManager>().uiPanelControlls[panalType] = this;
	}

	public void ExitAction()
	{
		gameObject.SetActive(false);
	}
}
