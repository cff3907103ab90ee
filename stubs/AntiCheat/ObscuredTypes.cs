// Stand-in for CodeStage Anti-Cheat Toolkit: the game only imports CodeStage.AntiCheat.ObscuredTypes and uses none
// of its types, so it holds nothing.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredTypesNamespace { }
}
