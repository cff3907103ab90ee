using UnityEngine;
using CombatJson;

public class GameSocketNetworkTest : MonoBehaviour 
{
	/// <summary> 게임 네트워크 관리 클래스. </summary>
	public GameSocketNetwork vNetwork;
	/// <summary> 로그인ID </summary>
	public string vLoginId = "Hello, Jump";

	private void Awake()
	{
		if (vNetwork == null) {
			Debug.LogError("vNetwork is empty - " + this);
		}
	}

	/// <summary> 로컬서버에 연결합니다. </summary>
	public void ConnectToLocalServer()
	{
		vNetwork.vConnectionServer = GameSocketNetwork.ConnectionServer.Local;
		vNetwork.ConnectNetwork();
	}

	/// <summary> 개발서버에 연결합니다. </summary>
	public void ConnectToDevelopServer()
	{
		vNetwork.vConnectionServer = GameSocketNetwork.ConnectionServer.Develop;
		vNetwork.ConnectNetwork();
	}

	/// <summary> 라이브서버에 연결합니다. </summary>
	public void ConnectToLiveServer()
	{
		vNetwork.vConnectionServer = GameSocketNetwork.ConnectionServer.Live;
		vNetwork.ConnectNetwork();
	}

	/// <summary> 로그인을 요청합니다. </summary>
	public void Request_Login()
	{
		vNetwork.Request_Login(vLoginId);
	}
}
