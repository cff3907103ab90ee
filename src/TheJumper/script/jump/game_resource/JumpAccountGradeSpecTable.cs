/*
 * Loads the account-grade CSV table into a lazily created singleton and turns each usable row into
 * a grade spec, indexed both by grade number and by grade name. CSV text comes from the static
 * aCSVLoader when one is set and returns text, and otherwise from the tables bundle. Load builds
 * the specs right away, and the lookup methods rebuild any empty slot from the CSV object it
 * keeps, until LoadAllGrades unloads it.
 */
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

	/// <summary>
	/// Static and shared by all callers; it must be set before the first Load for its text to be
	/// used.
	/// </summary>
	private static ICSVLoader sCSVLoader;

	private CSVObject mCSVObject;

	/// <summary>
	/// Both dictionaries map to spec index, which counts only accepted rows and so can differ from
	/// the CSV row number.
	/// </summary>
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
		// Construction loads the table at once, so the first access to get does the CSV parse.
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
		// A null or empty result from the custom loader falls back to the tables bundle.
		if (string.IsNullOrEmpty(cSVText))
		{
			cSVText = Asset.LoadText(Config.get.GetStringValue("TablesBundle"), cCSVTablePath);
		}
		mCSVObject.LoadCSV(cSVText, 0);
		mGradeToRowDictionary = new Dictionary<int, int>();
		mNameToRowDictionary = new Dictionary<string, int>();
		int lRowNum = mCSVObject.RowNum;
		int lGlobalSpecCount = 0;
		int lLocalSpecCount = 0;
		// Counting pass: rows without an integer grade or a name string are skipped and do not
		// count.
		for (int i = 0; i < lRowNum; i++)
		{
			CSVRow lRow = mCSVObject.GetRow(i);
			if (!lRow.TryIntValue(cGradeColumnName, out var lGrade))
			{
				continue;
			}
			if (!lRow.TryStringValue(cGradeNameColumnName, out var lGradeName))
			{
				continue;
			}
			lGlobalSpecCount++;
		}
		// lLocalSpecCount stays 0 in this method, so the else branch runs and aBalanceNo is set to
		// 0.
		if (lLocalSpecCount > 0)
		{
			aGradeCount = lLocalSpecCount;
		}
		else
		{
			aBalanceNo = 0;
			aGradeCount = lGlobalSpecCount;
		}
		// The array is sized before duplicates are rejected, so each rejected row leaves a
		// trailing null slot: 5 usable rows with one repeated grade fill slots 0 to 3 and leave
		// slot 4 null.
		aSpecs = new JumpAccountGradeSpec[aGradeCount];
		int lSpecIdx = 0;
		for (int j = 0; j < lRowNum; j++)
		{
			CSVRow lCSVRow = mCSVObject.GetRow(j);
			if (!lCSVRow.TryIntValue(cGradeColumnName, out var lGrade))
			{
				continue;
			}
			if (!lCSVRow.TryStringValue(cGradeNameColumnName, out var lGradeName))
			{
				continue;
			}
			// On a repeated grade the first row wins and later rows are logged and skipped.
			if (mGradeToRowDictionary.ContainsKey(lGrade))
			{
				Debug.LogError(string.Format("JumpAccountGradeSpecTable[{0}] duplicate Grade '{1}'", lGrade, lGrade));
				continue;
			}
			mGradeToRowDictionary.Add(lGrade, lSpecIdx);
			if (mNameToRowDictionary.ContainsKey(lGradeName))
			{
				Debug.LogError(string.Format("JumpAccountGradeSpecTable[{0}] duplicate Name '{1}'", lGrade, lGradeName));
				// The grade entry added just above is taken back out so both dictionaries always
				// list the same specs.
				mGradeToRowDictionary.Remove(lGrade);
				continue;
			}
			mNameToRowDictionary.Add(lGradeName, lSpecIdx);
			aSpecs[lSpecIdx] = _LoadGrade(lCSVRow, lSpecIdx);
			lSpecIdx++;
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
			// After this the CSV object is gone, so later lookups can only return specs already
			// built.
			mCSVObject.UnloadCSV();
			mCSVObject = null;
		}
	}

	public JumpAccountGradeSpec GetSpecByIdx(int pSpedIdx)
	{
		// An index outside aSpecs throws IndexOutOfRangeException.
		if (aSpecs[pSpedIdx] == null)
		{
			aSpecs[pSpedIdx] = _LoadGrade(mCSVObject.GetRow(pSpedIdx), pSpedIdx);
		}
		return aSpecs[pSpedIdx];
	}

	/// <summary>
	/// Logs and returns null for an unknown grade; TryFindSpec below returns null without logging.
	/// </summary>
	public JumpAccountGradeSpec FindSpec(int pSpecGrade)
	{
		if (mGradeToRowDictionary.TryGetValue(pSpecGrade, out var lSpecIdx))
		{
			if (aSpecs[lSpecIdx] == null)
			{
				aSpecs[lSpecIdx] = _LoadGrade(mCSVObject.GetRow(lSpecIdx), lSpecIdx);
			}
			return aSpecs[lSpecIdx];
		}
		Debug.LogError("can't find pSpec:" + pSpecGrade + " - " + this);
		return null;
	}

	public JumpAccountGradeSpec FindSpec(string pSpecName)
	{
		if (mNameToRowDictionary.TryGetValue(pSpecName, out var lSpecIdx))
		{
			if (aSpecs[lSpecIdx] == null)
			{
				aSpecs[lSpecIdx] = _LoadGrade(mCSVObject.GetRow(lSpecIdx), lSpecIdx);
			}
			return aSpecs[lSpecIdx];
		}
		Debug.LogError("can't find pSpecName:" + pSpecName + " - " + this);
		return null;
	}

	public JumpAccountGradeSpec TryFindSpec(string pSpecName)
	{
		if (mNameToRowDictionary.TryGetValue(pSpecName, out var lSpecIdx))
		{
			if (aSpecs[lSpecIdx] == null)
			{
				aSpecs[lSpecIdx] = _LoadGrade(mCSVObject.GetRow(lSpecIdx), lSpecIdx);
			}
			return aSpecs[lSpecIdx];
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
		// The log prefix is set once the name is read, so parse errors in the later columns are
		// tagged with the grade name.
		pCSVRow.SetParsingLogPrefix(_OnParsingLogPrefix, jumpAccountGradeSpec.aGradeName);
		jumpAccountGradeSpec.aRandUpGold = pCSVRow.GetIntValue(cRandUpGoldColumnName);
		string bundleName = pCSVRow.GetStringValue(cIconBundleColumnName);
		string path = pCSVRow.GetStringValue(cIconPathColumnName);
		jumpAccountGradeSpec.aIconAssetKey = AssetManager.get.CreateAssetKey(bundleName, path);
		// A missing icon key is only logged; the spec is still returned with a null aIconAssetKey.
		if (jumpAccountGradeSpec.aIconAssetKey == null)
		{
			Debug.LogError("can't find character icon of " + jumpAccountGradeSpec.aGradeName);
		}
		return jumpAccountGradeSpec;
	}
}
