/// <summary>
/// 업적 / 리더보드 서비스 인터페이스 (GoogleLeaderboard, AppleGameCenter)
/// </summary>
public interface IGameCenter
{
	bool aIsLogined { get; }
	string aLoginName { get; }
	string aLastLogoutName { get; }
	GameCenter.OnAuthenticateDelegate aOnAuthenticateDelegate { get; set; }
	GameCenter.OnReportProgressDelegate aOnReportProgressDelegate { get; set; }
	GameCenter.OnReportScoreDelegate aOnReportScoreDelegate { get; set; }

	void Login();
	void Logout();
	void ReportAchievement(GameCenter.Achievement pAchievement);
	void ReportScore(GameCenter.Leaderboard pLeaderboard, int pScore);
	void ShowAchievementsUi();
	void ShowLeaderboardUi();
}
