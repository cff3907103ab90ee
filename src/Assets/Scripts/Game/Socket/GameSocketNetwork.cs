/*
 * MonoBehaviour that tracks whether the game is online, which server it targets, and the callbacks
 * for connect, disconnect, error and login results. Awake warns if the manager is missing, then
 * resets the online flag through InitNetwork. ConnectNetwork and DisconnectNetwork each check that
 * flag and return early when it already matches their goal. Request_Login builds a JSON request,
 * and _GetServerUrl turns the chosen ConnectionServer into a socket.io WebSocket URL.
 */
using UnityEngine;
using CombatJson;

public class GameSocketNetwork : MonoBehaviour, IGameSocketNetworkProtocol 
{
	//--------------------------------------------------------------------------------
	public enum ConnectionServer 
	{
		Live,
		Develop,
		Local
	}

	//--------------------------------------------------------------------------------
	private static readonly string cLocalServerUrl = "ws://127.0.0.1:4567";
	private static readonly string cSocketIoPostfix = "/socket.io/?EIO=4&transport=websocket";

	//--------------------------------------------------------------------------------
	public GameManager vManager;
	
	/// <summary> 연결 서버. </summary>
	public ConnectionServer vConnectionServer = ConnectionServer.Local;

	/// <summary> 네트워크 온라인 여부. </summary>
	public bool aIsOnline { get; private set; }

	//--------------------------------------------------------------------------------
	/// <summary> 네트워크 연결 결과 이벤트. </summary>
	public GameSocketNetworkProtocol.OnConnectNetworkDelegate aOnConnectNetworkDelegate { get; set; }
	/// <summary> 네트워크 연결 해제 완료 이벤트. </summary>
	public GameSocketNetworkProtocol.OnDisconnectNetworkDelegate aOnDisconnectNetworkDelegate { get; set; }
	/// <summary> 네트워크 에러 이벤트. </summary>
	public GameSocketNetworkProtocol.OnNetworkErrorDelegate aOnNetworkErrorDelegate { get; set; }
	/// <summary> 로그인 결과 이벤트. </summary>
	public GameSocketNetworkProtocol.OnLoginDelegate aOnLoginDelegate { get; set; }

	//--------------------------------------------------------------------------------
	#region MonoBehaviour methods
	private void Awake()
	{
		// A missing manager is only logged; Awake still goes on to initialize.
		if (vManager == null) {
			Debug.LogError("vManager is empty - " + this);
		}

		InitNetwork();
	}
	#endregion

	#region IGameSocketNetworkProtocol interface methods
	//--------------------------------------------------------------------------------
	/// <summary> 네트워크의 초기화를 수행한다. </summary>
	public void InitNetwork()
	{
		// Starting offline lets the guard in ConnectNetwork pass on the first attempt.
		aIsOnline = false;
	}

	//--------------------------------------------------------------------------------
	/// <summary> 네트워크 연결을 시도한다. </summary>
	public void ConnectNetwork()
	{
		// When already online, the call returns at once, so repeated calls do nothing.
		if (aIsOnline) {
			return;
		}
	}

	/// <summary> 네트워크 연결을 종료한다. </summary>
	public void DisconnectNetwork()
	{
		// When already offline, the call returns at once.
		if (!aIsOnline) {
			return;
		}
	}
	#endregion

	#region request methods
	/// <summary> 로그인을 요청합니다. </summary>
	/// <param name="pLoginId"> 로그인ID </param>
	public void Request_Login(string pLoginId)
	{
		// The request body holds one field, LoginId, set to the given id.
		CombatJson.JSONObject request = new CombatJson.JSONObject();
		request.AddField("LoginId", pLoginId);
	}
	#endregion

	//--------------------------------------------------------------------------------
	#region private methods
	private string _GetServerUrl()
	{
		string serverUrl;
		switch (vConnectionServer) {
		case ConnectionServer.Local:
			serverUrl = cLocalServerUrl + cSocketIoPostfix;
			break;

		case ConnectionServer.Develop:
			serverUrl = GameConfig.get.aDevelopServerUrl + cSocketIoPostfix;
			break;

		case ConnectionServer.Live:
		// Live and any value not listed above both use the live server URL from GameConfig.
		default:
			serverUrl = GameConfig.get.aLiveServerUrl + cSocketIoPostfix;
			break;
		}
		return serverUrl;
	}
	#endregion
}
