/*
 * Picks and tracks an opponent record for a height-based mission. It uses three CSV tables that
 * are loaded once, when the lazily created singleton is built: opponent rows, stage rows keyed by
 * best-height band, and reward rows keyed by opponent height. The player's best height is clamped
 * and matched to a stage row, then offset by that row's per-day min and max to get a random target
 * height. The opponent search widens outward from that height, skips indexes already cleared, and
 * writes the chosen index back to the user's mission record. aCurTarget restores the target from
 * the saved index when none is cached, Reset drops the cache when the best height moves the player
 * to another stage row, and the reward and completion checks read the cached target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameMissionSimulator
{
    static GameMissionSimulator   sInstance;
    /// <summary>
    /// Optional source for table text; it affects loading only if assigned before the singleton is
    /// built, because tables are read only in the constructor.
    /// </summary>
    static ICSVLoader             sCSVLoader;

    static readonly string cMissionVSCSVTablePath           = "VSCSV";
    static readonly string cMissionHeightGradeCSVTablePath  = "HeightGradeCSV";
    static readonly string cMissionRewardCSVTablePath       = "RewardCSV";

    static readonly string cColumnNickName      = "NICKNAME";
    static readonly string cColumnHeight        = "HEIGHT";
    static readonly string cColumnPlayChar      = "PLAY_CHAR";

    /// <summary>
    /// Reward table columns; each row gives an inclusive opponent-height range and its gold.
    /// </summary>
    static readonly string cColumnGrade         = "grade";
    static readonly string cColumnHeightMin     = "COM의 높이 min";
    static readonly string cColumnHeightMax     = "COM의 높이 MAX";
    static readonly string cColumnRewardGold    = "지급골드량";

    /// <summary>
    /// Stage table columns; STAGE MIN and STAGE MAX are read with a day prefix, so day 2 reads "2
    /// STAGE MIN" and "2 STAGE MAX".
    /// </summary>
    static readonly string cColumnStageMin      = "STAGE MIN";
    static readonly string cColumnStageMax      = "STAGE MAX";
    static readonly string cColumnDayCount      = "DAYCOUNT";
    static readonly string cColumnBestMin       = "BEST MIN";
    static readonly string cColumnBestMax       = "BEST MAX";

    
    /// <summary>
    /// Opponent rows keyed by their zero-based row position in the CSV, which is also the index
    /// saved in the mission record.
    /// </summary>
    Dictionary<int, MissionUserInfo>        mUserInfoDic        = new Dictionary<int, MissionUserInfo>();
    /// <summary>
    /// Opponent indexes grouped by exact height in row order, so a height lookup yields candidates
    /// in table order.
    /// </summary>
    Dictionary<int, List<int>>              mUserInfoHeightDic  = new Dictionary<int, List<int>>();

    /// <summary>
    /// Scanned in table order; the first row whose range contains the height wins.
    /// </summary>
    List<MissionReward>                     mRewardList         = new List<MissionReward>();
    /// <summary>
    /// Must hold at least one row, because GetMissionStage falls back to the last entry.
    /// </summary>
    List<MissionStage>                      mStageList          = new List<MissionStage>();

    /// <summary>
    /// Cached target; null means the next aCurTarget read rebuilds it from the saved index.
    /// </summary>
    MissionUserInfo                         mCurTarget;

    public MissionUserInfo aCurTarget
    {
        get
        {
            // Once the stage counter passes the stage's day count, there is no target at all.
            if (GameManager.main.vUserData.aMissionRecord.aIsMissionAllClear == true)
                return null;
            else if (mCurTarget == null)
            {
                // Any rebuild counts as a new target, even when the saved index is simply
                // reloaded.
                aIsNewTarget = true;
                mCurTarget = FindUser(GameManager.main.vUserData.aMissionRecord.aMissionTargetIndex);
                if (mCurTarget == null)
                {
                    Debug.LogError("Mission Target - Invalid Index");
                    // Falls back to a fresh random pick; its result reaches mCurTarget through
                    // SetTarget, which is why the return value is ignored here, and mCurTarget
                    // stays null if no opponent qualifies.
                    GetRandomMissionTarget(GameManager.main.vUserData.aPlayerRecord.aBestHeight, GameManager.main.vUserData.aMissionRecord.aMissionStage);
                }
            }

            return mCurTarget;
        }
    }

    public MissionStage aCurStage { get; private set; }
    public bool aIsNewTarget { get; set; }
    public bool aSkipMission { get; set; }

    public static GameMissionSimulator @get
    {
        get
        {
            if (sInstance == null)
                sInstance = new GameMissionSimulator();
            return sInstance;
        }
    }

    public static ICSVLoader aCSVLoader
    {
        get { return sCSVLoader; }
        set { sCSVLoader = value; }
    }

    public static void CreateSingleton()
    {
        if (sInstance == null)
            sInstance = new GameMissionSimulator();
    }

    GameMissionSimulator()
    {
        aIsNewTarget = true;

        // The stage table must be loaded before Reset, which looks up a stage row.
        _LoadRewardTable();
        _LoadStageTable();
        _LoadUserInfoTable();

        Reset();
    }

    public int aStageDayCount
    {
        // Zero when no stage is set, which makes MissionRecord.aIsMissionAllClear true for any
        // stage counter above zero.
        get { return aCurStage != null ? aCurStage.aDayCount : 0; }
    }

    public MissionUserInfo GetRandomMissionTarget(int pBestHeight, int pStage)
    {
        // Example: a best height of 900 stays 900, 100 becomes 150 and 2500 becomes 1800.
        int lAdjustedBestHeight = AdjustBestHeight(pBestHeight);

        // Replaces the current stage as a side effect, so later aStageDayCount reads use this row.
        aCurStage = GetMissionStage(lAdjustedBestHeight);

        // pStage is one-based and must be from 1 to the row's day count; 0 or a larger value makes
        // the list index throw.
        int lMinHeight = lAdjustedBestHeight + aCurStage.aStageMinList[pStage - 1];
        int lMaxHeight = lAdjustedBestHeight + aCurStage.aStageMaxList[pStage - 1];
        // The int overload of Range excludes its upper bound, so adding 1 makes lMaxHeight
        // reachable; offsets 10 and 30 on 900 give a value in 910..930.
        int lRandomHeight = UnityEngine.Random.Range(lMinHeight, lMaxHeight + 1);

        //@ level design table의 magic number와 community 분포가 맞지 않아 search radius를 넓히는 방식으로 우회
        int lUserIndex = FindUserIndexByHeight(lRandomHeight);
        // The search order is h+1, h-1, h+2, h-2 and so on up to a distance of 99, so a higher
        // opponent wins at equal distance.
        if (lUserIndex == -1)
        {
            for (int lDelta = 1; lDelta < 100; ++lDelta)
            {
                lUserIndex = FindUserIndexByHeight(lRandomHeight + lDelta);
                if (lUserIndex != -1)
                    break;

                lUserIndex = FindUserIndexByHeight(lRandomHeight - lDelta);
                if (lUserIndex != -1)
                    break;
            }
        }

        // Also reached when every opponent within 99 of the random height is already cleared.
        if (lUserIndex == -1)
        {
            Debug.LogError("GameMissionSimulator, GetRandomMissionTarget, No Target !!!");
            return null;
        }
        else
        {
            SetTarget(lUserIndex);
        }

        Debug.Log(string.Format("------------------- GetRandomMissionTarget, Stage = {0}, Min = {1}, Max = {2}, Random Height = {3}, Target BestHeight = {4}", 
                                        pStage, lMinHeight, lMaxHeight, lRandomHeight, mCurTarget.aHeight));

        return mCurTarget;
    }

    public MissionUserInfo FindUser(int pIndex)
    {
        // Returns null for an unknown index instead of throwing, which aCurTarget uses to detect a
        // stale saved index.
        if (mUserInfoDic.ContainsKey(pIndex))
            return mUserInfoDic[pIndex];

        return null;
    }   

    public int GetRewardGold()
    {
        // Reading aCurTarget may pick or restore a target as a side effect.
        if (aCurTarget == null)
            return 0;

        for (int i = 0; i < mRewardList.Count; i++)
        {
            // Both bounds are inclusive; overlapping ranges resolve to the earlier row.
            if ((mRewardList[i].aMinHeight <= aCurTarget.aHeight) && (aCurTarget.aHeight <= mRewardList[i].aMaxHeight))
                return mRewardList[i].aRewardGold;
        }

        // 결과가 없는 경우 최소값 반환
        return 0;
    }

    /// <summary>
    /// Looks up a given height instead of the current target and formats with the current culture's
    /// group separator, e.g. 12345 gives "+12,345" in an English culture; returns empty when no row
    /// matches.
    /// </summary>
    public string GetRewardGoldStr(int pTargetHeight)
    {
        for (int i = 0; i < mRewardList.Count; i++)
        {
            if ((mRewardList[i].aMinHeight <= pTargetHeight) && (pTargetHeight <= mRewardList[i].aMaxHeight))
                return "+" + mRewardList[i].aRewardGold.ToString("N0");
        }

        return string.Empty;
    }

    public bool IsMissionCompleted(int pHeight)
    {
        // Returns false while all stages are cleared or the mission is skipped, whatever the
        // height.
        if (GameManager.main.vUserData.aMissionRecord.aIsMissionAllClear == true || aSkipMission == true)
            return false;

        // The player must strictly exceed the opponent: a target height of 500 needs 501 or more.
        return (aCurTarget != null ? aCurTarget.aHeight < pHeight : false);
    }

    public void Reset()
    {
        MissionStage stage = aCurStage;

        aCurStage = GetMissionStage(GameManager.main.vUserData.aPlayerRecord.aBestHeight);

        // Rows are compared by reference; a different row means the cached target came from
        // another band, so it is dropped and aCurTarget rebuilds it.
        if (stage != aCurStage)
            mCurTarget = null;
    }

    string _LoadCSVText(string pPath)
    {
        // The injected loader takes priority; a null loader or a null or empty result falls back
        // to the text asset named by the TablesBundle setting.
        string lText = (sCSVLoader == null) ? null : sCSVLoader.LoadCSVText(pPath);
        if (string.IsNullOrEmpty(lText))
            lText = Asset.LoadText(Config.@get.GetStringValue("TablesBundle"), pPath);
        return lText;
    }

    void _LoadUserInfoTable()
    {
        CSVObject lCSV = new CSVObject();
        string lText = _LoadCSVText(cMissionVSCSVTablePath);
        lCSV.LoadCSV(lText, 0);
        
        mUserInfoDic.Clear();
        mUserInfoHeightDic.Clear();

        int lRowCount = lCSV.RowNum;
        for (int i = 0; i < lRowCount; i++)
        {
            CSVRow lRow = lCSV.GetRow(i);

            MissionUserInfo item = new MissionUserInfo();
            // The row position becomes the identity used by FindUser and by the saved mission
            // record.
            item.aIndex = i;
            item.aNickName =  lRow.GetStringValue(cColumnNickName);
            item.aHeight = lRow.GetIntValue(cColumnHeight);
            item.aCharacterCode = lRow.GetIntValue(cColumnPlayChar);

            mUserInfoDic[item.aIndex] = item;

            if (mUserInfoHeightDic.ContainsKey(item.aHeight) == false)
                mUserInfoHeightDic[item.aHeight] = new List<int>();

            mUserInfoHeightDic[item.aHeight].Add(item.aIndex);
        }
        lCSV.UnloadCSV();
        lCSV = null;
    }

    void _LoadRewardTable()
    {
        CSVObject lCSV = new CSVObject();
        string lText = _LoadCSVText(cMissionRewardCSVTablePath);
        lCSV.LoadCSV(lText, 0);
        
        mRewardList.Clear();

        int lRowCount = lCSV.RowNum;
        for (int i = 0; i < lRowCount; i++)
        {
            CSVRow lRow = lCSV.GetRow(i);

            MissionReward item = new MissionReward();
            item.aGrade =                   lRow.GetIntValue(cColumnGrade);
            item.aMinHeight =               lRow.GetIntValue(cColumnHeightMin);
            item.aMaxHeight =               lRow.GetIntValue(cColumnHeightMax);
            item.aRewardGold =              lRow.GetIntValue(cColumnRewardGold);

            mRewardList.Add(item);
        }
        lCSV.UnloadCSV();
        lCSV = null;
    }

    void _LoadStageTable()
    {
        CSVObject lCSV = new CSVObject();
        string lText = _LoadCSVText(cMissionHeightGradeCSVTablePath);
        lCSV.LoadCSV(lText, 0);

        mStageList.Clear();

        int lRowCount = lCSV.RowNum;
        for (int i = 0; i < lRowCount; i++)
        {
            CSVRow lRow = lCSV.GetRow(i);

            MissionStage item = new MissionStage();
            item.aBestMin           = lRow.GetIntValue(cColumnBestMin);
            item.aBestMax           = lRow.GetIntValue(cColumnBestMax);
            item.aDayCount          = lRow.GetIntValue(cColumnDayCount);

            // Builds one min and one max offset per day, so both lists have exactly aDayCount
            // entries, indexed by day minus one.
            for (int j = 1; j <= item.aDayCount; ++j)
            {
                item.aStageMinList.Add(lRow.GetIntValue(string.Format("{0} {1}", j, cColumnStageMin)));
                item.aStageMaxList.Add(lRow.GetIntValue(string.Format("{0} {1}", j, cColumnStageMax)));
            }

            mStageList.Add(item);
        }
        lCSV.UnloadCSV();
        lCSV = null;
    }

    MissionStage GetMissionStage(int pBestHeight)
    {
        // Clamped here as well, so the band is chosen on the 150..1800 scale; clamping an already
        // clamped value changes nothing.
        int lAdjustedBestHeight = AdjustBestHeight(pBestHeight);

        for (int i = 0; i < mStageList.Count; i++)
        {
            if ((mStageList[i].aBestMin <= lAdjustedBestHeight) && (lAdjustedBestHeight <= mStageList[i].aBestMax))
                return mStageList[i];
        }

        // Heights outside every band use the last row.
        return mStageList[mStageList.Count - 1];
    }

    int AdjustBestHeight(int pBestHeight)
    {
        return Math.Min(Math.Max(150, pBestHeight), 1800);     // BestHeight는 최소 150, 최고 1800으로 조정되어 계산됨
    }

    int FindUserIndexByHeight(int pHeight)
    {
        List<int> lMissionTargetCleared = GameManager.main.vUserData.aMissionRecord.aMissionTargetCleared;

        if (mUserInfoHeightDic.ContainsKey(pHeight))
        {
            List<int> lIndexList = mUserInfoHeightDic[pHeight];
            for (int i = 0; i < lIndexList.Count; i++)
            {
                int lTargetIndex = lIndexList[i];

                //@ Search for Not Matched !!!
                if (lMissionTargetCleared.FindIndex((t) => lTargetIndex == t) != -1)
                    continue;       // Not Matched

                return lTargetIndex;
            }
        }

        return -1;
    }

    void SetTarget(int pIndex)
    {
        mCurTarget = FindUser(pIndex);
        aIsNewTarget = true;

        // Persists the choice so a later aCurTarget rebuild restores the same opponent.
        GameManager.main.vUserData.SetMissionTarget(mCurTarget.aIndex);
    }
}
   
public class MissionUserInfo
{
    public int      aIndex;
    public string   aNickName;
    public int      aHeight;
    public int      aCharacterCode;
}

public class MissionReward
{
    public int      aGrade;
    public int      aMinHeight;
    public int      aMaxHeight;
    public int      aRewardGold;
}

/// <summary>
/// One stage row: the best-height band it covers and the per-day offsets added to the clamped best
/// height.
/// </summary>
public class MissionStage
{
    public int      aBestMin;
    public int      aBestMax;
    public int      aDayCount;

    public List<int> aStageMinList = new List<int>();
    public List<int> aStageMaxList = new List<int>();
}

public class MissionRecord
{
    public DateTime aMissionDate { get; set; }
    public int      aMissionStage { get; set; }
    public int      aMissionTargetIndex { get; set; }
    public List<int> aMissionTargetCleared = new List<int>();
    /// <summary>
    /// Reads the singleton, so this check builds the simulator and loads its tables if that has not
    /// happened yet; with 5 days, stage 6 counts as all clear.
    /// </summary>
    public bool     aIsMissionAllClear { get { return aMissionStage > GameMissionSimulator.@get.aStageDayCount; } }
}
