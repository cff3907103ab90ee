/// <summary>
/// 게임 모드 (Jump 는 Stage 에서 쓰는 TimeAttack 의 다른 이름)
/// </summary>
public enum GameMode
{
    TimeAttack,
    NoLimit,
    Jump = TimeAttack
}
