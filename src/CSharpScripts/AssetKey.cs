/*
 * Names one asset by a numeric bundle id plus its path inside that bundle; AssetManager builds
 * these from bundle names and reads both fields to load the asset.
 */
using UnityEngine;

//* AssetKey

public class AssetKey
{
	internal int mBundleId;
	internal string mAssetPath;

	//* AssetKey - Public

	internal AssetKey(int pBundleId, string pAssetPath)
	{
		mBundleId = pBundleId;
		mAssetPath = pAssetPath;
	}

	public string aAssetPath
	{
		get { return mAssetPath; }
	}

	override public string ToString()
	{
		return string.Format("AssetKey<BundleId={0} AssetPath={1}>", mBundleId, mAssetPath);
	}

	//* AssetKey - static function

	public static bool IsValid(AssetKey pAssetKey)
	{
		// Only the path is checked, so a key with any bundle id counts as valid.
		if (pAssetKey != null && !string.IsNullOrEmpty(pAssetKey.mAssetPath))
		{
			return true;
		}

		return false;
	}
}
