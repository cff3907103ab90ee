/*
 * Runs a networked match over a packet connection. Start launches _StartFinger, which builds a
 * child FingerNetworkManager, registers one handler for IC_GameLibraryRes and connects, setting
 * aIsReady once connected. CreateOrJoinRoom sends an enter request, and OnPacketGameLibraryRes
 * splits each response by a 2-byte sub-type. The first room reply that arrives while no controlled
 * player exists seeds the random generator, enters the room and starts _UpdatePlay. _UpdatePlay
 * reports readiness, waits for enough ready players, attaches a StageFingerUnit to each stage
 * player and steps the room every frame, while remote movement goes to those units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using FingerNetworkModule;

public class StageFingerProtocol : MonoBehaviour, IJumpProtocol
{
    /// <summary>
    /// Supplies the Stage in Awake and receives the server's random seed in OnJoinedRoom; Awake
    /// logs an error when it is unassigned.
    /// </summary>
    public StageNetwork vStageNetwork;

    public bool vIsLogEvent;

    /// <summary>
    /// Minimum number of occupied, ready slots _CheckAllPlayerReady needs; with the default 2, a
    /// single ready player keeps _UpdatePlay waiting.
    /// </summary>
    public int vMatchPlayerCount = 2;

    /// <summary>
    /// Read once, in _StartFinger, and passed to SetAddressInfo.
    /// </summary>
    public string vGameServerIP = "127.0.0.1";
    public int vGameServerPort = 7335;

	/// <summary>
	/// Sub-type read as the first 2-byte value of every IC_GameLibraryRes packet; numbering starts
	/// at 1, so ReadyToPlay is 2 and PlayGame is 3, and OnPacketGameLibraryRes has no case for
	/// ExitRoom or unknown values, so they pass through without action.
	/// </summary>
	enum GamePacketType
	{
        EnterRoom = 1,
        ReadyToPlay,
        PlayGame,
        ExitRoom
	};

	/// <summary>
	/// Backing field for main; StageFingerUnit sends through main.networkManager, so it is set in
	/// Awake and cleared in OnDestroy.
	/// </summary>
	static StageFingerProtocol sMain;

	/// <summary>
	/// Stored by CreateOrJoinRoom and used again when a room reply lists this client's CSN.
	/// </summary>
	string mControlPlayerName;
    JumpCharacterSpec mControlCharacterSpec;
    /// <summary>
    /// Stays null until a room reply lists this client's CSN; while null, each room reply also
    /// reseeds the random generator and enters the room again.
    /// </summary>
    JumpPlayer mControlJumpPlayer;

    List<JumpPlayerSync> aJumpPlayerSyncList = new List<JumpPlayerSync>();

    bool mIsPlayStarted;
    bool mIsPlayEnded;

	bool mIsUpdatePlay;

	/// <summary>
	/// Sizes aFingerUnits to the room's player slots so unit indices line up with
	/// aJumpRoom.aPlayers indices.
	/// </summary>
	void Awake()
    {
		sMain = this;

        if (vStageNetwork == null)
            Debug.LogError("vStageNetwork is empty - " + this);

        aIsReady = false;

        aJumpRoom = new JumpRoom();

        aStage = vStageNetwork.vStage;

        aFingerUnits = new StageFingerUnit[aJumpRoom.aPlayers.Length];

        aJumpPlayEndCode = JumpPlayEndCode.None;
    }

    void Start()
    {
        StartCoroutine(_StartFinger());
    }

    void OnDestroy()
    {
		sMain = null;

        Disconnect();
    }

    public static StageFingerProtocol main { get { return sMain; } }

    public bool aIsReady { get; private set; }

    public JumpRoom aJumpRoom { get; private set; }

    public Stage aStage { get; private set; }

    public StageFingerUnit[] aFingerUnits { get; private set; }

    public OnEnterRoomDelegate aOnEnterRoomDelegate { get; set; }
    public OnLeaveRoomDelegate aOnLeaveRoomDelegate { get; set; }
    public OnSpawnPlayerDelegate aOnSpawnPlayerDelegate { get; set; }
    public OnRemovePlayerDelegate aOnRemovePlayerDelegate { get; set; }
    public OnRespawnPlayerDelegate aOnRespawnPlayerDelegate { get; set; }
    public OnStartPlayDelegate aOnStartPlayDelegate { get; set; }

    public JumpPlayEndCode aJumpPlayEndCode { get; private set; } //<- 서버에서 오는 정보.  

	public FingerNetworkManager networkManager { get; private set; }

	/// <summary>
	/// Needs networkManager from _StartFinger; it writes CSN, name and spec number in that order,
	/// and the server's answer comes back later through OnPacketGameLibraryRes, not from this call.
	/// </summary>
	public void CreateOrJoinRoom(string pPlayerName, JumpCharacterSpec pCharacterSpec)
    {
        mControlPlayerName = pPlayerName;
        mControlCharacterSpec = pCharacterSpec;

		OutPacket oPacket = new OutPacket(FingerPacket.ECLIENTINTER.CI_EnterRoom);
		oPacket.Encode4(networkManager.CSN);
        oPacket.EncodeStr(mControlPlayerName);
        oPacket.Encode4(mControlCharacterSpec.aSpecNo);
		
		// 보낸다.
		networkManager.SendPacket(oPacket, FingerPacket.EINTERCLIENT.NUM_IC);		
    }

    public void Disconnect()
    {
    }

    /// <summary>
    /// Ignores input after game over or while already charging, so repeated presses start only one
    /// charge.
    /// </summary>
    public void Input_Charge()
    {
        if (mControlJumpPlayer.aGameOverState != JumpPlayerState.None)
            return;

        if (mControlJumpPlayer.aIsCharging == true)
            return;

        mControlJumpPlayer.StartCharge();
    }

    public void Input_Jump()
    {
        if (mControlJumpPlayer.aGameOverState != JumpPlayerState.None)
            return;

        // In Charge input mode a jump needs a charge in progress; in other modes the jump goes
        // straight through.
        if (GameConfig.get.aGameInputType == GameInputType.Charge && mControlJumpPlayer.aIsCharging == false)
            return;

        mControlJumpPlayer.Jump();
    }

    public void StartContinue()
    {
    }

    IEnumerator _StartFinger()
    {
        yield return null;

		// 새로 생성하기전 이전 네트워크 매니저가 있다면 Destroy한다.
		if (networkManager != null)
			Destroy(networkManager.gameObject);

		// NetworkManager를 게임 오브젝트에 붙이고 Initialize
		GameObject go = new GameObject();
		// As a child, the manager's GameObject is destroyed along with this object.
		go.transform.parent = transform;

		networkManager = go.AddComponent<FingerNetworkManager>();
		go.name = typeof(FingerNetworkManager).Name;

        networkManager.SetAddressInfo(vGameServerIP, vGameServerPort);

        // Room, ready and movement messages all arrive as this one packet type and are told apart
        // in OnPacketGameLibraryRes.
        networkManager.AddPacketHandler(FingerPacket.EINTERCLIENT.IC_GameLibraryRes, OnPacketGameLibraryRes);

		// 서버 Connection 정보 셋팅
		networkManager.ConnectGameServer(OnConnectedGameServer);
    }

    void OnConnectedGameServer()
    {
        // aIsReady is the only signal this class gives that CreateOrJoinRoom can be sent.
        aIsReady = true;
	}

    void OnPacketGameLibraryRes(InPacket iPacket)
    {    
        GamePacketType eType = (GamePacketType)iPacket.Decode2();
        switch (eType)
        {
             case GamePacketType.EnterRoom:
				OnJoinedRoom(iPacket);
                break;
            case GamePacketType.ReadyToPlay:
                OnBroadcastPacket_ReadyToPlay(iPacket);
                break;
            case GamePacketType.PlayGame:
                OnReceiveSerialize(iPacket);
                break;
        }
    }



    /// <summary>
    /// Reads a random int and a player count, then per player a CSN, nickname, character index and
    /// ready flag; each entry's position i in the list becomes its slot index.
    /// </summary>
    void OnJoinedRoom(InPacket iPacket)
    {
        // 서버에서 넘어온 랜덤 인트
		int nRnd = (int)iPacket.Decode4();
		// PktEnterRoomRes와 동일. 브로드캐스팅의 경우 포지션 데이터 던지는데 씀.
		ushort uPlayerCount = iPacket.Decode2();
		if (mControlJumpPlayer == null)
		{
			// Random
			vStageNetwork.vRandomSeed = nRnd;
			// Seeds the shared random from the server value, then passes its seed states and index
			// to _OnEnterRoom, which re-initializes the room with them and starts _UpdatePlay.
			aJumpRoom.aSyncRandom.RandomizeStatic(nRnd);
			_OnEnterRoom(aJumpRoom.aSyncRandom.aSeedStates, aJumpRoom.aSyncRandom.aSeedStateIdx);
		}

		for (int i = 0; i < uPlayerCount; i++)
		{
			int nCSN = (int)iPacket.Decode4();
			string nickname = iPacket.DecodeStr();
			int characterIdx = (int)iPacket.Decode4();
			bool IsReadyToPlay = iPacket.DecodeBoolean();

			// The entry matching this client's CSN creates the controlled player once, not
			// network-updated; other entries create network-updated players only in empty slots,
			// so repeated replies don't duplicate players.
			if (nCSN == networkManager.CSN && mControlJumpPlayer == null)
			{
				mControlJumpPlayer = _OnCreatePlayer(i, mControlPlayerName, mControlCharacterSpec, false);
			}
			else if (aJumpRoom.aPlayers[i] == null)
			{
				JumpCharacterSpec characterSpec = JumpCharacterSpecTable.get.FindSpec(characterIdx);
				JumpPlayer jumpPlayer = _OnCreatePlayer(i, nickname, characterSpec, true);
				jumpPlayer.aIsReadyToPlay = IsReadyToPlay;
			}
		}
	}

	/// <summary>
	/// 변경된 플레이어의 준비상태를 받는다.
	/// </summary>
	/// <param name="iPacket"></param>
	void OnBroadcastPacket_ReadyToPlay(InPacket iPacket)
	{
		// playeridx indexes aJumpRoom.aPlayers directly, so that slot must already hold a player
		// from an earlier room reply.
		ushort playeridx = iPacket.Decode2();

		aJumpRoom.aPlayers[playeridx].aIsReadyToPlay = iPacket.DecodeBoolean();
	}

	void OnReceiveSerialize(InPacket iPacket)
    {
		int playerIdx = (int)iPacket.Decode4();   
		// Skips this client's own index, and slots whose unit _UpdatePlay has not yet created, so
		// movement arriving before play starts is discarded.
		if (playerIdx == mControlJumpPlayer.aPlayerIdx)
            return;

        if (aFingerUnits[playerIdx] == null)
            return;

        aFingerUnits[playerIdx].SerializeView(iPacket);
    }

    void _OnEnterRoom(int[] pRandomStates, int pRandomSeed)
    {
        aJumpRoom.Init(pRandomStates, pRandomSeed);

        if (aOnEnterRoomDelegate != null)
            aOnEnterRoomDelegate(aJumpRoom);

        StartCoroutine(_UpdatePlay());
    }

    /// <summary>
    /// Reports this client ready, waits until _CheckAllPlayerReady passes, creates or re-inits a
    /// unit per stage player, then steps the room once per frame until the controlled player has
    /// any game-over state.
    /// </summary>
    IEnumerator _UpdatePlay()
    {
        // StartCoroutine runs this body at once inside OnJoinedRoom, which creates
        // mControlJumpPlayer only in its loop after _OnEnterRoom returns, so this yield comes
        // before any use of it.
        yield return null;

        mControlJumpPlayer.aIsReadyToPlay = true;

		OutPacket oPacket = new OutPacket(FingerPacket.ECLIENTINTER.CI_ReadyToPlay);
		oPacket.EncodeBoolean(mControlJumpPlayer.aIsReadyToPlay);
		networkManager.SendPacket(oPacket, FingerPacket.EINTERCLIENT.NUM_IC);

		while (_CheckAllPlayerReady()==false)
            yield return null;

        for(int i=0; i<aJumpRoom.aPlayers.Length; ++i)
        {
            StagePlayer stagePlayer = aStage.aPlayers[i];
            if (stagePlayer == null)
                continue;

            // A new unit GameObject gets its parent in InitPlayer; an existing unit is
            // re-initialized rather than replaced.
            if (aFingerUnits[i] == null)
                aFingerUnits[i] = new GameObject().AddComponent<StageFingerUnit>();

            aFingerUnits[i].InitPlayer(stagePlayer, i);
        }

        mIsUpdatePlay = true;

		aJumpRoom.StartPlay();

		do
        {
            aJumpRoom.UpdatePlay(mControlJumpPlayer);

            if (mControlJumpPlayer.aGameOverState != JumpPlayerState.None)
                break;

            yield return null;
        } while (mIsUpdatePlay == true);
	}

    JumpPlayer _OnCreatePlayer(int pPlayerIdx, string pPlayerName, JumpCharacterSpec pCharacterSpec, bool pIsNetworkUpdating)
    {
        JumpPlayer jumpPlayer = aJumpRoom.CreatePlayer(pPlayerIdx, pPlayerName, pCharacterSpec, pIsNetworkUpdating);

        if (aOnSpawnPlayerDelegate != null)
            aOnSpawnPlayerDelegate(jumpPlayer);

        return jumpPlayer;
    }

    /// <summary>
    /// Fails at the first occupied slot that is not ready, then needs at least vMatchPlayerCount
    /// occupied slots. Example: with 2 required and slots [ready, empty, ready] the count is 2, so
    /// it returns true.
    /// </summary>
    bool _CheckAllPlayerReady()
    {
        int currentPlayerCount = 0;

        for (int i = 0; i < aJumpRoom.aPlayers.Length; i++)
        {
            if (aJumpRoom.aPlayers[i] != null)
            {
                if (aJumpRoom.aPlayers[i].aIsReadyToPlay == false)
                    return false;

                currentPlayerCount++;
            }
        }

        if (currentPlayerCount < vMatchPlayerCount)
            return false;

        return true;
    }
}
