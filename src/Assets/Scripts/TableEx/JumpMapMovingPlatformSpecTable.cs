/*
 * Loads the moving-platform CSV into JumpMapMovingPlatformSpec rows for one balance number, behind
 * a lazily created singleton. It uses the same two-pass balance selection as the item table.
 * Balance 0 rows are the fallback when the requested balance has none. For each row, _LoadSpec
 * reads per-type weights, speeds and prefab locations, and builds one asset key per allowed tile
 * count.
 */
using UnityEngine;

public class JumpMapMovingPlatformSpecTable
{
	public static readonly string cCSVTablePath = "HeightMapMovingPlatformTableCSV";

	private static readonly string cBalanceNoColumnName = "밸런스";
	private static readonly string cHeightColumnName = "거리";
	/// <summary>
	/// These four arrays are parallel: entry i in each belongs to JumpMapPlatformType i, up to
	/// MovingPlatformCount.
	/// </summary>
	private static readonly string[] cMovingPlatformRatioColumnNames = new string[]
	{
		"기본 발판 확률",
		"스프링 확률",
		"진흙 확률",
		"왼쪽 컨베이어 확률",
		"오른쪽 컨베이어 확률",
	};
	private static readonly string[] cMovingPlatformSpeedColumnNames = new string[]
	{
		"기본 발판 이동 속도",
		"스프링 이동 속도",
		"진흙 이동 속도",
		"왼쪽 컨베이어 이동 속도",
		"오른쪽 컨베이어 이동 속도",
	};
	private static readonly string[] cMovingPlatformPrefabBundleColumnNames = new string[]
	{
		"기본 발판 프리팹 번들",
		"스프링 프리팹 번들",
		"진흙 프리팹 번들",
		"왼쪽 컨베이어 프리팹 번들",
		"오른쪽 컨베이어 프리팹 번들",
	};
	private static readonly string[] cMovingPlatformPrefabPathColumnNames = new string[]
	{
		"기본 발판 프리팹 경로",
		"스프링 프리팹 경로",
		"진흙 프리팹 경로",
		"왼쪽 컨베이어 프리팹 경로",
		"오른쪽 컨베이어 프리팹 경로",
	};

	private static JumpMapMovingPlatformSpecTable sInstance = null;
	private static ICSVLoader sCSVLoader = null;

	private CSVObject mCSVObject;


	public JumpMapMovingPlatformSpecTable()
	{
		aBalanceNo = GameConfig.@get.aDefaultBalanceNo;
		Load();
	}

	public static JumpMapMovingPlatformSpecTable	@get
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
	public JumpMapMovingPlatformSpec[] aSpecs { get; private set; }
	public int aLastSpecIdx { get; private set; }


	public static void CreateSingleton()
	{
		if (sInstance == null)
		{
			sInstance = new JumpMapMovingPlatformSpecTable();
		}
	}

	/// <summary>
	/// First pass counts rows to size aSpecs; second pass fills them in CSV order.
	/// </summary>
	public void Load()
	{
		mCSVObject = new CSVObject();

		string csvText = (sCSVLoader == null) ? null : sCSVLoader.LoadCSVText(cCSVTablePath);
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
			// Rows without a parsable balance number are not counted.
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
		// If the requested balance has no rows, aBalanceNo is reset to 0 and the default rows are
		// used instead.
		if (balanceNum > 0)
		{
			finalRowNum = balanceNum;
		}
		else
		{
			aBalanceNo = 0;
			finalRowNum = defaultNum;
		}

		JumpMapMovingPlatformSpec._SetUpMovingProperty();

		aSpecs = new JumpMapMovingPlatformSpec[finalRowNum];
		// This is -1 when no rows match.
		aLastSpecIdx = finalRowNum - 1;

		int specIdx = 0;
		for (i = 0; i < rowNum; i++)
		{
			CSVRow row = mCSVObject.GetRow(i);
			int specBalanceNo = row.GetIntValue(cBalanceNoColumnName);
			if (specBalanceNo != aBalanceNo)
			{
				continue;
			}

			aSpecs[specIdx] = _LoadSpec(row, specIdx);
			specIdx++;
		}

		// The parsed CSV is dropped after all specs are built.
		mCSVObject.UnloadCSV();
		mCSVObject = null;
	}

	/// <summary>
	/// Reloads all specs for a new balance, which may fall back to 0.
	/// </summary>
	public void	LoadBalance(int pBalanceNo)
	{
		aBalanceNo = pBalanceNo;
		Load();
	}


	string _OnParsingLogPrefix(string pRowInfo)
	{
		return string.Format("JumpMapMovingPlatformSpecTable[{0}]", pRowInfo);
	}

	JumpMapMovingPlatformSpec _LoadSpec(CSVRow pCSVRow, int pRowIdx)
	{
		JumpMapMovingPlatformSpec spec = new JumpMapMovingPlatformSpec();

		pCSVRow.SetParsingLogPrefix(_OnParsingLogPrefix, pRowIdx.ToString());

		spec.aIdx = pRowIdx;
		spec.aBalanceNo = pCSVRow.GetIntValue(cBalanceNoColumnName);
		// Integer scaling: milli value times 1000 divided by aJumpHeightScale.
		spec.aHeight = pCSVRow.GetMilliIntValue(cHeightColumnName) * 1000 / GameConfig.@get.aJumpHeightScale;
		spec.mMovingPlatformRatioSum = 0;
		for (int i = 0; i < (int)JumpMapPlatformType.MovingPlatformCount; i++)
		{
			spec.aMovingPlatformRatios[i] = pCSVRow.GetIntValue(cMovingPlatformRatioColumnNames[i]);
			// The running sum becomes the bound for GetRandomMovingPlatformType.
			spec.mMovingPlatformRatioSum += spec.aMovingPlatformRatios[i];

			spec.aMovingPlatformSpeeds[i] = pCSVRow.GetMilliIntValue(cMovingPlatformSpeedColumnNames[i]);

			// One key is built per tile count from the minimum to the maximum inclusive. The count
			// is appended to the prefab path, so a path ending in Tile with count 3 resolves to
			// Tile3.
			for (int tileCount = GameConfig.@get.aPlatformTileCountMin; tileCount <= GameConfig.@get.aPlatformTileCountMax; tileCount++)
			{
				spec.aMovingPlatformAssetKeys[i, tileCount] = AssetManager.@get.CreateAssetKey(
					pCSVRow.GetStringValue(cMovingPlatformPrefabBundleColumnNames[i]),
					pCSVRow.GetStringValue(cMovingPlatformPrefabPathColumnNames[i]) + tileCount.ToString());
			}
		}

		return spec;
	}
}
