// Stand-in for LitJson: the game only imports its namespace (GameNetworkProtocol.cs), so it holds nothing.
namespace LitJson
{
	public static class LitJsonNamespace { }
}
