using System;
using System.Collections;
using UnityEngine;

// Photon 으로 하는 PvP: StagePhotonMatchmaker 가 방에 들어가거나 방을 만들고, 방의 첫 플레이어가 정한 시드로
// 같은 맵을 만든다. 입장, 준비, 플레이 상태는 방 이벤트로 주고받는다 (StageFingerProtocol 의 패킷과 같은 내용).
public class StagePhotonProtocol : Photon.PunBehaviour, IJumpProtocol
{
    public StageNetwork vStageNetwork;

    public bool vIsLogEvent;

    public int vMatchPlayerCount = 2;

    enum GamePacketType : byte
    {
        EnterRoom = 1,
        ReadyToPlay,
        PlayGame
    };

    string mControlPlayerName;
    JumpCharacterSpec mControlCharacterSpec;
    JumpPlayer mControlJumpPlayer;

    int mRandomSeed = -1;
    object[][] mEnterRoomInfos; // 아직 만들지 않은 상대의 입장 정보 {idx, seed, name, specNo, isReady}
    JumpPlayerSync[] mPlayerSyncs;
    float mSerializeTimer;

    bool mIsUpdatePlay;

    void Awake()
    {
        if (vStageNetwork == null)
            Debug.LogError("vStageNetwork is empty - " + this);

        aIsReady = false;

        aJumpRoom = new JumpRoom();

        aStage = vStageNetwork.vStage;

        mEnterRoomInfos = new object[aJumpRoom.aPlayers.Length][];
        mPlayerSyncs = new JumpPlayerSync[aJumpRoom.aPlayers.Length];

        PhotonNetwork.OnEventCall = _OnEvent;
    }

    void Start()
    {
        StartCoroutine(_StartPhoton());
    }

    void OnDestroy()
    {
        PhotonNetwork.OnEventCall = null;

        Disconnect();
    }

    public bool aIsReady { get; private set; }

    public JumpRoom aJumpRoom { get; private set; }

    public Stage aStage { get; private set; }

    public OnEnterRoomDelegate aOnEnterRoomDelegate { get; set; }
    public OnLeaveRoomDelegate aOnLeaveRoomDelegate { get; set; }
    public OnSpawnPlayerDelegate aOnSpawnPlayerDelegate { get; set; }
    public OnRemovePlayerDelegate aOnRemovePlayerDelegate { get; set; }
    public OnRespawnPlayerDelegate aOnRespawnPlayerDelegate { get; set; }
    public OnStartPlayDelegate aOnStartPlayDelegate { get; set; }

    public void CreateOrJoinRoom(string pPlayerName, JumpCharacterSpec pCharacterSpec)
    {
        mControlPlayerName = pPlayerName;
        mControlCharacterSpec = pCharacterSpec;

        PhotonNetwork.playerName = pPlayerName;

        _TryEnterRoom();
    }

    public void Disconnect()
    {
        mIsUpdatePlay = false;

        PhotonNetwork.Disconnect();
    }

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

        if (GameConfig.get.aGameInputType == GameInputType.Charge && mControlJumpPlayer.aIsCharging == false)
            return;

        mControlJumpPlayer.Jump();
    }

    public void StartContinue()
    {
    }

    IEnumerator _StartPhoton()
    {
        yield return null;

        // 매치메이커가 접속 후 방을 찾거나 만든다.
        gameObject.AddComponent<StagePhotonMatchmaker>().vIsLogEvent = vIsLogEvent;

        PhotonNetwork.ConnectUsingSettings(Application.version);
    }

    public override void OnJoinedRoom()
    {
        aIsReady = true;

        _TryEnterRoom();
    }

    // 새로 들어온 플레이어에게 내 입장 정보를 다시 알린다.
    void OnPhotonPlayerConnected(PhotonPlayer pPlayer)
    {
        if (mControlJumpPlayer != null)
            _RaiseEnterRoom();
    }

    void _TryEnterRoom()
    {
        if (mControlJumpPlayer == null)
        {
            if (mControlPlayerName == null || PhotonNetwork.room == null)
                return;

            // 방의 첫 플레이어가 시드를 정하고, 다른 플레이어는 그 시드를 기다린다.
            if (mRandomSeed < 0 && PhotonNetwork.isMasterClient)
                mRandomSeed = UnityEngine.Random.Range(0, int.MaxValue);

            if (mRandomSeed < 0)
                return;

            vStageNetwork.vRandomSeed = mRandomSeed;
            aJumpRoom.aSyncRandom.RandomizeStatic(mRandomSeed);
            _OnEnterRoom(aJumpRoom.aSyncRandom.aSeedStates, aJumpRoom.aSyncRandom.aSeedStateIdx);

            mControlJumpPlayer = _OnCreatePlayer(Array.IndexOf(PhotonNetwork.playerList, PhotonNetwork.player), mControlPlayerName, mControlCharacterSpec, false);

            _RaiseEnterRoom();
        }

        for (int i = 0; i < mEnterRoomInfos.Length; i++)
        {
            object[] lInfo = mEnterRoomInfos[i];
            if (lInfo == null || aJumpRoom.aPlayers[i] != null)
                continue;

            JumpCharacterSpec lCharacterSpec = JumpCharacterSpecTable.get.FindSpec((int)lInfo[3]);
            JumpPlayer lJumpPlayer = _OnCreatePlayer(i, (string)lInfo[2], lCharacterSpec, true);
            lJumpPlayer.aIsReadyToPlay = (bool)lInfo[4];
        }
    }

    void _RaiseEnterRoom()
    {
        _RaiseEvent(GamePacketType.EnterRoom, new object[] { mControlJumpPlayer.aPlayerIdx, mRandomSeed, mControlPlayerName, mControlCharacterSpec.aSpecNo, mControlJumpPlayer.aIsReadyToPlay });
    }

    void _RaiseEvent(GamePacketType pType, object[] pContent)
    {
        if (vIsLogEvent == true)
            Debug.Log("RaiseEvent " + pType + " - " + this);

        PhotonNetwork.RaiseEvent((byte)pType, pContent, true, null);
    }

    void _OnEvent(byte pEventCode, object pContent, int pSenderId)
    {
        object[] lData = (object[])pContent;
        int lPlayerIdx = (int)lData[0];

        switch ((GamePacketType)pEventCode)
        {
            case GamePacketType.EnterRoom:
                if (mRandomSeed < 0)
                    mRandomSeed = (int)lData[1];
                mEnterRoomInfos[lPlayerIdx] = lData;
                _TryEnterRoom();
                break;
            case GamePacketType.ReadyToPlay:
                if (aJumpRoom.aPlayers[lPlayerIdx] != null)
                    aJumpRoom.aPlayers[lPlayerIdx].aIsReadyToPlay = (bool)lData[1];
                else if (mEnterRoomInfos[lPlayerIdx] != null)
                    mEnterRoomInfos[lPlayerIdx][4] = lData[1];
                break;
            case GamePacketType.PlayGame:
                _SerializeView(lPlayerIdx, lData);
                break;
        }
    }

    void Update()
    {
        for (int i = 0; i < mPlayerSyncs.Length; i++)
        {
            JumpPlayerSync lSync = mPlayerSyncs[i];
            if (lSync == null)
                continue;

            lSync.UpdateFrameDelta(Time.unscaledDeltaTime);

            if (lSync.aIsNetworkUpdating == false)
            {
                mSerializeTimer += Time.unscaledDeltaTime;

                if (mSerializeTimer > 0.03f)     // 30ms 마다 1회 전송
                {
                    mSerializeTimer = 0;
                    _SendSerialize(i, lSync);
                }
            }
        }
    }

    void _SendSerialize(int pPlayerIdx, JumpPlayerSync pSync)
    {
        float[] lCoordTimes = new float[pSync.aCoordRecordCount];
        int[] lCoords = new int[pSync.aCoordRecordCount * 2];
        for (int i = 0; i < pSync.aCoordRecordCount; ++i)
        {
            lCoordTimes[i] = pSync.aCoordRecordBuffer[i].aFrameTime;
            lCoords[i * 2] = pSync.aCoordRecordBuffer[i].aCoord.x;
            lCoords[i * 2 + 1] = pSync.aCoordRecordBuffer[i].aCoord.y;
        }
        pSync.ResetCoordRecordBuffer();

        float[] lEventTimes = new float[pSync.aActionEventRecordCount];
        int[] lEvents = new int[pSync.aActionEventRecordCount * 3];
        for (int i = 0; i < pSync.aActionEventRecordCount; ++i)
        {
            JumpPlayerSync.ActionEventRecord lRecord = pSync.aActionEventRecordBuffer[i];
            lEventTimes[i] = lRecord.aFrameTime;
            lEvents[i * 3] = (int)lRecord.aActionEvent;
            lEvents[i * 3 + 1] = lRecord.aEventParam1;
            lEvents[i * 3 + 2] = lRecord.aEventParam2;
        }
        pSync.ResetActionEventRecordBuffer();

        _RaiseEvent(GamePacketType.PlayGame, new object[] { pPlayerIdx, pSync.aSyncTime, lCoordTimes, lCoords, lEventTimes, lEvents });
    }

    void _SerializeView(int pPlayerIdx, object[] pData)
    {
        JumpPlayerSync lSync = mPlayerSyncs[pPlayerIdx];
        if (lSync == null || lSync.aIsNetworkUpdating == false)
            return;

        float lSyncTime = (float)pData[1];
        if (lSync.aNetworkTime >= lSyncTime)
            return;

        lSync.UpdateNetworkSyncTime(lSyncTime);

        float[] lCoordTimes = (float[])pData[2];
        int[] lCoords = (int[])pData[3];
        for (int i = 0; i < lCoordTimes.Length; ++i)
            lSync.AddCoordRecord(lCoordTimes[i], new CoordXY(lCoords[i * 2], lCoords[i * 2 + 1]));

        float[] lEventTimes = (float[])pData[4];
        int[] lEvents = (int[])pData[5];
        for (int i = 0; i < lEventTimes.Length; ++i)
            lSync.AddActionEventRecord(lEventTimes[i], (JumpPlayerActionEvent)lEvents[i * 3], lEvents[i * 3 + 1], lEvents[i * 3 + 2]);
    }

    void _OnEnterRoom(int[] pRandomStates, int pRandomSeed)
    {
        aJumpRoom.Init(pRandomStates, pRandomSeed);

        if (aOnEnterRoomDelegate != null)
            aOnEnterRoomDelegate(aJumpRoom);

        StartCoroutine(_UpdatePlay());
    }

    IEnumerator _UpdatePlay()
    {
        yield return null;

        mControlJumpPlayer.aIsReadyToPlay = true;

        _RaiseEvent(GamePacketType.ReadyToPlay, new object[] { mControlJumpPlayer.aPlayerIdx, true });

        while (_CheckAllPlayerReady() == false)
            yield return null;

        for (int i = 0; i < aJumpRoom.aPlayers.Length; ++i)
        {
            StagePlayer lStagePlayer = aStage.aPlayers[i];
            if (lStagePlayer == null)
                continue;

            mPlayerSyncs[i] = new JumpPlayerSync();
            mPlayerSyncs[i].InitSync(lStagePlayer.aJumpObject.aCoord, lStagePlayer.aJumpPlayer.aIsNetworkUpdating);
            lStagePlayer.SetJumpPlayerSync(mPlayerSyncs[i]);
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
        JumpPlayer lJumpPlayer = aJumpRoom.CreatePlayer(pPlayerIdx, pPlayerName, pCharacterSpec, pIsNetworkUpdating);

        if (aOnSpawnPlayerDelegate != null)
            aOnSpawnPlayerDelegate(lJumpPlayer);

        return lJumpPlayer;
    }

    bool _CheckAllPlayerReady()
    {
        int lCurrentPlayerCount = 0;

        for (int i = 0; i < aJumpRoom.aPlayers.Length; i++)
        {
            if (aJumpRoom.aPlayers[i] != null)
            {
                if (aJumpRoom.aPlayers[i].aIsReadyToPlay == false)
                    return false;

                lCurrentPlayerCount++;
            }
        }

        if (lCurrentPlayerCount < vMatchPlayerCount)
            return false;

        return true;
    }
}
