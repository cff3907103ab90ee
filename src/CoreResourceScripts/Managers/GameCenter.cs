/*
 * Tracks height achievements and best-height scores and reports them through an IGameCenter, which
 * Awake binds to vGoogleLeaderboard and wires to the three result callbacks. Achievement index i
 * stands for height vBaseHeight + vIntervalHeight * i, and a PlayerPrefs key per height records
 * that the height was reached. Awake derives the next unreached height from those keys, and
 * UpdateAchievementHeight advances it. A successful authentication re-sends every recorded
 * achievement.
 */
using System;
using UnityEngine;


public class GameCenter : MonoBehaviour
{
	/// <summary>
	/// Values must stay contiguous from 0, since the code casts loop index i to Achievement and
	/// counts members to get the number of height steps; with the defaults, index 3 is 800.
	/// </summary>
	public enum Achievement
	{
		RecordOver_500=    0,
		RecordOver_600=    1,
		RecordOver_700=    2,
		RecordOver_800=    3,
		RecordOver_900=    4,
		RecordOver_1000=   5,
		RecordOver_1100=   6,
		RecordOver_1200=   7,
		RecordOver_1300=   8,
		RecordOver_1400=   9,
		RecordOver_1500=  10,
		RecordOver_1600=  11,
	}

	public enum Leaderboard
	{
		BestHeight=0,
	}

	public delegate void OnAuthenticateDelegate(bool pIsSuccess);
	public delegate void OnReportProgressDelegate(bool pIsSuccess);
	public delegate void OnReportScoreDelegate(bool pIsSuccess);

	public GameManager vManager;
	public GoogleLeaderboard vGoogleLeaderboard; // Set in scene 
	public AppleGameCenter vAppleGameCenter; // Set in scene
	public IGameCenter aInterface { get; private set;}
	public int vBaseHeight = 500;
	public int vIntervalHeight = 100;
	public int aNextAchievementHeight { get; private set; }
	static readonly string cIsAchievementUpdatedPrefKey = "IsAchievementUpdated";
	/// <summary>
	/// Per-height key, e.g. "Achievement.RecordOver_700"; its presence alone means that height was
	/// reported.
	/// </summary>
	static readonly string cAchievementHeightPrefKey = "Achievement.RecordOver_";
	int mAchievementHeightCount;
	/// <summary>
	/// Persisted under cIsAchievementUpdatedPrefKey; set when a new achievement is reported and
	/// cleared only by ResetAchievementUpdate.
	/// </summary>
	public bool aIsAchievementUpdated { get; private set; }

	void Awake()
	{
		// Init components
		if (vManager == null) {
			Debug.LogError ("vManager is empty - " + this);
		}
		if (vGoogleLeaderboard == null) {
			Debug.LogError ("vGoogleLeaderboard is empty - " + this);
		}
		if (vAppleGameCenter == null) {
			Debug.LogError ("vAppleGameCenter is empty - " + this);
		}

		// Set interface
		aInterface = vGoogleLeaderboard;

		// Register listeners
		aInterface.aOnAuthenticateDelegate = _OnAuthenticate;
		aInterface.aOnReportProgressDelegate = _OnReportProgress;
		aInterface.aOnReportScoreDelegate = _OnReportScore;

		// Prepare NextAchievementHeight
		aNextAchievementHeight = int.MaxValue;
		mAchievementHeightCount = Enum.GetValues( typeof(Achievement) ).Length;
		for( int i=mAchievementHeightCount-1; i>=0; i-- ) 
		{
			int lHeightBorder = vBaseHeight + vIntervalHeight * i;
			string lAchievementKey = cAchievementHeightPrefKey + lHeightBorder;
			
			// Reported
			if( PlayerPrefs.HasKey(lAchievementKey) ) break;
			
			// Next height
			aNextAchievementHeight = lHeightBorder;
		}

		// Check if achievement was updated
		aIsAchievementUpdated = PlayerPrefs.GetInt(cIsAchievementUpdatedPrefKey, 0) == 1;
	}

	// Functions

	public void UpdateAchievementHeight( int pRecordHeight )
	{
		// Quick exit for the common case; only a record at or above the next target walks the
		// list.
		if( pRecordHeight < aNextAchievementHeight ) 
			return;

		// Reports every unreported height at or below the record, then makes the first higher
		// height the target; e.g. a record of 750 from target 500 reports 500, 600 and 700 and
		// sets 800.
		for( int i=0; i<mAchievementHeightCount; i++ ) 
		{
			int lHeightBorder = vBaseHeight + vIntervalHeight * i;
			
			// Next target
			if( pRecordHeight < lHeightBorder )
			{
				aNextAchievementHeight = lHeightBorder;
				Debug.LogWarning("aNextAchievementHeight="+aNextAchievementHeight);
				return;
			}

			string lAchievementKey = cAchievementHeightPrefKey + lHeightBorder;
			
			if( !PlayerPrefs.HasKey(lAchievementKey) )
			{
				Debug.LogWarning("lAchievementKey="+lAchievementKey);
				// The key is written before reporting, so the achievement counts as recorded
				// locally whatever the report's outcome; RefreshAllAchievements re-sends it after
				// the next successful authentication.
				PlayerPrefs.SetString(lAchievementKey, lAchievementKey);
				aInterface.ReportAchievement( (Achievement)i );
				aIsAchievementUpdated = true;
				PlayerPrefs.SetInt(cIsAchievementUpdatedPrefKey, 1);
			}
		}
			
		// Reached only when the record is at or above the last height, so no target remains.
		aNextAchievementHeight = int.MaxValue;
		Debug.LogWarning("aNextAchievementHeight="+aNextAchievementHeight);
	}

	public void RefreshAllAchievements()
	{
		for( int i=0; i<mAchievementHeightCount; i++ ) 
		{
			int lHeightBorder = vBaseHeight + vIntervalHeight * i;
			string lAchievementKey = cAchievementHeightPrefKey + lHeightBorder;
			
			if( PlayerPrefs.HasKey(lAchievementKey) )
			{
				aInterface.ReportAchievement( (Achievement)i );
			}
		}
	}

	public void UpdateBestHeight( int pBestHeight )
	{
		// Scores above the configured limit are dropped and never reported.
		if ( pBestHeight > GameConfig.get.aBestHeightLimit ) {
			return ;
		}
		aInterface.ReportScore( Leaderboard.BestHeight, pBestHeight );
	}

	public void ResetAchievementUpdate()
	{
		aIsAchievementUpdated = false;
		PlayerPrefs.SetInt(cIsAchievementUpdatedPrefKey, 0);
	}

	void _OnAuthenticate( bool pIsSuccess )
	{
		Debug.LogWarning("_OnAuthenticate() pIsSuccess="+pIsSuccess);
		
		if( pIsSuccess ) 
		{
			RefreshAllAchievements();
		}
	}

	void _OnReportProgress( bool pIsSuccess )
	{
		Debug.LogWarning("_OnReportProgress() pIsSuccess="+pIsSuccess);
	}

	void _OnReportScore( bool pIsSuccess )
	{
		Debug.LogWarning("_OnReportScore() pIsSuccess="+pIsSuccess);
	}
}
