// 버프 종류 (동기화 이벤트에 int 로 실린다) 와 버프 효과 함수 (JumpBuff 의 효과 배열 인덱스)
public enum JumpBuffType
{
	Spring,
	Slow,
	JumpBoost,
	ComboBoost,
	Barrier
}

public enum JumpBuffEffectFunction
{
	None,
	Spring,
	SpeedScale,
	SpeedScaleSet,
	ComboAdd
}
