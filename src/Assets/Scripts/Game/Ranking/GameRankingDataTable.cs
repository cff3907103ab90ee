using UnityEngine;

//--------------------------------------------------------------------------------
/// <summary> 게임의 랭킹 기록 클래스. </summary>
public class GameRankingRecord
{
	//--------------------------------------------------------------------------------
	/// <summary> 점프 높이. </summary>
	public int aBestHeight { get; set; }
	/// <summary> 1번 스킬 사용 횟수. </summary>
	public int aSkill1Count { get; set; }
	/// <summary> 2번 스킬 사용 횟수. </summary>
	public int aSkill2Count { get; set; }
}

//--------------------------------------------------------------------------------
/// <summary> 게임의 유저 기록 클래스. </summary>
public class GameRankingData
{
	//--------------------------------------------------------------------------------
	/// <summary> 랭킹 테이블 인덱스. (GameConfig::aGameRankingDataCount 범위) </summary>
	public int aTableIdx { get; set; }
	/// <summary> 이름. </summary>
	public string aUserName { get; set; }
	/// <summary> 선택 캐릭터 명세. </summary>
	public JumpCharacterSpec aCharacterSpec { get; set; }
	/// <summary> 점프 계급. </summary>
	public int aGrade { get; set; }
	/// <summary> 랭킹 순위. (GameConfig::aGameRankingGradeCount 범위) </summary>
	public int aRanking { get; set; }
	/// <summary> 점프 기록. </summary>
	public GameRankingRecord aRecord { get; set; }
}


//--------------------------------------------------------------------------------
/// <summary> 계급 하나당 표시되는 유저 블록. </summary>
public class GameRankingDataTable
{
	//--------------------------------------------------------------------------------
	/// <summary> 사용중인 테이블 데이터 여부. </summary>
	public bool aIsValid { get; set; }
	/// <summary> 테이블 계급. </summary>
	public int aGrade { get; set; }
	/// <summary> 기록 데이터. </summary>
	public GameRankingData[] aDatas { get; private set; }
	/// <summary> 플레이어 데이터. </summary>
	public GameRankingData aPlayerData { get; set; }
	
	//--------------------------------------------------------------------------------
	public GameRankingDataTable()
	{
		aDatas = new GameRankingData[GameConfig.get.aGameRankingDataCount];
		aIsValid = false;
	}
}
