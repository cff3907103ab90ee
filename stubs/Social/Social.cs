// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): no platform, the local user is
// never signed in (logged when asked) and every report answers false.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string userName { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : SocialPlatforms.ILocalUser
		{
			public string userName { get { return ""; } }
			public void Authenticate(Action<bool> callback) { Debug.Log("[Social] Authenticate: not signed in"); callback?.Invoke(false); }
		}

		public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
		public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
		public static void ShowAchievementsUI() { Debug.Log("[Social] ShowAchievementsUI"); }
		public static void ShowLeaderboardUI() { Debug.Log("[Social] ShowLeaderboardUI"); }
	}
}
