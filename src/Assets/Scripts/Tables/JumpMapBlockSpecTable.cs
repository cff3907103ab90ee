/*
 * Builds per-layer arrays of map block definitions from a CSV table and draws blocks from a layer
 * at random, weighted by each block's ratio. Load reads the CSV text from the bundle named in
 * config and makes two passes over the rows. The first pass counts valid rows per layer so that
 * each layer's array can be sized exactly. The second pass fills those arrays through _LoadSpec.
 * Then each layer's _InitRandomInfo computes the weight totals that GetRandomBlockSpec needs. Slot
 * 0 of each layer is its ground block, and that block enters the random draw only if its ratio is
 * positive.
 */
using UnityEngine;
using System;
using DALTETEC.Table;

public class JumpMapBlockSpec
{
    /// <summary>
    /// Position within the owning layer's aBlockSpecs, taken from the fill cursor in Load.
    /// </summary>
    public int aIdx
    {
        get;
        internal set;
    }

    public int aLayer
    {
        get;
        internal set;
    }

    public AssetKey aPrefabAssetKey
    {
        get;
        internal set;
    }

    public int aBlockHeight
    {
        get;
        internal set;
    }

    /// <summary>
    /// Weight used by GetRandomBlockSpec; a larger value makes the block proportionally more likely
    /// to be drawn.
    /// </summary>
    public int aComponentRatio
    {
        get;
        internal set;
    }

    public override string ToString()
    {
        return string.Format("JumpMapBlockSpec<[{0}] aLayer={1} aPrefabAssetKey={2}>", aIdx, aLayer, aPrefabAssetKey);
    }

    internal static void _SetUpStaticProperty()
    {
    }
}

public class JumpMapBlockLayerSpec
{
    public int aLayerIdx
    {
        get;
        internal set;
    }

    public JumpMapBlockSpec[] aBlockSpecs
    {
        get;
        internal set;
    }

    /// <summary>
    /// The first row of this layer, in file order, is treated as the ground block.
    /// </summary>
    public JumpMapBlockSpec aGroundBlockSpec
    {
        get
        {
            if (mSpecCount > 0)
            {
                return aBlockSpecs[0];
            }

            return null;
        }
    }

    public bool aIsValid
    {
        get;
        private set;
    }

    internal int mSpecCount;
    internal int mStartRandomSpecIdx;
    internal JumpMapBlockSpec mLastSpec;
    internal int mComponentRatioSum;
    internal bool mIsGroundInRandomBlock;

    /// <summary>
    /// Walks the cumulative weights from mStartRandomSpecIdx. For example, with ratios 0, 3 and 5
    /// the ground block is excluded and the sum is 8: rolls 0 to 2 pick slot 1, and rolls 3 to 7
    /// fall through to the last spec. A layer with no specs returns null.
    /// </summary>
    public JumpMapBlockSpec GetRandomBlockSpec(SyncRandom pSyncRandom)
    {
        if (mLastSpec == null)
        {
            return null;
        }

        int lRand = pSyncRandom.Range(mComponentRatioSum);

        // The last spec is never tested in the loop, because any roll that survives the earlier
        // entries lands on it.
        for (int i = mStartRandomSpecIdx; i < mLastSpec.aIdx; i++)
        {
            if (lRand < aBlockSpecs[i].aComponentRatio)
            {
                return aBlockSpecs[i];
            }

            lRand -= aBlockSpecs[i].aComponentRatio;
        }

        return mLastSpec;
    }

    internal static void _SetUpStaticProperty()
    {
    }

    /// <summary>
    /// Requires aBlockSpecs to be filled and mSpecCount to equal the number of filled slots.
    /// </summary>
    internal void _InitRandomInfo()
    {
        aIsValid = mSpecCount > 0;

        if (!aIsValid)
        {
            return;
        }

        mIsGroundInRandomBlock = aBlockSpecs[0].aComponentRatio > 0;
        mComponentRatioSum = 0;
        mStartRandomSpecIdx = mIsGroundInRandomBlock ? 0 : 1;

        for (int i = mStartRandomSpecIdx; i < mSpecCount; i++)
        {
            mComponentRatioSum += aBlockSpecs[i].aComponentRatio;
        }

        mLastSpec = aBlockSpecs[mSpecCount - 1];
    }
}

public class JumpMapBlockSpecTable
{
    /// <summary>
    /// Header names of the CSV columns, matched by name when rows are read.
    /// </summary>
    private static readonly string cLayerColumnName = "레이어";
    private static readonly string cPrefabBundleColumnName = "프리팹 번들";
    private static readonly string cPrefabPathColumnName = "프리팹 경로";    
    private static readonly string cBlockHeightColumnName = "세로 유니티 길이";
    private static readonly string cComponentRatioColumnName = "등장 비율";

    public string aName
    {
        get;
        internal set;
    }

    public JumpMapBlockLayerSpec[] aLayerSpecs
    {
        get;
        internal set;
    }

    public void Load(string pName, string pCSVTablePath)
    {
        CSVObject lCSVObject = new CSVObject();

        string lCSVText = Asset.LoadText(Config.get.GetStringValue("TablesBundle"), pCSVTablePath);

        lCSVObject.LoadCSV(lCSVText, 0);

        int lRowNum = lCSVObject.RowNum;

        aName = pName;

        // init layers

        aLayerSpecs = new JumpMapBlockLayerSpec[GameConfig.get.aBlockLayerCount];

        for (int i = 0; i < aLayerSpecs.Length; i++)
        {
            aLayerSpecs[i] = new JumpMapBlockLayerSpec();
        }

        // init static properties

        if (!cIsSetUpStaticProperty)
        {
            cIsSetUpStaticProperty = true;

            JumpMapBlockSpec._SetUpStaticProperty();
            JumpMapBlockLayerSpec._SetUpStaticProperty();

            _SetUpStaticProperty();
        }

        // preload valid rows to calculate required arrangement

        for (int i = 0; i < aLayerSpecs.Length; i++)
        {
            // mSpecCount first serves as a row counter for sizing, then is reset and reused as the
            // fill cursor.
            aLayerSpecs[i].mSpecCount = 0;
        }

        for (int i = 0; i < lRowNum; i++)
        {
            CSVRow lCSVRow = lCSVObject.GetRow(i);

            int lLayerNo;

            // Rows without a parseable layer are skipped. Both passes apply the same checks, so
            // the counts match the fills.
            if (!lCSVRow.TryIntValue(cLayerColumnName, out lLayerNo, 0))
            {
                continue;
            }

            if (lLayerNo < 0 || lLayerNo >= GameConfig.get.aBlockLayerCount)
            {
                Debug.LogError("invalid layer:" + lLayerNo + " - " + GetType().Name + "[" + aName + "]");
                continue;
            }

            aLayerSpecs[lLayerNo].mSpecCount++;
        }

        for (int i = 0; i < aLayerSpecs.Length; i++)
        {
            aLayerSpecs[i].aBlockSpecs = new JumpMapBlockSpec[aLayerSpecs[i].mSpecCount];
        }

        for (int i = 0; i < aLayerSpecs.Length; i++)
        {
            aLayerSpecs[i].mSpecCount = 0;
        }

        for (int i = 0; i < lRowNum; i++)
        {
            CSVRow lCSVRow = lCSVObject.GetRow(i);

            int lLayerNo;

            if (!lCSVRow.TryIntValue(cLayerColumnName, out lLayerNo, 0))
            {
                continue;
            }

            if (lLayerNo < 0 || lLayerNo >= aLayerSpecs.Length)
            {
                continue;
            }

            // Post-increment yields the next free slot: the third row for a layer goes to index 2.
            int lSpecIdx = aLayerSpecs[lLayerNo].mSpecCount++;

            aLayerSpecs[lLayerNo].aBlockSpecs[lSpecIdx] = _LoadSpec(lCSVObject.GetRow(i), i, lSpecIdx);
        }

        for (int i = 0; i < aLayerSpecs.Length; i++)
        {
            aLayerSpecs[i]._InitRandomInfo();
        }

        // unload csv

        lCSVObject.UnloadCSV();
        lCSVObject = null;
    }

    internal static void _SetUpStaticProperty()
    {
    }

    private string _OnParsingLogPrefix(string pRowInfo)
    {
        return string.Format("{0}[{1}]", GetType().Name, pRowInfo);
    }

    private JumpMapBlockSpec _LoadSpec(CSVRow pCSVRow, int pTableRowIdx, int pSpecIdx)
    {
        JumpMapBlockSpec lSpec = new JumpMapBlockSpec();

        // Tags parse messages with the table row index, so errors point to a CSV row.
        pCSVRow.SetParsingLogPrefix(_OnParsingLogPrefix, pTableRowIdx.ToString());

        lSpec.aIdx = pSpecIdx;
        lSpec.aPrefabAssetKey = AssetManager.get.CreateAssetKey(pCSVRow.GetStringValue(cPrefabBundleColumnName), pCSVRow.GetStringValue(cPrefabPathColumnName));
        lSpec.aBlockHeight = pCSVRow.GetMilliIntValue(cBlockHeightColumnName);
        lSpec.aComponentRatio = pCSVRow.GetIntValue(cComponentRatioColumnName);
        
        return lSpec;
    }

    private static bool cIsSetUpStaticProperty = false;
}
