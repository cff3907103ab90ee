/*
 * Builds the jump-skill spec table from a CSV text, read through an optional static loader or, if
 * that yields nothing, from the tables bundle. Load makes two passes over the rows. The first
 * counts the rows for the chosen balance number and the rows for balance 0, and picks one set. The
 * second fills aSpecs and the SpecNo, name and row lookups from the rows of that set only.
 * FindSpec and GetSpecByIdx return cached specs and build any missing entry from the still-held
 * CSV rows. LoadAllSpecs fills any gaps and then releases the CSV, so later lookups can't read
 * rows any more.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/*****************************************************************************
* 
* JumpSkillSpecTable - SkillTableCSV.csv
* 
******************************************************************************/
public class JumpSkillSpecTable
{
    /// <summary>
    /// Used both as the key handed to the external loader and as the asset path inside the tables
    /// bundle; it also starts every parsing-log prefix.
    /// </summary>
    public static readonly string cCSVTablePath = "SkillTableCSV";

    private static readonly string cBalanceNoColumnName = "밸런스";
    private static readonly string cSpecNoColumnName = "스킬 No";
    private static readonly string cSpecNameColumnName = "이름";
    private static readonly string cLabelKeyColumnName = "레이블 키";
    private static readonly string cDescKeyColumnName = "설명 키";
    private static readonly string cActivationTypeColumnName = "활성화 타입";
    private static readonly string cMovementTypeColumnName = "이동 타입";
    private static readonly string cIsCutsceneColumnName = "컷씬 연출";

    /* Combo Type */
    private static readonly string cComboCountColumnName = "콤보 개수";
    private static readonly string cDurationColumnName = "지속 시간";
    private static readonly string cIsComboUpJumpColumnName = "콤보 증가 여부";

    // effect types
    private static readonly string cEffectFunctionColumnName = "효과";
    /// <summary>
    /// Generic effect value columns; each effect function reads its own meaning from them by
    /// position, so the order here matters.
    /// </summary>
    private static readonly string[] cEffectValueColumnNames =
    {
        "효과 수치 1",
        "효과 수치 2",
        "효과 수치 3",
        "효과 수치 4",
        "효과 수치 5",
    };

    private static readonly string cEffectTimeColumnName = "효과 시간";
    /// <summary>
    /// Ten interval columns read in order into SkillJumpParam.aJumpUpIntervalTimes; adding an entry
    /// here grows that array.
    /// </summary>
    private static readonly string[] cIntervalTimeColumnNames =
    {
        "간격 1",
        "간격 2",
        "간격 3",
        "간격 4",
        "간격 5",
        "간격 6",
        "간격 7",
        "간격 8",
        "간격 9",
        "간격 10",
    };

    // Visual Description
    private static readonly string cVisualHandlerNameColumnName = "연출 타입";
    private static readonly string cPreActivationDelayColumnName = "활성 전 딜레이";
    private static readonly string cPostActivationDelayColumnName = "활성 후 딜레이";
    private static readonly string cCastingFxBundleColumnName = "캐스팅 이펙트 번들";
    private static readonly string cCastingFxPathColumnName = "캐스팅 이펙트 경로";
    private static readonly string cCastingSoundKeyColumnName = "캐스팅 사운드";
    private static readonly string cActivationFxBundleColumnName = "발동 이펙트 번들";
    private static readonly string cActivationFxPathColumnName = "발동 이펙트 경로";
    private static readonly string cActivationSoundKeyColumnName = "발동 사운드";
    private static readonly string cIconBundleColumnName = "아이콘 번들";
    private static readonly string cIconPathColumnName = "아이콘 경로";

    private static JumpSkillSpecTable sInstance = null;
    /// <summary>
    /// Created lazily on first read; the constructor stays public, so other instances with their
    /// own state can still exist.
    /// </summary>
    public static JumpSkillSpecTable get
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

    /// <summary>
    /// Checked on every Load; set it before the first access to get if the table text should come
    /// from somewhere other than the bundle.
    /// </summary>
    private static ICSVLoader sCSVLoader = null;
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

    private CSVObject mCSVObject;
    /// <summary>
    /// Row-based maps: SpecNo and name each lead to a CSV row index, and mRowToSpecIdxDictionary
    /// turns that row index into a position in aSpecs. Only rows kept by Load's second pass appear
    /// in them.
    /// </summary>
    private Dictionary<int, int> mSpecNoToRowDictionary;
    private Dictionary<string, int> mNameToRowDictionary;
    private Dictionary<int, int> mRowToSpecIdxDictionary;
    private Dictionary<string, JumpSkillActivationType> mSkillActivationTypeDictionary;
    private Dictionary<string, JumpSkillMovementType> mSkillMovementTypeDictionary;
    private Dictionary<string, JumpSkillEffectFunction> mEffectFunctionDictionary;

    /// <summary>
    /// Starts from the game's default balance number; Load may then reset it to 0 if no row carries
    /// that balance.
    /// </summary>
    public JumpSkillSpecTable()
    {
        aBalanceNo = GameConfig.get.aDefaultBalanceNo;
        Load();
    }

    public int aBalanceNo
    {
        get;
        private set;
    }

    /// <summary>
    /// Sized by Load to the number of rows for the selected balance; FindSpec and GetSpecByIdx fill
    /// any entry still null on demand.
    /// </summary>
    public JumpSkillSpec[] aSpecs
    {
        get;
        private set;
    }

    public int aSpecCount
    {
        get;
        private set;
    }

    public static void CreateSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new JumpSkillSpecTable();
        }
    }

    /// <summary>
    /// Rebuilds all state from scratch, so calling it again drops earlier specs and lookups. The
    /// enum-name maps are rebuilt here too, because _LoadSpec and the Parse methods depend on them.
    /// </summary>
    public void Load()
    {
        mCSVObject = new CSVObject();

        // A null or empty result from the override loader falls through to the bundle load below.
        string lCSVText = (sCSVLoader == null) ? null : sCSVLoader.LoadCSVText(cCSVTablePath);
        if (string.IsNullOrEmpty(lCSVText))
        {
            lCSVText = Asset.LoadText(Config.get.GetStringValue("TablesBundle"), cCSVTablePath);
        }

        mCSVObject.LoadCSV(lCSVText, 0);

        // type dictionary
        JumpSkillSpec.SetUpStaticProperty();
        mSkillActivationTypeDictionary = new Dictionary<string, JumpSkillActivationType>();
        foreach (JumpSkillActivationType lSkillActivationType in Enum.GetValues(typeof(JumpSkillActivationType)))
        {
            mSkillActivationTypeDictionary.Add(lSkillActivationType.ToString(), lSkillActivationType);
        }

        mSkillMovementTypeDictionary = new Dictionary<string, JumpSkillMovementType>();
        foreach (JumpSkillMovementType lSkillMovementType in Enum.GetValues(typeof(JumpSkillMovementType)))
        {
            mSkillMovementTypeDictionary.Add(lSkillMovementType.ToString(), lSkillMovementType);
        }

        mEffectFunctionDictionary = new Dictionary<string, JumpSkillEffectFunction>();
        foreach (JumpSkillEffectFunction lEffectFunction in Enum.GetValues(typeof(JumpSkillEffectFunction)))
        {
            mEffectFunctionDictionary.Add(lEffectFunction.ToString(), lEffectFunction);
        }

        // dictionary
        mSpecNoToRowDictionary = new Dictionary<int, int>();
        mNameToRowDictionary = new Dictionary<string, int>();
        mRowToSpecIdxDictionary = new Dictionary<int, int>();

        // First pass counts only. Rows without a parsable balance, SpecNo or name are skipped in
        // both passes, so the count and the fill agree on which rows are valid.
        int lRowNum = mCSVObject.RowNum;
        int lDefaultCount = 0;
        int lCurrentCount = 0;
        for (int lRowIdx = 0; lRowIdx < lRowNum; ++lRowIdx)
        {
            CSVRow lCSVRow = mCSVObject.GetRow(lRowIdx);

            int lBalanceNo = 0;
            if (!lCSVRow.TryIntValue(cBalanceNoColumnName, out lBalanceNo, 0))
            {
                continue;
            }
            // Rows for any other balance are ignored; balance 0 rows act as the default set.
            if ((lBalanceNo != 0) && (lBalanceNo != aBalanceNo))
            {
                continue;
            }

            int lSpecNo = 0;
            if (!lCSVRow.TryIntValue(cSpecNoColumnName, out lSpecNo, 0))
            {
                continue;
            }

            string lSpecName = string.Empty;
            if (!lCSVRow.TryStringValue(cSpecNameColumnName, out lSpecName, string.Empty))
            {
                continue;
            }

            if (lBalanceNo == 0)
            {
                ++lDefaultCount;
            }
            else if (lBalanceNo == aBalanceNo)
            {
                ++lCurrentCount;
            }
        }

        // set BalanceNo, SpecCount by balance
        if (lCurrentCount > 0)
        {
            // If any row matches the current balance, only those rows are used and the defaults
            // are not mixed in. Example: aBalanceNo 3, with five rows at balance 0, two at 3 and
            // four at 7, gives aSpecCount 2. With no balance-3 rows, aBalanceNo becomes 0 and the
            // five default rows are loaded.
            aSpecCount = lCurrentCount;
        }
        else
        {
            aBalanceNo = 0;
            aSpecCount = lDefaultCount;
        }

        // load CSV Row data
        aSpecs = new JumpSkillSpec[aSpecCount];
        int lSpecIdx = 0;
        for (int lRowIdx = 0; lRowIdx < lRowNum; ++lRowIdx)
        {
            CSVRow lCSVRow = mCSVObject.GetRow(lRowIdx);

            int lBalanceNo = 0;
            if (!lCSVRow.TryIntValue(cBalanceNoColumnName, out lBalanceNo, 0))
            {
                continue;
            }
            // Exact match only. After the fallback above aBalanceNo is 0 here, so this picks
            // either the current-balance rows or the default rows, never both.
            if (lBalanceNo != aBalanceNo)
            {
                continue;
            }

            int lSpecNo = 0;
            if (!lCSVRow.TryIntValue(cSpecNoColumnName, out lSpecNo, 0))
            {
                continue;
            }

            string lSpecName = string.Empty;
            if (!lCSVRow.TryStringValue(cSpecNameColumnName, out lSpecName, string.Empty))
            {
                continue;
            }

            // SpecNo must be unique within the selected balance; a repeated SpecNo is logged and
            // the row is skipped.
            if (mSpecNoToRowDictionary.ContainsKey(lSpecNo) == true)
            {
                Debug.LogError(string.Format("JumpSkillSpecTable[{0}] duplicate SpecNo '{1}'", lSpecNo, lSpecNo));
                continue;
            }
            mSpecNoToRowDictionary.Add(lSpecNo, lRowIdx);

            // Names must also be unique, since FindSpec(string) keys on them.
            if (mNameToRowDictionary.ContainsKey(lSpecName) == true)
            {
                Debug.LogError(string.Format("JumpSkillSpecTable[{0}] duplicate Name '{1}'", lSpecNo, lSpecName));
                continue;
            }
            mNameToRowDictionary.Add(lSpecName, lRowIdx);

            // Every kept row is built right away, so in the normal path aSpecs is already full
            // when Load returns.
            aSpecs[lSpecIdx] = _LoadSpec(lCSVRow, lSpecIdx);
            mRowToSpecIdxDictionary.Add(lRowIdx, lSpecIdx);
            ++lSpecIdx;
        }
    }

    /// <summary>
    /// Changes the balance and reloads everything; if the new balance has no rows, Load falls back
    /// to balance 0 and aBalanceNo reads 0 afterwards.
    /// </summary>
    public void LoadBalance(int pBalanceNo)
    {
        aBalanceNo = pBalanceNo;
        Load();
    }

    /// <summary>
    /// Builds any aSpecs entry that is still null and then unloads the CSV. A second call returns
    /// at once, because mCSVObject is then null.
    /// </summary>
    public void LoadAllSpecs()
    {
        Debug.LogWarning($"LoadAllSpecs() is called - {this}");

        if (mCSVObject == null)
        {
            return;
        }

        int lRowCount = mCSVObject.RowNum;
        for (int lRowIdx = 0; lRowIdx < lRowCount; ++lRowIdx)
        {
            int lSpecIdx;
            // Row indexes not kept by Load have no spec position and are skipped; entries already
            // built are left as they are.
            if (!mRowToSpecIdxDictionary.TryGetValue(lRowIdx, out lSpecIdx) || (aSpecs[lSpecIdx] != null))
            {
                continue;
            }

            aSpecs[lSpecIdx] = _LoadSpec(mCSVObject.GetRow(lRowIdx), lSpecIdx);
        }
        mCSVObject.UnloadCSV();
        mCSVObject = null;
    }

    /// <summary>
    /// The index given here is used both as the aSpecs position and as the CSV row index passed to
    /// GetRow.
    /// </summary>
    public JumpSkillSpec GetSpecByIdx(int pSpedIdx)
    {
        if (aSpecs[pSpedIdx] == null)
        {
            aSpecs[pSpedIdx] = _LoadSpec(mCSVObject.GetRow(pSpedIdx), pSpedIdx);
        }

        return aSpecs[pSpedIdx];
    }

    /// <summary>
    /// Looks up the row by SpecNo, maps that row to its aSpecs position, and builds the entry if it
    /// is still null. It logs an error and returns null when the SpecNo is not in the loaded
    /// balance.
    /// </summary>
    public JumpSkillSpec FindSpec(int pSpecNo)
    {
        int lSpecRowIdx;
        if (mSpecNoToRowDictionary.TryGetValue(pSpecNo, out lSpecRowIdx) == false)
        {
            Debug.LogError("can't find pSpecNo:" + pSpecNo + " - " + this);
            return null;
        }

        int lSpecIdx;
        if (mRowToSpecIdxDictionary.TryGetValue(lSpecRowIdx, out lSpecIdx) == false)
        {
            Debug.LogError("can't find pSpecNo:" + pSpecNo + " - " + this);
            return null;
        }

        if (aSpecs[lSpecIdx] == null)
        {
            aSpecs[lSpecIdx] = _LoadSpec(mCSVObject.GetRow(lSpecRowIdx), lSpecIdx);
        }
        return aSpecs[lSpecIdx];
    }

    /// <summary>
    /// Same path as FindSpec(int), keyed by the exact name text from the name column.
    /// </summary>
    public JumpSkillSpec FindSpec(string pSpecName)
    {
        int lSpecRowIdx;
        if (mNameToRowDictionary.TryGetValue(pSpecName, out lSpecRowIdx) == false)
        {
            Debug.LogError("can't find pSpecName:" + pSpecName + " - " + this);
            return null;
        }

        int lSpecIdx;
        if (mRowToSpecIdxDictionary.TryGetValue(lSpecRowIdx, out lSpecIdx) == false)
        {
            Debug.LogError("can't find pSpecName:" + pSpecName + " - " + this);
            return null;
        }

        if (aSpecs[lSpecIdx] == null)
        {
            aSpecs[lSpecIdx] = _LoadSpec(mCSVObject.GetRow(lSpecRowIdx), lSpecIdx);
        }
        return aSpecs[lSpecIdx];
    }

    /// <summary>
    /// An unknown token is logged and yields Combo, so callers always get a usable value.
    /// </summary>
    public JumpSkillActivationType ParseJumpSkillActivationType(string pToken)
    {
        JumpSkillActivationType lSkillActivationType;
        if (!mSkillActivationTypeDictionary.TryGetValue(pToken, out lSkillActivationType))
        {
            Debug.LogError(string.Format("invalid Type '{0}'", pToken));
            return JumpSkillActivationType.Combo;
        }
        return lSkillActivationType;
    }

    /// <summary>
    /// An unknown token is logged and yields Accelerated.
    /// </summary>
    public JumpSkillMovementType ParseJumpSkillMovementType(string pToken)
    {
        JumpSkillMovementType lSkillMovementType;
        if (!mSkillMovementTypeDictionary.TryGetValue(pToken, out lSkillMovementType))
        {
            Debug.LogError(string.Format("invalid Type '{0}'", pToken));
            return JumpSkillMovementType.Accelerated;
        }
        return lSkillMovementType;
    }

    /// <summary>
    /// An unknown token is logged and yields None.
    /// </summary>
    public JumpSkillEffectFunction ParseJumpSkillEffectFunction(string pToken)
    {
        JumpSkillEffectFunction lEffectFunction;
        if (!mEffectFunctionDictionary.TryGetValue(pToken, out lEffectFunction))
        {
            Debug.LogError(string.Format("invalid EffectFunction '{0}'", pToken));
            return JumpSkillEffectFunction.None;
        }
        return lEffectFunction;
    }


    /// <summary>
    /// Used as the log-prefix formatter for rows, giving e.g. SkillTableCSV[SomeSkill] for a spec
    /// named SomeSkill.
    /// </summary>
    string _OnParsingLogPrefix(string pRowInfo)
    {
        return string.Format("{0}[{1}]", cCSVTablePath, pRowInfo);
    }

    /// <summary>
    /// The index passed in is stored as aIdx; the callers in this class pass the spec's position in
    /// aSpecs. The base columns are read with Get methods, while the effect, sound and asset
    /// columns are read with Try methods or defaults.
    /// </summary>
    JumpSkillSpec _LoadSpec(CSVRow pCSVRow, int pRowIdx)
    {
        JumpSkillSpec lSpec = new JumpSkillSpec();
        lSpec.aIdx = pRowIdx;
        lSpec.aBalanceNo = pCSVRow.GetIntValue(cBalanceNoColumnName);
        lSpec.aSpecNo = pCSVRow.GetIntValue(cSpecNoColumnName);
        lSpec.aSpecName = pCSVRow.GetStringValue(cSpecNameColumnName);
        // Registered right after the name is read, so the row can tag later parse messages with
        // this spec's name.
        pCSVRow.SetParsingLogPrefix(_OnParsingLogPrefix, lSpec.aSpecName);
        lSpec.aLabelKey = pCSVRow.GetStringValue(cLabelKeyColumnName);
        lSpec.aDescKey = pCSVRow.GetStringValue(cDescKeyColumnName);

        string lTypeToken = pCSVRow.GetStringValue(cActivationTypeColumnName);
        JumpSkillActivationType lActivationType;
        if (!mSkillActivationTypeDictionary.TryGetValue(lTypeToken, out lActivationType))
        {
            Debug.LogError(string.Format("SkillTable[{0}] invalid SkillActivationType '{1}'", lSpec.aSpecNo, lTypeToken));
        }
        // When the token is not found, TryGetValue leaves the out value at the enum's default
        // (zero value). That default is stored after the error log instead of leaving the field
        // unset.
        lSpec.aActivationType = lActivationType;

        string lMovementTypeToken = pCSVRow.GetStringValue(cMovementTypeColumnName);
        JumpSkillMovementType lMovementType;
        if (!mSkillMovementTypeDictionary.TryGetValue(lMovementTypeToken, out lMovementType))
        {
            Debug.LogError(string.Format("SkillTable[{0}] invalid SkillMovementType '{1}'", lSpec.aSpecNo, lMovementTypeToken));
        }
        lSpec.aMovementType = lMovementType;

        lSpec.aIsCutscene = pCSVRow.GetBoolValue(cIsCutsceneColumnName);

        // combo type
        lSpec.aComboCount = pCSVRow.GetIntValue(cComboCountColumnName);
        lSpec.aDuration = pCSVRow.GetIntValue(cDurationColumnName);
        lSpec.aIsComboUpJump = pCSVRow.GetBoolValue(cIsComboUpJumpColumnName);

        // Derived from the movement type: true only for the two landing variants.
        lSpec.aIsLandingMovement = (lSpec.aMovementType == JumpSkillMovementType.AcceleratedLanding)
            || (lSpec.aMovementType == JumpSkillMovementType.ConstantLanding);

        // effect type
        string lFunctionName;
        // A missing or empty effect column means the spec has no effect function; a present column
        // is parsed and then dispatched to the matching parameter loader.
        if (pCSVRow.TryStringValue(cEffectFunctionColumnName, out lFunctionName, string.Empty))
        {
            JumpSkillEffectFunction lEffectFunction;
            if (!mEffectFunctionDictionary.TryGetValue(lFunctionName, out lEffectFunction))
            {
                Debug.LogError(string.Format("SkillTable[{0}] invalid EffectFunction '{1}'", lSpec.aSpecNo, lFunctionName));
            }
            lSpec.aEffectFunction = lEffectFunction;
            // Only SkillJump and JumpSpeedAdd have parameter loaders. Each leaves the other param
            // object unset on the spec.
            switch (lEffectFunction)
            {
                case JumpSkillEffectFunction.SkillJump:
                    {
                        _Load_SkillJumpParam(pCSVRow, lSpec);
                        break;
                    }
                case JumpSkillEffectFunction.JumpSpeedAdd:
                    {
                        _Load_JumpSpeedAddParam(pCSVRow, lSpec);
                        break;
                    }
                // Any other function, including the default value left by an unknown token, is
                // logged and reset to None, so aEffectFunction never names a function without
                // parameters.
                default:
                    {
                        Debug.LogError("not implemented " + lFunctionName);
                        lSpec.aEffectFunction = JumpSkillEffectFunction.None;
                        break;
                    }
            }
        }
        else
        {
            lSpec.aEffectFunction = JumpSkillEffectFunction.None;
        }

        lSpec.aVisualHandlerName = pCSVRow.GetStringValue(cVisualHandlerNameColumnName);
        lSpec.aPreActivationDelay = pCSVRow.GetMilliIntValue(cPreActivationDelayColumnName);
        lSpec.aPostActivationDelay = pCSVRow.GetMilliIntValue(cPostActivationDelayColumnName);

        // asset
        string lBundleName = pCSVRow.TryGetStringValue(cCastingFxBundleColumnName, string.Empty);
        string lAssetPath = pCSVRow.TryGetStringValue(cCastingFxPathColumnName, string.Empty);
        // An asset key is created only when both bundle and path are non-empty; otherwise the key
        // field is left unset. Sound keys default to an empty string.
        if (!string.IsNullOrEmpty(lBundleName) && !string.IsNullOrEmpty(lAssetPath))
        {
            lSpec.aCastingFxAssetKey = AssetManager.get.CreateAssetKey(lBundleName, lAssetPath);
        }
        lSpec.aCastingSoundKey = pCSVRow.TryGetStringValue(cCastingSoundKeyColumnName, string.Empty);

        lBundleName = pCSVRow.TryGetStringValue(cActivationFxBundleColumnName, string.Empty);
        lAssetPath = pCSVRow.TryGetStringValue(cActivationFxPathColumnName, string.Empty);
        if (!string.IsNullOrEmpty(lBundleName) && !string.IsNullOrEmpty(lAssetPath))
        {
            lSpec.aActivationFxAssetKey = AssetManager.get.CreateAssetKey(lBundleName, lAssetPath);
        }
        lSpec.aActivationSoundKey = pCSVRow.TryGetStringValue(cActivationSoundKeyColumnName, string.Empty);

        lBundleName = pCSVRow.TryGetStringValue(cIconBundleColumnName, string.Empty);
        lAssetPath = pCSVRow.TryGetStringValue(cIconPathColumnName, string.Empty);
        if (!string.IsNullOrEmpty(lBundleName) && !string.IsNullOrEmpty(lAssetPath))
        {
            lSpec.aIconAssetKey = AssetManager.get.CreateAssetKey(lBundleName, lAssetPath);
        }

        return lSpec;
    }

    /// <summary>
    /// The param object is attached to the spec before it is filled.
    /// </summary>
    void _Load_SkillJumpParam(CSVRow pCSVRow, JumpSkillSpec pSkillSpec)
    {
        JumpSkillSpec.SkillJumpParam lSkillJumpParam = new JumpSkillSpec.SkillJumpParam();
        pSkillSpec.aSkillJumpParam = lSkillJumpParam;

        // Scales the milli value by 1000 and divides by the configured jump-height scale, with
        // integer truncation. Example: 2500 with a scale of 500 gives 2500*1000/500 = 5000. The
        // first value is read with GetMilliIntValue, while the touch distance falls back to 0 when
        // absent.
        lSkillJumpParam.aBaseJumpUpDistance = (pCSVRow.GetMilliIntValue(cEffectValueColumnNames[0])
            * 1000) / GameConfig.get.aJumpHeightScale;
        lSkillJumpParam.aTouchJumpUpDistance = (pCSVRow.TryGetMilliIntValue(cEffectValueColumnNames[1], 0)
            * 1000) / GameConfig.get.aJumpHeightScale;

        // Touch and jump counts default to 1 when their columns are empty, and the touch input
        // time defaults to 0.
        lSkillJumpParam.aMaxTouchCount = pCSVRow.TryGetIntValue(cEffectValueColumnNames[2], 1);
        lSkillJumpParam.aMaxJumpCount = pCSVRow.TryGetIntValue(cEffectValueColumnNames[3], 1);
        lSkillJumpParam.aTouchInputTime = pCSVRow.TryGetMilliIntValue(cEffectValueColumnNames[4], 0);

        lSkillJumpParam.aJumpUpTime = pCSVRow.TryGetMilliIntValue(cEffectTimeColumnName, 0);
        // Always holds ten entries, one per interval column; a missing interval becomes 0.
        lSkillJumpParam.aJumpUpIntervalTimes = new int[cIntervalTimeColumnNames.Length];
        for (int lIdx = 0; lIdx < cIntervalTimeColumnNames.Length; ++lIdx)
        {
            lSkillJumpParam.aJumpUpIntervalTimes[lIdx] = pCSVRow.TryGetMilliIntValue(cIntervalTimeColumnNames[lIdx], 0);
        }
    }

    /// <summary>
    /// Reads only the first effect value column, as a milli value.
    /// </summary>
    void _Load_JumpSpeedAddParam(CSVRow pCSVRow, JumpSkillSpec pSkillSpec)
    {
        JumpSkillSpec.JumpSpeedAddParam lJumpSpeedAddParam = new JumpSkillSpec.JumpSpeedAddParam();
        pSkillSpec.aJumpSpeedAddParam = lJumpSpeedAddParam;

        lJumpSpeedAddParam.aJumpSpeedAdd = pCSVRow.GetMilliIntValue(cEffectValueColumnNames[0]);
    }
}
