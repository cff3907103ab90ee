/*
 * Adapts the platform Game Center to the IGameCenter interface through the shared KTGameCenter
 * instance. Requests pass GameCenter.Achievement and GameCenter.Leaderboard values, and these are
 * turned into platform ID strings by array index before being forwarded. Results come back as
 * KTGameCenter events. Private handlers turn each error string into a success flag and pass it to
 * whichever delegate the caller assigned. Awake switches the GameObject off, so events are only
 * subscribed once other code activates it again: OnEnable subscribes after a delay, and OnDisable
 * unsubscribes.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.Collections.Generic;

public class AppleGameCenter : MonoBehaviour, IGameCenter
{
	public GameCenter vGameCenter;
	/// <summary>
	/// Indexed by the integer value of each GameCenter.Achievement, so the element order must
	/// follow the enum; Awake checks only the length, not the order.
	/// </summary>
	public string[] vAchievementIds;
	/// <summary>
	/// Indexed by the integer value of each GameCenter.Leaderboard, following the same ordering
	/// rule as vAchievementIds.
	/// </summary>
	public string[] vLeaderboardIds;

	#region POD Functions
	public bool aIsLogined { get { return true; } }

	public string aLoginName
	{
		get
		{
			// Without a local user this returns an empty string rather than null.
			if (Social.localUser == null) return String.Empty;

			return Social.localUser.userName;
		}
	}

	public string aLastLogoutName { get { return string.Empty; } }

	public GameCenter.OnAuthenticateDelegate aOnAuthenticateDelegate { get; set; }
	public GameCenter.OnReportProgressDelegate aOnReportProgressDelegate { get; set; }
	public GameCenter.OnReportScoreDelegate aOnReportScoreDelegate { get; set; }
	#endregion


	#region Unity Functions
	void Awake()
	{
		if (vGameCenter == null)
		{
			Debug.LogError("vGameCenter is empty - " + this);
		}

		// A mismatch is only logged and startup continues; a shorter array would make
		// ReportAchievement index past its end for the last enum values.
		if (vAchievementIds.Length != Enum.GetValues(typeof(GameCenter.Achievement)).Length)
		{
			Debug.LogError("vAchievementIds.Length mismatch - " + this);
		}

		if (vLeaderboardIds.Length != Enum.GetValues(typeof(GameCenter.Leaderboard)).Length)
		{
			Debug.LogError("vLeaderboardIds.Length mismatch - " + this);
		}

		// The object stays inactive until something else activates it, and only then does OnEnable
		// subscribe to the events.
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		// Subscription goes through a coroutine, so the handlers attach half a second after
		// enabling rather than at once.
		StartCoroutine(_RegisterForGameCenter());
	}

	void OnDisable()
	{
		_UnRegisterForGameCenter();
	}
	#endregion


	#region Public Functions
	public void Login()
	{
		KTGameCenter.SharedCenter().Authenticate();
	}

	public void Logout()
	{}

	public void ReportAchievement(GameCenter.Achievement pAchievement)
	{
		// Progress is always sent as 100; there is no path here for partial progress.
		KTGameCenter.SharedCenter().SubmitAchievement(100, vAchievementIds[((int)pAchievement)], true);
	}

	public void ReportScore(GameCenter.Leaderboard pLeaderboard, int pScore)
	{
		KTGameCenter.SharedCenter().SubmitScore(pScore, vLeaderboardIds[((int)pLeaderboard)]);
	}

	public void ShowAchievementsUi()
	{
		KTGameCenter.SharedCenter().ShowAchievements();
	}

	public void ShowLeaderboardUi()
	{
		KTGameCenter.SharedCenter().ShowLeaderboard(null);
	}
	#endregion


	#region Protected or Private Functions
	IEnumerator _RegisterForGameCenter()
	{
		// Delays subscription by 0.5 seconds of scaled game time.
		yield return new WaitForSeconds(0.5f);

		KTGameCenter.SharedCenter().GCUserAuthenticated += _OnUserAuthenticated;
		KTGameCenter.SharedCenter().GCScoreSubmitted += _OnScoreSubmitted;
		KTGameCenter.SharedCenter().GCAchievementSubmitted += _OnAchievementSubmitted;
		KTGameCenter.SharedCenter().GCAchievementsReset += _OnAchievementsReset;
		KTGameCenter.SharedCenter().GCMyScoreFetched += _OnMyScoreFetched;
	}

	void _UnRegisterForGameCenter()
	{
		KTGameCenter.SharedCenter().GCUserAuthenticated -= _OnUserAuthenticated;
		KTGameCenter.SharedCenter().GCScoreSubmitted -= _OnScoreSubmitted;
		KTGameCenter.SharedCenter().GCAchievementSubmitted -= _OnAchievementSubmitted;
		KTGameCenter.SharedCenter().GCAchievementsReset -= _OnAchievementsReset;
		KTGameCenter.SharedCenter().GCMyScoreFetched -= _OnMyScoreFetched;
	}

	/// <summary>
	/// 로그인을 했을 때 호출되는 델리게이트.
	/// </summary>
	/// <param name="pStatus">만약 로그인 성공이라면 NULL. 실패라면 에러문자열을 보내줌.</param>
	void _OnUserAuthenticated(string pStatus)
	{
		// pStatus is null or empty on success, as the summary above states.
		Debug.LogWarning("_OnUserAuthenticated() pStatus= " + pStatus);

		// Runs after every authentication callback, whether it succeeded or failed.
		StartCoroutine(CheckAttributes());

		if (aOnAuthenticateDelegate != null)
		{
			// Success is "no error text": a null pStatus gives true, and any non-empty message
			// gives false.
			aOnAuthenticateDelegate(String.IsNullOrEmpty(pStatus));
		}
	}

	/// <summary>
	/// 점수를 올렸을 때 호출되는 델리게이트.
	/// </summary>
	/// <param name="pCenterId">점수를 올린 리더보드의 ID</param>
	/// <param name="pError">성공시 NULL, 실패시 에러문자열</param>
	void _OnScoreSubmitted(string pCenterId, string pError)
	{
		Debug.LogWarning("_OnScoreSubmitted() pCenterId=" + pCenterId + " pError= " + pError);

		if (aOnReportScoreDelegate != null)
		{
			// An empty or null pError reports success to the score delegate.
			aOnReportScoreDelegate(String.IsNullOrEmpty(pError));
		}
	}

	/// <summary>
	/// 업적을 올렸을 때 호출되는 델리게이트.
	/// </summary>
	/// <param name="pAchievementId">업적의 ID</param>
	/// <param name="pError">성공시 NULL, 실패시 에러문자열</param>
	void _OnAchievementSubmitted(string pAchievementId, string pError)
	{
		Debug.LogWarning("_OnAchievementSubmitted() pAchievementId=" + pAchievementId + " pError= " + pError);

		if (aOnReportProgressDelegate != null)
		{
			// Achievement results are routed to the progress delegate, not to a separate
			// achievement delegate.
			aOnReportProgressDelegate(String.IsNullOrEmpty(pError));
		}
	}

	/// <summary>
	/// 업적을 초기화했을 때 호출되는 델리게이트.
	/// </summary>
	void _OnAchievementsReset(string pError)
	{
		// Only logged; no delegate is raised for a reset.
		Debug.LogWarning("_OnAchievementsReset() pError= " + pError);
	}

	/// <summary>
	/// 자신의 점수를 가져왔을 때 호출되는 델리게이트.
	/// </summary>
	/// <param name="pCenterId">리더보드의 ID</param>
	/// <param name="pScore">점수</param>
	/// <param name="pError">성공시 NULL, 실패시 에러문자열</param>
	void _OnMyScoreFetched(string pCenterId, int pScore, string pError)
	{
		Debug.LogWarning("_OnMyScoreFetched() pCenterId= " + pCenterId + " pScore=" + pScore + " pError= " + pError);
	}

	IEnumerator CheckAttributes()
	{
		// Waits one second before reading the player attributes, and only logs them.
		yield return new WaitForSeconds(1.0f);

		// Get player attribute
		Debug.LogWarning(" alias= " + KTGameCenter.SharedCenter().PlayerAlias + " name= " + KTGameCenter.SharedCenter().PlayerName + " id= " + KTGameCenter.SharedCenter().PlayerId);
	}
	#endregion
}
