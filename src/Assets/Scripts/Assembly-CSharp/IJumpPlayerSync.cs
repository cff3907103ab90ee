// 플레이어 동기화 기록 (좌표와 행동 이벤트, 이벤트 번호는 패킷에 int 로 실린다)
public enum JumpPlayerActionEvent
{
	None,
	GameOver,
	OnJumping,
	OnTakingOff,
	OnFalling,
	OnPreLanding,
	OnLanding,
	OnSkillCasting,
	OnSkillActivation,
	OnItemCapture,
	OnBuffAdd,
	OnBuffAlarm,
	OnBuffRemove,
	OnSetWarpPoint,
	OnPlayEventFx
}

public interface IJumpPlayerSync
{
	bool aIsNetworkUpdating { get; }

	void RecordCoord(CoordXY pCoord);

	CoordXY GetCoord();

	void RecordActionEvent(JumpPlayerActionEvent pActionEvent, int pEventParam1, int pEventParam2);

	JumpPlayerActionEvent PopActionEvent(out int pEventParam1, out int pEventParam2);
}
