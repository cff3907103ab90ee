/*
 * Loads the cash-store item table from CSV into a lazily created singleton, keeping each accepted
 * row as a JumpShopItemSpec with spec number, name, gold amount and cash price. Load reads the CSV
 * text and counts rows whose spec number and name both parse, then sizes aSpecs from that count. A
 * second pass fills the array and builds number-to-index and name-to-index dictionaries. Lookups
 * go through those dictionaries, and LoadAllSpecs fills any empty slots before releasing the CSV
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class JumpShopItemSpec
{
	public JumpShopItemSpec()
	{
	}

	/// Idx
	public int		aIdx			{ get; internal set; }

	/// BalanceNumber
	public int		aBalanceNo		{ get; internal set; }
	
	/// SpecNumber
	public int		aSpecNo			{ get; internal set; }
	
	/// SpecName
	public string	aSpecName		{ get; internal set; }

	/// GoldAmount
	public int		aGoldAmount		{ get; internal set; }
	
	/// CashPrice
	public int		aCashPrice		{ get; internal set; }
	
	//--------------------------------------------------
	public override string ToString()
	{
		// Only index, number and name are printed, for example "JumpShopItemSpec[3]<No=1001
		// Name=X>".
		return string.Format("JumpShopItemSpec[{0}]<No={1} Name={2}>", aIdx, aSpecNo, aSpecName);
	}
	
}


public class JumpShopItemSpecTable
{
	// Filename
	public static readonly string	cCSVTablePath				= "FE_CashStoreCSV";

	/// <summary>
	/// The first read builds the table, which runs Load inside the constructor, so the CSV is
	/// parsed on first access.
	/// </summary>
	public static JumpShopItemSpecTable get
	{
		get
		{
			if(sInstance == null)
			{
				CreateSingleton();
			} // endif
			
			return sInstance;
		}
	} // endget
	
	/// <summary>
	/// This must be assigned before the first access to get if it is to supply the first load,
	/// because it is read only inside Load.
	/// </summary>
	public static ICSVLoader aCSVLoader
	{
		set	{ sCSVLoader	= value; }
		get { return sCSVLoader; }
	}
	
	/// BalanceNo
	public int				aBalanceNo				{ get; private set; }
	
	/// Specs
	public JumpShopItemSpec[]	aSpecs					{ get; private set; }
	/// Number of spec
	public int				aSpecCount				{ get; private set; }

	// Column name
	private static readonly string	cSpecNoColumnName								= "상품 아이디";
	/// <summary>
	/// Column names must match the CSV header cells exactly, or TryIntValue and TryStringValue fail
	/// and the row is skipped.
	/// </summary>
	private static readonly string	cSpecNameColumnName								= "아이템이름";
	private static readonly string	cGoldAmountColumnName							= "골드 수량";
	private static readonly string	cCashPriceColumnName							= "캐시가격(달러)";
	
	private static JumpShopItemSpecTable	sInstance;
	
	private static ICSVLoader		sCSVLoader;
	
	/// <summary>
	/// This is kept after Load so that lookups can rebuild a spec from its row; it is null once
	/// LoadAllSpecs has run.
	/// </summary>
	private CSVObject				mCSVObject;
	
	// Dictionary
	private Dictionary<int, int>	mNoToRowDictionary;
	/// <summary>
	/// Both dictionaries map to a slot in aSpecs, not to a raw CSV row number.
	/// </summary>
	private Dictionary<string,int>	mNameToRowDictionary;
	
	// --------------------------------------------------
	public JumpShopItemSpecTable()
	{
		// The balance is set before Load because Load compares rows against aBalanceNo and may
		// reset it.
		aBalanceNo						= GameConfig.get.aDefaultBalanceNo;
		Load();
	}
	
	// ----------------------------------------------------------------------
	// Singleton

	public static void CreateSingleton()
	{
		// Repeated calls keep the first instance and do not reload it.
		if (null == sInstance)	sInstance = new JumpShopItemSpecTable();
	}
	
	// ----------------------------------------------------------------------
	public void Load()
	{
		mCSVObject					= new CSVObject();
		string		_csvText		= (null != sCSVLoader ? sCSVLoader.LoadCSVText(cCSVTablePath) : null);
		// An external loader that returns null or an empty string falls back to the bundle named
		// by the "TablesBundle" config entry.
		if (null == _csvText || string.Empty == _csvText)	_csvText = Asset.LoadText(Config.get.GetStringValue("TablesBundle"), cCSVTablePath);
		mCSVObject.LoadCSV(_csvText);
		
		// Both dictionaries are rebuilt on each Load, so LoadBalance drops all earlier entries.
		mNoToRowDictionary			= new Dictionary<int, int>();
		mNameToRowDictionary		= new Dictionary<string, int>();

		int			_rowNum					= mCSVObject.RowNum;
		int			_defSpecNum				= 0;
		int			_specNum				= 0;
		for(int rowIndex = 0; rowIndex < _rowNum; ++rowIndex)
		{
			CSVRow	_row					= mCSVObject.GetRow(rowIndex);
			
			// Check value format
			int			_balanceNo			= 0;
			int			_specNo;
			if(false == _row.TryIntValue(cSpecNoColumnName,out _specNo))	continue;
			string		_specName;
			if(false == _row.TryStringValue(cSpecNameColumnName,out _specName))	continue;
			
			if (0 == _balanceNo)
				++_defSpecNum;
			else if (_balanceNo == aBalanceNo)
				++_specNum;
		} // endfor
		
		// When no row matches the requested balance, the table falls back to balance 0 and uses
		// the default row count instead.
		if (_specNum > 0)
		{
			aSpecCount				= _specNum;
		}
		else
		{
			aBalanceNo					= 0;
			aSpecCount				= _defSpecNum;
		} // endif
		
		aSpecs					= new JumpShopItemSpec[aSpecCount];
		
		int			_specIdx				= 0;
		for(int rowIndex = 0; rowIndex < _rowNum; ++rowIndex)
		{
			CSVRow		_row					= mCSVObject.GetRow(rowIndex);
			
			// Check value format
			int			_specNo;
			if(false == _row.TryIntValue(cSpecNoColumnName,out _specNo))	continue;
			string		_specName;
			if(false == _row.TryStringValue(cSpecNameColumnName,out _specName))	continue;
			
			// Dictionary
			if(mNoToRowDictionary.ContainsKey(_specNo))
			{
				Debug.LogError(string.Format("JumpShopItemSpecTable[{0}] duplicate SpecNo '{1}'",_specNo,_specNo));
				continue;
			} // endif
			// The number is recorded before the name is checked.
			mNoToRowDictionary.Add(_specNo,_specIdx);
			if(mNameToRowDictionary.ContainsKey(_specName))
			{
				Debug.LogError(string.Format("JumpShopItemSpecTable[{0}] duplicate Name '{1}'",_specNo,_specName));
				continue;
			} // endif
			mNameToRowDictionary.Add(_specName,_specIdx);
			
			// Load Spec
			aSpecs[_specIdx]		= _LoadSpec(_row,_specIdx);
			++_specIdx;
		}
	}
	
	/// <summary>
	/// This reloads the CSV and replaces aSpecs and both dictionaries. Afterwards aBalanceNo may
	/// read 0 rather than pBalanceNo.
	/// </summary>
	public void LoadBalance(int pBalanceNo)
	{
		aBalanceNo				= pBalanceNo;
		Load();
	}
	
	public void LoadAllSpecs()
	{
		Debug.LogWarning("LoadAllSpecs() is called - " + this);
		
		// A second call returns here, because the CSV object was released by the first.
		if (null == mCSVObject) return;
		
		int			_rowNum					= mCSVObject.RowNum;
		// The loop is bounded by both the row count and the array length, so rows beyond
		// aSpecCount are ignored.
		for(int rowIndex = 0; rowIndex < _rowNum && rowIndex < aSpecs.Length; ++rowIndex)
		{
			if (null == aSpecs[rowIndex])	aSpecs[rowIndex]	= _LoadSpec(mCSVObject.GetRow(rowIndex),rowIndex);
		}
		
		mCSVObject.UnloadCSV();
		mCSVObject = null;
	}
	
	public JumpShopItemSpec	GetSpecByIdx(int pSpedIdx)
	{
		// pSpedIdx must lie from 0 to aSpecCount-1, otherwise the array access throws.
		if (null == aSpecs[pSpedIdx])	aSpecs[pSpedIdx]	= _LoadSpec(mCSVObject.GetRow(pSpedIdx),pSpedIdx);
		
		return	aSpecs[pSpedIdx];
	}
	
	public JumpShopItemSpec	FindSpec(int pSpecNo)
	{
		int		_rowIdx;
		if(mNoToRowDictionary.TryGetValue(pSpecNo,out _rowIdx) == true)
		{
			if (null == aSpecs[_rowIdx])	aSpecs[_rowIdx]	= _LoadSpec(mCSVObject.GetRow(_rowIdx),_rowIdx);
			return					aSpecs[_rowIdx];
		} // endif
		
		// A number with no entry logs an error and returns null.
		Debug.LogError("can't find pSpecNo:" + pSpecNo + " - " + this);	
		return						null;	// not found
	}
	
	public JumpShopItemSpec	FindSpec(string pSpecName)
	{
		int		_rowIdx;
		if(mNameToRowDictionary.TryGetValue(pSpecName,out _rowIdx) == true)
		{
			if (null == aSpecs[_rowIdx])	aSpecs[_rowIdx]	= _LoadSpec(mCSVObject.GetRow(_rowIdx),_rowIdx);
			return					aSpecs[_rowIdx];
		} // endif
		
		Debug.LogError("can't find pSpecName:" + pSpecName + " - " + this);	
		return						null;	// not found
	}

	/// <summary>
	/// This matches FindSpec(string) but returns null silently, for callers that expect misses.
	/// </summary>
	public JumpShopItemSpec	TryFindSpec(string pSpecName)
	{
		int		_rowIdx;
		if(mNameToRowDictionary.TryGetValue(pSpecName,out _rowIdx) == true)
		{
			if (null == aSpecs[_rowIdx])	aSpecs[_rowIdx]	= _LoadSpec(mCSVObject.GetRow(_rowIdx),_rowIdx);
			
			return					aSpecs[_rowIdx];
		} // endif
		
		return						null;	// not found
	}

	// --------------------------------------------------
	private string _OnParsingLogPrefix(string pRowInfo)
	{
		// With the spec name as pRowInfo, this gives "FE_CashStoreCSV[name]".
		return string.Format("{0}[{1}]",cCSVTablePath,pRowInfo);
	}

	private JumpShopItemSpec	_LoadSpec(CSVRow pCSVRow, int pRowIdx)
	{
		JumpShopItemSpec	_spec			= new JumpShopItemSpec();
		
		_spec.aIdx						= pRowIdx;
		_spec.aSpecNo					= pCSVRow.GetIntValue(cSpecNoColumnName);
		_spec.aSpecName					= pCSVRow.GetStringValue(cSpecNameColumnName);
		
		// The prefix is set after the number and name are read, so parse messages for the gold and
		// price columns carry the spec name.
		pCSVRow.SetParsingLogPrefix(_OnParsingLogPrefix,_spec.aSpecName);

		_spec.aGoldAmount				= pCSVRow.GetIntValue(cGoldAmountColumnName);
		_spec.aCashPrice				= pCSVRow.GetIntValue(cCashPriceColumnName);

		return	_spec;
	} // end _LoadSpec

}
