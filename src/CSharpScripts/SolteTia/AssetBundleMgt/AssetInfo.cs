/*
 * A serializable pair of asset path and bundle name; AssetManager turns it into an AssetKey.
 * Validity checks only that the path is non-empty; the static form also accepts null.
 */
using System;

using UnityEngine;

[System.Serializable]
public class AssetInfo
{
	public string vAssetPath;
	public string vBundleName;

	public AssetInfo()
	{
	}

	public AssetInfo(string pAssetPath, string pBundleName)
	{
		vAssetPath = pAssetPath;
		vBundleName = pBundleName;
	}

	public bool CheckValid()
	{
		if(!string.IsNullOrEmpty(vAssetPath))
		{
			return true;
		}

		return false;
	}

	public static bool CheckValid(AssetInfo pAssetInfo)
	{
		if(pAssetInfo != null && !string.IsNullOrEmpty(pAssetInfo.vAssetPath))
		{
			return true;
		}

		return false;
	}
}
