using System.Collections.Generic;
using UnityEngine;

public class JumpAccountGradeSpecTable
{
	public static readonly string cCSVTablePath = "FE_AccountGradeCSV";

	private static readonly string cGradeColumnName = "등급";

	private static readonly string cGradeNameColumnName = "이름";

	private static readonly string cRandUpGoldColumnName = "등급 업 보상(골드)";

	private static readonly string cIconBundleColumnName = "아이콘 번들";

	private static readonly string cIconPathColumnName = "아이콘 경로";

	private static JumpAccountGradeSpecTable sInstance;

	private static ICSVLoader sCSVLoader;

	private CSVObject mCSVObject;

	private Dictionary<int, int> mGradeToRowDictionary;

	private Dictionary<string, int> mNameToRowDictionary;

	public static JumpAccountGradeSpecTable get
	{
		get
		{
			if (sInstance == null)
			{
				CreateSingleton();
			}
			return sInstance;
		}
	}

	public static ICSVLoader aCSVLoader
	{
		get
		{
			return sCSVLoader;
		}
		set
		{
			sCSVLoader = value;
		}
	}

	public int aBalanceNo { get; private set; }

	public JumpAccountGradeSpec[] aSpecs { get; private set; }

	public int aGradeCount { get; private set; }

	public JumpAccountGradeSpecTable()
	{
		aBalanceNo = GameConfig.get.aDefaultBalanceNo;
		Load();
	}

	public static void CreateSingleton()
	{
		if (sInstance == null)
		{
			sInstance = new JumpAccountGradeSpecTable();
		}
	}

	public void Load()
	{
		mCSVObject = new CSVObject();
		string cSVText = null;
		if (sCSVLoader != null)
		{
			cSVText = sCSVLoader.LoadCSVText(cCSVTablePath);
		}
		if (string.IsNullOrEmpty(cSVText))
		{
			cSVText = Asset.LoadText(Config.get.GetStringValue("TablesBundle"), cCSVTablePath);
		}
		mCSVObject.LoadCSV(cSVText, 0);
		mGradeToRowDictionary = new Dictionary<int, int>();
		mNameToRowDictionary = new Dictionary<string, int>();
		int num = mCSVObject.RowNum;
		int num2 = 0;
		int num3 = 0;
		for (int i = 0; i < num; i++)
		{
			CSVRow row = mCSVObject.GetRow(i);
			if (!row.TryIntValue(cGradeColumnName, out var value))
			{
				continue;
			}
			if (!row.TryStringValue(cGradeNameColumnName, out var value2))
			{
				continue;
			}
			num2++;
		}
		if (num3 > 0)
		{
			aGradeCount = num3;
		}
		else
		{
			aBalanceNo = 0;
			aGradeCount = num2;
		}
		aSpecs = new JumpAccountGradeSpec[aGradeCount];
		int num4 = 0;
		for (int j = 0; j < num; j++)
		{
			CSVRow row2 = mCSVObject.GetRow(j);
			if (!row2.TryIntValue(cGradeColumnName, out var value3))
			{
				continue;
			}
			if (!row2.TryStringValue(cGradeNameColumnName, out var value4))
			{
				continue;
			}
			if (mGradeToRowDictionary.ContainsKey(value3))
			{
				Debug.LogError(string.Format("JumpAccountGradeSpecTable[{0}] duplicate Grade '{1}'", value3, value3));
				continue;
			}
			mGradeToRowDictionary.Add(value3, num4);
			if (mNameToRowDictionary.ContainsKey(value4))
			{
				Debug.LogError(string.Format("JumpAccountGradeSpecTable[{0}] duplicate Name '{1}'", value3, value4));
				mGradeToRowDictionary.Remove(value3);
				continue;
			}
			mNameToRowDictionary.Add(value4, num4);
			aSpecs[num4] = _LoadGrade(row2, num4);
			num4++;
		}
	}

	public void LoadBalance(int pBalanceNo)
	{
		aBalanceNo = pBalanceNo;
		Load();
	}

	public void LoadAllGrades()
	{
		Debug.LogWarning("LoadAllGrades() is called - " + this);
		if (mCSVObject != null)
		{
			int rowNum = mCSVObject.RowNum;
			for (int i = 0; i < rowNum && i < aSpecs.Length; i++)
			{
				if (aSpecs[i] == null)
				{
					aSpecs[i] = _LoadGrade(mCSVObject.GetRow(i), i);
				}
			}
			mCSVObject.UnloadCSV();
			mCSVObject = null;
		}
	}

	public JumpAccountGradeSpec GetSpecByIdx(int pSpedIdx)
	{
		if (aSpecs[pSpedIdx] == null)
		{
			aSpecs[pSpedIdx] = _LoadGrade(mCSVObject.GetRow(pSpedIdx), pSpedIdx);
		}
		return aSpecs[pSpedIdx];
	}

	public JumpAccountGradeSpec FindSpec(int pSpecGrade)
	{
		if (mGradeToRowDictionary.TryGetValue(pSpecGrade, out var value))
		{
			if (aSpecs[value] == null)
			{
				aSpecs[value] = _LoadGrade(mCSVObject.GetRow(value), value);
			}
			return aSpecs[value];
		}
		Debug.LogError("can't find pSpec:" + pSpecGrade + " - " + this);
		return null;
	}

	public JumpAccountGradeSpec FindSpec(string pSpecName)
	{
		if (mNameToRowDictionary.TryGetValue(pSpecName, out var value))
		{
			if (aSpecs[value] == null)
			{
				aSpecs[value] = _LoadGrade(mCSVObject.GetRow(value), value);
			}
			return aSpecs[value];
		}
		Debug.LogError("can't find pSpecName:" + pSpecName + " - " + this);
		return null;
	}

	public JumpAccountGradeSpec TryFindSpec(string pSpecName)
	{
		if (mNameToRowDictionary.TryGetValue(pSpecName, out var value))
		{
			if (aSpecs[value] == null)
			{
				aSpecs[value] = _LoadGrade(mCSVObject.GetRow(value), value);
			}
			return aSpecs[value];
		}
		return null;
	}

	private string _OnParsingLogPrefix(string pRowInfo)
	{
		return string.Format("{0}[{1}]", cCSVTablePath, pRowInfo);
	}

	private JumpAccountGradeSpec _LoadGrade(CSVRow pCSVRow, int pRowIdx)
	{
		JumpAccountGradeSpec jumpAccountGradeSpec = new JumpAccountGradeSpec();
		jumpAccountGradeSpec.aIdx = pRowIdx;
		jumpAccountGradeSpec.aGrade = pCSVRow.GetIntValue(cGradeColumnName);
		jumpAccountGradeSpec.aGradeName = pCSVRow.GetStringValue(cGradeNameColumnName);
		pCSVRow.SetParsingLogPrefix(_OnParsingLogPrefix, jumpAccountGradeSpec.aGradeName);
		jumpAccountGradeSpec.aRandUpGold = pCSVRow.GetIntValue(cRandUpGoldColumnName);
		string bundleName = pCSVRow.GetStringValue(cIconBundleColumnName);
		string path = pCSVRow.GetStringValue(cIconPathColumnName);
		jumpAccountGradeSpec.aIconAssetKey = AssetManager.get.CreateAssetKey(bundleName, path);
		if (jumpAccountGradeSpec.aIconAssetKey == null)
		{
			Debug.LogError("can't find character icon of " + jumpAccountGradeSpec.aGradeName);
		}
		return jumpAccountGradeSpec;
	}
}
