/*
 * Holds game tuning and service settings read from a CSV table and exposes them as properties on a
 * lazily created shared instance. The first use of @get builds the instance, whose constructor
 * loads the table only while the application is playing. Load calls _LoadTable, which takes the
 * CSV text from the optional aCSVLoader or else from a bundle. _ReadRows then walks named rows:
 * _GetRow sets the current row, and each typed _GetXxxValue helper reads a column of that row by
 * index. Several values are derived from ones read earlier, so the read order matters. The public
 * helpers convert between meters, coordinates and record heights and compute ranking text, icon
 * keys and reward gold.
 */
using UnityEngine;

public class GameConfig
{
    /// <summary>
    /// DebugSetting is created before anything else, so aDebugSetting is never null. In the editor
    /// outside play mode Load is skipped and every table-backed property keeps its default of zero,
    /// null or false.
    /// </summary>
    public GameConfig()
    {
        mDebugSetting = new DebugSetting();

        if (Application.isPlaying)
        {
            Load();
        }
    }

    /// <summary>
    /// Divisor in every meter, coordinate and record-height conversion here and in
    /// _GetRecordHeightValue. It must be nonzero; the integer divisions in GetJumpHeight and in the
    /// GameOverHeightOffset and BigJumpHeightOffset rows would throw on zero.
    /// </summary>
    public int                  aJumpHeightScale                       { get; private set; }

    /// <summary>
    /// Properties with internal setters, unlike the private ones, can also be overwritten by other
    /// code in the same assembly after loading.
    /// </summary>
    public string               aBalanceVersion                        { get; internal set; }
    public int                  aDefaultBalanceNo                      { get; internal set; }
    public int                  aBalanceCount                          { get; internal set; }
    public int                  aBalanceVariationSeed                  { get; internal set; }

    public GameInputType        aGameInputType                         { get; internal set; }

    public int                  aGameRankingDataCount                  { get; internal set; }
    public int                  aGameRankingGradeCount                 { get; internal set; }
    public int                  aTimeAttackModeTimeLimit               { get; internal set; }
    public int                  aTimeAttackModeWarningTime             { get; internal set; }

    public int                  aSyncFps                               { get; internal set; }

    public int                  aSideWallMinX                          { get; internal set; }
    public int                  aSideWallMaxX                          { get; internal set; }
    public int                  aCenterX                               { get; internal set; }

    /// <summary>
    /// Per-axis multiplier read from columns 0 to 2 of one row. Only its x component is used here,
    /// to scale the platform tile width.
    /// </summary>
    public Vector3              aPlatformScaleCorrection               { get; internal set; }
    public int                  aPlatformTileWidth                     { get; private set; }
    public int                  aPlatformTileHalfWidth                 { get; private set; }

    public int                  aPlatformGenerationMinX                { get; private set; }
    public int                  aPlatformGenerationMaxX                { get; private set; }

    public int                  aPlatformTileCountMin                  { get; private set; }
    public int                  aPlatformTileCountMax                  { get; private set; }

    public int                  aPlatformSearchIntervalHeight          { get; private set; }

    public int                  aTrapBlockWidth                        { get; private set; }
    public int                  aTrapBlockHalfWidth                    { get; private set; }
    public int                  aTrapBlockTopHeightOffset              { get; private set; }
    public int                  aTrapBlockBottomHeightOffset           { get; private set; }
    public int                  aTrapHoleWidth                         { get; private set; }
    public int                  aTrapHoleHalfWidth                     { get; private set; }
    public int                  aTrapSpringWidth                       { get; private set; }
    public int                  aTrapSpringHalfWidth                   { get; private set; }

    /// <summary>
    /// Each bottom-flame array has aBalanceCount entries, and entry i comes from column i of its
    /// row, so index i selects balance variation i.
    /// </summary>
    public int[]                aBottomFlameStartHeights               { get; private set; }
    public int[]                aBottomFlameShowStartHeightOffsets     { get; private set; }
    public int[]                aBottomFlameShowEndHeightOffsets       { get; private set; }
    public int[]                aBottomFlameHideTimes                  { get; private set; }
    public int[]                aBottomFlameShowTimes                  { get; private set; }
    public int[]                aBottomFlameSlowScrollTimes            { get; private set; }
    public int[]                aBottomFlameSlowScrollDistances        { get; private set; }
    public int[]                aBottomFlameFastScrollStartDelays      { get; private set; }
    public int[]                aBottomFlameFastScrollTimes            { get; private set; }
    public int[]                aBottomFlameFastScrollDistances        { get; private set; }

    public int                  aSafeLandingMarginX                    { get; private set; }

    public int                  aBlockLayerCount                       { get; private set; }
    public int[]                aBlockLayerScrollPercentInts           { get; private set; }
    /// <summary>
    /// Parallel to aBlockLayerScrollPercentInts. Each ratio is the matching int times 0.0001, for
    /// example 5000 becomes 0.5.
    /// </summary>
    public float[]              aBlockLayerScrollRatios                { get; private set; }

    public int                  aItemHalfWidth                         { get; private set; }
    public int                  aItemHeight                            { get; private set; }

    public int                  aComboUpCountChangeDelay               { get; private set; }
    public int                  aMaxBarrierCount                       { get; private set; }
    public int                  aBuffEndAlarmTime                      { get; private set; }

    public int                  aStartSpeedScale                       { get; private set; }
    public int                  aGravityAccel                          { get; private set; }
    public int                  aJumpGaugePercent                      { get; private set; }
    public int                  aGameOverHeightOffset                  { get; private set; }
    public int                  aBigJumpHeightOffset                   { get; private set; }
    public int                  aPreLandingJumpDelay                   { get; private set; }

    public int                  aMaxPlayerCount                        { get; private set; }
    public AssetKey[]           aItemPrefabAssetKeys                   { get; internal set; }

    public AssetKey             aDefaultBgmAssetKey                    { get; internal set; }
    public AssetKey             aItemGetSoundAssetKey                  { get; internal set; }
    public AssetKey             aTouchSoundAssetKey                    { get; internal set; }

    public string               aUserDisplayNameDefaultKey             { get; private set; }
    public string[]             aGivenCharacterSpecNames               { get; private set; }

    public int                  aEvaluationRewardHeight                { get; private set; }
    public int                  aEvaluationRewardGold                  { get; private set; }
    public int                  aEvaluationStarCount                   { get; private set; }

    public string               aFyberAppIdAndroid                     { get; private set; }
    public string               aFyberAppIdApple                       { get; private set; }
    public string               aFyberSecurityTokenAndroid             { get; private set; }
    public string               aFyberSecurityTokenApple               { get; private set; }

    public string               aAdColonyAppIdAndroid                  { get; private set; }
    public string               aAdColonyAppIdApple                    { get; private set; }
    public string               aAdColonyZoneIdAndroid                 { get; private set; }
    public string               aAdColonyZoneIdApple                   { get; private set; }
    public string               aAdColonySecretKeyAndroid              { get; private set; }
    public string               aAdColonySecretKeyApple                { get; private set; }

    public string               aVungleAppIdAndroid                    { get; private set; }
    public string               aVungleAppIdApple                      { get; private set; }

    public string               aUnityAdsGameIdAndroid                 { get; private set; }
    public string               aUnityAdsGameIdApple                   { get; private set; }
    public string               aUnityAdsPlacementIdAndroid            { get; private set; }
    public string               aUnityAdsPlacementIdApple              { get; private set; }

    public string               aFanAppId                              { get; private set; }
    public string               aFanSecretCode                         { get; private set; }
    public string               aFanPlacementIdInterstitial            { get; private set; }

    public int                  aOfferWallShowLimit                    { get; private set; }
    public int                  aRewardedVideoRequestDelayMinutes      { get; private set; }
    public int                  aStageRewardedVideoRewardGold          { get; private set; }
    public int                  aShopRewardedVideoRewardGold           { get; private set; }
    public int                  aInterstitialPlayCount                 { get; private set; }
    public int                  aInterstitialShowLimit                 { get; private set; }

    public string               aMoreGameUrlAndroid                    { get; private set; }
    public string               aMoreGameUrlApple                      { get; private set; }
    public string               aEvaluationUrlAndroid                  { get; private set; }
    public string               aEvaluationUrlApple                    { get; private set; }
    public string               aUpdateUrlAndroid                      { get; private set; }
    public string               aUpdateUrlApple                        { get; private set; }

    public string               aDevelopServerUrl                      { get; private set; }
    public string               aLiveServerUrl                         { get; private set; }

    public bool                 aIsTestBalanceButton                   { get; private set; }
    public bool                 aIsTestOptionButton                    { get; private set; }
    public bool                 aIsTestCheatMenu                       { get; private set; }
    public bool                 aIsTestFreePlay                        { get; private set; }
    public int                  aStartGold                             { get; private set; }
    public int                  aBestHeightLimit                       { get; private set; }

    public int                  aAttendanceNo                          { get; private set; }

    public string               aEvsavoCoolingOffUrl                   { get; private set; }
    public GameRuleType         aGameRuleType                          { get; private set; }
    public string               aEvsavoGDPRUrl                         { get; private set; }

    public int                  aJumpArenaBannerReward                 { get; private set; }
    public int                  aJumpArenaBannerAndroidAppId           { get; private set; }
    public int                  aJumpArenaBanneriOSAppId               { get; private set; }

    public string               aContinuePrice                         { get; private set; }
    public string               aContinueAOSProductKey                 { get; private set; }
    public string               aContinueIOSProductKey                 { get; private set; }

    /// <summary>
    /// Lazily builds the shared instance on first access through CreateSingleton. Any aCSVLoader
    /// must therefore be assigned before this first access to affect the loaded values.
    /// </summary>
    public static GameConfig @get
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
    /// Optional source of CSV text, checked by _LoadTable before falling back to the bundle.
    /// Changing it after the instance has loaded has no effect until Load is called again.
    /// </summary>
    public static ICSVLoader aCSVLoader
    {
        get { return sCSVLoader; }
        set { sCSVLoader = value; }
    }

    /*
	 * DebugSetting
	 */
    public DebugSetting aDebugSetting
    {
        get { return mDebugSetting; }
    }

    /// <summary>
    /// Does nothing when an instance already exists, so repeated calls keep the first instance and
    /// its loaded values.
    /// </summary>
    public static void CreateSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new GameConfig();
        }
    }

    // Syncronously load this instance from table
    public void Load()
    {
        // Re-reads every row each time it is called. Properties with private setters change only
        // here, through _ReadRows.
        _LoadTable();

        // GetRankingText indexes mRankingTexts, which holds ten entries, with rankings 1 to
        // aGameRankingDataCount. A mismatch is only logged, and loading carries on.
        if (mRankingTexts.Length != aGameRankingDataCount)
        {
            Debug.LogError("mRankingTexts.Length mismatch - " + this);
        }
    }

    /*
	 * Functions
	 */
    public int GetMeterToCoord(float pMeter)
    {
        // Coordinates are meters times one million divided by aJumpHeightScale, truncated toward
        // zero by the cast. With a scale of 2000, 1.5 m gives 1.5e6 / 2000 = 750.
        int aCoord = (int)(pMeter * 1000f * 1000f / aJumpHeightScale);
        return aCoord;
    }

    public float GetCoordToMeter(int pCoord)
    {
        // Inverse of GetMeterToCoord using float math, so 750 with a scale of 2000 gives 750 *
        // 2000 / 1e6 = 1.5.
        float aMeter = (float)(pCoord) * aJumpHeightScale / 1000000f;
        return aMeter;
    }

    public int GetRecordHeight(int pJumpHeight)
    {
        // The long cast keeps pJumpHeight * aJumpHeightScale from overflowing int before the
        // division. The result is truncated. With a scale of 2000, 1500 gives 1500 * 2000 / 1e6 =
        // 3.
        int aRecordHeight = (int)((long)pJumpHeight * aJumpHeightScale / 1000000);
        return aRecordHeight;
    }

    public int GetJumpHeight(int pRecordHeight)
    {
        // Inverse of GetRecordHeight, also widened to long. With a scale of 2000, 3 gives 3 * 1e6
        // / 2000 = 1500. A round trip can lose the remainder truncated by GetRecordHeight.
        int aJumpHeight = (int)((long)pRecordHeight * 1000000 / aJumpHeightScale);
        return aJumpHeight;
    }

    public AssetKey GetGradeIconAssetKey(int pGrade)
    {
        // Grades map to icon numbers in reverse order. With aGameRankingGradeCount 10, grade 1
        // gives icon 10 and grade 10 gives icon 1.
        int aNumber = aGameRankingGradeCount - pGrade + 1;
        // Numbers below 10 get a leading zero, so icon 1 becomes "01" and the path is
        // mGradeIconPathPrefix + "01".
        string aNumberString = aNumber >= 10 ? aNumber.ToString() : "0" + aNumber;
        AssetKey aKey = AssetManager.@get.CreateAssetKey(mGradeIconBundle, mGradeIconPathPrefix + aNumberString);
        return aKey;
    }

    /// <summary>
    /// Flattens grade and ranking into one 1-based position. With aGameRankingDataCount 10, grade 2
    /// and ranking 3 give 1 * 10 + 3 = 13.
    /// </summary>
    public int GetTotalRanking(int pGrade, int pRanking)
    {
        return (pGrade - 1) * aGameRankingDataCount + pRanking;
    }

    public string GetRankingText(int pRanking)
    {
        // pRanking is 1-based: 1 gives "1st". Values below 1 or above 10 go outside mRankingTexts
        // and throw IndexOutOfRangeException.
        return mRankingTexts[pRanking - 1];
    }

    public int GetTotalRewardGold(int pJumpHeight, int pMaxComboCount, int pItemUseCount)
    {
        // Sum of three independent parts. A jump height of 3000, a max combo of 20 and 5 item uses
        // give 1500 + 20 + 5 = 1525.
        int aRewardGold = GetJumpHeightRewardGold(pJumpHeight)
                          + GetMaxComboCountRewardGold(pMaxComboCount)
                          + GetItemUseCountRewardGold(pItemUseCount);
        return aRewardGold;
    }

    public int GetJumpHeightRewardGold(int pJumpHeight)
    {
        // Quadratic in height with integer division: 3000 gives 9,000,000 / 6000 = 1500, and
        // heights below 78 give 0 because 77 squared is under 6000.
        int aRewardGold = pJumpHeight * pJumpHeight / 6000;
        return aRewardGold;
    }

    public int GetMaxComboCountRewardGold(int pMaxComboCount)
    {
        int aRewardGold = pMaxComboCount; // 1:1
        return aRewardGold;
    }

    public int GetItemUseCountRewardGold(int pItemUseCount)
    {
        int aRewardGold = pItemUseCount; // 1:1
        return aRewardGold;
    }

    /*
	 * Privates
	 */
    private void _GetRow(string pRowName)
    {
        // Stores the row as shared state; every following _GetXxxValue call reads from it until
        // the next _GetRow. A missing row is only logged, and mCurrentCSVRow is left null.
        mCurrentCSVRow = mCSVTable.GetRow(pRowName);

        if (mCurrentCSVRow == null)
        {
            Debug.LogError("can't find row: " + pRowName + " - " + this);
        }
    }

    private string _GetStringValue(int pValueIndex)
    {
        // pValueIndex selects a column name from vValueColumnNames, so only 0 to 9 are valid. A
        // larger index throws IndexOutOfRangeException before the table is consulted.
        return mCSVTable.GetStringValue(mCurrentCSVRow, vValueColumnNames[pValueIndex]);
    }

    private bool _GetBoolValue(int pValueIndex)
    {
        return mCSVTable.GetBoolValue(mCurrentCSVRow, vValueColumnNames[pValueIndex]);
    }

    private int _GetIntValue(int pValueIndex)
    {
        return mCSVTable.GetIntValue(mCurrentCSVRow, vValueColumnNames[pValueIndex]);
    }

    private int _GetCentiIntValue(int pValueIndex)
    {
        return mCSVTable.GetCentiIntValue(mCurrentCSVRow, vValueColumnNames[pValueIndex]);
    }

    private int _GetMilliIntValue(int pValueIndex)
    {
        return mCSVTable.GetMilliIntValue(mCurrentCSVRow, vValueColumnNames[pValueIndex]);
    }

    private int _GetRecordHeightValue(int pValueIndex)
    {
        float aValue = mCSVTable.GetFloatValue(mCurrentCSVRow, vValueColumnNames[pValueIndex]);
        // Converts a float from the table with the same formula as GetJumpHeight, but in float:
        // 1.5 with a scale of 2000 gives 1.5 / 2000 * 1e6 = 750. It depends on aJumpHeightScale
        // having already been read.
        int aRecordHeightValue = (int)((aValue / aJumpHeightScale) * 1000000);
        return aRecordHeightValue;
    }

    private int _GetPercentIntValue(int pValueIndex)
    {
        return mCSVTable.GetPercentIntValue(mCurrentCSVRow, vValueColumnNames[pValueIndex]);
    }

    private float _GetFloatValue(int pValueIndex)
    {
        return mCSVTable.GetFloatValue(mCurrentCSVRow, vValueColumnNames[pValueIndex]);
    }

    private Color _GetColorValue(int pValueIndex)
    {
        return mCSVTable.GetColorValue(mCurrentCSVRow, vValueColumnNames[pValueIndex]);
    }

    private void _LoadTable()
    {
        // A fresh table per load, so rows from an earlier Load never carry over.
        mCSVTable = new CSVTable();

        // The loader takes cCSVTablePath as its key. No loader, or a null or empty result, falls
        // through to the bundle load below.
        string aCSVString = sCSVLoader == null ? null : sCSVLoader.LoadCSVText(cCSVTablePath);

        if (string.IsNullOrEmpty(aCSVString))
        {
            // The bundle name comes from the separate Config's "TablesBundle" value, and the same
            // cCSVTablePath is used as the asset path inside it.
            aCSVString = Asset.LoadText(Config.@get.GetStringValue("TablesBundle"), cCSVTablePath);
        }

        // Rows are keyed by the "Name" column, which is what _GetRow looks up.
        mCSVTable.Load(aCSVString, vNameColumnName);

        _ReadRows();

        // The table and current row are dropped once all values are copied into properties, so
        // they are held only while loading.
        mCSVTable = null;
        mCurrentCSVRow = null;
    }

    private void _ReadRows()
    {
        string aStringValue;

        // Physics2D
        _GetRow("JumpHeightScale");
        // Read first because _GetRecordHeightValue and the height-offset rows further down divide
        // by it.
        aJumpHeightScale = _GetMilliIntValue(0);

        // Balance
        _GetRow("BalanceVersion");
        aBalanceVersion = _GetStringValue(0);
        _GetRow("DefaultBalanceNo");
        aDefaultBalanceNo = _GetIntValue(0);
        _GetRow("BalanceCount");
        aBalanceCount = _GetIntValue(0);
        _GetRow("BalanceVariationSeed");
        aBalanceVariationSeed = _GetIntValue(0);

        _GetRow("GameInputType");
        aStringValue = _GetStringValue(0);

        // The text is matched against the enum member names. Any other value is only logged, and
        // aGameInputType keeps its previous value, which is the enum default on the first load.
        if (aStringValue.CompareTo(GameInputType.Touch.ToString()) == 0)
        {
            aGameInputType = GameInputType.Touch;
        }
        else if (aStringValue.CompareTo(GameInputType.Charge.ToString()) == 0)
        {
            aGameInputType = GameInputType.Charge;
        }
        else
        {
            Debug.LogError("invalid GameInputType:" + aStringValue + " - " + this);
        }

        // Game Mode
        _GetRow("GameRankingDataCount");
        aGameRankingDataCount = _GetIntValue(0);
        _GetRow("GameRankingGradeCount");
        aGameRankingGradeCount = _GetIntValue(0);
        _GetRow("TimeAttackModeTimeLimit");
        aTimeAttackModeTimeLimit = _GetMilliIntValue(0);
        _GetRow("TimeAttackModeWarningTime");
        aTimeAttackModeWarningTime = _GetMilliIntValue(0);

        _GetRow("SyncFps");
        aSyncFps = _GetIntValue(0);

        _GetRow("LeftWallX");
        // Property names and CSV row names differ in several places, such as LeftWallX here and
        // BarrierItemBuffAlarmTime, JumpGaugeScale, ItemColliderWidth and JumpArenaDownReward
        // below. Search the table by the row string, not by the property name.
        aSideWallMinX = _GetMilliIntValue(0);
        _GetRow("RightWallX");
        aSideWallMaxX = _GetMilliIntValue(0);

        // Midpoint of the walls with integer division: walls at -3000 and 3000 give 0, and 1 and 4
        // give 2.
        aCenterX = (aSideWallMinX + aSideWallMaxX) / 2;

        _GetRow("PlatformScaleCorrection");
        aPlatformScaleCorrection = new Vector3(_GetFloatValue(0), _GetFloatValue(1), _GetFloatValue(2));

        _GetRow("PlatformTileWidth");
        // Depends on aPlatformScaleCorrection being read just above. A width of 1000 with x 0.5
        // gives 500, truncated by the int cast, and a half width of 250.
        aPlatformTileWidth = (int)(_GetMilliIntValue(0) * aPlatformScaleCorrection.x);
        aPlatformTileHalfWidth = aPlatformTileWidth / 2;

        // Generation is kept one full tile width inside each wall. Walls at -3000 and 3000 with a
        // tile of 500 give a range of -2500 to 2500.
        aPlatformGenerationMinX = aSideWallMinX + aPlatformTileWidth;
        aPlatformGenerationMaxX = aSideWallMaxX - aPlatformTileWidth;

        _GetRow("PlatformTileCountMin");
        aPlatformTileCountMin = _GetIntValue(0);
        _GetRow("PlatformTileCountMax");
        aPlatformTileCountMax = _GetIntValue(0);

        _GetRow("PlatformSearchIntervalHeight");
        aPlatformSearchIntervalHeight = _GetMilliIntValue(0);

        _GetRow("TrapBlockWidth");
        aTrapBlockWidth = _GetMilliIntValue(0);
        aTrapBlockHalfWidth = aTrapBlockWidth / 2;
        _GetRow("TrapBlockTopHeightOffset");
        aTrapBlockTopHeightOffset = _GetMilliIntValue(0);
        _GetRow("TrapBlockBottomHeightOffset");
        aTrapBlockBottomHeightOffset = _GetMilliIntValue(0);
        _GetRow("TrapHoleWidth");
        aTrapHoleWidth = _GetMilliIntValue(0);
        aTrapHoleHalfWidth = aTrapHoleWidth / 2;
        _GetRow("TrapSpringWidth");
        aTrapSpringWidth = _GetMilliIntValue(0);
        aTrapSpringHalfWidth = aTrapSpringWidth / 2;

        // Sized by aBalanceCount, which is read earlier. Because index i is also the column index,
        // aBalanceCount above 10 makes the loop throw.
        aBottomFlameStartHeights = new int[aBalanceCount];
        aBottomFlameShowStartHeightOffsets = new int[aBalanceCount];
        aBottomFlameShowEndHeightOffsets = new int[aBalanceCount];
        aBottomFlameHideTimes = new int[aBalanceCount];
        aBottomFlameShowTimes = new int[aBalanceCount];
        aBottomFlameSlowScrollTimes = new int[aBalanceCount];
        aBottomFlameSlowScrollDistances = new int[aBalanceCount];
        aBottomFlameFastScrollStartDelays = new int[aBalanceCount];
        aBottomFlameFastScrollTimes = new int[aBalanceCount];
        aBottomFlameFastScrollDistances = new int[aBalanceCount];

        for (int i = 0; i < aBalanceCount; i++)
        {
            // Each row is looked up again on every pass, because every value read depends on the
            // current row that _GetRow replaces.
            _GetRow("BottomFlameStartHeights");
            aBottomFlameStartHeights[i] = _GetRecordHeightValue(i);
            // Heights and distances go through _GetRecordHeightValue, while times use the
            // milli-int reader.
            _GetRow("BottomFlameShowStartHeights");
            aBottomFlameShowStartHeightOffsets[i] = _GetRecordHeightValue(i);
            _GetRow("BottomFlameShowEndHeights");
            aBottomFlameShowEndHeightOffsets[i] = _GetRecordHeightValue(i);
            _GetRow("BottomFlameHideTimes");
            aBottomFlameHideTimes[i] = _GetMilliIntValue(i);
            _GetRow("BottomFlameShowTimes");
            aBottomFlameShowTimes[i] = _GetMilliIntValue(i);
            _GetRow("BottomFlameSlowScrollTimes");
            aBottomFlameSlowScrollTimes[i] = _GetMilliIntValue(i);
            _GetRow("BottomFlameSlowScrollDistances");
            aBottomFlameSlowScrollDistances[i] = _GetRecordHeightValue(i);
            _GetRow("BottomFlameFastScrollStartDelays");
            aBottomFlameFastScrollStartDelays[i] = _GetMilliIntValue(i);
            _GetRow("BottomFlameFastScrollTimes");
            aBottomFlameFastScrollTimes[i] = _GetMilliIntValue(i);
            _GetRow("BottomFlameFastScrollDistances");
            aBottomFlameFastScrollDistances[i] = _GetRecordHeightValue(i);
        }

        _GetRow("SafeLandingMarginX");
        aSafeLandingMarginX = _GetMilliIntValue(0);

        _GetRow("BlockLayerCount");
        aBlockLayerCount = _GetIntValue(0);
        aBlockLayerScrollPercentInts = new int[aBlockLayerCount];
        aBlockLayerScrollRatios = new float[aBlockLayerCount];
        // A single row holds every layer, with layer i in column i, so the row is fetched once
        // before the loop and aBlockLayerCount must not exceed 10.
        _GetRow("BlockLayerScrollPercent");
        for (int i = 0; i < aBlockLayerCount; i++)
        {
            aBlockLayerScrollPercentInts[i] = _GetPercentIntValue(i);
            // Multiplying by 0.0001 turns the stored int into a ratio, so 10000 gives 1.0.
            aBlockLayerScrollRatios[i] = aBlockLayerScrollPercentInts[i] * 0.0001f;
        }

        _GetRow("ItemColliderWidth");
        // Only half the collider width is kept; the full width is not stored.
        aItemHalfWidth = _GetMilliIntValue(0) / 2;
        _GetRow("ItemColliderHeight");
        aItemHeight = _GetMilliIntValue(0);

        _GetRow("ComboUpCountChangeDelay");
        aComboUpCountChangeDelay = _GetMilliIntValue(0);
        _GetRow("MaxBarrierCount");
        aMaxBarrierCount = _GetIntValue(0);
        _GetRow("BarrierItemBuffAlarmTime");
        aBuffEndAlarmTime = _GetMilliIntValue(0);

        _GetRow("StartSpeedScale");
        aStartSpeedScale = _GetMilliIntValue(0);
        _GetRow("Gravity");
        aGravityAccel = _GetMilliIntValue(0);
        _GetRow("JumpGaugeScale");
        // The only value read through the centi-int reader.
        aJumpGaugePercent = _GetCentiIntValue(0);
        _GetRow("GameOverHeightOffset");
        // Read as a positive amount and stored negated, rescaled by 1000 / aJumpHeightScale with
        // integer division. A read value of 3000 with a scale of 2000 gives -3000 * 1000 / 2000 =
        // -1500.
        aGameOverHeightOffset = -_GetMilliIntValue(0) * 1000 / aJumpHeightScale;
        _GetRow("BigJumpHeightOffset");
        // Same rescaling as the game-over offset without the negation: 3000 with a scale of 2000
        // gives 1500.
        aBigJumpHeightOffset = _GetMilliIntValue(0) * 1000 / aJumpHeightScale;
        _GetRow("PreLandingJumpDelay");
        aPreLandingJumpDelay = _GetMilliIntValue(0);

        _GetRow("MaxPlayerCount");
        aMaxPlayerCount = _GetIntValue(0);

        // The fixed count of 6 sets both the columns read, Value0 to Value5, and the length of
        // aItemPrefabAssetKeys.
        string[] aItemBundles = new string[6];
        string[] aItemPathes = new string[6];

        aItemPrefabAssetKeys = new AssetKey[6];

        // Item Prefab
        for (int i = 0; i < 6; i++)
        {
            // Bundles and paths sit in two rows and are paired by column index when the keys are
            // built below.
            _GetRow("ItemPrefabBundles");
            aItemBundles[i] = _GetStringValue(i);
        }

        for (int i = 0; i < 6; i++)
        {
            _GetRow("ItemPrefabPaths");
            aItemPathes[i] = _GetStringValue(i);
        }

        for (int i = 0; i < 6; i++)
        {
            aItemPrefabAssetKeys[i] = AssetManager.@get.CreateAssetKey(aItemBundles[i], aItemPathes[i]);
        }

        _GetRow("DefaultBgm");
        // Sound and music rows hold the bundle in column 0 and the path in column 1.
        aDefaultBgmAssetKey = AssetManager.@get.CreateAssetKey(_GetStringValue(0),
            _GetStringValue(1));
        _GetRow("ItemGetSound");
        aItemGetSoundAssetKey = AssetManager.@get.CreateAssetKey(_GetStringValue(0),
            _GetStringValue(1));
        _GetRow("TouchSound");
        aTouchSoundAssetKey = AssetManager.@get.CreateAssetKey(_GetStringValue(0),
            _GetStringValue(1));

        // Icons
        _GetRow("GradeIconBundle");
        // Replaces the field initializer values, which stay in use only when Load has not run.
        mGradeIconBundle = _GetStringValue(0);
        _GetRow("GradeIconPathPrefix");
        mGradeIconPathPrefix = _GetStringValue(0);

        // ID
        _GetRow("UserDisplayNameDefaultKey");
        aUserDisplayNameDefaultKey = _GetStringValue(0);

        // Given Character
        aGivenCharacterSpecNames = new string[cGivenCharacterCount];

        // cGivenCharacterCount is 1, so only column 0 of the GivenCharacter row is read.
        for (int i = 0; i < cGivenCharacterCount; i++)
        {
            _GetRow("GivenCharacter");
            aGivenCharacterSpecNames[i] = _GetStringValue(i);
        }

        _GetRow("EvaluationRewardHeight");
        aEvaluationRewardHeight = _GetIntValue(0);
        _GetRow("EvaluationRewardGold");
        aEvaluationRewardGold = _GetIntValue(0);
        _GetRow("EvaluationStarCount");
        aEvaluationStarCount = _GetIntValue(0);

        // Per-platform service ids, tokens and keys are copied as strings from column 0 with no
        // checking here.
        _GetRow("FyberAppIdAndroid");
        aFyberAppIdAndroid = _GetStringValue(0);
        _GetRow("FyberAppIdApple");
        aFyberAppIdApple = _GetStringValue(0);
        _GetRow("FyberSecurityTokenAndroid");
        aFyberSecurityTokenAndroid = _GetStringValue(0);
        _GetRow("FyberSecurityTokenApple");
        aFyberSecurityTokenApple = _GetStringValue(0);

        _GetRow("AdColonyAppIdAndroid");
        aAdColonyAppIdAndroid = _GetStringValue(0);
        _GetRow("AdColonyAppIdApple");
        aAdColonyAppIdApple = _GetStringValue(0);
        _GetRow("AdColonyZoneIdAndroid");
        aAdColonyZoneIdAndroid = _GetStringValue(0);
        _GetRow("AdColonyZoneIdApple");
        aAdColonyZoneIdApple = _GetStringValue(0);
        _GetRow("AdColonySecretKeyAndroid");
        aAdColonySecretKeyAndroid = _GetStringValue(0);
        _GetRow("AdColonySecretKeyApple");
        aAdColonySecretKeyApple = _GetStringValue(0);

        _GetRow("VungleAppIdAndroid");
        aVungleAppIdAndroid = _GetStringValue(0);
        _GetRow("VungleAppIdApple");
        aVungleAppIdApple = _GetStringValue(0);

        _GetRow("UnityAdsGameIdAndroid");
        aUnityAdsGameIdAndroid = _GetStringValue(0);
        _GetRow("UnityAdsGameIdApple");
        aUnityAdsGameIdApple = _GetStringValue(0);
        _GetRow("UnityAdsPlacementIdAndroid");
        aUnityAdsPlacementIdAndroid = _GetStringValue(0);
        _GetRow("UnityAdsPlacementIdApple");
        aUnityAdsPlacementIdApple = _GetStringValue(0);

        _GetRow("FanAppId");
        aFanAppId = _GetStringValue(0);
        _GetRow("FanSecretCode");
        aFanSecretCode = _GetStringValue(0);
        _GetRow("FanPlacementIdInterstitial");
        aFanPlacementIdInterstitial = _GetStringValue(0);

        _GetRow("OfferWallShowLimit");
        aOfferWallShowLimit = _GetIntValue(0);
        _GetRow("RewardedVideoRequestDelayMinutes");
        aRewardedVideoRequestDelayMinutes = _GetIntValue(0);
        _GetRow("StageRewardedVideoRewardGold");
        aStageRewardedVideoRewardGold = _GetIntValue(0);
        _GetRow("ShopRewardedVideoRewardGold");
        aShopRewardedVideoRewardGold = _GetIntValue(0);
        _GetRow("InterstitialPlayCount");
        aInterstitialPlayCount = _GetIntValue(0);
        _GetRow("InterstitialShowLimit");
        aInterstitialShowLimit = _GetIntValue(0);

        _GetRow("MoreGameUrlAndroid");
        aMoreGameUrlAndroid = _GetStringValue(0);
        _GetRow("MoreGameUrlApple");
        aMoreGameUrlApple = _GetStringValue(0);
        _GetRow("EvaluationUrlAndroid");
        aEvaluationUrlAndroid = _GetStringValue(0);
        _GetRow("EvaluationUrlApple");
        aEvaluationUrlApple = _GetStringValue(0);
        _GetRow("UpdateUrlAndroid");
        aUpdateUrlAndroid = _GetStringValue(0);
        _GetRow("UpdateUrlApple");
        aUpdateUrlApple = _GetStringValue(0);

        _GetRow("DevelopServerUrl");
        aDevelopServerUrl = _GetStringValue(0);
        _GetRow("LiveServerUrl");
        aLiveServerUrl = _GetStringValue(0);

        // Test switches are read with the bool reader; how the text maps to true or false is up to
        // CSVTable.
        _GetRow("TestBalanceButton");
        aIsTestBalanceButton = _GetBoolValue(0);
        _GetRow("TestOptionButton");
        aIsTestOptionButton = _GetBoolValue(0);
        _GetRow("TestCheatMenu");
        aIsTestCheatMenu = _GetBoolValue(0);
        _GetRow("TestFreePlay");
        aIsTestFreePlay = _GetBoolValue(0);
        _GetRow("StartGold");
        aStartGold = _GetIntValue(0);
        _GetRow("BestHeightLimit");
        aBestHeightLimit = _GetIntValue(0);
        _GetRow("AttendanceNo");
        aAttendanceNo = _GetIntValue(0);

        _GetRow("EvsavoCoolingOffUrl");
        aEvsavoCoolingOffUrl = _GetStringValue(0);
        _GetRow("GameRuleType");
        // The stored integer is cast straight to the enum without matching it against member
        // names.
        aGameRuleType = (GameRuleType)_GetIntValue(0);

        _GetRow("EvsavoGDPRUrl");
        aEvsavoGDPRUrl = _GetStringValue(0);

        _GetRow("ContinuePrice");
        aContinuePrice = _GetStringValue(0);
        _GetRow("ContinueAosProductKey");
        aContinueAOSProductKey = _GetStringValue(0);
        _GetRow("ContinueIosProductKey");
        aContinueIOSProductKey = _GetStringValue(0);

        _GetRow("JumpArenaDownReward");
        aJumpArenaBannerReward = _GetIntValue(0);
        _GetRow("JumpArenaBannerAndroidAppId");
        aJumpArenaBannerAndroidAppId = _GetIntValue(0);
        _GetRow("JumpArenaBanneriOSAppId");
        aJumpArenaBanneriOSAppId = _GetIntValue(0);
    }

    /// <summary>
    /// Holds no data yet. Each GameConfig creates one in its constructor and exposes it through
    /// aDebugSetting.
    /// </summary>
    public class DebugSetting
    {
        public DebugSetting()
        {
        }
    }

    /// <summary>
    /// Used both as the key passed to aCSVLoader and as the asset path for the bundle fallback.
    /// </summary>
    public static readonly string cCSVTablePath = "GameConfigTableCSV";
    private static readonly string vNameColumnName = "Name";
    /// <summary>
    /// Maps a value index to its column name. Its ten entries limit every index, including the loop
    /// counters used as column indexes, to 0 to 9.
    /// </summary>
    private static readonly string[] vValueColumnNames = new[] { "Value0", "Value1", "Value2", "Value3", "Value4", "Value5", "Value6", "Value7", "Value8", "Value9" };
    private const int cGivenCharacterCount = 1;
    /// <summary>
    /// Set only by CreateSingleton and never cleared here.
    /// </summary>
    private static GameConfig sInstance = null;
    private static ICSVLoader sCSVLoader = null;

    DebugSetting mDebugSetting;

    /// <summary>
    /// Valid only during _LoadTable; both are reset to null once _ReadRows finishes.
    /// </summary>
    private CSVTable mCSVTable;
    private CSVRow mCurrentCSVRow;
    /// <summary>
    /// Defaults used by GetGradeIconAssetKey; _ReadRows overwrites both from the table.
    /// </summary>
    private string mGradeIconBundle = "Images0";
    private string mGradeIconPathPrefix = "GradeIcons/grade_icon_";
    /// <summary>
    /// Ten ordinal labels indexed by ranking minus one. Load logs an error when their count differs
    /// from aGameRankingDataCount.
    /// </summary>
    private string[] mRankingTexts = new[] { "1st", "2nd", "3rd", "4th", "5th", "6th", "7th", "8th", "9th", "10th" };
}
