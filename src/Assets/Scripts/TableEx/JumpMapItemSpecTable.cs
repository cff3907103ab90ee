/*
 * Loads the item-settings CSV into an array of JumpMapItemSpec rows for one balance number, and
 * exposes the result as a lazily created singleton. Load reads the text from an optional
 * ICSVLoader, falling back to the tables asset bundle. It counts the rows for the requested
 * balance, falling back to balance 0 when none exist. It then builds one spec per matching row in
 * CSV order. LoadBalance reruns the same load for another balance number, replacing aSpecs and
 * possibly resetting aBalanceNo to 0.
 */
using UnityEngine;

public class JumpMapItemSpecTable
{
	public static readonly string cCSVTablePath = "HeightMapItemTableCSV";

	/// <summary>
	/// Header names looked up in each CSV row; they must match the table's headers exactly.
	/// </summary>
	private static readonly string cBalanceNoColumnName = "밸런스";
	private static readonly string cHeightColumnName = "거리";
	private static readonly string cItemDropProbColumnName = "아이템 드랍 확률";
	/// <summary>
	/// Order matters: _LoadSpec reads these by index into aItemTypeRatios, so entry i is the ratio
	/// for JumpMapItemType i.
	/// </summary>
	private static readonly string[] cItemTypeRatioColumnNames = new string[]
	{
		"스프링 발생 비율",
		"슬로우 발생 비율",
		"콤보 UP 발생 비율",
		"콤보 부스트 발생 비율",
		"무적 발생 비율",
		"점프 부스트 발생 비율",
	};
	private static readonly string cSpringDurationTimeColumnName = "스프링 지속 시간";
	private static readonly string cSpringChangeRangeColumnName = "스프링 변화 범위";
	private static readonly string cSlowDurationTimeColumnName = "슬로우 지속 시간";
	private static readonly string cSlowSpeedDownScaleColumnName = "슬로우 성능 ratio";
	private static readonly string cComboUpMinColumnName = "콤보 UP 수치 MIN";
	private static readonly string cComboUpMaxColumnName = "콤보 UP 수치 MAX";
	private static readonly string cComboBoostDurationTimeColumnName = "콤보 부스트 지속 시간";
	private static readonly string cComboBoostValueColumnName = "콤보 부스트 수치";
	private static readonly string cBarrierDurationTimeColumnName = "무적 지속 시간";
	private static readonly string cJumpBoostDurationTimeColumnName = "점프 부스트 지속 시간";
	private static readonly string cJumpBoostScaleColumnName = "점프 부스트 성능 ratio";

	private static JumpMapItemSpecTable sInstance = null;
	private static ICSVLoader sCSVLoader = null;

	private CSVObject mCSVObject;


	/// <summary>
	/// Starts from the configured default balance, which Load may replace with 0.
	/// </summary>
	public JumpMapItemSpecTable()
	{
		aBalanceNo = GameConfig.@get.aDefaultBalanceNo;
		Load();
	}

	public static JumpMapItemSpecTable	@get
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

	public int	aBalanceNo { get; private set; }
	public JumpMapItemSpec[] aSpecs { get; private set; }
	public int aLastSpecIdx { get; private set; }


	public static void CreateSingleton()
	{
		if (sInstance == null)
		{
			sInstance = new JumpMapItemSpecTable();
		}
	}

	/// <summary>
	/// Makes two passes over the rows: the first counts rows to size aSpecs, and the second fills
	/// it.
	/// </summary>
	public void Load()
	{
		mCSVObject = new CSVObject();

		string csvText = (sCSVLoader == null) ? null : sCSVLoader.LoadCSVText(cCSVTablePath);
		// A null or empty result from the loader, or no loader at all, falls back to the bundled
		// table.
		if (string.IsNullOrEmpty(csvText))
		{
			csvText = Asset.LoadText(Config.@get.GetStringValue("TablesBundle"), cCSVTablePath);
		}
		mCSVObject.LoadCSV(csvText);

		int rowNum = mCSVObject.RowNum;
		int defaultNum = 0;
		int balanceNum = 0;
		int i, balanceNo;
		for (i = 0; i < rowNum; i++)
		{
			CSVRow row = mCSVObject.GetRow(i);
			// Rows whose balance cell does not parse as an int are left out of both counts.
			if (!row.TryIntValue(cBalanceNoColumnName, out balanceNo))
			{
				continue;
			}

			if (balanceNo == 0)
			{
				defaultNum++;
			}
			else if (balanceNo == aBalanceNo)
			{
				balanceNum++;
			}
		}

		int finalRowNum;
		// For example, with aBalanceNo 3 and balance cells 0, 0, 3, one spec is built. With no row
		// of balance 3, aBalanceNo becomes 0 and two specs are built from the default rows.
		if (balanceNum > 0)
		{
			finalRowNum = balanceNum;
		}
		else
		{
			aBalanceNo = 0;
			finalRowNum = defaultNum;
		}

		JumpMapItemSpec._SetUpStaticProperty();

		aSpecs = new JumpMapItemSpec[finalRowNum];
		// With zero matching rows, aSpecs is empty and this is -1.
		aLastSpecIdx = finalRowNum - 1;

		int specIdx = 0;
		for (i = 0; i < rowNum; i++)
		{
			CSVRow row = mCSVObject.GetRow(i);
			// Only rows equal to the balance chosen above are taken, so specIdx ends at exactly
			// finalRowNum.
			int specBalanceNo = row.GetIntValue(cBalanceNoColumnName);
			if (specBalanceNo != aBalanceNo)
			{
				continue;
			}

			aSpecs[specIdx] = _LoadSpec(row, specIdx);
			specIdx++;
		}

		// The parsed CSV is released once the specs hold copies of the values.
		mCSVObject.UnloadCSV();
		mCSVObject = null;
	}

	/// <summary>
	/// Changes the balance number and reloads; if that number has no rows, the result falls back to
	/// balance 0.
	/// </summary>
	public void	LoadBalance(int pBalanceNo)
	{
		aBalanceNo = pBalanceNo;
		Load();
	}


	string _OnParsingLogPrefix(string pRowInfo)
	{
		return string.Format("JumpMapItemSpecTable[{0}]", pRowInfo);
	}

	JumpMapItemSpec _LoadSpec(CSVRow pCSVRow, int pRowIdx)
	{
		JumpMapItemSpec spec = new JumpMapItemSpec();

		// Parse messages for this row are tagged with the spec index through _OnParsingLogPrefix.
		pCSVRow.SetParsingLogPrefix(_OnParsingLogPrefix, pRowIdx.ToString());

		spec.aIdx = pRowIdx;
		spec.aBalanceNo = pCSVRow.GetIntValue(cBalanceNoColumnName);
		// The value is scaled by 1000 and divided by the configured height scale in integer math;
		// for example, 5000 with scale 2000 gives 2500.
		spec.aHeight = pCSVRow.GetMilliIntValue(cHeightColumnName) * 1000 / GameConfig.@get.aJumpHeightScale;
		spec.aItemDropProb = pCSVRow.GetPercentIntValue(cItemDropProbColumnName);
		// The sum must be rebuilt here because GetRandomItemType draws against it.
		spec.mItemTypeRatioSum = 0;
		for (int i = 0; i <= (int)JumpMapItemType.StaticItemCount; i++)
		{
			spec.aItemTypeRatios[i] = pCSVRow.GetIntValue(cItemTypeRatioColumnNames[i]);
			spec.mItemTypeRatioSum += spec.aItemTypeRatios[i];
		}

		spec.aSpringDurationTime = pCSVRow.GetMilliIntValue(cSpringDurationTimeColumnName);
		spec.aSpringChangeRange = pCSVRow.GetMilliIntValue(cSpringChangeRangeColumnName) * 1000 / GameConfig.@get.aJumpHeightScale;
		spec.aSlowDurationTime = pCSVRow.GetMilliIntValue(cSlowDurationTimeColumnName);
		spec.aSlowSpeedDownScale = pCSVRow.GetMilliIntValue(cSlowSpeedDownScaleColumnName);
		spec.aComboUpMin = pCSVRow.GetIntValue(cComboUpMinColumnName);
		spec.aComboUpMax = pCSVRow.GetIntValue(cComboUpMaxColumnName);
		spec.aComboBoostDurationTime = pCSVRow.GetMilliIntValue(cComboBoostDurationTimeColumnName);
		spec.aComboBoostValue = pCSVRow.GetIntValue(cComboBoostValueColumnName);
		spec.aBarrierDurationTime = pCSVRow.GetMilliIntValue(cBarrierDurationTimeColumnName);
		spec.aJumpBoostDurationTime = pCSVRow.GetMilliIntValue(cJumpBoostDurationTimeColumnName);
		float jumpBoostScale = pCSVRow.GetFloatValue(cJumpBoostScaleColumnName);
		// Stored as the square root times 1000, truncated; for example, 4.0 gives 2000 and 2.25
		// gives 1500.
		spec.aJumpBoostScale = (int)(Mathf.Sqrt(jumpBoostScale) * 1000);

		return spec;
	}
}
