/*
 * Builds the character spec table from a CSV text and keeps it as a lazily created singleton
 * reached through `get`. Load takes the text from the optional `aCSVLoader` and falls back to a
 * bundled text asset when that gives nothing. It keeps only the rows of the current balance
 * number, or the balance 0 rows when that number has none. Each kept row becomes a
 * JumpCharacterSpec through _LoadSpec, which also looks up skills in JumpSkillSpecTable and builds
 * asset keys through AssetManager. Four dictionaries map spec number, name and the two store
 * product keys to an index in `aSpecs`, and the Find methods go through them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DALTETEC.Table;

public class JumpCharacterSpecTable
{
    /// <summary>
    /// Serves both as the asset path handed to the loaders and as the table name in parse log
    /// prefixes.
    /// </summary>
    public static readonly string cCSVTablePath = "CharacterTableCSV";

    /// <summary>
    /// Stays null until the first read of `get` or a call to CreateSingleton, and is never cleared
    /// here.
    /// </summary>
    static JumpCharacterSpecTable sInstance = null;
    /// <summary>
    /// Reading this builds the table on first use, and that runs Load at once, so `aCSVLoader` must
    /// be set before the first read to take effect.
    /// </summary>
    public static JumpCharacterSpecTable get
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

    static ICSVLoader sCSVLoader = null;
    /// <summary>
    /// Static and shared by every instance. It is read only inside Load, so changing it later
    /// matters only on the next Load or LoadBalance.
    /// </summary>
    public static ICSVLoader aCSVLoader
    {
        set
        {
            sCSVLoader = value;
        }

        get
        {
            return sCSVLoader;
        }
    }

    /// <summary>
    /// Starts as the default balance from GameConfig. Load sets it to 0 when no rows match it, so
    /// after a load it names the balance the specs really came from.
    /// </summary>
    public int aBalanceNo
    {
        get;
        private set;
    }

    /// <summary>
    /// After Load, holds exactly `aSpecCount` entries, in the order their rows appear in the CSV.
    /// </summary>
    public JumpCharacterSpec[] aSpecs
    {
        get;
        private set;
    }

    /// <summary>
    /// Load first sets this to a row count that ignores product keys and duplicates, then sets it
    /// to the number of specs actually built.
    /// </summary>
    public int aSpecCount
    {
        get;
        private set;
    }

    /// <summary>
    /// Builds the instance only once. Later calls do nothing and do not reload.
    /// </summary>
    public static void CreateSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new JumpCharacterSpecTable();
        }
    }

    /// <summary>
    /// The constructor is public, so `new` gives a separate table that the `get` singleton never
    /// sees. Each one reads and parses the CSV again.
    /// </summary>
    public JumpCharacterSpecTable()
    {
        // Must be set before Load, since both passes filter rows by it.
        aBalanceNo = GameConfig.get.aDefaultBalanceNo;
        Load();
    }

    /// <summary>
    /// These names are matched against the CSV header text, so each must equal its column header
    /// exactly.
    /// </summary>
    private static readonly string cBalanceNoColumnName = "밸런스";
    private static readonly string cSpecNoColumnName = "캐릭터 No";
    private static readonly string cSpecNameColumnName = "이름";
    private static readonly string cLabelKeyColumnName = "레이블 키";

    private static readonly string cColliderWidth = "ColliderWidth";
    private static readonly string cColliderHeight = "ColliderHeight";
    private static readonly string cMass = "Mass";
    private static readonly string cPreLandingDistance = "PreLandingDistance";
    private static readonly string cHoldMoveDelayOnJumping = "HoldMoveDelayOnJumping";
    private static readonly string cHoldMoveDelayOnLanding = "HoldMoveDelayOnLanding";
    private static readonly string cLandAnimationSpeedFactor = "LandAnimationSpeedFactor";
    private static readonly string cMoveSpeedColumnName = "기본 이동 속도";
    private static readonly string cGaugeTimeColumnName = "풀 게이지까지 도달 시간";
    private static readonly string cNormalJumpBaseSpeedColumnName = "기본 점프 속도";
    private static readonly string cNormalJumpSpeedScaleColumnName = "게이지에 따른 최대 배율";
    private static readonly string cSpringJumpBaseSpeedColumnName = "스프링 점프 전체 높이 상승";
    private static readonly string cSpringJumpSpeedScaleColumnName = "스프링 점프 게이지에 따른 ratio 상승";
    private static readonly string cSuperSpringJumpSkillColumnName = "슈퍼 스프링 점프 스킬";
    private static readonly string cBarrierJumpSkillColumnName = "보호막 점프 스킬";
    private static readonly string[] cPassiveSkillColumnNames = { "패시브 스킬 1", "패시브 스킬 2", "패시브 스킬 3" };
    private static readonly string[] cComboSkillColumnNames = { "콤보 스킬 1", "콤보 스킬 2", "콤보 스킬 3" };

    private static readonly string cStagePrefabBundleColumnName = "게임 프리팹 번들";
    private static readonly string cStagePrefabPathColumnName = "게임 프리팹 경로";
    private static readonly string cLobbyPrefabBundleColumnName = "로비 프리팹 번들";
    private static readonly string cLobbyPrefabPathColumnName = "로비 프리팹 경로";
    private static readonly string cDummyPrefabBundleColumnName = "로비 더미 번들";
    private static readonly string cDummyPrefabPathColumnName = "로비 더미 경로";
    private static readonly string cIconBundleColumnName = "아이콘 번들";
    private static readonly string cIconPathColumnName = "아이콘 경로";

    private static readonly string cInfoJumpRankColumnName = "점프력 랭크";
    private static readonly string cInfoSpringRankColumnName = "스프링 탄성 랭크";
    private static readonly string cInfoAgilityRankColumnName = "순발력 랭크";
    private static readonly string cInfoJumpGaugeColumnName = "점프력 게이지";
    private static readonly string cInfoSpringGaugeColumnName = "스프링 탄성 게이지";
    private static readonly string cInfoAgilityGaugeColumnName = "순발력 게이지";
    private static readonly string cInfoJumpAddGaugeColumnName = "점프력 추가분 게이지";
    private static readonly string cInfoSpringAddGaugeColumnName = "스프링 탄성 추가분 게이지";
    private static readonly string cInfoAgilityAddGaugeColumnName = "순발력 추가분 게이지";

    private static readonly string cPriceGoldColumnName = "골드 가격";
    private static readonly string cPriceCashColumnName = "캐쉬 가격";
    private static readonly string cUnlockMethodColumnName = "언락 방법";
    private static readonly string cAOSProductKeyColumnName = "AOS 상품키";
    private static readonly string cIOSProductKeyColumnName = "IOS상품키";

    /// <summary>
    /// Hold-move delays above these limits turn on the platform-move flags in _LoadSpec. A delay of
    /// exactly 100 leaves a flag off.
    /// </summary>
    private const int cPlatformMoveHoldingJumpingDelayLimit = 100;
    private const int cPlatformMoveHoldingLandingDelayLimit = 100;

    /// <summary>
    /// Holds the parsed CSV so rows can still be read after Load. LoadAllSpecs sets it to null.
    /// </summary>
    private CSVObject mCSVObject;
    
    /// <summary>
    /// Each of these maps to an index in `aSpecs`, not to a CSV row number. Load rebuilds them on
    /// every call.
    /// </summary>
    private Dictionary<int, int> mNoToRowDictionary;
    private Dictionary<string, int> mNameToRowDictionary;
    private Dictionary<string, int> mIOSStoreNameToRowDictionary;
    private Dictionary<string, int> mAOSStoreNameToRowDictionary;

    /// <summary>
    /// Keys are the enum member names from ToString. Lookups use the default string comparer, so a
    /// token must match the name exactly, including case.
    /// </summary>
    private Dictionary<string, JumpCharacterSpec.StatRank> mStatRankDictionary;
    private Dictionary<string, JumpCharacterSpec.UnlockMethod> mUnlockMethodDictionary;

    /// <summary>
    /// Replaces all earlier state: CSV, dictionaries and spec array. It runs in two passes over the
    /// rows: the first sizes the array and picks the balance, the second builds the specs.
    /// </summary>
    public void Load()
    {
        mCSVObject = new CSVObject();

        // optional - load via ICSVLoader (large csv on iOS could cause performance problem)
        string lCSVText = sCSVLoader == null ? null : sCSVLoader.LoadCSVText(cCSVTablePath);

        // no csv loader or empty result >> default resource assset loading
        if (string.IsNullOrEmpty(lCSVText))
        {
            // Used when no loader is set or the loader returns null or an empty string. The bundle
            // name comes from the "TablesBundle" config value.
            lCSVText = Asset.LoadText(Config.get.GetStringValue("TablesBundle"), cCSVTablePath);
        }

        mCSVObject.LoadCSV(lCSVText, 0);

        // Filled before the row passes because _LoadSpec calls ParseStatRank and
        // ParseUnlockMethod, which read these dictionaries.
        mStatRankDictionary = new Dictionary<string, JumpCharacterSpec.StatRank>();
        foreach (JumpCharacterSpec.StatRank statRank in Enum.GetValues(typeof(JumpCharacterSpec.StatRank)))
        {
            mStatRankDictionary.Add(statRank.ToString(), statRank);
        }

        mUnlockMethodDictionary = new Dictionary<string, JumpCharacterSpec.UnlockMethod>();
        foreach (JumpCharacterSpec.UnlockMethod unlockMethod in Enum.GetValues(typeof(JumpCharacterSpec.UnlockMethod)))
        {
            mUnlockMethodDictionary.Add(unlockMethod.ToString(), unlockMethod);
        }

        mNoToRowDictionary = new Dictionary<int, int>();
        mNameToRowDictionary = new Dictionary<string, int>();
        mAOSStoreNameToRowDictionary = new Dictionary<string, int>();
        mIOSStoreNameToRowDictionary = new Dictionary<string, int>();

        // scan valid row
        int lRowNum = mCSVObject.RowNum;
        // Counts rows valid enough to load: balance 0 rows in the global count, rows of
        // `aBalanceNo` in the local count. Rows of any other balance are passed over.
        int lGlobalSpecCount = 0;
        int lLocalSpecCount = 0;

        for (int i = 0; i < lRowNum; i++)
        {
            CSVRow lRow = mCSVObject.GetRow(i);

            int lBalanceNo;

            // A row is passed over when its balance, spec number or name can't be read through the
            // Try methods.
            if (!lRow.TryIntValue(cBalanceNoColumnName, out lBalanceNo, 0))
            {
                continue;
            }

            // balance no

            if (lBalanceNo != 0 && lBalanceNo != aBalanceNo)
            {
                continue;
            }

            int lSpecNo;
            string lSpecName;

            if (!lRow.TryIntValue(cSpecNoColumnName, out lSpecNo, 0))
            {
                continue;
            }

            if (!lRow.TryStringValue(cSpecNameColumnName, out lSpecName, string.Empty))
            {
                continue;
            }

            // When `aBalanceNo` is itself 0, every matching row lands in the global count. The
            // local count stays 0, and the fallback below keeps balance 0.
            if (lBalanceNo == 0)
            {
                lGlobalSpecCount++;
            }
            else if (lBalanceNo == aBalanceNo)
            {
                lLocalSpecCount++;
            }
        }

        // load valid rows as spec

        if (lLocalSpecCount > 0)
        {
            // Balance rows replace the global rows instead of mixing with them. With default
            // balance 3, ten balance 0 rows and four balance 3 rows, only the four are loaded.
            // With no balance 3 rows, `aBalanceNo` becomes 0 and the ten are loaded.
            aSpecCount = lLocalSpecCount;
        }
        else
        {
            aBalanceNo = 0;
            aSpecCount = lGlobalSpecCount;
        }

        // This size is an upper bound. The second pass also needs both product keys and unique
        // keys, so it may build fewer specs, and the array is trimmed afterwards.
        aSpecs = new JumpCharacterSpec[aSpecCount];

        int lSpecIdx = 0;

        // The second pass keeps only rows whose balance equals `aBalanceNo` exactly. That number
        // may have just been reset to 0, so the two balances never mix.
        for (int i = 0; i < lRowNum; i++)
        {
            CSVRow lCSVRow = mCSVObject.GetRow(i);

            int lBalanceNo;

            if (!lCSVRow.TryIntValue(cBalanceNoColumnName, out lBalanceNo, 0))
            {
                continue;
            }

            // balance no

            if (lBalanceNo != aBalanceNo)
            {
                continue;
            }

            int lSpecNo;
            string lSpecName;

            if (!lCSVRow.TryIntValue(cSpecNoColumnName, out lSpecNo, 0))
            {
                continue;
            }

            if (!lCSVRow.TryStringValue(cSpecNameColumnName, out lSpecName, string.Empty))
            {
                continue;
            }

            // A row must also have readable AOS and iOS product keys. The first pass did not
            // require them.
            string lAOSProductKey;

            if (!lCSVRow.TryStringValue(cAOSProductKeyColumnName, out lAOSProductKey, string.Empty))
            {
                continue;
            }

            string lIOSProductKey;

            if (!lCSVRow.TryStringValue(cIOSProductKeyColumnName, out lIOSProductKey, string.Empty))
            {
                continue;
            }

            // Keys are checked in a fixed order: number, name, AOS key, iOS key. A repeated key
            // logs an error and stops the row before its spec is built, and `lSpecIdx` is not
            // advanced.
            if (mNoToRowDictionary.ContainsKey(lSpecNo))
            {
                Debug.LogError(string.Format("{0}[{1}] duplicate SpecNo '{1}'", GetType().Name, lSpecNo, lSpecNo));
                continue;
            }

            mNoToRowDictionary.Add(lSpecNo, lSpecIdx);

            if (mNameToRowDictionary.ContainsKey(lSpecName))
            {
                Debug.LogError(string.Format("{0}[{1}] duplicate Name '{2}'", GetType().Name, lSpecNo, lSpecName));
                continue;
            }

            mNameToRowDictionary.Add(lSpecName, lSpecIdx);

            if (mAOSStoreNameToRowDictionary.ContainsKey(lAOSProductKey))
            {
                Debug.LogError(string.Format("{0}[{1}] duplicate aos store name '{2}'", GetType().Name, lSpecNo, lAOSProductKey));
                continue;
            }

            mAOSStoreNameToRowDictionary.Add(lAOSProductKey, lSpecIdx);
                
            if (mIOSStoreNameToRowDictionary.ContainsKey(lIOSProductKey))
            {
                Debug.LogError(string.Format("{0}[{1}] duplicate ios store Name '{2}'", GetType().Name, lSpecNo, lIOSProductKey));
                continue;
            }

            mIOSStoreNameToRowDictionary.Add(lIOSProductKey, lSpecIdx);

            // Each accepted row is built now, so the dictionaries and `aSpecs` hold the same
            // indices.
            aSpecs[lSpecIdx] = _LoadSpec(lCSVRow, lSpecIdx);
            lSpecIdx++;
        }

        // Shrinks the array to the number of specs built. For example, 12 counted rows with 2
        // rejected here leave an array of length 10 and `aSpecCount` of 10.
        JumpCharacterSpec[] lLoadedSpecs = aSpecs;
        Array.Resize(ref lLoadedSpecs, lSpecIdx);
        aSpecs = lLoadedSpecs;
        aSpecCount = lSpecIdx;
    }

    /// <summary>
    /// Reloads the whole table for another balance. If that balance has no rows, `aBalanceNo` ends
    /// as 0, so read it back after this call.
    /// </summary>
    public void LoadBalance(int pBalanceNo)
    {
        aBalanceNo = pBalanceNo;
        Load();
    }

    /// <summary>
    /// Builds any empty slots from the CSV, then releases the parsed CSV. A later Load or
    /// LoadBalance is needed to read it again.
    /// </summary>
    public void LoadAllSpecs()
    {
        Debug.LogWarning("LoadAllSpecs() is called - " + this);

        // Returns at once when the CSV was already released by an earlier call.
        if (mCSVObject == null)
        {
            return;
        }

        int lRowNum = mCSVObject.RowNum;

        for (int i = 0; i < aSpecCount; i++)
        {
            if (aSpecs[i] == null)
            {
                aSpecs[i] = _LoadSpec(mCSVObject.GetRow(i), i);
            }
        }

        mCSVObject.UnloadCSV();
        mCSVObject = null;
    }

    /// <summary>
    /// Reads `aSpecs` directly. Valid indices run from 0 to `aSpecCount` - 1, and any other index
    /// throws IndexOutOfRangeException.
    /// </summary>
    public JumpCharacterSpec GetSpecByIdx(int pSpedIdx)
    {
        if (aSpecs[pSpedIdx] == null)
        {
            aSpecs[pSpedIdx] = _LoadSpec(mCSVObject.GetRow(pSpedIdx), pSpedIdx);
        }

        return aSpecs[pSpedIdx];
    }

    /// <summary>
    /// Looks up the index for the spec number and returns the spec held there. When the number is
    /// missing, it logs an error and returns null.
    /// </summary>
    public JumpCharacterSpec FindSpec(int pSpecNo)
    {
        int lRowIdx;

        if (mNoToRowDictionary.TryGetValue(pSpecNo, out lRowIdx))
        {
            if (aSpecs[lRowIdx] == null)
            {
                aSpecs[lRowIdx] = _LoadSpec(mCSVObject.GetRow(lRowIdx), lRowIdx);
            }

            return aSpecs[lRowIdx];
        }

        Debug.LogError("can't find pSpecNo:" + pSpecNo + " - " + this);
        return null;
    }

    /// <summary>
    /// Same as the number lookup, but keyed by the name from the name column. A miss logs an error
    /// and returns null.
    /// </summary>
    public JumpCharacterSpec FindSpec(string pSpecName)
    {
        int lRowIdx;

        if (mNameToRowDictionary.TryGetValue(pSpecName, out lRowIdx))
        {
            if (aSpecs[lRowIdx] == null)
            {
                aSpecs[lRowIdx] = _LoadSpec(mCSVObject.GetRow(lRowIdx), lRowIdx);
            }

            return aSpecs[lRowIdx];
        }

        Debug.LogError("can't find pSpecName:" + pSpecName + " - " + this);
        return null;
    }

    /// <summary>
    /// Like FindSpec by name, but a missing name returns null without logging. Use it when a miss
    /// is expected.
    /// </summary>
    public JumpCharacterSpec TryFindSpec(string pSpecName)
    {
        int lRowIdx;

        if (mNameToRowDictionary.TryGetValue(pSpecName, out lRowIdx))
        {
            if (aSpecs[lRowIdx] == null)
            {
                aSpecs[lRowIdx] = _LoadSpec(mCSVObject.GetRow(lRowIdx), lRowIdx);
            }

            return aSpecs[lRowIdx];
        }

        return null;
    }

    /// <summary>
    /// Turns a character code (type × 10 + rank) into a spec number (type × 1000 + rank). For
    /// example, code 53 gives type 5 and rank 3, which is spec number 5003. _LoadSpec does the
    /// reverse.
    /// </summary>
    public JumpCharacterSpec FindSpecByCharacterCode(int pCharacterCode)
    {
        int lCharacterType = pCharacterCode / 10;
        int lCharacterRank = pCharacterCode % 10;
        int lSpecNo = lCharacterType * 1000 + lCharacterRank;

        return FindSpec(lSpecNo);
    }

    /// <summary>
    /// Maps an AOS product key to its spec. A miss logs an error and returns null.
    /// </summary>
    public JumpCharacterSpec FindSpecByAOSStoreId(string pAOSStoreId)
    {
        int lRowIdx;

        if (mAOSStoreNameToRowDictionary.TryGetValue(pAOSStoreId, out lRowIdx))
        {
            if (aSpecs[lRowIdx] == null)
            {
                aSpecs[lRowIdx] = _LoadSpec(mCSVObject.GetRow(lRowIdx), lRowIdx);
            }

            return aSpecs[lRowIdx];
        }

        Debug.LogError("can't find pAOSStoreId:" + pAOSStoreId + " - " + this);
        return null;
    }

    /// <summary>
    /// Maps an iOS product key to its spec. A miss logs an error and returns null.
    /// </summary>
    public JumpCharacterSpec FindSpecByIOSStoreId(string pIOSStoreId)
    {
        int lRowIdx;

        if (mIOSStoreNameToRowDictionary.TryGetValue(pIOSStoreId, out lRowIdx))
        {
            if (aSpecs[lRowIdx] == null)
            {
                aSpecs[lRowIdx] = _LoadSpec(mCSVObject.GetRow(lRowIdx), lRowIdx);
            }

            return aSpecs[lRowIdx];
        }

        Debug.LogError("can't find pIOSStoreId:" + pIOSStoreId + " - " + this);
        return null;
    }

    /// <summary>
    /// Converts a CSV token to a StatRank by exact enum name. An unknown token logs an error and
    /// gives S.
    /// </summary>
    public JumpCharacterSpec.StatRank ParseStatRank(string pToken)
    {
        JumpCharacterSpec.StatRank lStatRank;

        if (!mStatRankDictionary.TryGetValue(pToken, out lStatRank))
        {
            Debug.LogError(string.Format("invalid token '{0}'", pToken));
            return JumpCharacterSpec.StatRank.S;
        }

        return lStatRank;
    }

    /// <summary>
    /// Converts a CSV token to an UnlockMethod by exact enum name. An unknown token logs an error
    /// and gives None.
    /// </summary>
    public JumpCharacterSpec.UnlockMethod ParseUnlockMethod(string pToken)
    {
        JumpCharacterSpec.UnlockMethod lUnlockMethod;

        if (!mUnlockMethodDictionary.TryGetValue(pToken, out lUnlockMethod))
        {
            Debug.LogError(string.Format("invalid token '{0}'", pToken));
            return JumpCharacterSpec.UnlockMethod.None;
        }

        return lUnlockMethod;
    }

    /// <summary>
    /// Builds a prefix of the form table path plus "[info]". _LoadSpec passes it to
    /// SetParsingLogPrefix together with the spec name.
    /// </summary>
    private string _OnParsingLogPrefix(string pRowInfo)
    {
        return string.Format("{0}[{1}]", cCSVTablePath, pRowInfo);
    }

    // csv

    private JumpCharacterSpec _LoadSpec(CSVRow pCSVRow, int pRowIdx)
    {
        // Builds one spec from a row. It reads its skills from the JumpSkillSpecTable singleton,
        // so that table is created and loaded here if it does not exist yet. A missing skill or
        // icon is logged, and the field is left as the lookup returned it.
        JumpCharacterSpec lSpec = new JumpCharacterSpec();

        // Records the index passed in by the caller. Load passes the spec's index in `aSpecs`.
        lSpec.aIdx = pRowIdx;

        lSpec.aBalanceNo = pCSVRow.GetIntValue(cBalanceNoColumnName);

        lSpec.aSpecNo = pCSVRow.GetIntValue(cSpecNoColumnName);
        // Splits the spec number back into type (thousands and above) and rank (last digit). For
        // example, 5003 gives type 5, rank 3 and code 53. The middle digits are dropped, so 5023
        // also gives code 53.
        lSpec.aCharacterType = lSpec.aSpecNo / 1000;
        lSpec.aCharacterRank = lSpec.aSpecNo % 10;
        lSpec.aCharacterCode = lSpec.aCharacterType * 10 + lSpec.aCharacterRank;

        lSpec.aSpecName = pCSVRow.GetStringValue(cSpecNameColumnName);

        // Set right after the name is read, so parse messages from the columns read after this
        // point carry this spec's name.
        pCSVRow.SetParsingLogPrefix(_OnParsingLogPrefix, lSpec.aSpecName);

        lSpec.aLabelKey = pCSVRow.GetStringValue(cLabelKeyColumnName);

        // Movement limits are pulled inward by half the collider width so its edge stays between
        // the side walls. For example, walls at -3000 and 3000 with width 600 give a half width of
        // 300 and a range of -2700 to 2700.
        lSpec.aColliderHalfWidth = pCSVRow.GetMilliIntValue(cColliderWidth) / 2;
        lSpec.aColliderHeight = pCSVRow.GetMilliIntValue(cColliderHeight);
        lSpec.aMoveMinX = GameConfig.get.aSideWallMinX + lSpec.aColliderHalfWidth;
        lSpec.aMoveMaxX = GameConfig.get.aSideWallMaxX - lSpec.aColliderHalfWidth;
        lSpec.aMass = pCSVRow.GetMilliIntValue(cMass);
        lSpec.aPreLandingDistance = pCSVRow.GetMilliIntValue(cPreLandingDistance);
        lSpec.aHoldMoveDelayOnJumping = pCSVRow.GetMilliIntValue(cHoldMoveDelayOnJumping);
        lSpec.aHoldMoveDelayOnLanding = pCSVRow.GetMilliIntValue(cHoldMoveDelayOnLanding);
        // The flags depend only on whether the delays exceed 100. A delay of 150 sets the flag,
        // and a delay of 100 does not.
        lSpec.aIsPlatformMoveOnJumping = lSpec.aHoldMoveDelayOnJumping > cPlatformMoveHoldingJumpingDelayLimit;
        lSpec.aIsPlatformMoveOnLanding = lSpec.aHoldMoveDelayOnLanding > cPlatformMoveHoldingLandingDelayLimit;
        lSpec.aIsPassiveJumpUp = lSpec.aIsPlatformMoveOnJumping; // passive jumping up follows passive jumping's rule for now

        float lLandAnimationSpeedFactor = pCSVRow.GetFloatValue(cLandAnimationSpeedFactor);
        // Stored as the reciprocal of the factor: a factor of 2 gives a scale of 0.5, and 0.5
        // gives 2.
        lSpec.aLandAnimationSpeedScale = 1 / lLandAnimationSpeedFactor;

        lSpec.aMoveSpeed = pCSVRow.GetMilliIntValue(cMoveSpeedColumnName);
        lSpec.aGaugeTime = pCSVRow.GetMilliIntValue(cGaugeTimeColumnName);

        lSpec.aNormalJumpBaseSpeed = pCSVRow.GetMilliIntValue(cNormalJumpBaseSpeedColumnName);
        lSpec.aNormalJumpSpeedMin = lSpec.aNormalJumpBaseSpeed;
        lSpec.aNormalJumpSpeedScale = pCSVRow.GetMilliIntValue(cNormalJumpSpeedScaleColumnName);
        // The scale is in thousandths, so dividing by 1000 keeps the maximum in the units of the
        // base speed. For example, base 5000 with scale 1500 gives a minimum of 5000 and a maximum
        // of 7500.
        lSpec.aNormalJumpSpeedMax = (lSpec.aNormalJumpBaseSpeed * lSpec.aNormalJumpSpeedScale) / 1000;

        lSpec.aSpringJumpBaseSpeed = pCSVRow.GetMilliIntValue(cSpringJumpBaseSpeedColumnName);
        lSpec.aSpringJumpSpeedMin = lSpec.aSpringJumpBaseSpeed;
        lSpec.aSpringJumpSpeedScale = pCSVRow.GetMilliIntValue(cSpringJumpSpeedScaleColumnName);
        // The spring jump maximum uses the same thousandths rule as the normal jump.
        lSpec.aSpringJumpSpeedMax = (lSpec.aSpringJumpBaseSpeed * lSpec.aSpringJumpSpeedScale) / 1000;

        string lSuperSpringJumpSkill = pCSVRow.GetStringValue(cSuperSpringJumpSkillColumnName);
        // The super spring and barrier skill columns are read without a Try method, unlike the
        // passive and combo columns.
        lSpec.aSuperSpringJumpSkillSpec = JumpSkillSpecTable.get.FindSpec(lSuperSpringJumpSkill);

        if (lSpec.aSuperSpringJumpSkillSpec == null)
        {
            Debug.LogError("can't find character skill of " + lSpec.aSpecName);
        }

        string lBarrierJumpSkill = pCSVRow.GetStringValue(cBarrierJumpSkillColumnName);
        lSpec.aBarrierJumpSkillSpec = JumpSkillSpecTable.get.FindSpec(lBarrierJumpSkill);

        if (lSpec.aBarrierJumpSkillSpec == null)
        {
            Debug.LogError("can't find character skill of " + lSpec.aSpecName);
        }

        // Always three slots. A column that can't be read leaves its slot null, and a name not
        // found is logged and also stays null.
        lSpec.aPassiveSkillSpecs = new JumpSkillSpec[3];
        string lPassiveSkill;

        for (int i = 0; i < 3; i++)
        {
            if (pCSVRow.TryStringValue(cPassiveSkillColumnNames[i], out lPassiveSkill, string.Empty))
            {
                lSpec.aPassiveSkillSpecs[i] = JumpSkillSpecTable.get.FindSpec(lPassiveSkill);

                if (lSpec.aPassiveSkillSpecs[i] == null)
                {
                    Debug.LogError("can't find character skill of " + lSpec.aSpecName);
                }
            }
        }

        // Counts only the combo columns that could be read. The sort below limits itself to this
        // count.
        int lComboSkillCount = 0;
        lSpec.aComboSkillSpecs = new JumpSkillSpec[3];
        string lComboSkill;

        for (int i = 0; i < 3; i++)
        {
            if (pCSVRow.TryStringValue(cComboSkillColumnNames[i], out lComboSkill, string.Empty))
            {
                lSpec.aComboSkillSpecs[i] = JumpSkillSpecTable.get.FindSpec(lComboSkill);

                if (lSpec.aComboSkillSpecs[i] == null)
                {
                    Debug.LogError("can't find character skill of " + lSpec.aSpecName);
                }

                ++lComboSkillCount;
            }
        }

        // sort combo skills by combo count

        for (int i = 0; i < lComboSkillCount; ++i)
        {
            // Sorts the combo skills in ascending `aComboCount` by swapping whenever an earlier
            // entry has a larger count. For example, counts 30, 10, 20 become 10, 30, 20, and then
            // 10, 20, 30.
            for (int j = i; j < lComboSkillCount; ++j)
            {
                if (lSpec.aComboSkillSpecs[i].aComboCount > lSpec.aComboSkillSpecs[j].aComboCount)
                {
                    JumpSkillSpec lSkillSpec = lSpec.aComboSkillSpecs[i];

                    lSpec.aComboSkillSpecs[i] = lSpec.aComboSkillSpecs[j];
                    lSpec.aComboSkillSpecs[j] = lSkillSpec;
                }
            }
        }
        
        {
            string lBundleName = pCSVRow.GetStringValue(cStagePrefabBundleColumnName);
            string lPrefabPath = pCSVRow.GetStringValue(cStagePrefabPathColumnName);

            // Each asset key pairs a bundle column with a path column from the same row. Stage,
            // lobby, dummy and icon use the same pattern.
            lSpec.aStagePrefabAssetKey = AssetManager.get.CreateAssetKey(lBundleName, lPrefabPath);
        }

        {
            string lBundleName = pCSVRow.GetStringValue(cLobbyPrefabBundleColumnName);
            string lPrefabPath = pCSVRow.GetStringValue(cLobbyPrefabPathColumnName);

            lSpec.aLobbyPrefabAssetKey = AssetManager.get.CreateAssetKey(lBundleName, lPrefabPath);
        }

        {
            string lBundleName = pCSVRow.GetStringValue(cDummyPrefabBundleColumnName);
            string lPrefabPath = pCSVRow.GetStringValue(cDummyPrefabPathColumnName);

            lSpec.aDummyPrefabAssetKey = AssetManager.get.CreateAssetKey(lBundleName, lPrefabPath);
        }

        {
            string lBundleName = pCSVRow.GetStringValue(cIconBundleColumnName);
            string lAssetPath = pCSVRow.GetStringValue(cIconPathColumnName);

            lSpec.aIconAssetKey = AssetManager.get.CreateAssetKey(lBundleName, lAssetPath);

            // Only the icon key is checked for null. An error is logged, and the spec is still
            // returned.
            if (lSpec.aIconAssetKey == null)
            {
                Debug.LogError("can't find character icon of " + lSpec.aSpecName);
            }
        }

        // Rank columns hold enum names. An unknown name logs an error and falls back to S through
        // ParseStatRank.
        lSpec.aInfoJumpRank = ParseStatRank(pCSVRow.GetStringValue(cInfoJumpRankColumnName));
        lSpec.aInfoSpringRank = ParseStatRank(pCSVRow.GetStringValue(cInfoSpringRankColumnName));
        lSpec.aInfoAgilityRank = ParseStatRank(pCSVRow.GetStringValue(cInfoAgilityRankColumnName));
        lSpec.aInfoJumpGauge = pCSVRow.GetIntValue(cInfoJumpGaugeColumnName);
        lSpec.aInfoSpringGauge = pCSVRow.GetIntValue(cInfoSpringGaugeColumnName);
        lSpec.aInfoAgilityGauge = pCSVRow.GetIntValue(cInfoAgilityGaugeColumnName);
        lSpec.aInfoJumpAddGauge = pCSVRow.GetIntValue(cInfoJumpAddGaugeColumnName);
        lSpec.aInfoSpringAddGauge = pCSVRow.GetIntValue(cInfoSpringAddGaugeColumnName);
        lSpec.aInfoAgilityAddGauge = pCSVRow.GetIntValue(cInfoAgilityAddGaugeColumnName);

        // Gold price is read as an int, while the cash price is kept as the text from its cell.
        lSpec.aPriceGold = pCSVRow.GetIntValue(cPriceGoldColumnName);
        lSpec.aPriceCashText = pCSVRow.GetStringValue(cPriceCashColumnName);
        // An unreadable unlock token logs an error and becomes None through ParseUnlockMethod.
        lSpec.aUnlockMethod = ParseUnlockMethod(pCSVRow.GetStringValue(cUnlockMethodColumnName));
        lSpec.aAOSProductKey = pCSVRow.GetStringValue(cAOSProductKeyColumnName);
        lSpec.aIOSProductKey = pCSVRow.GetStringValue(cIOSProductKeyColumnName);

        return lSpec;
    }
}
