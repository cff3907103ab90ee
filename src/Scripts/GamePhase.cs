/// <summary>
/// 게임 진행 단계
/// </summary>
public enum GamePhase
{
    None,
    NewGame,
    RetryGame,
    StageTest
}
