/*
 * Holds the local push notification settings, read once from a CSV table whose rows are looked up
 * by the Name column. The singleton is created lazily and loads in its constructor, but only while
 * the application is playing. For aCSVLoader to take part in that load, it has to be set before
 * the first access to get. Loading tries aCSVLoader first and falls back to the tables bundle
 * named in Config. After the rows are copied into the public fields, the parsed table is dropped,
 * so the row helpers only work inside _ReadRows.
 */
using UnityEngine;
using System.Collections.Generic;

// [CSV CLASS]
// Name,Value0,Value1,Value2,Value3,Value4,Value5,Value6,Value7,Value8,Value9
public class LocalPushConfig
{
    public static readonly string cCSVTablePath = "LocalPushConfigTableCSV";
    private static readonly string vNameColumnName = "Name";
    /// <summary>
    /// Value columns in index order; the helpers turn a value index into a column name through this
    /// array, so an index outside 0 to 9 throws.
    /// </summary>
    private static readonly string[] vValueColumnNames = new string[] { "Value0", "Value1", "Value2", "Value3", "Value4", "Value5", "Value6", "Value7", "Value8", "Value9" };

    private static LocalPushConfig sInstance = null;
    public static LocalPushConfig get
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

    private static ICSVLoader sCSVLoader = null;
    public static ICSVLoader aCSVLoader
    {
        get { return sCSVLoader; }
        set { sCSVLoader = value; }
    }

    public List<int> aListTargetDays;
    public int aTargetHour;
    public int aTargetMin;
    public string aTitleFontColor;
    public string aContentFontColor;
    public string aContentBGColor;
    public string aContentExpandImgURL;
    
    private CSVTable mCSVTable;
    private CSVRow mCurrentCSVRow;

    public static void CreateSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new LocalPushConfig();
        }
    }

    public LocalPushConfig()
    {
        // Outside play mode nothing is loaded, so the list and the strings stay null and the hour
        // and minute stay zero.
        if (Application.isPlaying) Load();
    }

    public void Load()
    {
        _LoadTable();
    }

    private void _GetRow(string pRowName)
    {
        mCurrentCSVRow = mCSVTable.GetRow(pRowName);
        // A missing row is only logged; the reads that follow run against a null current row.
        if (mCurrentCSVRow == null)
            Debug.LogError("can't find row: " + pRowName + " - " + this);
    }

    private string _GetStringValue(int pValueIndex)
    {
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

    private List<int> _GetSplitList(int pValueIndex)
    {
        // On the first piece that does not parse, the loop logs and stops, returning the numbers
        // read so far: pieces 3, x, 5 give a list holding only 3. A null split result gives null
        // instead of an empty list.
        string[] lList = mCSVTable.GetStringSplitValue(mCurrentCSVRow, vValueColumnNames[pValueIndex]);
        if (lList != null)
        {
            List<int> lReturnList = new List<int>();
            int lListCnt = lList.Length;
            for (int i = 0; i < lListCnt; i++)
            {
                int lTempInt;
                bool lIsSuccess = int.TryParse(lList[i], out lTempInt);
                if (!lIsSuccess)
                {
                    Debug.LogError("INT PARSE ERROR!");
                    break;
                }
                lReturnList.Add(lTempInt);
            }
            return lReturnList;
        }
        return null;
    }

    private void _LoadTable()
    {
        mCSVTable = new CSVTable();

        string lCSVText = null;
        if (sCSVLoader != null)
        {
            lCSVText = sCSVLoader.LoadCSVText(cCSVTablePath);
        }

        // A null or empty result from the custom loader counts as not loaded, so the bundle is
        // read instead.
        if (string.IsNullOrEmpty(lCSVText))
        {
            lCSVText = Asset.LoadText(Config.get.GetStringValue("TablesBundle"), cCSVTablePath);
        }

        mCSVTable.Load(lCSVText, vNameColumnName);

        _ReadRows();

        // Both references are cleared after reading, so mCSVTable stays null until Load runs
        // again.
        mCSVTable = null;
        mCurrentCSVRow = null;
    }

    private void _ReadRows()
    {
        // This index never changes, so every row below is read from its Value0 column.
        int lValueIndex = 0;

        //------------------------------------------------------
        // Row Name: TargetDays
        //------------------------------------------------------
        _GetRow("TargetDays");

        // IntList0
        aListTargetDays = _GetSplitList(lValueIndex);

        //------------------------------------------------------
        // Row Name: TargetHour
        //------------------------------------------------------
        _GetRow("TargetHour");

        aTargetHour = _GetIntValue(lValueIndex);

        //------------------------------------------------------
        // Row Name: TargetMin
        //------------------------------------------------------
        _GetRow("TargetMin");

        aTargetMin = _GetIntValue(lValueIndex);

        _GetRow("TitleFontColor");

        aTitleFontColor = _GetStringValue(lValueIndex);

        _GetRow("ContentFontColor");

        aContentFontColor = _GetStringValue(lValueIndex);

        _GetRow("ContentBGColor");

        aContentBGColor = _GetStringValue(lValueIndex);

        _GetRow("ContentExpandImgURL");

        aContentExpandImgURL = _GetStringValue(lValueIndex);
    }
}
