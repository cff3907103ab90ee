/*
 * Builds platform-generation specs from CSV text, with one JumpMapPlatformSpec for each row whose
 * balance number matches the selected balance. The static accessor creates and loads the table on
 * first use, and the constructor starts from the config's default balance. Load counts the
 * matching rows first. If the requested balance has no rows, it falls back to balance 0 rows, then
 * sizes aSpecs and fills it in row order through _LoadSpec. _LoadSpec reads the type ratios,
 * tile-count ratios, prefab asset keys and scaled distances from one row. A loader assigned
 * through aCSVLoader supplies the CSV text; otherwise, or when that text is empty, the text comes
 * from the tables bundle.
 */
using UnityEngine;

public class JumpMapPlatformSpecTable 
{
	public static readonly string cCSVTablePath = "HeightMapPlatformTableCSV";

	/// <summary>
	/// Returns the shared table, creating and loading it on first access.
	/// </summary>
	public static JumpMapPlatformSpecTable	get
	{
		get
		{
			if(null == sInstance)
			{
				CreateSingleton();
			} // endif
			
			return sInstance;
		}
	}

	/// <summary>
	/// Load reads this only when it runs, so it must be assigned before the first access of get for
	/// the first load to use it.
	/// </summary>
	public static ICSVLoader aCSVLoader
	{
		set
		{
			sCSVLoader	= value;
		}
		get
		{
			return sCSVLoader;
		}
	}

	/// BalanceNo
	public int					aBalanceNo { get; private set; }

	public JumpMapPlatformSpec[]	aSpecs { get; private set; }
	/// <summary>
	/// Always equals aSpecs.Length - 1, so it is -1 when no row matched.
	/// </summary>
	public int					aLastSpecIdx { get; private set; }

	private static readonly string	cBalanceNoColumnName						= "밸런스";
	private static readonly string	cHeightColumnName							= "거리";
	
	/// <summary>
	/// Indexed by JumpMapPlatformType value for each type below Ground_Normal, so the order must
	/// follow that enum.
	/// </summary>
	private static readonly string[]	cStaticPlatformRatioColumnNames			= {"기본 발판 확률", "스프링 확률", "진흙 확률", "왼쪽 컨베이어 확률", "오른쪽 컨베이어 확률", "막힘 발판 확률"
																				  , "회전판 확률", "슈퍼 스프링 확률"};
	/// <summary>
	/// Each column name is built as prefix + tile count + postfix, one column per tile count and
	/// type.
	/// </summary>
	private static readonly string[]	cPlatformTileCountPrefixs				= { "기본 발판 ", "스프링 ", "진흙 ", "왼쪽 컨베이어 ", "오른쪽 컨베이어 ", "막힘 발판 ", "회전판 ", "슈퍼 스프링 " };
	private static readonly string		cTileCountPostfix						= "칸 확률";
	
	/// <summary>
	/// This array has one more entry than the ratio columns so that the last entry can be read at
	/// index Ground_Normal. Entries 5 to 7 reuse the first type's column names.
	/// </summary>
	private static readonly string[]	cStaticPlatformPrefabBundleColumnNames	= {"기본 발판 프리팹 번들", "스프링 프리팹 번들", "진흙 프리팹 번들", "왼쪽 컨베이어 프리팹 번들", "오른쪽 컨베이어 프리팹 번들"
																				  , "기본 발판 프리팹 번들", "기본 발판 프리팹 번들", "기본 발판 프리팹 번들", "지면 프리팹 번들"};
	private static readonly string[]	cStaticPlatformPrefabPathColumnNames	= {"기본 발판 프리팹 경로", "스프링 프리팹 경로", "진흙 프리팹 경로", "왼쪽 컨베이어 프리팹 경로", "오른쪽 컨베이어 프리팹 경로"
																				  , "기본 발판 프리팹 경로", "기본 발판 프리팹 경로", "기본 발판 프리팹 경로", "지면 프리팹 경로"};
	
	private static readonly string		cMovingPlatformRatioColumnName				= "이동 발판 확률";
	
	private static readonly string		cConveyerSpeedColumnName				= "컨베이어 속도";

	private static readonly string		cMudMoveBonusPercentColumnName			= "진흙 이동 배율";
	private static readonly string		cMudJumpBonusPercentColumnName			= "진흙 점프 배율";
	
	private static readonly string		cSpringJumpBonusPercentColumnName		= "스프링 점프 배율";	
	
	private static readonly string		cNextPlatformXDistanceMinColumnName		= "발판 X축 거리 최소";
	private static readonly string		cNextPlatformXDistanceMaxColumnName		= "발판 X축 거리 최대";
	private static readonly string		cNextPlatformHeightMinColumnName		= "가까운 높이";
	private static readonly string		cNextPlatformHeightMaxColumnName		= "먼 높이";
	
	// Speed Scale Column
	private static readonly string		cSpeedScaleCorrectionColumnName			= "DAMP/M";
	
	private static JumpMapPlatformSpecTable		sInstance = null;
	
	private static ICSVLoader					sCSVLoader = null;
	
	private CSVObject			mCSVObject;
	
	// --------------------------------------------------
	public JumpMapPlatformSpecTable()
	{
		// The balance must be set before Load, because Load keeps only rows with this balance
		// number.
		aBalanceNo						= GameConfig.get.aDefaultBalanceNo;
		Load();
	}
	
	// ----------------------------------------------------------------------
	// Singleton

	public static void CreateSingleton()
	{
		if (null == sInstance)	sInstance = new JumpMapPlatformSpecTable();
	}
	
	// ----------------------------------------------------------------------
	public void Load()
	{
		mCSVObject					= new CSVObject();
		string		_csvText		= (null != sCSVLoader ? sCSVLoader.LoadCSVText(cCSVTablePath) : null);
		// Null or empty text from the loader, or having no loader at all, falls back to the bundle
		// named by the "TablesBundle" config value.
		if (null == _csvText || string.Empty == _csvText)	_csvText = Asset.LoadText(Config.get.GetStringValue("TablesBundle"), cCSVTablePath);
		mCSVObject.LoadCSV(_csvText);
		
		int			_rowNum					= mCSVObject.RowNum;
		int			_defSpecNum				= 0;
		int			_specNum				= 0;
		// This first pass only counts rows so the array can be sized; rows whose balance cell does
		// not parse as an int are skipped.
		for(int rowIndex = 0; rowIndex < _rowNum; ++rowIndex)
		{
			CSVRow	_row					= mCSVObject.GetRow(rowIndex);
			int _balanceNo;
			if (!_row.TryIntValue(cBalanceNoColumnName, out _balanceNo))	continue;
			
			if (0 == _balanceNo)
				++_defSpecNum;
			else if (_balanceNo == aBalanceNo)
				++_specNum;
		} // endfor
		
		// If the requested balance has no rows, aBalanceNo is reset to 0 so the second pass
		// collects the default rows. For example, requesting 5 with rows of balance 0, 0 and 3
		// gives _specNum 0, so two default specs are loaded.
		int			_realSpecNum			= 0;
		if (_specNum > 0)
			_realSpecNum				= _specNum;
		else
		{
			aBalanceNo					= 0;
			_realSpecNum				= _defSpecNum;
		} // endif

		// The static setup runs before any spec is built.
		JumpMapPlatformSpec._SetUpStaticProperty();
		
		aSpecs					= new JumpMapPlatformSpec[_realSpecNum];
		aLastSpecIdx				= _realSpecNum - 1;
		
		int			_specIdx				= 0;
		for(int rowIndex = 0; rowIndex < _rowNum; ++rowIndex)
		{
			CSVRow					_row					= mCSVObject.GetRow(rowIndex);
			// Matching rows are taken in table order, so aSpecs[i] is the i-th matching row and
			// its index is passed as the spec index.
			int	_balanceNo	= _row.GetIntValue(cBalanceNoColumnName);
			if (_balanceNo == aBalanceNo)
			{
				aSpecs[_specIdx] = _LoadSpec(_row, _specIdx);
				++_specIdx;
			} // endif
		}
		
		// The parsed CSV is dropped after use; each later Load call creates a new one.
		mCSVObject.UnloadCSV();
		mCSVObject				= null;
	}

	/// <summary>
	/// This replaces aSpecs with a freshly loaded array for the given balance, which may fall back
	/// to 0.
	/// </summary>
	public void LoadBalance(int pBalanceNo)
	{
		aBalanceNo				= pBalanceNo;
		Load();
	}
	
	private string _OnParsingLogPrefix(string pRowInfo)
	{
		return string.Format("JumpMapPlatformSpecTable[{0}]", pRowInfo);
	}
	
	private JumpMapPlatformSpec _LoadSpec(CSVRow pCSVRow, int pRowIdx)
	{
		JumpMapPlatformSpec _spec		= new JumpMapPlatformSpec();
		
		// The log prefix carries the spec index, not the CSV row index.
		pCSVRow.SetParsingLogPrefix(_OnParsingLogPrefix, pRowIdx.ToString());

		_spec.aIdx						= pRowIdx;
		_spec.aBalanceNo				= pCSVRow.GetIntValue(cBalanceNoColumnName);
		
		// The value is read in thousandths, multiplied by 1000 and divided by the jump height
		// scale, with truncation. For example, 2500 with a scale of 500 gives 5000.
		_spec.aHeight					= pCSVRow.GetMilliIntValue(cHeightColumnName) * 1000 / GameConfig.get.aJumpHeightScale;
		
		_spec.mStaticPlatformRatioSum					= 0;
		// Every type below Ground_Normal is read here; the ground keys are set after the loop.
		for(int _type = 0; _type < (int)JumpMapPlatformType.Ground_Normal; ++_type)
		{
			_spec.aStaticPlatformRatios[_type]				= pCSVRow.GetIntValue(cStaticPlatformRatioColumnNames[_type]);
			_spec.mStaticPlatformRatioSum					+= _spec.aStaticPlatformRatios[_type];
			
			_spec.mPlatformTileCountRatioSums[_type]		= 0;
			
			for(int _tileCount = GameConfig.get.aPlatformTileCountMin; _tileCount <= GameConfig.get.aPlatformTileCountMax; ++_tileCount)
			{
				string				_tileCountColumnName			= cPlatformTileCountPrefixs[_type] + _tileCount.ToString() + cTileCountPostfix;
				// The column index is offset by the minimum tile count, so with a minimum of 1 and
				// a maximum of 4, counts 1 to 4 land at indexes 0 to 3.
				_spec.aPlatformTileCountRatios[_type, _tileCount - GameConfig.get.aPlatformTileCountMin]
					= pCSVRow.GetIntValue(_tileCountColumnName);
				_spec.mPlatformTileCountRatioSums[_type]		+= _spec.aPlatformTileCountRatios[_type, _tileCount - GameConfig.get.aPlatformTileCountMin];
			} // endfor
			
			for(int _tileCount = GameConfig.get.aPlatformTileCountMin; _tileCount <= GameConfig.get.aPlatformTileCountMax; ++_tileCount)
			{
				string		_bundleName		= pCSVRow.GetStringValue(cStaticPlatformPrefabBundleColumnNames[_type]);
				
				string		_prefabPostfix;
				string		_prefabName;
				// Types from Clean_MudMove to Mud_RightMove use the first path column plus the
				// tile count, "_" and the enum name. Even counts get separate A (Up) and B (Down)
				// prefabs, while odd counts use one prefab for both. For example, path "P" with
				// tile count 4 gives "P4_<name>A" and "P4_<name>B".
				if (_type >= (int)JumpMapPlatformType.Clean_MudMove && _type <= (int)JumpMapPlatformType.Mud_RightMove)
				{
					_prefabPostfix			= pCSVRow.GetStringValue(cStaticPlatformPrefabPathColumnNames[0]) + _tileCount.ToString();
					_prefabPostfix			+= "_" + (JumpMapPlatformType)_type;

					if (0 == _tileCount % 2)
					{
						_prefabName			= _prefabPostfix + "A";
						// Unlike the ratio table, the asset key array is indexed by the raw tile
						// count with no minimum offset.
						_spec.aStaticPlatformAssetKeys[(int)JumpMapPlatformSpec.PrefabNamePart.Up, _type, _tileCount]
													= AssetManager.get.CreateAssetKey(_bundleName, _prefabName);
						_prefabName			= _prefabPostfix + "B";
						_spec.aStaticPlatformAssetKeys[(int)JumpMapPlatformSpec.PrefabNamePart.Down, _type, _tileCount]
													= AssetManager.get.CreateAssetKey(_bundleName, _prefabName);
					}
					else
					{
						_prefabName			= _prefabPostfix;
						_spec.aStaticPlatformAssetKeys[(int)JumpMapPlatformSpec.PrefabNamePart.Up, _type, _tileCount]
												= AssetManager.get.CreateAssetKey(_bundleName, _prefabName);
						_spec.aStaticPlatformAssetKeys[(int)JumpMapPlatformSpec.PrefabNamePart.Down, _type, _tileCount]	
												= AssetManager.get.CreateAssetKey(_bundleName, _prefabName);
					} // endif
				}
				else
				{
					_prefabPostfix			= pCSVRow.GetStringValue(cStaticPlatformPrefabPathColumnNames[_type]) + _tileCount.ToString();
					_spec.aStaticPlatformAssetKeys[(int)JumpMapPlatformSpec.PrefabNamePart.Up, _type, _tileCount]
											= AssetManager.get.CreateAssetKey(_bundleName, _prefabPostfix);
					_spec.aStaticPlatformAssetKeys[(int)JumpMapPlatformSpec.PrefabNamePart.Down, _type, _tileCount]
											= AssetManager.get.CreateAssetKey(_bundleName, _prefabPostfix);
				} // endif
			} // endfor
		}
		
		// The ground gets a single key at tile-count index 0, used for both Up and Down.
		_spec.aStaticPlatformAssetKeys[(int)JumpMapPlatformSpec.PrefabNamePart.Up, (int)JumpMapPlatformType.Ground_Normal, 0]
									= AssetManager.get.CreateAssetKey(
										pCSVRow.GetStringValue(cStaticPlatformPrefabBundleColumnNames[(int)JumpMapPlatformType.Ground_Normal])
										, pCSVRow.GetStringValue(cStaticPlatformPrefabPathColumnNames[(int)JumpMapPlatformType.Ground_Normal]));
		_spec.aStaticPlatformAssetKeys[(int)JumpMapPlatformSpec.PrefabNamePart.Down, (int)JumpMapPlatformType.Ground_Normal, 0]
									= AssetManager.get.CreateAssetKey(
										pCSVRow.GetStringValue(cStaticPlatformPrefabBundleColumnNames[(int)JumpMapPlatformType.Ground_Normal])
										, pCSVRow.GetStringValue(cStaticPlatformPrefabPathColumnNames[(int)JumpMapPlatformType.Ground_Normal]));
		
		int	_movingPlatformRatio				= pCSVRow.GetIntValue(cMovingPlatformRatioColumnName);
		// The moving share is in units of 1/10000 of all ratios. With a moving ratio of 20 and a
		// static sum of 80, this gives 20 * 10000 / 100 = 2000. The long product keeps the
		// multiplication from overflowing int.
		_spec.aMovingPlatformProb				= (int)(_movingPlatformRatio * 10000L / (_movingPlatformRatio + _spec.mStaticPlatformRatioSum));
		
		_spec.aConveyerSpeed					= pCSVRow.GetMilliIntValue(cConveyerSpeedColumnName);
		
		// Percent columns are read through GetCentiIntValue, while distances and speeds use
		// GetMilliIntValue.
		_spec.aMudMoveBonusPercent				= pCSVRow.GetCentiIntValue(cMudMoveBonusPercentColumnName);
		_spec.aMudJumpBonusPercent				= pCSVRow.GetCentiIntValue(cMudJumpBonusPercentColumnName);
		
		_spec.aSpringJumpBonusPercent			= pCSVRow.GetCentiIntValue(cSpringJumpBonusPercentColumnName);

		_spec.aNextPlatformXDistanceMin			= pCSVRow.GetMilliIntValue(cNextPlatformXDistanceMinColumnName);
		_spec.aNextPlatformXDistanceMax			= pCSVRow.GetMilliIntValue(cNextPlatformXDistanceMaxColumnName);
		// Both height bounds use the same milli-to-scale conversion as aHeight, so they stay in
		// the same units.
		_spec.aNextPlatformHeightMin			= pCSVRow.GetMilliIntValue(cNextPlatformHeightMinColumnName) * 1000 / GameConfig.get.aJumpHeightScale;
		_spec.aNextPlatformHeightMax			= pCSVRow.GetMilliIntValue(cNextPlatformHeightMaxColumnName) * 1000 / GameConfig.get.aJumpHeightScale;

		_spec.aSpeedScaleCorrection				= pCSVRow.GetMilliIntValue(cSpeedScaleCorrectionColumnName);
		
		return	_spec;
	}
}
