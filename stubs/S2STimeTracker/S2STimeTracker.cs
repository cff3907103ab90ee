// Stand-in for the S2STimeTracker plug-in: the game only imports its namespace, so it holds nothing.
namespace S2STimeTracker
{
	public static class S2STimeTrackerNamespace { }
}
