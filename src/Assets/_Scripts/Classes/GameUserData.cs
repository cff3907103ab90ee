/*
 * Keeps the player's saved profile in Unity PlayerPrefs and mirrors it in public properties: name,
 * start date, play count, gold, owned and selected characters, best record, grade and ranking,
 * attendance, banner reward, trial character and daily mission state. Each Set method updates its
 * property and writes the matching key through the Get/Set helpers, which put vManager's account
 * prefix in front of the key. Load reads every key back and must run before the properties are
 * used. SetServerData writes a server user record into prefs and then calls Load, so server values
 * replace local ones. Owned characters are stored locally as a count plus indexed names, and for
 * the server as one packed decimal number built by EncodeCharacterSpecList and unpacked by
 * DecodeCharacterSpecList.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 게임을 구성하는 데이터에 대한 클래스의 스크립트 코드
/// </summary>
public class GameUserData : MonoBehaviour
{
	/// <summary>
	/// Every pref helper reads vManager.aAccountPrefPrefix, so this must be assigned in the
	/// Inspector before any of them is called.
	/// </summary>
	[SerializeField] public GameManager vManager; //게임매니저 참조
	[SerializeField] public bool vIsTestingHeight; //테스팅 높이값 할당 사용 여부
	[SerializeField] public bool vIsTestingAllCharacter; //테케 전용 전체 캐릭터 해금 처리용
	/// <summary>
	/// Filled by Load from the count key and the indexed name keys. Its order matches the key
	/// suffixes 0..Count-1 that UnlockCharacter appends to.
	/// </summary>
	public List<JumpCharacterSpec> aCharacterSpecList; //해금된 캐릭터 스펙 리스트
	[SerializeField] public string vDefaultPlayerCharacterName = "DefaultPlayerCharacter"; //기본 플레이어 캐릭터 이름
	[SerializeField] public int vTestHeight = 577;

	/// <summary>
	/// Key names below are combined with the account prefix in the Get/Set helpers. The migration
	/// properties instead put the fixed text "Test_" in front of some of the same names.
	/// </summary>
	private static readonly string cDisplayNamePrefKey = "DisplayName"; //닉네임 저장 키
	private static readonly string cGameStartTimePrefKey = "GameStartTime"; //최초 게임 시작 시간 저장 키
	private static readonly string cPlayCountPrefKey = "PlayCount"; //게임 플레이 횟수 저장 키
	private static readonly string cGoldPrefKey = "Gold"; //실버 저장 키
	private static readonly string cEvaluationStarPrefKey = "EvaluationStar"; //평가 스타 저장 키
	private static readonly string cTutorialLevelPrefKey = "TutorialLevel"; //튜토리얼 레벨 저장 키
	private static readonly string cCharacterCountPrefKey = "CharacterCount"; //캐릭터 개수 저장 키
	/// <summary>
	/// Used as a base name: the stored key is this text followed by the list index, e.g.
	/// "CharacterSpecName0", "CharacterSpecName1".
	/// </summary>
	private static readonly string cCharacterSpecNamePrefKey = "CharacterSpecName"; //캐릭터 상세 번호 리스트 저장 키
	private static readonly string cPlayerCharacterPrefKey = "PlayerCharacter"; //캐릭터 상세 번호 저장 키
	private static readonly string cBestHeightPrefKey = "BestHeight"; //최고 높이 기록 저장 키
	private static readonly string cSkill1CountPrefKey = "Skill1Count"; //스킬 1 사용 횟수 저장 키
	private static readonly string cSkill2CountPrefKey = "Skill2Count"; //스킬 2 사용 횟수 저장 키
	private static readonly string cGradePrefKey = "Grade"; //게임 계급 저장 키
	private static readonly string cRankingPrefKey = "Ranking"; //게임 랭킹 저장 키
	private static readonly string cLastGradePrefKey = "LastGrade"; //마지막으로 알렸던 계급 저장 키
	private static readonly string cLastRankingPrefKey = "LastRanking"; //마지막으로 알렸던 랭킹 저장 키
	private static readonly string cAttendanceNo = "AttendanceNo"; //마지막으로 출석 체크한 넘버
	private static readonly string cAttendanceDayCount = "AttendanceDayCount"; //마지막으로 출석체크한 카운트
	private static readonly string cAttendanceDate = "AttendanceDate"; //마지막으로 출석 체크한 날짜

	private static readonly string cMissionDatePrefKey = "MissionDate"; //미션 날짜 저장 키
	private static readonly string cMissionStagePrefKey = "MissionStage"; //스테이지 수 저장 키
	private static readonly string cMissionTargetPrefKey = "MissionTarget"; //미션 목표 인덱스 저장 키
	private static readonly string cMissionTargetClearedPrefKey = "MissionTargetCleared"; //미션 목표 완료 인덱스 리스트 저장 키


	private static readonly string cTrialCharacterPrefKey = "TrialCharacterPrefKey"; //무료 캐릭터 사용일 저장 키
	private static readonly string cJumpArenaBannerRecvReward = "JumpArenaBannerRecvReward"; //배너 보상 수락 여부 저장 키
	private static readonly string cJumpArenaBannerDate = "JumpArenaBannerDate"; //배너 최종 시청 날짜 저장 키

	/// <summary>
	/// Invoked by Load with the loaded best height, and by SetBestHeight only when the value
	/// actually changes.
	/// </summary>
	public delegate void OnUpdateBestHeightDelegate(int pBestHeight); //최고 높이 값이 변경되었을 때 실행되는 델리게이트 정의

	public string aDisplayName { get; set; } //플레이어 닉네임
	public int aPlayDay { get; private set; } //플레이어 플레이 일수
	public int aPlayTime { get; private set; } //게임 시간
	public int aPlayCount { get; private set; } //플레이어 플레이 횟수
	/// <summary>
	/// Counts plays since the last Load. Load sets it to 0 and IncrementPlayCount raises it, while
	/// aPlayCount holds the stored total.
	/// </summary>
	public int aInGamePlayCount { get; private set; } //실행 이후 플레이어 발생 플레이 횟수
	public int aGold { get; private set; } //플레이어 골드
	public int aEvaluationStar { get; private set; } //이용자가 평가 페이지에 별점을 준 값
	public int aTutorialLevel { get; private set; } //이용자 튜토리얼 단계
	/// <summary>
	/// Holds the start time as the text written by DateTime.ToString(), so it is parsed back with
	/// DateTime.Parse under the current culture.
	/// </summary>
	public string aStartDay { get; private set; }
	public bool aAccountChoice { get; private set; } //계정 선택 유무
	public int aGrade { get; private set; } //계급
	public int aRanking { get; private set; } //계급 내 랭킹
	public int aTotalRanking { get; private set; } //전체 랭킹
	public GameRankingRecord aPlayerRecord { get; private set; } //랭킹에 등록된 플레이어 대전기록
	public int aLastGrade { get; private set; } //마지막으로 공지했던 계급
	public int aLastRanking { get; private set; } //마지막으로 공지했던 랭킹
	public JumpCharacterSpec aPlayerCharacterSpec { get; private set; } //설정된 플레이어 캐릭터 스펙
	public JumpCharacterSpec aPrevPlayerCharacterSpec { get; private set; } //이전에 설정되었던 플레이어 캐릭터 스펙
	public int aAttendanceNo { get; private set; } //마지막으로 출석 체크한 넘버
	public int aAttendanceDayCount { get; private set; } //마지막으로 출석체크한 카운트
	/// <summary>
	/// When no date is stored, Load sets this by parsing the text of NodeUtil.cDateTimeMinTime.
	/// </summary>
	public System.DateTime aAttendanceDate { get; private set; } //마지막으로 출석 체크한 날짜
	public int aBannerRecvReward { get; private set; } //배너 보상
	public System.DateTime aBannerDate { get; private set; } //배너 시청 날짜
	
	/// <summary>
	/// Holds a single delegate reference. Assigning it replaces any earlier listener, and Load and
	/// SetBestHeight both check it for null.
	/// </summary>
	public OnUpdateBestHeightDelegate aOnUpdateBestHeightDelegate { get; set; } //최고 높이 변경 시 사용되는 델리게이트

	public MissionRecord aMissionRecord { get; set; } //미션 기록

	#region CTS 마이그레이션 관련

	/// <summary>
	/// Each migration property reads a "Test_" key directly from PlayerPrefs, without the account
	/// prefix, and falls back to a default when the key is missing.
	/// </summary>
	public string aMigrationDisplayName
	{
		get {
			return UnityEngine.PlayerPrefs.GetString ("Test_" + GameUserData.cDisplayNamePrefKey, "Prave");
		}
	}
	public int aMigrationGrade
	{
		get {
			// With no stored grade, this falls back to the configured grade count, the same
			// default Load uses for aGrade.
			return UnityEngine.PlayerPrefs.GetInt ("Test_" + GameUserData.cGradePrefKey, GameConfig.get.aGameRankingGradeCount);
		}
	}
	public int aMigrationGold
	{
		get {
			return UnityEngine.PlayerPrefs.GetInt ("Test_" + GameUserData.cGoldPrefKey, 0);
		}
	}
	public int aMigrationCharSpecNo
	{
		get {
			return 1001;
		}
	}
	/// <summary>
	/// Returns the owned characters in the server's packed integer form instead of as a list. The
	/// list comes from the "Test_" count and indexed name keys, or from the configured starting
	/// characters when that count is 0, and is then packed by EncodeCharacterSpecList.
	/// </summary>
	public int aMigrationcharSpecList
	{
		get 
		{
			List<JumpCharacterSpec> migrationCharacterSpecList = new List<JumpCharacterSpec> ();

			int migrationCharacterCount = UnityEngine.PlayerPrefs.GetInt ("Test_" + GameUserData.cCharacterCountPrefKey, 0);
			if (migrationCharacterCount > 0)
			{
				for (int migrationCharacterSpecIndex = 0; migrationCharacterSpecIndex < migrationCharacterCount; migrationCharacterSpecIndex ++)
				{
					string migrationCharacterSpecName = UnityEngine.PlayerPrefs.GetString ("Test_" + GameUserData.cCharacterSpecNamePrefKey + migrationCharacterSpecIndex.ToString (), string.Empty);
					// A name that is missing or not in the table is passed to FindSpec as it
					// stands, and its result is added without a null check.
					JumpCharacterSpec migrationCharacterSpec = JumpCharacterSpecTable.get.FindSpec (migrationCharacterSpecName);
					migrationCharacterSpecList.Add (migrationCharacterSpec);
				}
			}
			else
			{
				for (int migrationCharacterSpecIndex = 0; migrationCharacterSpecIndex < GameConfig.get.aGivenCharacterSpecNames.Length; migrationCharacterSpecIndex ++)
				{
					JumpCharacterSpec migrationOwnedCharacterSpec = JumpCharacterSpecTable.get.FindSpec (GameConfig.get.aGivenCharacterSpecNames [migrationCharacterSpecIndex]);
					migrationCharacterSpecList.Add (migrationOwnedCharacterSpec);
				}
			}
			return EncodeCharacterSpecList (migrationCharacterSpecList);
		}
	}
	public int aMigrationPlayCount
	{
		get {
			return UnityEngine.PlayerPrefs.GetInt ("Test_" + GameUserData.cPlayCountPrefKey, 0);
		}
	}
	public int aMigrationBestHeight
	{
		get {
			return UnityEngine.PlayerPrefs.GetInt ("Test_" + GameUserData.cBestHeightPrefKey, 0);
		}
	}
	public int aMigrationFirstSkillCount
	{
		get {
			return UnityEngine.PlayerPrefs.GetInt ("Test_" + GameUserData.cSkill1CountPrefKey, 0);
		}
	}
	public int aMigrationSecondSkillCount
	{
		get {
			return UnityEngine.PlayerPrefs.GetInt ("Test_" + GameUserData.cSkill2CountPrefKey, 0);
		}
	}
	public string aMigrationStartDay
	{
		get
		{
			// Falls back to the current time as text, so a missing key reads as a start time of
			// now.
			return UnityEngine.PlayerPrefs.GetString ("Test_" + GameUserData.cGameStartTimePrefKey, System.DateTime.Now.ToString());
		}
	}

	#endregion

	/// <summary>
	/// The aTemp properties are filled only by SetTempData from a server record. Nothing here
	/// writes them to prefs, so they hold a preview of an account apart from the loaded profile.
	/// </summary>
	public string aTempNickname{ get; private set; }
	public int aTempAccountType{ get; private set; }
	public int aTempGold{ get; private set; }
	public int aTempGrade{ get; private set; }
	public int aTempCharSelection{ get; private set; }
	public int aTempCharState{ get; private set; }
	public int aTempPlayCount{ get; private set; }
	public int aTempBestHeight{ get; private set; }
	public int aTempFristSkillCount{ get; private set; }
	public int aTempSecondSkillCount{ get; private set; }
	public int aTempGameVersion{ get; private set; }
	public int aTempOs{ get; private set; }
	public int aTempCharacterCount{ get; private set; }
	public System.DateTime aTempRegDate{ get; private set; }
	public System.DateTime aTempLastLoginTime{ get; private set; }
	public System.DateTime aTempLastLoginTimeLocal{ get; private set; }
	public string aTempPlayerCharacterName{ get; private set; }
	public object aTempUserInfo{ get; private set; }

	/// <summary>
	/// Only reports a missing vManager and does not disable the component. Later calls that use
	/// vManager will then fail.
	/// </summary>
	void Awake()
	{
		if (vManager == null)
		{
			Debug.LogError ("vManager is empty - " + this);
			return;
		}
	}

	// 지정한 PrefKey 값이 있는지 체크
	public bool CheckPrefKey( string pPrefKey )
	{
		// 계정 pref 접두사를 붙여서 Flag값 체크
		string _PrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		// The check uses the prefixed key, so a value stored under another account's prefix counts
		// as absent here.
		return PlayerPrefs.HasKey( _PrefKey );
	}

	// 지정한 PrefKey 값을 삭제
	public void ResetPref( string pPrefKey )
	{
		// 계정 pref 접두사를 붙여서 삭제
		string _PrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		PlayerPrefs.DeleteKey( _PrefKey );
	}

	// 지정된 Pref값을 가져오기
	public string GetPrefString( string pPrefKey, string pDefault )
	{
		string _PrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		return PlayerPrefs.GetString( _PrefKey, pDefault );
	}

	public int GetPrefInt( string pPrefKey, int pDefault )
	{
		string _PrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		return PlayerPrefs.GetInt( _PrefKey, pDefault );
	}

	public void SetPrefString( string pPrefKey, string pValue )
	{
		string _PrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		PlayerPrefs.SetString( _PrefKey, pValue );
	}
	
	public void SetPrefInt( string pPrefKey, int pValue )
	{
		string _PrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		PlayerPrefs.SetInt( _PrefKey, pValue );
	}

	/// <summary>
	/// Expects pUserInfo to be a Dictionary&lt;string, object&gt; with every listed key present. A
	/// missing key or a non-numeric value throws before any aTemp property after it is set.
	/// </summary>
	public void SetTempData( object pUserInfo )
	{
		Dictionary<string, object> _UserInfo = (Dictionary<string, object>)pUserInfo;
		
		aTempNickname = (string)_UserInfo["NICKNAME"];
		aTempAccountType = int.Parse( _UserInfo["ACCOUNT_TYPE"].ToString() );
		aTempGold = int.Parse( _UserInfo["GOLD"].ToString() );
		aTempGrade = int.Parse( _UserInfo["GRADE"].ToString() );
		aTempCharSelection = int.Parse( _UserInfo["CHAR_SELECTION"].ToString() );
		aTempCharState = int.Parse( _UserInfo["CHAR_STATE"].ToString() );
		aTempPlayCount = int.Parse( _UserInfo["PLAY_COUNT"].ToString() );
		aTempBestHeight = int.Parse( _UserInfo["BEST_HEIGHT"].ToString() );
		aTempFristSkillCount = int.Parse( _UserInfo["FIRST_SKILL_COUNT"].ToString() );
		aTempSecondSkillCount = int.Parse( _UserInfo["SECOND_SKILL_COUNT"].ToString() );
		aTempGameVersion = int.Parse( _UserInfo["GAME_VERSION"].ToString() );
		aTempOs = int.Parse( _UserInfo["OS"].ToString() );
		aTempRegDate = System.DateTime.Parse( (string)_UserInfo["REG_DATE"] );
		aTempLastLoginTime = System.DateTime.Parse( (string)_UserInfo["LAST_LOGIN_TIME"] );
		aTempLastLoginTimeLocal = System.DateTime.Parse( (string)_UserInfo["LAST_LOGIN_TIME_LOCAL"] );
		
		// FindSpec is called here with the numeric spec number. If it finds nothing,
		// aTempPlayerCharacterName keeps its earlier value.
		JumpCharacterSpec _CharacterSpec = JumpCharacterSpecTable.get.FindSpec( aTempCharSelection );
		if (_CharacterSpec != null)
		{
			aTempPlayerCharacterName = _CharacterSpec.aSpecName;
		}
		// Counts owned characters from the packed CHAR_STATE value. Each decimal digit adds 1 for
		// its odd bit (the x001 spec) and 1 when the digit is above 1 (the x002 spec). Example: 31
		// gives 1 for digit 1, then 1+1 for digit 3, so 3 in total.
		aTempCharacterCount = 0;
		int _RestState = aTempCharState;
		// A do-while loop, so a state of 0 still runs once and adds 0.
		do
		{
			aTempCharacterCount += ( _RestState % 10 ) % 2 + ( _RestState % 10 > 1 ? 1 : 0 );
			_RestState /= 10;
		}while(_RestState > 0);

		aTempUserInfo = pUserInfo;
	}
	
	/// <summary>
	/// Overwrites the local profile with a server user record. It writes each value under its pref
	/// key, rebuilds the owned-character keys, then calls Load so the properties match, and finally
	/// reloads the ranking table and applies the ranking.
	/// </summary>
	public void SetServerData( object pUserInfo )
	{
		Dictionary<string, object> _UserInfo = (Dictionary<string, object>)pUserInfo;
		string _NickName = (string)_UserInfo["NICKNAME"];
		int _Gold = int.Parse( _UserInfo["GOLD"].ToString() );
		int _Grade = int.Parse( _UserInfo["GRADE"].ToString() );
		int _CharSelection = int.Parse( _UserInfo["CHAR_SELECTION"].ToString() );
		int _CharState = int.Parse( _UserInfo["CHAR_STATE"].ToString() );
		int _PlayCount = int.Parse( _UserInfo["PLAY_COUNT"].ToString() );
		int _BestHeight = int.Parse( _UserInfo["BEST_HEIGHT"].ToString() );
		int _FristSkillCount = int.Parse( _UserInfo["FIRST_SKILL_COUNT"].ToString() );
		int _SecondSkillCount = int.Parse( _UserInfo["SECOND_SKILL_COUNT"].ToString() );
		int _BannerReward = int.Parse( _UserInfo["BANNER_REWARD"].ToString() );
		System.DateTime _BannerRewardTime = System.DateTime.Parse( _UserInfo["BANNER_REWARD_TIME"].ToString() );
		
		// A server account that has already played gets tutorial level 1. Otherwise the stored
		// tutorial level is left as it is.
		if( _PlayCount > 0 )
		{
			SetPrefInt( cTutorialLevelPrefKey, 1 );
		}
		
		System.DateTime _RegDate = System.DateTime.Parse( (string)_UserInfo["REG_DATE"] );
		
		SetPrefString( cDisplayNamePrefKey, _NickName );
		// The registration date is written as text with ToString() so Load can use it as the game
		// start time for play-day counts.
		SetPrefString( cGameStartTimePrefKey, _RegDate.ToString() );
		SetPrefInt( cPlayCountPrefKey , _PlayCount );
		SetPrefInt( cGoldPrefKey, _Gold );
		SetPrefInt( cGradePrefKey, _Grade );

		JumpCharacterSpec _CharacterSpec = JumpCharacterSpecTable.get.FindSpec( _CharSelection );
		if( _CharacterSpec != null )
		{
			SetPrefString( cPlayerCharacterPrefKey, _CharacterSpec.aSpecName );
		}
		SetPrefInt( cBestHeightPrefKey, _BestHeight );
		SetPrefInt( cSkill1CountPrefKey, _FristSkillCount );
		SetPrefInt( cSkill2CountPrefKey, _SecondSkillCount );
		
		// This must run before Load, because Load rebuilds aCharacterSpecList from the count and
		// indexed name keys written here.
		DecodeCharacterSpecList( _CharState );

		SetPrefInt( cJumpArenaBannerRecvReward, _BannerReward );
		SetPrefString( cJumpArenaBannerDate, _BannerRewardTime.ToString() );
		
		// Load reads everything written above back into the properties. The ranking table load and
		// UpdateRanking come after it so they see the new grade and play time.
		Load();

		vManager.vRankingSimulator.LoadTable( this );
		UpdateRanking( true );
	}
	
	/// <summary>
	/// Deletes the profile keys for the current account prefix. The mission keys are cleared
	/// separately by ResetMissionPlayerPref.
	/// </summary>
	public void ResetPlayerPrefs()
	{
		ResetPref( cDisplayNamePrefKey );
		ResetPref( cGameStartTimePrefKey );
		ResetPref( cPlayCountPrefKey );
		ResetPref( cGoldPrefKey );
		ResetPref( cEvaluationStarPrefKey );
		ResetPref( cTutorialLevelPrefKey );
		ResetPref( cCharacterCountPrefKey );
		ResetPref( cCharacterSpecNamePrefKey );
		ResetPref( cPlayerCharacterPrefKey );
		ResetPref( cBestHeightPrefKey );
		ResetPref( cSkill1CountPrefKey );
		ResetPref( cSkill2CountPrefKey );
		ResetPref( cGradePrefKey );
		ResetPref( cRankingPrefKey );
		ResetPref( cLastGradePrefKey );
		ResetPref( cLastRankingPrefKey );
		ResetPref( cAttendanceNo );
		ResetPref( cAttendanceDayCount );
		ResetPref( cAttendanceDate );
		ResetPref( cJumpArenaBannerRecvReward );
		ResetPref( cJumpArenaBannerDate );
		ResetPref (cTrialCharacterPrefKey);
	}
	
	/// <summary>
	/// Removes the "Test_" keys read by the migration properties. After this, NeedMigration returns
	/// false, because the "Test_" character count key is gone.
	/// </summary>
	public void DeleteMigrationPrefs()
	{
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cDisplayNamePrefKey);
		PlayerPrefs.DeleteKey ("Test_" +GameUserData.cGameStartTimePrefKey);
		PlayerPrefs.DeleteKey ("Test_" +GameUserData.cPlayCountPrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cGoldPrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cEvaluationStarPrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cTutorialLevelPrefKey);
		PlayerPrefs.DeleteKey ("Test_" +GameUserData.cCharacterCountPrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cCharacterSpecNamePrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cPlayerCharacterPrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cBestHeightPrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cSkill1CountPrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cSkill2CountPrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cGradePrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cRankingPrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cLastGradePrefKey);
		PlayerPrefs.DeleteKey ("Test_" + GameUserData.cLastRankingPrefKey);
	}

	/// <summary>
	/// Rebuilds every property from prefs for the current account prefix, writing defaults where
	/// keys are missing. Call it after the prefix is set and after SetServerData has written its
	/// values.
	/// </summary>
	public void Load()
	{
		aDisplayName = GetPrefString( cDisplayNamePrefKey, LocalizingTable.get.GetLocalizingText(GameConfig.get.aUserDisplayNameDefaultKey));
		string _GameStart;
		// On first run the current time is stored as the start time, which makes play days and
		// hours count from now.
		if( CheckPrefKey( cGameStartTimePrefKey ) == false )
		{
			_GameStart = System.DateTime.Now.ToString();
			SetPrefString( cGameStartTimePrefKey, _GameStart );
			aStartDay = _GameStart;
		}
		else
		{
			_GameStart = GetPrefString( cGameStartTimePrefKey, System.DateTime.Now.ToString() );
			aStartDay = _GameStart;
		}

		// Truncating casts: a gap of 2 days 20 hours gives aPlayDay 2 and aPlayTime 68, and
		// aPlayTime is the value UpdateRanking passes to the ranking simulator.
		System.DateTime _GameStartTime = System.DateTime.Parse(_GameStart);
		System.TimeSpan _TotalTime = System.DateTime.Now - _GameStartTime;
		vManager.vPlayTimeLog = _TotalTime.ToString();
		aPlayDay = (int)_TotalTime.TotalDays;
		aPlayTime = (int)_TotalTime.TotalHours;


		//2일 3일 한 사람을 적어도 찾아보기 위해서! 추가
		if (_TotalTime.Days >= 2 && AppsFlyerTrackerCallbacks.main.aIsPlayed2Days == false)
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_Played2Days();
		}

		if (_TotalTime.Days >= 3 && AppsFlyerTrackerCallbacks.main.aIsPlayed3Days == false)
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_Played3Days();
		}

		aPlayCount = GetPrefInt( cPlayCountPrefKey, 0 );
		aInGamePlayCount = 0;
		aGold = GetPrefInt( cGoldPrefKey, GameConfig.get.aStartGold );

		aEvaluationStar = GetPrefInt( cEvaluationStarPrefKey, 0 );
		aTutorialLevel = GetPrefInt( cTutorialLevelPrefKey, 0 );

		// The list object is reused when present, so any outside reference to it sees the
		// refreshed contents.
		if (this.aCharacterSpecList == null)
		{
			this.aCharacterSpecList = new List<JumpCharacterSpec>();
		}
		else
		{
			this.aCharacterSpecList.Clear();
		}

		int _CharacterCount = GetPrefInt( cCharacterCountPrefKey, 0);
		// A count of 0 means no characters were ever stored. The starting characters are then
		// unlocked, and UnlockCharacter writes their keys and saves prefs.
		if (_CharacterCount > 0)
		{
			for (int _CharacterSpecIndex = 0; _CharacterSpecIndex < _CharacterCount; ++_CharacterSpecIndex)
			{
				string _CharacterSpecName = GetPrefString( cCharacterSpecNamePrefKey + _CharacterSpecIndex.ToString(), string.Empty);
				JumpCharacterSpec _CharacterSpec = JumpCharacterSpecTable.get.FindSpec(_CharacterSpecName);
				this.aCharacterSpecList.Add(_CharacterSpec);
			}
		}
		else
		{
			// 기본 지급 캐릭터 셋팅
			for (int _CharacterSpecIndex = 0; _CharacterSpecIndex < GameConfig.get.aGivenCharacterSpecNames.Length; ++_CharacterSpecIndex)
			{
				JumpCharacterSpec _CharacterSpec = JumpCharacterSpecTable.get.FindSpec(GameConfig.get.aGivenCharacterSpecNames[_CharacterSpecIndex]);
				this.UnlockCharacter(_CharacterSpec);
			}
		}
		
		string _PlayerCharacterSpecName = GetPrefString( cPlayerCharacterPrefKey, vDefaultPlayerCharacterName );
		// TryFindSpec handles a stored name that is no longer in the table. The fallback uses
		// FindSpec with the default character name.
		aPlayerCharacterSpec = JumpCharacterSpecTable.get.TryFindSpec( _PlayerCharacterSpecName );
		if( aPlayerCharacterSpec == null )
		{
			aPlayerCharacterSpec = JumpCharacterSpecTable.get.FindSpec( vDefaultPlayerCharacterName );
		}
		// Previous and current character start out the same after a load, so a change is only seen
		// after SetPlayerCharacter.
		aPrevPlayerCharacterSpec = aPlayerCharacterSpec;

		if (this.aPlayerRecord == null)
		{
			this.aPlayerRecord = new GameRankingRecord();
		}

		this.aPlayerRecord.aBestHeight = GetPrefInt( cBestHeightPrefKey, 0);
		this.aPlayerRecord.aSkill1Count = GetPrefInt( cSkill1CountPrefKey, 0);
		this.aPlayerRecord.aSkill2Count = GetPrefInt( cSkill2CountPrefKey, 0);

		aGrade = GetPrefInt( cGradePrefKey, GameConfig.get.aGameRankingGradeCount);
		aRanking = GetPrefInt( cRankingPrefKey, GameConfig.get.aGameRankingDataCount);
		aTotalRanking = GameConfig.get.GetTotalRanking(aGrade, aRanking);
		// The last notified grade and ranking default to the current ones and are written back. A
		// first load therefore shows no pending ranking notice until UpdateRanking changes them.
		aLastGrade = GetPrefInt( cLastGradePrefKey, aGrade );
		aLastRanking = GetPrefInt( cLastRankingPrefKey, aRanking );

		SetPrefInt( cLastGradePrefKey, aLastGrade );
		SetPrefInt( cLastRankingPrefKey, aLastRanking );

		aAttendanceNo = GetPrefInt( cAttendanceNo, 0 );
		aAttendanceDayCount = GetPrefInt( cAttendanceDayCount, 0 );
		aAttendanceDate = System.DateTime.Parse( GetPrefString( cAttendanceDate, NodeUtil.cDateTimeMinTime.ToString() ) );
		
		aBannerRecvReward = GetPrefInt( cJumpArenaBannerRecvReward, 0 );
		aBannerDate = System.DateTime.Parse( GetPrefString( cJumpArenaBannerDate, NodeUtil.cDateTimeMinTime.ToString() ) );
		
		// This runs after the best height is loaded, although LoadMissionRecord itself reads only
		// mission keys.
		this.LoadMissionRecord();
		
		// 신규 사용자가 아닐 때만 저장하도록 처리
		if( vManager.aIsNewAccount == false )
		{
			PlayerPrefs.Save();
		}

		if (aOnUpdateBestHeightDelegate != null)
		{
			aOnUpdateBestHeightDelegate (this.aPlayerRecord.aBestHeight);
		}
	}

	public void SetAccountChoice( bool pAccountChoice )
	{	
		this.aAccountChoice = pAccountChoice;
	}

	/// <summary>
	/// Raises both the stored total and the per-load count, then sends the 3, 5 and 10 play
	/// analytics events once each as their thresholds are reached.
	/// </summary>
	public void IncrementPlayCount()
	{
		aPlayCount += 1;
		SetPrefInt( cPlayCountPrefKey, aPlayCount );
		aInGamePlayCount += 1;

		if (aPlayCount >= 3 && AppsFlyerTrackerCallbacks.main.aIsPlayed3Stages == false)
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_Played3Stages();
		}

		if (aPlayCount >= 5 && AppsFlyerTrackerCallbacks.main.aIsPlayed5Stages == false)
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_Played5Stages();
		}

		if (aPlayCount >= 10 && AppsFlyerTrackerCallbacks.main.aIsPlayed10Stages == false)
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_Played10Stages();
		}
	}

	/// <summary>
	/// The ranking simulator updates the shared table from aPlayTime, and grade and ranking are
	/// read back from it. With pIsApply false the new values stay in memory only, so the next Load
	/// restores the stored ones.
	/// </summary>
	public void UpdateRanking( bool pIsApply )
	{
		this.vManager.vRankingSimulator.UpdateDataTable(aPlayTime, this.vManager.aRankingDataTable);
	
		aGrade = this.vManager.aRankingDataTable.aGrade;
		aRanking = this.vManager.aRankingDataTable.aPlayerData.aRanking;
		aTotalRanking = GameConfig.get.GetTotalRanking( aGrade, aRanking );

		// 판단 결과값을 적용시킨다.
		if( pIsApply == true )
		{
			SetPrefInt( cGradePrefKey, aGrade );
			SetPrefInt( cRankingPrefKey, aRanking );
		}
	}

	/// <summary>
	/// Looks up each held spec again by its spec number so the profile points at the current table
	/// objects. CheckIsCharacterUnlocked compares specs with ==, so the list must hold the same
	/// objects as the table.
	/// </summary>
	public void OnLoadBalance()
	{
		this.aPlayerCharacterSpec = JumpCharacterSpecTable.get.FindSpec(this.aPlayerCharacterSpec.aSpecNo);

		for (int _Index = 0; _Index < this.aCharacterSpecList.Count; ++_Index)
		{
			this.aCharacterSpecList[_Index] = JumpCharacterSpecTable.get.FindSpec(this.aCharacterSpecList[_Index].aSpecNo);
		}
	}

	public void SetDisplayName( string pDisplayName )
	{
		aDisplayName = pDisplayName;
		SetPrefString( cDisplayNamePrefKey, aDisplayName );

		// The name is also copied into the player's row of the ranking table so the ranking shows
		// the new name without a reload.
		vManager.aRankingDataTable.aPlayerData.aUserName = pDisplayName;
	}

	public void SetPlayerCharacter( JumpCharacterSpec pCharacterSpec )
	{
		aPrevPlayerCharacterSpec = aPlayerCharacterSpec;
		aPlayerCharacterSpec = pCharacterSpec;
		// pCharacterSpec must not be null, since its name is read for the stored key.
		SetPrefString( cPlayerCharacterPrefKey, pCharacterSpec.aSpecName );
	}

	public void SetBestHeight( int pBestHeight )
	{
		// Writing an unchanged value is skipped, and listeners are not notified in that case.
		if( this.aPlayerRecord.aBestHeight == pBestHeight )
		{
			return;
		}
		
		this.aPlayerRecord.aBestHeight = pBestHeight;
		SetPrefInt( cBestHeightPrefKey, this.aPlayerRecord.aBestHeight );

		if (aOnUpdateBestHeightDelegate != null)
		{
			aOnUpdateBestHeightDelegate (pBestHeight);
		}
	}

	public void SetSkill1Count( int pSkill1Count )
	{
		this.aPlayerRecord.aSkill1Count = pSkill1Count;
		SetPrefInt( cSkill1CountPrefKey, this.aPlayerRecord.aSkill1Count );
	}

	public void SetSkill2Count( int pSkill2Count )
	{
		this.aPlayerRecord.aSkill2Count = pSkill2Count;
		SetPrefInt( cSkill2CountPrefKey, this.aPlayerRecord.aSkill2Count );
	}

	/// <summary>
	/// Sets the total directly and sends the same threshold events as IncrementPlayCount, but
	/// leaves aInGamePlayCount unchanged.
	/// </summary>
	public void SetPlayCount( int pPlayCount )
	{
		if( aPlayCount == pPlayCount )
		{
			return;
		}
		
		aPlayCount = pPlayCount;
		SetPrefInt( cPlayCountPrefKey, aPlayCount );

		if (aPlayCount >= 3 && AppsFlyerTrackerCallbacks.main.aIsPlayed3Stages == false)
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_Played3Stages();
		}

		if (aPlayCount >= 5 && AppsFlyerTrackerCallbacks.main.aIsPlayed5Stages == false)
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_Played5Stages();
		}

		if (aPlayCount >= 10 && AppsFlyerTrackerCallbacks.main.aIsPlayed10Stages == false)
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_Played10Stages();
		}

	}

	/// <summary>
	/// Applies the change locally first and clamps gold at 0: with 30 gold and a change of -50 the
	/// stored gold becomes 0. A change of 0 returns before anything is written or sent.
	/// </summary>
	public void ChangeGold( GameNetworkProtocol.GoldChangeType pGoldChangeType, int pGoldChange)
	{
		if( pGoldChange == 0 )
		{
			return;
		}
		
		aGold += pGoldChange;
		if ( aGold < 0 )
		{
			aGold = 0;
		}
		SetPrefInt( cGoldPrefKey, aGold );
		
		
		// The listed change types only update the local value. Every other type is also reported
		// to the server.
		switch( pGoldChangeType )
		{
		case GameNetworkProtocol.GoldChangeType.PlayReward:			//게임 플레이 보상
		case GameNetworkProtocol.GoldChangeType.GradeUpReward:		//계급 상승 보상
		case GameNetworkProtocol.GoldChangeType.FaceBookFirstLogin:	//페이스북 최초 로그인 보상
			break;
		case GameNetworkProtocol.GoldChangeType.FaceBookFeedShare:	//페이스북 피드 공유 보상
		case GameNetworkProtocol.GoldChangeType.CharacterUnlock:	//캐릭터 해금
		case GameNetworkProtocol.GoldChangeType.AttendanceReward:	//출석 보상
		case GameNetworkProtocol.GoldChangeType.BannerReward:		//배너 보상
			break;
		default:
			// On a successful reply the server's GOLD value replaces the local amount, including
			// the clamped value written above. On error the local value is kept.
			GameManager.main.aNetworkProtocol.Request_RecordGold( System.DateTime.Now, pGoldChange, pGoldChangeType, null, 
			                                                     ( string pError, object pUserInfo )=>
			{
				if( string.IsNullOrEmpty( pError ) == true )
				{
					// 계정정보 업데이트
					Dictionary<string, object> _UserInfo = (Dictionary<string, object>)pUserInfo;
					
					int _Gold = int.Parse( _UserInfo["GOLD"].ToString() );

					aGold = _Gold;
					SetPrefInt( cGoldPrefKey, aGold );
				}				
				return;
			});
			break;
		}
	}

	public void SetEvaluationStar( int pEvaluationStar )
	{
		aEvaluationStar = pEvaluationStar;
		SetPrefInt( cEvaluationStarPrefKey, aEvaluationStar );
	}

	public void SetTutorialLevel( int pTutorialLevel )
	{
		aTutorialLevel = pTutorialLevel;
		SetPrefInt( cTutorialLevelPrefKey, aTutorialLevel );
	}
	
	/// <summary>
	/// 랭킹 상승을 알려줌.
	/// 랭킹 공지를 강제로 시트림
	/// </summary>
	public void ResetRankingUpNotification ()
	{
		aLastGrade = aGrade;
		aLastRanking = aRanking;
		
		SetPrefInt( cLastGradePrefKey, aLastGrade );
		SetPrefInt( cLastRankingPrefKey, aLastRanking );
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Returns false while the grade or ranking differs from the last announced values, which means
	/// a ranking change notice is still pending.
	/// </summary>
	public bool CheckIsRankingUpNotified ()
	{
		if( aLastGrade != aGrade || aLastRanking != aRanking )
		{
			return false;
		}
		return true;
	}

	
	/// <summary>
	/// Linear search using ==, so a spec object from another table load only matches if
	/// OnLoadBalance has refreshed the list.
	/// </summary>
	public bool CheckIsCharacterUnlocked( JumpCharacterSpec pCharacterSpec )
	{
		for (int _index = 0; _index < aCharacterSpecList.Count; ++_index)
		{
			if (aCharacterSpecList[_index] == pCharacterSpec)
			{
				return true;
			}
		}

		return false;
	}

	public void UnlockCharacter( JumpCharacterSpec pCharacterSpec )
	{
		// A character that is already owned is ignored, so no duplicate keys are written.
		if (this.CheckIsCharacterUnlocked(pCharacterSpec) == true)
		{
			return;
		}

		// The count before adding is the index of the new entry, which keeps the name keys
		// contiguous: with 2 owned, the new name goes to key suffix 2 and the count becomes 3.
		int _CharacterCount = aCharacterSpecList.Count;
		
		aCharacterSpecList.Add( pCharacterSpec );
		SetPrefString( cCharacterSpecNamePrefKey + _CharacterCount.ToString(), pCharacterSpec.aSpecName );
		SetPrefInt( cCharacterCountPrefKey , aCharacterSpecList.Count );
		// Prefs are saved at once, so an unlock stays saved even if the game exits before the next
		// save.
		PlayerPrefs.Save();

		// Only the spec numbers listed here send an unlock analytics event. Other unlocks send
		// none.
		if (pCharacterSpec.aSpecNo == 1002) 
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_UnlockCustomLancelot ();
		} else if (pCharacterSpec.aSpecNo == 2001) 
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_UnlockVerdandi ();
		} else if (pCharacterSpec.aSpecNo == 2002) 
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_UnlockCustomVerdandi ();
		} else if (pCharacterSpec.aSpecNo == 3001) 
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_UnlockAria();
		} else if (pCharacterSpec.aSpecNo == 3002) 
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_UnlockCustomAria();
		} else if (pCharacterSpec.aSpecNo == 4001) 
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_UnlockParcivale();
		} else if (pCharacterSpec.aSpecNo == 5001) 
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_UnlockEcaterina();
		} else if (pCharacterSpec.aSpecNo == 6001) 
		{
			AppsFlyerTrackerCallbacks.main.SetEvent_UnlockAmon();
		}

	}
	
	public void SetAttendanceNo( int pAttendanceNo )
	{
		this.aAttendanceNo = pAttendanceNo;		
		SetPrefInt( cAttendanceNo, aAttendanceNo );
	}
	
	public void SetAttendanceDayCount( int pAttendanceDayCount )
	{
		this.aAttendanceDayCount = pAttendanceDayCount;
		SetPrefInt( cAttendanceDayCount, aAttendanceDayCount );
	}
	
	public void SetAttendanceDate( System.DateTime pAttendanceDate )
	{
		this.aAttendanceDate = pAttendanceDate;
		SetPrefString( cAttendanceDate, aAttendanceDate.ToString() );
	}
	
	/// <summary>
	/// 보상 가능한지 체크
	/// </summary>
	/// <returns><c>true</c>, if attendance reward was checked, <c>false</c> otherwise.</returns>
	/// <param name="pAttendanceNo">P attendance no.</param>
	public bool CheckAttendanceReward( int pAttendanceNo )
	{	
		if( aAttendanceNo <= 0 )
		{
			return true;
		}
		
		// 출석 번호 일치 판단
		bool _IsSameAttendance = ( pAttendanceNo == aAttendanceNo );
		
		// 출석 가능한 날짜 수 판단
		bool _CanAttendance = ( aAttendanceDayCount < DailyReward.sMaxDayCount );
		
		// 출석 체크가 가능한 조건
		return	( IsPastDay( aAttendanceDate ) == true &&
				 ( _IsSameAttendance == false || _CanAttendance == true ) );
	}
	
	/// <summary>
	/// 보상 가능한지 체크
	/// </summary>
	/// <returns><c>true</c>, if attendance reward was checked, <c>false</c> otherwise.</returns>
	/// <param name="pAttendanceNo">P attendance no.</param>
	public bool CheckReloadAttendanceReward( int pAttendanceNo )
	{
		if( aAttendanceNo <= 0 )
		{
			return true;
		}
		
		// 출석 번호 일치 판단
		bool _IsSameAttendance = ( pAttendanceNo == aAttendanceNo );
		
		// 출석 가능한 날짜 수 판단
		bool _CanAttendance = ( aAttendanceDayCount < DailyReward.sMaxDayCount );
		
		// 출석 체크가 가능한 조건
		return	( _IsSameAttendance == false && 
				 _CanAttendance == false &&
				 IsPastDay( aAttendanceDate ) == false );
	}
	
	public void SetBannerRecvReward( bool pRecv )
	{	
		// Stored as 1 or 0 because the value is kept with SetPrefInt.
		aBannerRecvReward = ( pRecv == true ? 1 : 0 );
		SetPrefInt( cJumpArenaBannerRecvReward, aBannerRecvReward );
	}
	
	public void SetBannerDate( System.DateTime pLogTime )
	{
		aBannerDate = pLogTime;
		SetPrefString( cJumpArenaBannerDate, aBannerDate.ToString() );
	}

	/// <summary>
	/// Packs owned characters into one integer with one decimal digit per family: family = specNo /
	/// 1000 picks the digit, and specNo % 10 is added to it. Example: 1001 adds 1, 2001 adds 10,
	/// 2002 adds 20, for a total of 31. DecodeCharacterSpecList and the count loop in SetTempData
	/// read the format back.
	/// </summary>
	public int EncodeCharacterSpecList( List<JumpCharacterSpec> pCharacterSpecList )
	{
		int _CharacterCount = 0;
		foreach( JumpCharacterSpec _CharacterSpec in pCharacterSpecList )
		{
			int _SpecNum = _CharacterSpec.aSpecNo / 1000;
			// Mathf.Pow returns a float, which is cast to int before the multiply, e.g. 10^2 = 100
			// for family 3.
			int _CharacterCode = ((int)Mathf.Pow( 10.0f, (_SpecNum - 1) ) ) * (_CharacterSpec.aSpecNo % 10);
			_CharacterCount += _CharacterCode;
		}
		Debug.Log("JumpCharacterSpec Encode : " + _CharacterCount);
		return _CharacterCount;
	}
	
	/// <summary>
	/// Reverses EncodeCharacterSpecList: the lowest digit is family 1, the next is family 2, and so
	/// on. An odd digit adds spec x001 and a digit above 1 adds x002, so the digit 3 yields both.
	/// Specs missing from the table are skipped without using an index, and the final count key
	/// matches the names written.
	/// </summary>
	public void DecodeCharacterSpecList( int pCharState )
	{
		int _CharacterSpecIdx = 0;
		int _CharacterSpecNum = 0;
		
		// A state of 0 writes no names and sets the count to 0, so the next Load unlocks the
		// starting characters.
		while( pCharState > 0 )
		{
			int _CharPerState = pCharState % 10;
			pCharState = (pCharState / 10);
			int _CharSpec = 0;
			int _CharSpec2 = 0;
			if( _CharPerState > 1 )
			{
				_CharSpec2 = ( (_CharacterSpecNum + 1) * 1000 ) + 2;
			}
			
			if( _CharPerState % 2 > 0 )
			{
				_CharSpec = ( (_CharacterSpecNum + 1) * 1000 ) + 1;
			}
			
			if( _CharSpec > 0 )
			{
				JumpCharacterSpec _CharacterSpec = JumpCharacterSpecTable.get.FindSpec( _CharSpec );
				if( _CharacterSpec != null )
				{
					SetPrefString( cCharacterSpecNamePrefKey + _CharacterSpecIdx.ToString(), _CharacterSpec.aSpecName );
					_CharacterSpecIdx++;
				}
			}
			
			if( _CharSpec2 > 0 )
			{
				JumpCharacterSpec _CharacterSpec = JumpCharacterSpecTable.get.FindSpec( _CharSpec2 );
				if( _CharacterSpec != null )
				{
					SetPrefString( cCharacterSpecNamePrefKey + _CharacterSpecIdx.ToString(), _CharacterSpec.aSpecName );
					_CharacterSpecIdx++;
				}
			}
			_CharacterSpecNum++;
		}
		SetPrefInt( cCharacterCountPrefKey , _CharacterSpecIdx );
	}
	
	/// <summary>
	/// Migration is needed while the "Test_" character count key holds a non-zero value.
	/// DeleteMigrationPrefs removes that key.
	/// </summary>
	public bool NeedMigration()
	{
		if (UnityEngine.PlayerPrefs.GetInt ("Test_" + GameUserData.cCharacterCountPrefKey, 0) != 0)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Starts a new mission day when the stored date is on another day of the month, or on the same
	/// day number at least 24 hours later, e.g. the same date a month on. Otherwise it returns
	/// unless a stage was just completed.
	/// </summary>
	public void UpdateMissionInfo( bool pMissionStageCompleted = false )
	{
		System.DateTime _Now = System.DateTime.Now;
		
		bool _MissionReset = ( aMissionRecord.aMissionDate.Day == _Now.Day ? ( _Now - aMissionRecord.aMissionDate ).TotalDays >= 1 : true );
		
		if( _MissionReset == false &&
		  pMissionStageCompleted == false )
		{
			return;
		}
		
		// A completed stage on the same mission day moves to the next stage. A new day, with or
		// without completion, restarts at stage 1.
		int _MissionStage = 1;
		if( pMissionStageCompleted == true )
		{
			_MissionStage = ( _MissionReset == false ? aMissionRecord.aMissionStage + 1 : 1 );
		}
		aMissionRecord.aMissionStage = _MissionStage;
		SetPrefInt( cMissionStagePrefKey, aMissionRecord.aMissionStage );
		
		// When every mission is cleared, the target key is set to 0 and the date is left
		// unchanged, so the check runs again on the next call.
		if( aMissionRecord.aIsMissionAllClear == true )
		{
			SetPrefInt( cMissionTargetPrefKey, 0 );
			return;
		}
		
		GameMissionSimulator.get.GetRandomMissionTarget( aPlayerRecord.aBestHeight, aMissionRecord.aMissionStage );
		
		// The date is moved forward only on a reset, so several stage completions on one day share
		// the same mission date.
		if( _MissionReset == true )
		{
			aMissionRecord.aMissionDate = _Now;
			SetPrefString( cMissionDatePrefKey, _Now.ToString() );
		}
	}
	
	/// <summary>
	/// Keeps at most aStageDayCount * 2 cleared targets by dropping the oldest one before adding
	/// the current target. It then saves the list and moves to the next stage through
	/// UpdateMissionInfo(true).
	/// </summary>
	public void SetMissionStageCompleted()
	{
		if( aMissionRecord.aMissionTargetCleared.Count >= GameMissionSimulator.get.aStageDayCount * 2 )
		{
			// 제일 오래된 걸 삭제
			aMissionRecord.aMissionTargetCleared.RemoveAt( 0 );
		}
		
		// 완료한 목표로 목록에 추가
		aMissionRecord.aMissionTargetCleared.Add( aMissionRecord.aMissionTargetIndex );
		
		// The list is saved as "3,5,7," with a trailing comma. LoadMissionRecord splits on commas
		// and skips the empty last piece because int.TryParse fails on it.
		string _TargetClearedText = string.Empty;
		for( int _Index = 0; _Index < aMissionRecord.aMissionTargetCleared.Count; ++_Index )
		{
			_TargetClearedText += string.Format( "{0},", aMissionRecord.aMissionTargetCleared[_Index] );
		}
		SetPrefString( cMissionTargetClearedPrefKey, _TargetClearedText );
		
		UpdateMissionInfo( true );
	}
	
	public void SetMissionTarget( int pTargetIndex )
	{
		aMissionRecord.aMissionTargetIndex = pTargetIndex;
		SetPrefInt( cMissionTargetPrefKey, pTargetIndex );
	}
	
	public void ResetMissionPlayerPref()
	{
		ResetPref( cMissionStagePrefKey );
		ResetPref( cMissionDatePrefKey );
		ResetPref( cMissionTargetPrefKey );
		ResetPref( cMissionTargetClearedPrefKey );
	}
	
	public void DoneTrialCharacter()
	{
		SetPrefString( cTrialCharacterPrefKey, System.DateTime.Now.ToString() );
	}
	
	/// <summary>
	/// Allowed when no trial date was stored, or when the stored trial date is an earlier calendar
	/// day than today.
	/// </summary>
	public bool CanTrialCharacter()
	{
		string _TrialCharacterDate = GetPrefString( cTrialCharacterPrefKey, string.Empty );
		if( string.IsNullOrEmpty( _TrialCharacterDate ) == true )
		{
			return true;
		}
		
		System.DateTime _Date = System.DateTime.Parse( _TrialCharacterDate );
		return IsPastDay( _Date );
	}
	
	/// <summary>
	/// Returns midnight at the start of the day after the last trial, e.g. a trial at 15:30 opens
	/// again at 00:00 the next day. With no stored trial it returns the current time.
	/// </summary>
	public System.DateTime OpenTrialCharacterDateTime()
	{
		string _TrialCharacterDate = GetPrefString( cTrialCharacterPrefKey, string.Empty );
		if( string.IsNullOrEmpty( _TrialCharacterDate ) == true )
		{
			return System.DateTime.Now;
		}
		
		System.DateTime _Date = System.DateTime.Parse( _TrialCharacterDate );
		_Date = _Date.AddDays( 1 );
		
		return new System.DateTime( _Date.Year, _Date.Month, _Date.Day );
	}

	/// <summary>
	/// Fills aMissionRecord from the mission keys and then calls GameMissionSimulator.get.Reset()
	/// after the cleared list is rebuilt.
	/// </summary>
	private void LoadMissionRecord()
	{
		if( aMissionRecord == null )
		{
			aMissionRecord = new MissionRecord();
		}

		string _MissionDate = GetPrefString( cMissionDatePrefKey, string.Empty );
		if( string.IsNullOrEmpty( _MissionDate ) == true )
		{
			// A missing date is set to one day before now, so the next UpdateMissionInfo sees a
			// different day and starts a new mission day.
			aMissionRecord.aMissionDate = System.DateTime.Now.AddDays( -1 );
		}
		else
		{
			aMissionRecord.aMissionDate = System.DateTime.Parse( _MissionDate );
		}
		
		aMissionRecord.aMissionStage = GetPrefInt( cMissionStagePrefKey, 1 );
		aMissionRecord.aMissionTargetIndex = GetPrefInt( cMissionTargetPrefKey, 0 );
		
		// The cleared list is emptied and rebuilt from the saved comma list, so repeated loads do
		// not add the same entries again.
		aMissionRecord.aMissionTargetCleared.Clear();
		{
			string _MissionTargetClearedList = GetPrefString( cMissionTargetClearedPrefKey, string.Empty );
			{
				string[] _MissionTargetArray = _MissionTargetClearedList.Split( ',' );
				for( int _Index = 0; _Index < _MissionTargetArray.Length; ++_Index )
				{
					int _MissionTargetIndex = 0;	// 기본 시간 목표
					if( int.TryParse( _MissionTargetArray[_Index], out _MissionTargetIndex ) == true )
					{
						aMissionRecord.aMissionTargetCleared.Add( _MissionTargetIndex );
					}
				}

				GameMissionSimulator.get.Reset();
			}
		}
	}

	/// <summary>
	/// True when now is on a later calendar date than pOriginDate, whatever the times of day. For
	/// example, 23:59 followed by 00:01 the next day counts. A date still in the future returns
	/// false.
	/// </summary>
	private bool IsPastDay( System.DateTime pOriginDate )
	{
		System.DateTime _Now = System.DateTime.Now;
		
		if( _Now.CompareTo( pOriginDate ) < 0 )
		{
			return false;
		}
		
		return ( _Now.Year > pOriginDate.Year ) || ( _Now.Month > pOriginDate.Month ) || ( _Now.Day > pOriginDate.Day );
	}
}
