using UnityEngine;

//--------------------------------------------------------------------------------
/// <summary> 점프량 랭킹 시뮬레이터. </summary>
public class GameRankingSimulator : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	private class UserData : GameRankingData
	{
		//--------------------------------------------------------------------------------
		public class TimeRecord : GameRankingRecord
		{
			/// <summary> 시간(시간 단위). </summary>
			public int aTime { get; internal set; }
		}
		
		//--------------------------------------------------------------------------------
		/// <summary> 풀에서의 인덱스. </summary>
		public int aIdx { get; internal set; }
		/// <summary> 시간별 기록 데이터. </summary>
		public TimeRecord[] aTimeRecords { get; internal set; }
		
		//--------------------------------------------------------------------------------
		/// <summary> 게임 기록 갱신. </summary>
		public void UpdateRecord(int pSimulationTime)
		{
			// The player is built without time records, so the player's record keeps the value
			// copied from the user data.
			if (aTimeRecords == null) {
				return;
			}
			// The last record is never tested in the loop because it is the fallback for any later
			// time.
			int lastIdx = aTimeRecords.Length - 1;
			for (int i = 0; i < lastIdx; ++i) {
				// Picks the first record whose hour is at least the simulation time. With hours 6,
				// 24, 36, 48, 72 and 120, time 30 gives the 36-hour record and time 200 gives the
				// 120-hour one.
				if (pSimulationTime <= aTimeRecords[i].aTime) {
					aRecord = aTimeRecords[i];
					return;
				}
			}
			
			aRecord = aTimeRecords[lastIdx];
		}
	}
	
	//--------------------------------------------------------------------------------
	/// <summary> 시뮬레이션에 사용하는 랭킹 점프량 CSV 테이블 파일 경로. </summary>
	public static readonly string cBotRankingCSVTablePath = "FE_BotRankingCSV";
	/// <summary> 캐릭터 번호 CSV 컬럼명. </summary>
	static readonly string cCharacterNoColumnName = "Select_Char_index";
	/// <summary> 시뮬레이션 시간. 시간 단위. </summary>
	static readonly int[] cTimes = new int[]{ 6, 24, 36, 48, 72, 120 };
	/// <summary> 시뮬레이션 높이 접미어. </summary>
	static readonly string cHeightColumnNamePostfix = " Hour Height";
	/// <summary> 시뮬레이션 스킬1 접미어. </summary>
	static readonly string cSkill1CountColumnNamePostfix = " Hour Skill1";
	/// <summary> 시뮬레이션 스킬2 접미어. </summary>
	static readonly string cSkill2CountColumnNamePostfix = " Hour Skill2";

	/// <summary> 시뮬레이션에 사용하는 이름 CSV 테이블 파일 경로. </summary>
	public static readonly string cBotNameCSVTablePath = "FE_BotNameCSV";
	/// <summary> 유저 닉네임 CSV 컬럼명. </summary>
	static readonly string cUserNameColumnName = "Manager_Name";

	/// <summary> CSV 파일 로딩 방식. </summary>
	private static ICSVLoader sCSVLoader = null;
	/// <summary> CSV 파일 로딩 방식. </summary>
	public static ICSVLoader aCSVLoader
	{
		get { return sCSVLoader; }
		set { sCSVLoader = value; }
	}
		
	//--------------------------------------------------------------------------------
	/// <summary> 게임 매니저. </summary>
	public GameManager vManager;
	/// <summary> 시뮬레이션 데이터 풀. </summary>
	UserData[] mUserDataPool;
	/// <summary> 플레이어 데이터. </summary>
	UserData mPlayerData;
	/// <summary> 풀 사이즈. </summary>
	int mPoolSize;
	/// <summary> 기록 시간 수. </summary>
	int mTimeRecordCount;
	
	//--------------------------------------------------------------------------------
	/// <summary> 시뮬레이션 데이터 풀. </summary>
	public GameRankingData[] aUserDataPool { get { return mUserDataPool; } }
	/// <summary> 플레이어 데이터. </summary>
	public GameRankingData aPlayerData { get { return mPlayerData; } }
	/// <summary> 플레이어 캐릭터 인덱스. </summary>
	public int aPlayerDataIdx { get { return mPlayerData.aIdx; } }
	
	//--------------------------------------------------------------------------------
	private void Awake()
	{
		if (vManager == null) {
			Debug.LogError("vManager is empty - " + this);
		}
	}
	
	//--------------------------------------------------------------------------------
	/// <summary> 랭킹 테이블 생성. </summary>
	public void LoadTable(GameUserData pUserData)
	{
		// This must be set before _LoadData sizes each bot's time records.
		mTimeRecordCount = cTimes.Length;
		
		// load tableFE_BotRankingCSV
		CSVObject tableBotRanking = new CSVObject();
		// get file text
		string csvText = sCSVLoader == null ? null : sCSVLoader.LoadCSVText(cBotRankingCSVTablePath);
		// Text from the loader is used first; null or empty text falls back to the tables bundle.
		if (string.IsNullOrEmpty(csvText)) {
		    csvText = Asset.LoadText(Config.get.GetStringValue("TablesBundle"), cBotRankingCSVTablePath);
		}
		// parse
		tableBotRanking.LoadCSV(csvText, 0);
		
		int poolSize = tableBotRanking.RowNum;
		// One extra slot, the last one, is kept for the player.
		mPoolSize = poolSize + 1;
		if (mPoolSize != GameConfig.get.aGameRankingDataCount * GameConfig.get.aGameRankingGradeCount) {
			Debug.LogError("mPoolSize mismatch - " + this);
		}
		// init pool
		mUserDataPool = new UserData[mPoolSize];
		
		// load
		int lastIdx = poolSize;
		for (int i = 0; i < lastIdx; ++i) {
			mUserDataPool[i] = _LoadData(tableBotRanking.GetRow(i), i);
		}
		tableBotRanking.UnloadCSV();
		tableBotRanking = null;
		
		// The player goes into the last slot before any sort and moves to its sorted place on the
		// first update.
		mUserDataPool[mPoolSize - 1] = _LoadPlayerData(pUserData);
		
		// load tableFE_BotNameCSV
		CSVObject tableBotName = new CSVObject();
		// get file text
		csvText = sCSVLoader == null ? null : sCSVLoader.LoadCSVText(cBotNameCSVTablePath);
		if (string.IsNullOrEmpty(csvText)) {
		    csvText = Asset.LoadText(Config.get.GetStringValue("TablesBundle"), cBotNameCSVTablePath);
		}
		// parse
		tableBotName.LoadCSV(csvText, 0);
		
		// Names are set for bot rows only, so the player keeps its display name. Name row i
		// belongs to ranking row i.
		for (int i = 0; i < poolSize; ++i) {
			int rowIdx = i; // closure
			mUserDataPool[i].aUserName = _LoadName(tableBotName.GetRow(i), rowIdx);
		}
		tableBotName.UnloadCSV();
		tableBotName = null;
	}
	
	//--------------------------------------------------------------------------------
	/// <summary> 데이터 테이블 갱신. </summary>
	public void UpdateDataTable(int pSimulationTime, GameRankingDataTable pDataTable)
	{
		// 배치
		for (int i = 0; i < mPoolSize; ++i) {
			mUserDataPool[i].UpdateRecord(pSimulationTime);
		}
		_SortUserDataPool();
		
		// 데이터 테이블 계급 번호.
		int poolGradeIdx = mPlayerData.aIdx / GameConfig.get.aGameRankingDataCount;
		// The player's aIdx is its sorted position here, so dividing by the per-grade count gives
		// its grade. With 20 per grade, aIdx 45 gives grade 3 and offset 40.
		pDataTable.aGrade = poolGradeIdx + 1;
		int poolOffset = poolGradeIdx * GameConfig.get.aGameRankingDataCount;
		for (int i = 0; i < GameConfig.get.aGameRankingDataCount; ++i) {
			// The table holds the pool's own objects, so aTableIdx is written onto the shared
			// entries.
			pDataTable.aDatas[i] = mUserDataPool[poolOffset + i];
			pDataTable.aDatas[i].aTableIdx = i;
		}
		pDataTable.aPlayerData = mPlayerData;
		pDataTable.aIsValid = true;
	}
	
	//--------------------------------------------------------------------------------
	/// <summary> 특정 계급, 특정 순위의 유저 데이터 찾기. </summary>
	public GameRankingData GetData(int pGrade, int pRanking)
	{
		int gradeIdx = pGrade -1;
		int gradeOffset = gradeIdx * GameConfig.get.aGameRankingDataCount;
		int findIdx = gradeOffset + (pRanking - 1);

		// Grade and ranking are both 1-based, and ranking here is the position inside the grade.
		// Grade 2, ranking 3 with 20 per grade gives index 22.
		return mUserDataPool[findIdx];
	}
	
	//--------------------------------------------------------------------------------
	private string _OnParsingBotRankingLogPrefix(string pRowInfo)
	{
		return string.Format("{0}[{1}]", cBotRankingCSVTablePath, pRowInfo);
	}
	
	//--------------------------------------------------------------------------------
	private string _OnParsingBotNameLogPrefix(string pRowInfo)
	{
		return string.Format("{0}[{1}]", cBotNameCSVTablePath, pRowInfo);
	}
	
	//--------------------------------------------------------------------------------
	private UserData _LoadPlayerData(GameUserData pUserData)
	{
		mPlayerData = new UserData();
		mPlayerData.aIdx = mPoolSize -1;
		mPlayerData.aUserName = pUserData.aDisplayName;
		mPlayerData.aCharacterSpec = pUserData.aPlayerCharacterSpec;
		mPlayerData.aRanking = pUserData.aRanking;
		mPlayerData.aRecord = pUserData.aPlayerRecord;
		return mPlayerData;
	}
	
	//--------------------------------------------------------------------------------
	private UserData _LoadData(CSVRow pCSVRow, int pRowIdx)
	{
		// 값 채워 넣기
		pCSVRow.SetParsingLogPrefix(_OnParsingBotRankingLogPrefix, (pRowIdx + 1).ToString());
		
		UserData userData = new UserData();
		userData.aIdx = pRowIdx;
		int characterNo = pCSVRow.GetIntValue(cCharacterNoColumnName);
		userData.aCharacterSpec = JumpCharacterSpecTable.get.FindSpec(characterNo);
		
		userData.aTimeRecords = new UserData.TimeRecord[mTimeRecordCount];		
		for (int i = 0; i < mTimeRecordCount; ++i) {
			UserData.TimeRecord record = new UserData.TimeRecord();
			record.aTime = cTimes[i];
			
			string columnName = record.aTime + cHeightColumnNamePostfix;
			record.aBestHeight = pCSVRow.GetIntValue(columnName);
			
			columnName = record.aTime + cSkill1CountColumnNamePostfix;
			record.aSkill1Count = pCSVRow.GetIntValue(columnName);
			
			columnName = record.aTime + cSkill2CountColumnNamePostfix;
			record.aSkill2Count = pCSVRow.GetIntValue(columnName);
			
			userData.aTimeRecords[i] = record;
		}
		
		return userData;
	}
	
	//--------------------------------------------------------------------------------
	private string _LoadName(CSVRow pCSVRow, int pRowIdx)
	{
		// 로그 문구 설정
		pCSVRow.SetParsingLogPrefix(_OnParsingBotNameLogPrefix, (pRowIdx + 1).ToString());

		// 값 채워 넣기
		string name = pCSVRow.GetStringValue(cUserNameColumnName);
		return name;
	}
	
	//--------------------------------------------------------------------------------
	private void _SortUserDataPool()
	{
		// 높이 Record에 대해서 정렬 수행.
		for (int i = 0; i < mPoolSize; ++i) {
			for (int j = i + 1; j < mPoolSize; ++j) {
				// Sorts by best height, highest first. On a tie the player is swapped ahead of an
				// equal bot, so the player never ranks below a bot with the same height.
				if (mUserDataPool[i].aRecord.aBestHeight < mUserDataPool[j].aRecord.aBestHeight ||
					(mUserDataPool[i].aRecord.aBestHeight == mUserDataPool[j].aRecord.aBestHeight &&
					mUserDataPool[j] == mPlayerData)) {
					UserData temp = mUserDataPool[i];
					mUserDataPool[i] = mUserDataPool[j];
					mUserDataPool[j] = temp;
				}
			}
		}
		
		// 배열에서의 인덱스 갱신.
		mUserDataPool[0].aIdx = 0;
		for (int i = 1; i < mPoolSize; ++i) {
			// aIdx must match the sorted position, because the grade lookup and GetData both rely
			// on it.
			mUserDataPool[i].aIdx = i;
		}
		
		// 등급, 순위 갱신
		for (int i = 0; i < GameConfig.get.aGameRankingGradeCount; ++i) {
			// This loop assumes the pool holds exactly grade count times per-grade count entries;
			// the size check above only logs a mismatch.
			int gradeStart = i * GameConfig.get.aGameRankingDataCount;
			mUserDataPool[gradeStart].aGrade = i + 1;
			mUserDataPool[gradeStart].aRanking = 1;
			for (int j = 1; j < GameConfig.get.aGameRankingDataCount; ++j) {
				int idx = gradeStart + j;
				mUserDataPool[idx].aGrade = i + 1;
				// A strictly lower height takes its position as rank; an equal height copies the
				// rank above, so ties give 1, 1, 3. Ranking restarts at 1 in each grade.
				if (mUserDataPool[idx].aRecord.aBestHeight < mUserDataPool[idx-1].aRecord.aBestHeight) {
					mUserDataPool[idx].aRanking = j + 1;
				}
				else {
					mUserDataPool[idx].aRanking = mUserDataPool[idx-1].aRanking;
				}
			}
		}
	}
}
