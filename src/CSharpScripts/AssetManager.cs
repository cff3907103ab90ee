/*
 * A scene-persistent singleton that fronts an AssetBundleLoader. The `@get` accessor creates the
 * manager on demand from a prefab whose path comes from Config, and Awake keeps the first instance
 * and destroys any later copies. LoadAssetBundles picks a server URL from the server type, clears
 * the download cache when the stored cache version differs, and runs the loader's coroutine unless
 * resource mode is on. AssetKeys resolve bundle names to ids through the loader's dictionary.
 * Every load and instantiate method passes a key's id and path to the loader, logs on failure and
 * returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;

public class AssetManager : MonoBehaviour
{
	/// <summary>
	/// Config entry whose string value is the prefab path used by CreateSingletonObject.
	/// </summary>
	public static readonly string cPrefabPathCongfigName = "AssetManagerPath";
	public static readonly string cCacheVersionKey = "vCacheVersion";

	public enum FileServerType
	{
		Ftp = 0,
		Ftp_test = 1,
		Local = 2,
		Local_test = 3
	}

	private static AssetManager sInstance;

	public string vFtpFileServerUrl = "http://files.example/bundles/AssetBundles0/";
	public string vFtpFileServerUrl_test = "http://files.example/bundles/AssetBundles0_test/";
	public string vLocalFileServerUrl = "/../AssetBundles/";
	public string vLocalFileServerUrl_test = "/../AssetBundles_test/";

	public int vCacheVersion = 1;

	public AssetBundleLoader vAssetBundleLoader;
	public FileServerType vFileServerType;
	public bool vIsForceBundleLoading;
	public bool vIsCleanCache;
	public bool vIsResourceMode;

	/// <summary>
	/// Lazily builds the instance on first access, so callers never have to place the manager in a
	/// scene first.
	/// </summary>
	public static AssetManager @get
	{
		get
		{
			if (sInstance == null)
			{
				CreateSingletonObject();
			}
			return sInstance;
		}
	}

	public static bool valid
	{
		get
		{
			return sInstance != null;
		}
	}

	void Awake()
	{
		if (vAssetBundleLoader == null)
		{
			Debug.LogError("vAssetBundleLoader is empty. - " + this);
		}

		// ensure we have initialized our singleton
		if (sInstance == null)
		{
			OnCreate();
		}
		else
		if (sInstance != this)
		{
			Object.DestroyObject(gameObject);
		}
	}

	void OnCreate()
	{
		sInstance = this;

		if (Application.isPlaying)
		{
			// Keeps the manager and its loaded bundles alive across scene changes.
			DontDestroyOnLoad(gameObject);
		}
		else
		{	// suspicious case
			Debug.LogWarning("suspicious singleton - " + this);
			GameObject.DestroyImmediate(gameObject);
			return;
		}

		// The loader is told whether to serve assets from bundles or from resource mode before any
		// load call reaches it.
		vAssetBundleLoader.SetUp(vIsResourceMode);
	}

	public static void CreateSingletonObject()
	{
		if(sInstance != null)
		{
			return;
		}

		sInstance = ObjectUtil.CreateSingletonComponentObject<AssetManager>(Config.@get.GetStringValue(cPrefabPathCongfigName), false);

		// prevent to execute awake in not playing
		if (! Application.isPlaying)
		{
			sInstance.OnCreate();
		}
	}

	//* Asset Bundle Loading(Deprecated)
	public IEnumerator LoadAssetBundles(AssetBundleLoader.OnLoadingDelegate pOnLoadingDelegate)
	{
		string pFileServerUrl = null;
		// Each enum value maps to one base URL; the local ones become file URLs, e.g. data path
		// plus "/../AssetBundles/" points at a folder beside the data folder.
		switch(vFileServerType)
		{
		case FileServerType.Ftp:
			pFileServerUrl = vFtpFileServerUrl;
			break;

		case FileServerType.Ftp_test:
			pFileServerUrl = vFtpFileServerUrl_test;
			break;

		case FileServerType.Local:
			pFileServerUrl = "file://" + Application.dataPath + vLocalFileServerUrl;
			break;

		case FileServerType.Local_test:
			pFileServerUrl = "file://" + Application.dataPath + vLocalFileServerUrl_test;
			break;

		default:
			{
				// An unknown server type ends the coroutine without loading anything.
				yield break;
			}
		}

		// check cache version and update cache version in device pref
		int pCacheVersion = PlayerPrefs.GetInt("cCacheVersionKey", 0);
		// The stored value defaults to 0, so with vCacheVersion 1 the first run clears the cache
		// once; raising vCacheVersion forces another clear on the next load.
		if (pCacheVersion != vCacheVersion)
		{
			Caching.ClearCache();
			PlayerPrefs.SetInt("cCacheVersionKey", vCacheVersion);
		}

		// loop until download all of asset bundle
		if (!vIsResourceMode)
		{
			// Waits until the loader's own coroutine finishes, so callers yielding on this
			// coroutine resume only after bundle loading ends.
			yield return StartCoroutine(vAssetBundleLoader.Load(pFileServerUrl, pOnLoadingDelegate, vIsForceBundleLoading, vIsCleanCache));
		}
	}

	//* Asset Query Options

	public AssetKey CreateAssetKey(string pAssetBundleName, string pAssetPath)
	{
		int pBundleId;
		// The bundle name must already be in the loader's name-to-id dictionary; otherwise no key
		// is made and null is returned.
		if (!vAssetBundleLoader.aAssetBundleIdDictionary.TryGetValue(pAssetBundleName, out pBundleId))
		{
			Debug.LogError("invalid asset bundle name:'" + pAssetBundleName + "' for '" + pAssetPath + "'");
			return null;
		}

		AssetKey pAssetKey = new AssetKey(pBundleId, pAssetPath);
		return pAssetKey;
	}

	public AssetKey CreateAssetKey(AssetInfo pAssetInfo)
	{
		return CreateAssetKey(pAssetInfo.vBundleName, pAssetInfo.vAssetPath);
	}
	
	public T_Object Load<T_Object>(AssetKey pAssetKey)
		where T_Object : UnityEngine.Object
	{
		T_Object pAsset = vAssetBundleLoader.Load<T_Object>(pAssetKey.mBundleId, pAssetKey.mAssetPath);
		if (pAsset == null)
		{
			Debug.LogError("can't load asset " + pAssetKey + " at " + _GetBundleName(pAssetKey));
			return null;
		}

		return pAsset;
	}

	public string LoadText(AssetKey pAssetKey)
	{
		// Turns the key's bundle id back into the bundle's name through the loader's info array,
		// then loads the text by name and path.
		return Asset.LoadText(vAssetBundleLoader.vAssetBundleInfos[pAssetKey.mBundleId].vName, pAssetKey.mAssetPath);
	}

	public T_Object InstantiateObject<T_Object>(AssetKey pAssetKey)
		where T_Object : UnityEngine.Object
	{
		var pTemplate = vAssetBundleLoader.Load<Object>(pAssetKey.mBundleId, pAssetKey.mAssetPath);
		if (pTemplate == null)
		{
			Debug.LogError("can't load asset " + pAssetKey + " at " + _GetBundleName(pAssetKey));
			return null;
		}

		// The `as` cast gives null when the clone is not a T_Object, which is reported separately
		// from a missing asset.
		T_Object pAnswer = Object.Instantiate(pTemplate) as T_Object;
		if (pAnswer == null)
		{
			Debug.LogError(string.Format("can't instantiate asset {0} as {1} at {2}", pAssetKey, typeof(T_Object).Name, _GetBundleName(pAssetKey)));
			return null;
		}

		return pAnswer;
	}

    public Transform InstantiateChildObject(AssetKey pAssetKey, Transform pParent)
	{
		var pTemplate = vAssetBundleLoader.Load<GameObject>(pAssetKey.mBundleId, pAssetKey.mAssetPath);
		if (pTemplate == null)
		{
			Debug.LogError("can't load asset " + pAssetKey + " at " + _GetBundleName(pAssetKey));
			return null;
		}

		var pAnswer = GameObject.Instantiate(pTemplate);
		if (pAnswer == null)
		{
			Debug.LogError(string.Format("can't instantiate asset {0} as {1} at {2}", pAssetKey, typeof(GameObject).Name, _GetBundleName(pAssetKey)));
			return null;
		}

        Transform pTransform = pAnswer.transform;
		// Setting the parent keeps the world position, so the next line replaces it with the
		// prefab's own local offset under the new parent.
		pTransform.parent = pParent;
		pTransform.localPosition = pTemplate.transform.localPosition;

		return pTransform;
	}

	public T_Component InstantiateComponentObject<T_Component>(AssetKey pAssetKey)
		where T_Component : Component
	{
		Object pTemplate = vAssetBundleLoader.Load<Object>(pAssetKey.mBundleId, pAssetKey.mAssetPath);
		if (pTemplate == null)
		{
			Debug.LogError("can't load asset " + pAssetKey + " at " + _GetBundleName(pAssetKey));
			return null;
		}

		// Only GameObject assets pass this cast; a non-GameObject asset yields null here.
		GameObject pAnswer = Object.Instantiate(pTemplate) as GameObject;
		if (pAnswer == null)
		{
			Debug.LogError(string.Format("can't instantiate asset {0} as {1} at {2}", pAssetKey, typeof(GameObject).Name, _GetBundleName(pAssetKey)));
			return null;
		}

		// Looks only on the clone's root object, not its children.
		T_Component pComponent = pAnswer.GetComponent<T_Component>();
		if (pComponent == null)
		{
			Debug.LogError(string.Format("can't find component {0} in asset object {1} at {2}", typeof(T_Component).Name, pAssetKey, _GetBundleName(pAssetKey)));
			return null;
		}

		return pComponent;
	}

	//* Assset Manager - Private

	private string _GetBundleName(AssetKey pAssetKey)
	{
		// A negative bundle id is reported as coming from Resources rather than indexing the
		// bundle info array.
		if (pAssetKey.mBundleId >= 0)
		{
			return  vAssetBundleLoader.vAssetBundleInfos[pAssetKey.mBundleId].ToString();
		}

		return "'Resources'";
	}
}
