// Stand-in for the KTGameCenter iOS Game Center plug-in: no Game Center here, so authentication and every
// submission answer with an error string.
using System;

public class KTGameCenter
{
	const string cError = "Game Center is not available";
	static readonly KTGameCenter sShared = new KTGameCenter();
	public static KTGameCenter SharedCenter() { return sShared; }

	public event Action<string> GCUserAuthenticated;
	public event Action<string, string> GCScoreSubmitted;
	public event Action<string, string> GCAchievementSubmitted;
	public event Action<string> GCAchievementsReset;
	public event Action<string, int, string> GCMyScoreFetched;

	public string PlayerAlias { get { return ""; } }
	public string PlayerName { get { return ""; } }
	public string PlayerId { get { return ""; } }

	public void Authenticate() { GCUserAuthenticated?.Invoke(cError); }
	public void SubmitAchievement(int pPercent, string pAchievementId, bool pShowBanner) { GCAchievementSubmitted?.Invoke(pAchievementId, cError); }
	public void SubmitScore(int pScore, string pLeaderboardId) { GCScoreSubmitted?.Invoke(pLeaderboardId, cError); }
	public void ShowAchievements() { }
	public void ShowLeaderboard(string pLeaderboardId) { }
}
