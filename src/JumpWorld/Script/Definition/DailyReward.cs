/*
 * Loads daily gold rewards from a CSV table into DailyReward records keyed by their number column,
 * each holding seven per-day amounts. DailyRewardTable is a lazy singleton: the first @get or
 * CreateSingleton builds it, and its constructor reads the CSV text from the assignable
 * aCSVLoader. When no loader is set, or it returns empty text, the table is read from the tables
 * bundle named in Config. GetRewardGold looks up a record by number and then picks the amount for
 * a 1-based day.
 */
using System.Collections.Generic;
using UnityEngine;


public class DailyReward
{
    /// <summary>
    /// Length of aRewardGold and of the day column list in DailyRewardTable; the two must match.
    /// </summary>
    public static readonly int sMaxDayCount = 7;

    public int aIdx { get; internal set; }
    public int aNumber { get; internal set; }
    public int[] aRewardGold { get; internal set; }

    public DailyReward()
    {
        aRewardGold = new int[sMaxDayCount]; ;
    }

    public override string ToString()
    {
        return string.Format("DailyReward<[{0}] number={1}>", aIdx, aNumber);
    }

    /// <summary>
    /// Day count is 1-based, so day 1 reads index 0 and day 7 reads index 6; anything outside 1 to
    /// 7 logs an error and returns 0.
    /// </summary>
    public int GetReward(int pDayCount)
    {
        if (pDayCount < 1 || pDayCount > DailyReward.sMaxDayCount)
        {
            Debug.LogError("GetReward : Invalid DayCount - " + pDayCount + " - " + this);
            return 0;
        }
        return aRewardGold[pDayCount - 1];
    }

    internal static void _SetUpStaticProperty()
    {
    }
}


public class DailyRewardTable
{
    public static readonly string cCSVTablePath = "DailyRewardCSV";

    private static readonly string cBalanceNoColumnName = "each";
    private static readonly string[] cDailyCountColumnName = new string[] {
        "DailyReward_1" , "DailyReward_2" , "DailyReward_3" , "DailyReward_4" , "DailyReward_5" , "DailyReward_6" , "DailyReward_7"
    };


    static DailyRewardTable sInstance = null;
    static ICSVLoader sCSVLoader = null;
    CSVObject mCSVObject;

    public static DailyRewardTable @get
    {
        get
        {
            if (sInstance == null)
                CreateSingleton();

            return sInstance;
        }
    }

    /// <summary>
    /// Must be set before the first access, since Load runs only once, in the constructor.
    /// </summary>
    public static ICSVLoader aCSVLoader
    {
        get { return sCSVLoader; }
        set { sCSVLoader = value; }
    }


    public Dictionary<int, DailyReward> aRewards { get; private set; }




    public DailyRewardTable()
    {
        Load();
    }

    public static void CreateSingleton()
    {
        if (sInstance == null)
            sInstance = new DailyRewardTable();
    }



    public void Load()
    {
        mCSVObject = new CSVObject();

        // Load
        string csv = sCSVLoader != null ? sCSVLoader.LoadCSVText(cCSVTablePath) : null;

        if (string.IsNullOrEmpty(csv) == true)
        {
            csv = Asset.LoadText(Config.@get.GetStringValue("TablesBundle"), cCSVTablePath);
        }

        // Parsing csv file to CSVObject
        mCSVObject.LoadCSV(csv);

        int rowNum = mCSVObject.RowNum;

        DailyReward._SetUpStaticProperty();

        // Create Dictionary 
        aRewards = new Dictionary<int, DailyReward>();

        for (int loop = 0; loop < rowNum; ++loop)
        {
            CSVRow row = mCSVObject.GetRow(loop);

            int recordNo = row.GetIntValue(cBalanceNoColumnName);

            DailyReward newSpec = _LoadSpec(row, loop);

            // Keyed by the CSV number column rather than the row index; a repeated number makes
            // Dictionary.Add throw.
            aRewards.Add(newSpec.aNumber, newSpec);
        }


        // Leave memory
        mCSVObject.UnloadCSV();
        // The parsed CSV is released here; only the dictionary is kept.
        mCSVObject = null;
    }





    /// <summary>
    /// An unknown number logs an error and returns 0, the same result as an invalid day.
    /// </summary>
    public int GetRewardGold(int pNumber, int pDayCount)
    {
        if (!aRewards.ContainsKey(pNumber))
        {
            Debug.LogError("GetRewardGold : Not Found Balance Number -" + pNumber + " - " + this);
            return 0;
        }

        return aRewards[pNumber].GetReward(pDayCount);
    }


    private string _OnParsingLogPrefix(string pRowInfo)
    {
        return string.Format("JumpMapItemSpecTable[{0}]", pRowInfo);
    }

    private DailyReward _LoadSpec(CSVRow pCSVRow, int pRowIdx)
    {
        DailyReward newSpec = new DailyReward();

        pCSVRow.SetParsingLogPrefix(_OnParsingLogPrefix, pRowIdx.ToString());

        newSpec.aIdx = pRowIdx;
        newSpec.aNumber = pCSVRow.GetIntValue(DailyRewardTable.cBalanceNoColumnName);
        // Reads columns DailyReward_1 to DailyReward_7 into indices 0 to 6.
        for (int loop = 0; loop < DailyReward.sMaxDayCount; ++loop)
        {
            newSpec.aRewardGold[loop] = pCSVRow.GetIntValue(DailyRewardTable.cDailyCountColumnName[loop]);
        }

        return newSpec;
    }
}
