// Stand-in for Unity's AssetBundle and Caching: there are no bundles here; the game loads its assets in resource
// mode (AssetBundleLoader -> Resources), so a bundle holds nothing and the cache is always ready.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public Object LoadAsset(string name, Type type) { return null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool ClearCache() { return true; }
	}
}
