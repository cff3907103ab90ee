using System.Collections.Generic;
using UnityEngine;

//* AssetKeyTable

/// <summary>
/// 
/// AssetKeyTable class
/// 
/// CSV data
/// Required columns : AssetKey, AssetBundle, AssetPath
///  - equals with Asset Key operation form : Asset.LoadText(pAssetKeyName)
///  - AssetBundle must equals with the AssetBundle asset path being utilized by Asset Manager
///  - AssetPath must equals with AssetBundle's asset real path.
///  
/// Recommends
///  - Favorably, AssetKey and AssetPath would be a name struct to use easily.
/// </summary>
public class AssetKeyTable
{
	private static readonly string vAssetKeyNameColumnName = "AssetKey";
	private static readonly string vAssetBundleColumnName = "AssetBundle";
	private static readonly string vAssetPathColumnName = "AssetPath";

	// CSV file contains AssetKey table
	private CSVObject mCSVObject;

	// key : AssetKey name to find asset, index : mAssetKeys index(equals with CSV data table)
	private Dictionary<string, int> mNameToRowDictionary;

	// AssetKey table meta data
	// key : CSV data table index
	private AssetKey[] mAssetKeys;
	
	//* AssetKeyTable - Public

	public void Load(string pCSVTextAssetBundle, string pCSVTablePath, bool pIsPreLoadAll)
	{
		mCSVObject = new CSVObject();

		string lText = Asset.LoadText(pCSVTextAssetBundle, pCSVTablePath);
		mCSVObject.LoadCSV(lText);

		mNameToRowDictionary = new Dictionary<string, int>();
		int lRowNum = mCSVObject.RowNum;
		for (int i = 0; i < lRowNum; i++)
		{
			CSVRow lRow = mCSVObject.GetRow(i);
			string lAssetKeyName;
			if (!lRow.TryStringValue(vAssetKeyNameColumnName, out lAssetKeyName))
			{
				continue;
			}

			if (mNameToRowDictionary.ContainsKey(lAssetKeyName))
			{
				Debug.LogError(string.Format("{0}[{1}] duplicate Name", ToString(), lAssetKeyName));
			}
			else
			{
				mNameToRowDictionary.Add(lAssetKeyName, i);
			}
		}

		mAssetKeys = new AssetKey[mCSVObject.RowNum];

		if (pIsPreLoadAll)
		{
			LoadAllAssetKey();
		}
	}

	public void LoadAllAssetKey()
	{
		Debug.LogWarning("LoadAllAssetKey() is called - " + ToString());
		if (mCSVObject == null)
		{
			return;
		}

		for (int i = 0; i < mCSVObject.RowNum; i++)
		{
			if (mAssetKeys[i] == null)
			{
				mAssetKeys[i] = _LoadAssetKey(mCSVObject.GetRow(i), i);
			}
		}

		mCSVObject.UnloadCSV();
		mCSVObject = null;
	}

	//* AssetKeyTable - Query Option

	// Find AssetKey by name, returns null if can't find asset key name
	public AssetKey FindAssetKey(string pAssetKeyName)
	{
		int iRow;
		if (mNameToRowDictionary.TryGetValue(pAssetKeyName, out iRow))
		{
			if (mAssetKeys[iRow] == null)
			{
				mAssetKeys[iRow] = _LoadAssetKey(mCSVObject.GetRow(iRow), iRow);
			}
			return mAssetKeys[iRow];
		}

		Debug.LogError("can't find asset key name(" + pAssetKeyName + ") - " + this.ToString());
		return null;
	}

	//* AssetKeyTable - Private

	private string _OnParsingLogPrefix(string pRowInfo)
	{
		return string.Format("{0}[{1}]", ToString(), pRowInfo);
	}

	private AssetKey _LoadAssetKey(CSVRow pCSVRow, int pRowIdx)
	{
		AssetKey lAssetKey = AssetManager.@get.CreateAssetKey(pCSVRow.GetStringValue(vAssetBundleColumnName),
															  pCSVRow.GetStringValue(vAssetPathColumnName));
		return lAssetKey;
	}
}
