/*
 * Loads a configured list of asset bundles and serves typed assets either from them or from
 * Resources. SetUp must run first: it sizes the bundle array and maps each bundle name to its
 * index. The coroutine Load goes through the bundles in order. For each one it starts a child
 * coroutine and polls the shared mIsDownloading flag and mCurrentWWW, passing progress to the
 * delegate until that download ends. Load<T> then reads from a bundle, from a Resources folder
 * named after the bundle, or from a plain Resources path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleLoader : MonoBehaviour
{
	#region class AssetBundleInfo ==================================

	[System.Serializable]
	public class AssetBundleInfo
	{
		public string vName;
		public string vProjectFolder;
		public string vAssetFileExtension;
		public string vUrl;			// Unity server : IP/url/platform/VisualResourceVersion/assetbundlename/
		public int vVersion;

		public override string ToString()
		{
			return string.Format("AssetBundle<Name={0} Url={1} vVersion={2}>", vName, vUrl, vVersion);
		}

		public string GetAssetEditorPath(string pAssetPath)
		{
			// Plain concatenation with no separators added, so "Assets/Art/" + "Hero" + ".prefab"
			// gives "Assets/Art/Hero.prefab".
			string pFullAssetPath = vProjectFolder + pAssetPath + vAssetFileExtension;
			return pFullAssetPath;
		}
	}

	#endregion;

	/// <summary>
	/// The current bundle id is 1-based, and the WWW is null on the first report.
	/// </summary>
	public delegate void OnLoadingDelegate(AssetBundleLoader pAssetBundleLoader, int pCurrentBundleId, int pMaxBundleId, WWW pDownloadWWW);

	public AssetBundleInfo[] vAssetBundleInfos;

	private AssetBundle[] mAssetBundles;
	private Dictionary<string, int> mAssetBundleIdDictionary;
	private bool mIsResourceMode;
	
	private bool mIsDownloading;
	private bool mIsForceBundleLoading;

	private WWW mCurrentWWW;

	public Dictionary<string, int> aAssetBundleIdDictionary
	{
		get { return mAssetBundleIdDictionary; }
	}

	public bool aIsResourceMode
	{
		get { return mIsResourceMode; }
		set { mIsResourceMode = value; }
	}
	
	void OnDestroy()
	{
		for (int i = 0; i < mAssetBundles.Length; i++)
		{
			if (mAssetBundles[i] != null)
			{
				// Passing false unloads the bundle data but keeps any assets already loaded from
				// it.
				mAssetBundles[i].Unload(false);
				mAssetBundles[i] = null;
			}
		}
	}

	public void SetUp(bool pIsResourceMode)
	{
		// Later calls return here, so resource mode can then only be changed through
		// aIsResourceMode.
		if (mAssetBundles != null)
		{
			return;
		}

		mAssetBundles = new AssetBundle[vAssetBundleInfos.Length];
		mAssetBundleIdDictionary = new Dictionary<string, int>();
		for (int i = 0; i < vAssetBundleInfos.Length; i++)
		{
			// Dictionary.Add throws if two entries share a name.
			mAssetBundleIdDictionary.Add(vAssetBundleInfos[i].vName, i);
		}

		mIsResourceMode = pIsResourceMode;
		mIsDownloading = false;
	}

	#region Asset Bundle Loading(Deprecated) =============================

	public IEnumerator Load(string pFileServerUrl, OnLoadingDelegate pOnLoadingDelegate
							, bool pIsForceBundleLoading, bool pIsCleanCache)
	{
		if (pOnLoadingDelegate != null)
		{
			// Reports 1 of N before any download starts, so progress shows at once.
			pOnLoadingDelegate(this, 1, vAssetBundleInfos.Length, null);
		}

		for (int iBundle = 0; iBundle < vAssetBundleInfos.Length; iBundle++)
		{
			AssetBundleInfo pAssetBundleInfo = vAssetBundleInfos[iBundle];
			// Wait for the Caching system to be ready
			while (!Caching.ready)
			{
				yield return null;
			}

			mIsForceBundleLoading = pIsForceBundleLoading;

			string pServerUrl = pFileServerUrl;
			string pDownloadUrl = pServerUrl + pAssetBundleInfo.vUrl;
			
			if (pIsCleanCache)
			{
				Caching.ClearCache();
            }

			// Start a download of the given URL
			StartCoroutine(_LoadFromCacheOrDownload(iBundle, pDownloadUrl, pAssetBundleInfo.vVersion));

			// StartCoroutine runs the child until its first yield, which has already set
			// mIsDownloading, so the loop waits for that bundle.
			do
			{
				if (pOnLoadingDelegate != null)
				{
					pOnLoadingDelegate(this, iBundle + 1, vAssetBundleInfos.Length, mCurrentWWW);
				}

				yield return null;
			} while (mIsDownloading);
		}
	}

	private IEnumerator _LoadFromCacheOrDownload(int pBundleId, string pDownloadUrl, int pVersion)
	{
		mIsDownloading = true;

		// @official Sample : VersionControlled.js
		// if the file is already exist in the Cache System, download is skipped
		using (WWW www = WWW.LoadFromCacheOrDownload(pDownloadUrl, pVersion))
		{
			mCurrentWWW = www;
			yield return www;

			if (www.error != null)
			{
				// The flag is cleared before throwing so the waiting outer loop stops polling.
				mIsDownloading = false;
				throw new Exception("WWW download had an error:" + www.error);
			}
			else
			{
				mAssetBundles[pBundleId] = www.assetBundle;
			}

			mCurrentWWW = null;
			www.Dispose();
		}

		mIsDownloading = false;
	}

	#endregion;

	#region Asset Loader =================================================

	public T_Object Load<T_Object>(int pBundleId, string pAssetPath)
		where T_Object : UnityEngine.Object
	{
		T_Object pAsset;

		// A negative id skips bundles and loads from a plain Resources path. In resource mode the
		// bundle name becomes a folder, so "Ui" with "Icon" gives "Ui/Icon".
		if (!mIsResourceMode && pBundleId >= 0)
		{
			pAsset = mAssetBundles[pBundleId].LoadAsset(pAssetPath, typeof(T_Object)) as T_Object;
		}
		else
		if(pBundleId >= 0)
		{
			pAsset = Resources.Load(vAssetBundleInfos[pBundleId].vName + "/" + pAssetPath, typeof(T_Object)) as T_Object;
		}
		else
		{
			pAsset = Resources.Load(pAssetPath, typeof(T_Object)) as T_Object;
		}

		return pAsset;
	}

	#endregion;
}
