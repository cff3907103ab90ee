// Stand-in for Google Play Games (GooglePlayGames): activation and sign-out only; signing in goes through Social,
// which answers not signed in.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public static PlayGamesPlatform Activate() { return Instance; }
		public void SignOut() { }
	}
}

// The game only imports these namespaces.
namespace GooglePlayGames.BasicApi.SavedGame
{
	public static class SavedGameNamespace { }
}
