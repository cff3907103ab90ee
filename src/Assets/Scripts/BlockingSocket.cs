using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using FingerNetworkModule;

/// <summary>
/// Blocking TCP client. Update must run every frame: it polls for input and passes at most one
/// decoded packet to its handler per call.
/// </summary>
public class BlockingSocket
{
	public enum SocketState : int
	{
		None = 0,
		Created,
		TryConnect,
		Conntected,
		Resuming
	}

	bool									m_RecvedSeqInfo = false; // 시퀀스 패킷 수신 플래그
	public FingerNetworkModule.Received		ReceivedSeqInfoHandler; // 시퀀스 패킷 콜백
	FingerPacket.EINTERCLIENT				waitFingerProtocol = FingerPacket.EINTERCLIENT.NUM_IC; // 대기할 프로토콜
	
	UInt32 m_uSeqSend = 0; // 송신용 시퀀스
	UInt32 m_uSeqRecv = 0; // 수신용 시퀀스
	
	RecvBuffer								m_RecvBuffer = new RecvBuffer(Preparer.RECVDATA_MAXSIZE);
	System.Net.Sockets.Socket				conn = null;
	SocketState								_socketState = SocketState.None;
	
	List<byte[]>							m_lSendBuff = new List<byte[]>();
	List<FingerNetworkModule.InPacket>		m_lRecvPacket = new List<FingerNetworkModule.InPacket>();
	List<FingerNetworkModule.OutPacket>		m_SendBuffer = new List<FingerNetworkModule.OutPacket>();

	byte[]									m_buffer = new byte[65536];
	
	// 패킷별 처리 메서드
	Dictionary<ushort, FingerNetworkModule.OnPacket>	
		m_packetHandlers = new Dictionary<ushort, FingerNetworkModule.OnPacket>();

	// 소켓 생성
	public bool CreateSocket()
	{
		// An existing socket is kept and true is returned; the sequence state resets only when a
		// new socket is made.
		if (conn == null)
		{
			try
			{
				// 씐큐 초기화
				m_RecvedSeqInfo = false;// 시퀀스 패킷 수신
				m_uSeqSend = 0;
				m_uSeqRecv = 0;

				if (conn == null)
				{
					// 소켓 생성
					conn = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
					// Connect and Send block the caller; Update avoids blocking on receive by
					// polling first.
					conn.Blocking = true;
				}
				_socketState = SocketState.Created;
			}
			catch (Exception)
			{
				return false;
			}
		}

		return true;
	}

	public bool DestorySocket()
	{
		bool bRet = true;
		if (conn != null)
		{
			try
			{
				if (conn.Connected == true)
				{
					conn.Shutdown(SocketShutdown.Both);
				}

				conn.Close();
				bRet = true;
			}
			catch(Exception)
			{
				bRet = false;
			}
			// This reset runs even when Close threw, so the next CreateSocket starts with empty
			// queues and zero keys. With no socket, the method returns true.
			conn = null;

			_socketState = SocketState.None;
			m_RecvBuffer.Clear();
			m_SendBuffer.Clear();
			m_RecvedSeqInfo		= false;
			m_uSeqSend			= 0;
			m_uSeqRecv			= 0;
			m_lSendBuff.Clear();
			m_lRecvPacket.Clear();
		}
		return bRet;
	}

	public bool isConnected
	{
		get
		{
			return conn != null && conn.Connected;
		}
	}

	public void Resume()
	{
		if (_socketState == SocketState.Conntected)
		{
			_socketState = SocketState.Resuming;
		}
	}

	public bool Connect(string ip, int port, out string error)
	{
		_socketState = SocketState.TryConnect;
		try
		{
			// Needs CreateSocket first; a null conn ends in the general catch. The state stays
			// TryConnect on any failure.
			conn.Connect(ip, port);
		}
		catch (SocketException ex)
		{
			error = ex.Message + " [" + ex.SocketErrorCode + "]";
			Debug.LogError(error);
			return false;
		}
		catch (Exception ex)
		{
			error = ex.Message;
			Debug.LogError(error);
			return false;
		}

		_socketState = SocketState.Conntected;
		
		error = null;
		return true;
	}

	bool Send(byte[] buffer)
	{
		try
		{
			if (conn != null)
			{
				// 송신
				int nSent = conn.Send(buffer);

				// A short send counts as failure without a reset, and the packet stays at the
				// queue head.
				if ( nSent != buffer.Length )
				{
					return false;
				}
			}
		}
		catch (SocketException se)
		{
			ConnectionReset(se.ErrorCode);
			return false;
		}
		catch (Exception)
		{
			ConnectionReset(10054);
			return false;
		}
		return true;
	}

	/// <summary>
	/// 패킷을 날립니다.
	/// </summary>
	/// <param name="oPacket"> 보낼 패킷 </param>
	/// <param name="_waitFingerProtocol"> 대기 프로토콜 : 해당 프로토콜이 릴리즈 될때 까지 다른 패킷 전송을 대기합니다. </param>
	public void SendPacket(OutPacket oPacket, FingerPacket.EINTERCLIENT _waitFingerProtocol = FingerPacket.EINTERCLIENT.NUM_IC)
	{
		// NUM_IC means no wait. HandlePacket clears the wait when a packet with that key arrives.
		if( _waitFingerProtocol != FingerPacket.EINTERCLIENT.NUM_IC )
			waitFingerProtocol = _waitFingerProtocol;

		// Loopback copies go straight to the receive queue, so they never pass through
		// ProcessPacket's unPack or use a receive key.
		if( oPacket.IsLoopBack == true )
		{
			InPacket iPacket = new InPacket(oPacket.GetBuffer());
			m_lRecvPacket.Add(iPacket);
		}
		// 패킷에 헤드 정보 추가.
		oPacket.Pack(m_lSendBuff, 19, m_uSeqSend);
		// 난수 증가.
		EncDec.CrtRand(ref m_uSeqSend);

		// Each packet moved the send key one step before this flush, so packets must leave in
		// queue order.
		_SendPacket();
	}

	private bool _SendPacket()
	{
		if (conn != null && conn.Connected)
		{
			// 실제 패킷 보내기
			while (m_lSendBuff.Count > 0) {
				if (Send(m_lSendBuff[0]) == false)
					return false;
				// Removed only after a full send, so a failed head is retried first and the order
				// still matches the send keys.
				m_lSendBuff.RemoveAt(0);
			}
			return true;
		}
		return false;
	}

	public void Update()
	{
		if (conn != null && conn.Connected)
		{
			try
			{
				// 새 패킷
				if (conn.Poll(0, SelectMode.SelectRead))
				{
					// Poll reported data or closure, so Receive won't wait. Zero bytes means the
					// peer closed, and DestorySocket also empties the queues.
					int nBytes = conn.Receive(m_buffer);
					if (nBytes == 0)
					{
						// close connection
						DestorySocket();
					}
					else
					{
						OnReceive(nBytes);
					}
				}

				// 패킷 검수 및 처리
				HandlePacket();

				// 상태 다시 이어붙임
				if(_socketState == SocketState.Resuming)
				{
					// Resuming lasts exactly one Update pass.
					_socketState = SocketState.Conntected;
				}

			}
			catch(SocketException se)
			{
				ConnectionReset(se.ErrorCode);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
	}

	// 연결 끊김
	private void ConnectionReset(int errorCode)
	{
		FingerNetworkManager.get.ConnectGameServer(null);
	}

	// 패킷 해석
	// 받은걸 패킷 키대로 처리 처리 자료를 넘겨준다.
	void HandlePacket()
	{
		if (m_lRecvPacket.Count > 0)
		{
			// One packet per call; the rest wait for later Updates. Reading the key leaves the
			// packet positioned after it for the handler.
			InPacket recvedPacket = m_lRecvPacket[0];
			m_lRecvPacket.RemoveAt(0);
			ushort packetKey = recvedPacket.Decode2();

			// 동기화 해제
			if( waitFingerProtocol != FingerPacket.EINTERCLIENT.NUM_IC )
			{
				if( (int)waitFingerProtocol == packetKey )
				{
					waitFingerProtocol = FingerPacket.EINTERCLIENT.NUM_IC;
				}
			}
			if (m_packetHandlers.ContainsKey(packetKey))
			{
				object obj = m_packetHandlers[packetKey].Target;
				// Static handlers (null Target) always run. Instance handlers are skipped when the
				// target prints "null", as a destroyed Unity object does.
				if (obj == null || obj.ToString() != "null")
					m_packetHandlers[packetKey](recvedPacket);
			}
		}
	}
	
	// 데이터 수신 처리
	void OnReceive(int nBytes)
	{
		m_RecvBuffer.Add(m_buffer, nBytes);

		// 시퀀스 패킷 수신됨
		if (m_RecvedSeqInfo)
		{
			ProcessPacket();
		}
		// sequence not received yet, we still have to wait for it
		// or we don't have sufficient data about receiver and sender seq number
		else if (m_RecvBuffer.Length < 16) {
			// Waits until the whole 16-byte sequence header is buffered.
			return;
		}
		// 최초 시퀀스 패킷으로 여긴다.
		// 서버에서 보내줌
		else
		{
			// The header is four UInt32 values: an unused first one, the send key, the receive key
			// and the CSN. Bytes after it in the same read are parsed as packets at once.
			byte[] buffer;
			buffer	= new byte[8];
			// EP 4 기존
			m_RecvBuffer.ReadBytes(ref buffer, 4);
			UInt32 uProtocol = BitConverter.ToUInt32(buffer, 0);

			// 송신 수신값
			m_RecvBuffer.ReadBytes(ref buffer, 4);
			// 해석 시퀀스
			m_uSeqSend = BitConverter.ToUInt32(buffer, 0);

			// 수신용 시퀀스
			m_RecvBuffer.ReadBytes(ref buffer, 4);
			// 암호화 해석 시퀀스
			m_uSeqRecv = BitConverter.ToUInt32(buffer, 0);

			// 비동기 통신용 카운트
			m_RecvBuffer.ReadBytes(ref buffer, 4);
			FingerNetworkManager.get.CSN = BitConverter.ToUInt32(buffer, 0);

			// 시퀀스 패킷 수신함
			m_RecvedSeqInfo = true;

			// 핸들러 연결
			if( null != ReceivedSeqInfoHandler )
				ReceivedSeqInfoHandler();

			// 시퀀스 뒤에 같이 온 패킷
			ProcessPacket();
		}
	}
	
	// 수신된 패킷 처리
	void ProcessPacket()
	{
		while (m_RecvBuffer.BytesAvalable >= Preparer.HEADERSIZE)
		{
			// The header is only peeked for the body length. The position is restored so the whole
			// packet is read again, or it stays there until more data arrives.
			int nPos = m_RecvBuffer.Position;

			// 패킷 헤드 읽기
			byte[] buffer;
			buffer	= new byte[Preparer.HEADERSIZE];
			m_RecvBuffer.ReadBytes(ref buffer, Preparer.HEADERSIZE);

			UInt16 uProtocol	= BitConverter.ToUInt16(buffer, 0);
			int nBodyLen		= BitConverter.ToInt32(buffer, sizeof(UInt16));

			// 분할 패킷 수신
			if (m_RecvBuffer.BytesAvalable >= nBodyLen)
			{
				m_RecvBuffer.Position = nPos;

				buffer = new byte[Preparer.HEADERSIZE + nBodyLen];
				m_RecvBuffer.ReadBytes(ref buffer, Preparer.HEADERSIZE + nBodyLen);

				// InPacket 생성
				FingerNetworkModule.InPacket iPacket = 
					new FingerNetworkModule.InPacket(buffer);

				// Each complete packet moves the receive key one step, whatever its length, so
				// packets must be unpacked in arrival order.
				iPacket.unPack(m_uSeqRecv);
				EncDec.CrtRand(ref m_uSeqRecv);

				// Skips four bytes so that HandlePacket's Decode2 lands on the packet key.
				iPacket.Decode4();

				// 넘긴다.
				m_lRecvPacket.Add(iPacket);
			}
			// 분할 패킷 덜왔음
			else
			{
				// 포지션을 지난번으로 돌린다.
				m_RecvBuffer.Position = nPos;
				break;
			}
		}
	}

	/// <summary>
	/// 패킷 처리 메서드 등록
	/// </summary>
	/// <param name="packetType"> 프로토콜 </param>
	/// <param name="handler"> 처리 메서드 </param>
	public void AddPacketHandler(FingerPacket.EINTERCLIENT packetType, OnPacket handler)
	{
		UInt16 uiProtocol = (UInt16)packetType;

		// A later registration for the same protocol replaces the earlier handler.
		m_packetHandlers[uiProtocol] = handler;
	}
}
