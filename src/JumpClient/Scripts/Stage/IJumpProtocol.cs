// 프로토콜이 보고하는 플레이어 상태는 JumpPlayer 의 게임 오버 상태다.
global using JumpPlayerState = JumpPlayer.GameOverState;

public delegate void OnEnterRoomDelegate(JumpRoom pJumpRoom);
public delegate void OnLeaveRoomDelegate(JumpRoom pJumpRoom);
public delegate void OnSpawnPlayerDelegate(JumpPlayer pJumpPlayer);
public delegate void OnRemovePlayerDelegate(JumpPlayer pJumpPlayer);
public delegate void OnRespawnPlayerDelegate(JumpPlayer pJumpPlayer);
public delegate void OnStartPlayDelegate();

public enum JumpPlayEndCode
{
    None
}

public interface IJumpProtocol
{
    bool aIsReady { get; }

    OnEnterRoomDelegate aOnEnterRoomDelegate { get; set; }
    OnLeaveRoomDelegate aOnLeaveRoomDelegate { get; set; }
    OnSpawnPlayerDelegate aOnSpawnPlayerDelegate { get; set; }
    OnRemovePlayerDelegate aOnRemovePlayerDelegate { get; set; }
    OnRespawnPlayerDelegate aOnRespawnPlayerDelegate { get; set; }
    OnStartPlayDelegate aOnStartPlayDelegate { get; set; }

    void CreateOrJoinRoom(string pPlayerName, JumpCharacterSpec pCharacterSpec);

    void Disconnect();

    void Input_Charge();

    void Input_Jump();

    void StartContinue();
}
