using System;
using UnityEngine;
using UnityEngine.Events;
using FingerNetworkModule;
using UnityEngine.SceneManagement;
using System.Net.Sockets;


public class FingerNetworkManager : MonoBehaviour {

	private string		m_sTargetServerIP;
	private int			m_nPort;

	private uint		m_nCSN;
	private uint		m_nSessionKey;

	public FingerNetworkModule.Received			OnConnected;

	// 블러킹 소켓
	private static BlockingSocket			m_clientSocket;

	public static FingerNetworkManager get;

	public FingerNetworkManager()
	{
		get = this;
	}
	
	void Awake()
	{
		if (m_clientSocket != null)
		{
			m_clientSocket.DestorySocket();
			m_clientSocket = null;
		}
		m_clientSocket = new BlockingSocket();
	}

	private static Action<string>	_onEndCallback;
	public bool IsConnected { get { return m_clientSocket.isConnected; } }

	public void SetAddressInfo(string ip, int port) { m_sTargetServerIP = ip; m_nPort = port;	}    
    public uint CSN
    {
        get { return m_nCSN; }
        set { m_nCSN = value; }
    }
	public uint SESSIONKEY { get { return m_nSessionKey; } set { m_nSessionKey = value; } }

	public void Update()
	{
		if (m_clientSocket == null) return;
		m_clientSocket.Update();
	}

	void OnDestroy()
	{
		m_clientSocket.DestorySocket();
		get = null;
	}

	void OnApplicationQuit()
	{
		m_clientSocket.DestorySocket();
	}

	public bool Disconnect()
	{
		return m_clientSocket.DestorySocket();
	}

	public bool ConnectGameServer(FingerNetworkModule.Received callback)
	{
		m_clientSocket.DestorySocket();
		// 클라이언트 소켓 생성
		if (!m_clientSocket.CreateSocket()) return false;
		
		// 최초 시퀀스 수신 (콜백)
		m_clientSocket.ReceivedSeqInfoHandler = callback;
		
		// 접속 시작
		string strError;
		if (!m_clientSocket.Connect(m_sTargetServerIP, m_nPort, out strError))
		{
			Debug.Log("Fail ConnectGameServer");
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 패킷 처리 메서드 등록
	/// </summary>
	/// <param name="packetType"> 프로토콜 </param>
	/// <param name="handler"> 처리 메서드 </param>
	public void AddPacketHandler(FingerPacket.EINTERCLIENT packetType, OnPacket handler)
	{
		m_clientSocket.AddPacketHandler(packetType, handler);
	}
	
	/// <summary>
	/// 패킷을 날립니다.
	/// </summary>
	/// <param name="oPacket"> 보낼 패킷 </param>
	/// <param name="_waitFingerProtocol"> 대기 프로토콜 : 해당 프로토콜이 릴리즈 될때 까지 다른 패킷 전송을 대기합니다. </param>
	public void SendPacket(OutPacket oPacket, FingerPacket.EINTERCLIENT _waitFingerProtocol = FingerPacket.EINTERCLIENT.NUM_IC)
	{
		m_clientSocket.SendPacket(oPacket, _waitFingerProtocol);
	}

	void OnApplicationPause(bool paused)
	{
		if (!paused) {
			m_clientSocket.Resume();
		}
	}
}
