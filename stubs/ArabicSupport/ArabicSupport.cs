// Stand-in for the ArabicSupport plug-in (not available here): the game only names its namespace.
namespace ArabicSupport
{
	public static class ArabicFixer { }
}
