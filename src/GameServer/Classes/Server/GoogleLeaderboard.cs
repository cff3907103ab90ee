/*
 * Connects Google Play Games to the IGameCenter interface through Unity's Social API. Awake builds
 * tables that map the GameCenter achievement and leaderboard enums to platform ID strings. Login
 * activates the Play Games platform and starts authentication, and the asynchronous callback sets
 * the logged-in flag. Reporting and UI calls check that flag and do nothing until sign-in has
 * succeeded. Results come back through private callbacks, which pass them to the optional
 * delegates the caller assigns.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;


public class GoogleLeaderboard : MonoBehaviour, IGameCenter
{
	//
	// Public Fields
	//
	public GameCenter vGameCenter;

	/// <summary>
	/// Indexed by the integer value of a GameCenter.Achievement; Awake replaces any array assigned
	/// before it runs.
	/// </summary>
	public string[] vAchievementIds;
	/// <summary>
	/// Indexed by the integer value of a GameCenter.Leaderboard and filled in Awake the same way.
	/// </summary>
	public string[] vLeaderboardIds;


	//
	// Properties
	//
	public bool aIsLogined
	{
		get
		{
			return mIsLogined;
		}
	}

	public string aLoginName
	{
		get
		{
			// Reads the platform's local user on each call, so it reflects the current sign-in
			// rather than a stored name.
			return Social.localUser == null ? string.Empty : Social.localUser.userName;
		}
	}

	public string aLastLogoutName
	{
		// Empty until the first Logout that runs while logged in.
		get;
		private set;
	}

	public GameCenter.OnAuthenticateDelegate aOnAuthenticateDelegate
	{
		get;
		set;
	}

	public GameCenter.OnReportProgressDelegate aOnReportProgressDelegate
	{
		get;
		set;
	}

	public GameCenter.OnReportScoreDelegate aOnReportScoreDelegate
	{
		get;
		set;
	}


	//
	// Private Fields
	//
	private bool mIsLogined	= false;


	//
	// Unity - Event Functions
	//
	private void Awake()
	{
		if(vGameCenter == null)
		{
			Debug.LogError("vGameCenter is empty - " + this);
		}

		// achievements
		vAchievementIds									= new string[Enum.GetValues(typeof(GameCenter.Achievement)).Length];
		// The array is sized by the enum's member count and indexed by its cast value, so the enum
		// values must run from 0 to count-1; any member left without an ID stays null and is
		// logged by the loop below.
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_500]		= "ACHIEVEMENT_ID_SCORE_500";
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_600]		= "ACHIEVEMENT_ID_SCORE_2000";
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_700]		= "ACHIEVEMENT_ID_SCORE_5000";
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_800]	= "ACHIEVEMENT_ID_SCORE_20000";
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_900]	= "ACHIEVEMENT_ID_SCORE_50000";
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_1000]	= "ACHIEVEMENT_ID_SCORE_100000";
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_1100]	= "ACHIEVEMENT_ID_SCORE_200000";
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_1200]	= "ACHIEVEMENT_ID_SCORE_500000";
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_1300]		= "ACHIEVEMENT_ID_COMBO_30";
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_1400]		= "ACHIEVEMENT_ID_COMBO_50";
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_1500]		= "ACHIEVEMENT_ID_COMBO_100";
		vAchievementIds[(int)GameCenter.Achievement.RecordOver_1600]		= "ACHIEVEMENT_ID_COMBO_200";
		for(int iAchivement = 0; iAchivement < vAchievementIds.Length; iAchivement++)
		{
			if(vAchievementIds[iAchivement] == null)
			{
				Debug.LogError("vAchievementIds[iAchivement] is empty - " + this);
			}
		}

		// leaderboards
		vLeaderboardIds									= new string[Enum.GetValues(typeof(GameCenter.Leaderboard)).Length];
		vLeaderboardIds[(int)GameCenter.Leaderboard.BestHeight]		= "LEADERBOARD_ID_SCORE";
		for(int iLeaderboard = 0; iLeaderboard < vLeaderboardIds.Length; iLeaderboard++)
		{
			if(vLeaderboardIds[iLeaderboard] == null)
			{
				Debug.LogError("vLeaderboardIds[iLeaderboard] is empty - " + this);
			}
		}

		aLastLogoutName = string.Empty;
	}


	//
	// IGameCenter - Public Methods
	//
	public void Login()
	{
		// Activate must come before Authenticate so that Social calls go to Play Games; mIsLogined
		// stays false until _OnAuthenticate is called back.
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(_OnAuthenticate);
	}

	public void Logout()
	{
		if(mIsLogined == false)
		{
			return;
		}
		mIsLogined = false;

		// Captured before SignOut so it holds the name of the user being signed out.
		aLastLogoutName = aLoginName;
		PlayGamesPlatform.Instance.SignOut();
	}

	public void ReportAchievement(GameCenter.Achievement pAchievement)
	{
		if(mIsLogined == false)
		{
			// not to call when you not login
			return;
		}

		// 100.0 is full progress in percent, so one call reports the achievement as complete.
		Social.ReportProgress(vAchievementIds[(int)pAchievement], 100.0d, _OnReportProgress);
	}

	public void ReportScore(GameCenter.Leaderboard pLeaderboard, int pScore)
	{
		if(mIsLogined == false)
		{
			// not to call when you not login
			return;
		}

		// The int score is widened to the long the Social API takes.
		Social.ReportScore((long)pScore, vLeaderboardIds[(int)pLeaderboard], _OnReportScore);
	}

	public void ShowAchievementsUi()
	{
		if(mIsLogined == false)
		{
			// not to call when you not login
			return;
		}

		Social.ShowAchievementsUI();
	}

	public void ShowLeaderboardUi()
	{
		if(mIsLogined == false)
		{
			// not to call when you not login
			return;
		}

		Social.ShowLeaderboardUI();
	}


	//
	// Private Methods
	//
	private void _OnAuthenticate(bool pIsSuccess)
	{
		// A failed authentication also clears the flag, so a failed retry after an earlier success
		// leaves the player logged out.
		mIsLogined = pIsSuccess;

		if(aOnAuthenticateDelegate != null)
		{
			aOnAuthenticateDelegate(pIsSuccess);
		}
	}

	private void _OnReportProgress(bool pIsSuccess)
	{
		if(aOnReportProgressDelegate != null)
		{
			aOnReportProgressDelegate(pIsSuccess);
		}
	}

	private void _OnReportScore(bool pIsSuccess)
	{
		if(aOnReportScoreDelegate != null)
		{
			aOnReportScoreDelegate(pIsSuccess);
		}
	}
}
