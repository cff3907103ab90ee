/*
 * Builds one lazily created table of environment specs from a CSV, one spec per row in row order.
 * Load reads the text from the injectable aCSVLoader and falls back to the config's tables bundle
 * when no loader is set or it returns empty text. Each row yields a scaled height, a block table
 * loaded from its own CSV asset, and running event-ratio totals. Set aCSVLoader before first
 * touching @get, because the constructor loads at once.
 */
using UnityEngine;

public class JumpMapEnvironmentSpecTable
{
	public static readonly string cCSVTablePath = "HeightMapEnvironmentTableCSV";

	private static readonly string cHeightColumnName = "거리";
	private static readonly string cBlockTableColumnName = "블럭 테이블";
	private static readonly string cBlockTableCSVTextAssetPathPrefix = "HeightMapBlockTable_";
	private static readonly string cBlockTableCSVTextAssetPathPostfix = "CSV";
	/// <summary>
	/// Read by event index in _LoadSpec, so order must match JumpMapEnvironmentEvent and there must
	/// be at least Count entries.
	/// </summary>
	private static readonly string[] aEventRatioColumnNames = new string[]
	{
		"눈 확률",
		"비 확률",
		"폭포 확률"
	};

	private static JumpMapEnvironmentSpecTable sInstance = null;
	private static ICSVLoader sCSVLoader = null;

	private CSVObject mCSVObject;
	private JumpMapEnvironmentSpec[] mSpecs;
	/// <summary>
	/// Equals rowNum - 1, so an empty table gives -1.
	/// </summary>
	private int mLastSpecIdx;


	public JumpMapEnvironmentSpecTable()
	{
		Load();
	}

	public static JumpMapEnvironmentSpecTable	@get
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

	public static ICSVLoader	aCSVLoader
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

	public JumpMapEnvironmentSpec[] aSpecs
	{
		get
		{
			return mSpecs;
		}
	}

	public int aLastSpecIdx
	{
		get
		{
			return mLastSpecIdx;
		}
	}


	public static void CreateSingleton()
	{
		if (sInstance == null)
		{
			sInstance = new JumpMapEnvironmentSpecTable();
		}
	}

	public void Load()
	{
		mCSVObject = new CSVObject();

		// A null or empty loader result falls through to the asset bundle below.
		string csvText = (sCSVLoader == null) ? null : sCSVLoader.LoadCSVText(cCSVTablePath);
		if (string.IsNullOrEmpty(csvText))
		{
			csvText = Asset.LoadText(Config.@get.GetStringValue("TablesBundle"), cCSVTablePath);
		}
		mCSVObject.LoadCSV(csvText);

		int rowNum = mCSVObject.RowNum;

		mSpecs = new JumpMapEnvironmentSpec[rowNum];
		mLastSpecIdx = rowNum - 1;

		JumpMapEnvironmentSpec._SetUpStaticProperty();

		for (int i = 0; i < rowNum; i++)
		{
			mSpecs[i] = _LoadSpec(mCSVObject.GetRow(i), i);
		}

		// Rows are fully parsed into specs first, so the CSV data can be dropped.
		mCSVObject.UnloadCSV();
		mCSVObject = null;
	}


	string _OnParsingLogPrefix(string pRowInfo)
	{
		return string.Format("JumpMapEnvironmentSpecTable[{0}]", pRowInfo);
	}

	JumpMapEnvironmentSpec _LoadSpec(CSVRow pCSVRow, int pRowIdx)
	{
		JumpMapEnvironmentSpec spec = new JumpMapEnvironmentSpec();

		// Tags parse logs with the row index, e.g. "JumpMapEnvironmentSpecTable[3]".
		pCSVRow.SetParsingLogPrefix(_OnParsingLogPrefix, pRowIdx.ToString());

		spec.aIdx = pRowIdx;
		// Integer math: a milli value of 2500 with scale 500 gives 2500 * 1000 / 500 = 5000, with
		// any remainder truncated.
		spec.aHeight = pCSVRow.GetMilliIntValue(cHeightColumnName) * 1000 / GameConfig.@get.aJumpHeightScale;

		string blockTableCSVName = pCSVRow.GetStringValue(cBlockTableColumnName);
		// A cell value "A" gives the asset path "HeightMapBlockTable_ACSV".
		string blockTableCSVTextAssetPath = cBlockTableCSVTextAssetPathPrefix + blockTableCSVName + cBlockTableCSVTextAssetPathPostfix;

		spec.aBlockSpecTable = new JumpMapBlockSpecTable();
		spec.aBlockSpecTable.Load(blockTableCSVName, blockTableCSVTextAssetPath);

		int sumRatio = 0;


		// Stores cumulative sums: ratios 10, 20, 5 give sums 10, 30, 35, so the last sum is the
		// row's total.
		for (int i = 0; i < (int)JumpMapEnvironmentEvent.Count; i++)
		{
			spec.aEventRatios[i] = pCSVRow.GetIntValue(aEventRatioColumnNames[i]);
			sumRatio += spec.aEventRatios[i];
			spec.mEventRatioSums[i] = sumRatio;
		}

		return spec;
	}
}
