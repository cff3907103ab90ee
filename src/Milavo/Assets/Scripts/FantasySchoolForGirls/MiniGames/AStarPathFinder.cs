/*
 * Finds a path between two cells of a hex grid stored as rows and columns; odd and even columns
 * use different neighbour offset tables. InitNode must run first: it stores the tile grid and
 * allocates the per-cell NodeValue, open and closed arrays. Search seeds the open list from the
 * start's in-bounds, passable neighbours. It then repeatedly expands the lowest-F entry and
 * re-sorts after each expansion, until it reaches the target or the list empties. A per-search id
 * stamps the open and closed arrays, so they never need clearing.
 */
using UnityEngine;
using System.Collections.Generic;

public class AStarPathFinder<T_Tile> where T_Tile : AStarNode {
    /// <summary>
    /// Per-cell search record: G is the accumulated weight, F is G plus the heuristic, and mParent
    /// links back toward the start to rebuild the path.
    /// </summary>
    public class NodeValue {
        public int aRow;
        public int aCol;
        public int mG;
        public int mF;
        public NodeValue mParent;

        public NodeValue() {
            aRow = 0;
            aCol = 0;
            mG = cMaxWeight;
            mF = cMaxWeight;
            mParent = null;
        }
    }

    public class NodeMoveOffset {
        public int mMoveRow;
        public int mMoveCol;

        public NodeMoveOffset(int pRow, int pCol) {
            mMoveRow = pRow;
            mMoveCol = pCol;
        }
    }

    /// <summary>
    /// A weight equal to int.MaxValue marks a tile as impassable, and Search skips such neighbours.
    /// </summary>
    public const int cMaxWeight = 2147483647;
    public const int cMaxNode = 1000;

    /// <summary>
    /// Neighbour offsets as (row, column). Even columns reach row + 1 diagonally and odd columns
    /// reach row - 1, which matches the extra Z offset that even columns get in
    /// _GetCellCenterCoord.
    /// </summary>
    NodeMoveOffset[] mMoveIndexsEven = new NodeMoveOffset[6];
    NodeMoveOffset[] mMoveIndexsOdd = new NodeMoveOffset[6];
    T_Tile[,] mNodePaths;
    int mNodeRow;
    int mNodeCol;
    int mHeuristicValue;
    int mCellScaleX;
    int mCellScaleZ;
    int mBlockScaleX;
    int mBlockScaleZ;

    /// <summary>
    /// Cells in the order the last Search expanded them.
    /// </summary>
    public List<NodeValue> mDebugNodePath;

    #region Private
    /// <summary>
    /// Stamp of the current search. A cell counts as open or closed only if its entry equals this
    /// value, so incrementing it after a search invalidates every mark at once.
    /// </summary>
    private int mTaskId;
    private int[,] mNodeClosed;
    private int[,] mNodeOpen;
    private NodeValue[,] mNodeValue;
    private List<NodeValue> mNodeOpenList;
    #endregion

    public AStarPathFinder() {
    }

    /// <summary>
    /// pRow and pCol must match the dimensions of pNodePaths, and each tile's aRow and aCol must
    /// index into it.
    /// </summary>
    public void InitNode(T_Tile[,] pNodePaths, int pRow, int pCol, int pScaleX, int pScaleZ, int pBlockScaleX, int pBlockScaleZ, int pHeuristicValue) {
        mNodePaths = pNodePaths;
        mNodeRow = pRow;
        mNodeCol = pCol;
        mHeuristicValue = pHeuristicValue;
        mDebugNodePath = new List<NodeValue>();

        mMoveIndexsEven[0] = new NodeMoveOffset(1, 0);
        mMoveIndexsEven[1] = new NodeMoveOffset(1, 1);
        mMoveIndexsEven[2] = new NodeMoveOffset(0, 1);
        mMoveIndexsEven[3] = new NodeMoveOffset(-1, 0);
        mMoveIndexsEven[4] = new NodeMoveOffset(0, -1);
        mMoveIndexsEven[5] = new NodeMoveOffset(1, -1);

        mMoveIndexsOdd[0] = new NodeMoveOffset(1, 0);
        mMoveIndexsOdd[1] = new NodeMoveOffset(0, 1);
        mMoveIndexsOdd[2] = new NodeMoveOffset(-1, 1);
        mMoveIndexsOdd[3] = new NodeMoveOffset(-1, 0);
        mMoveIndexsOdd[4] = new NodeMoveOffset(-1, -1);
        mMoveIndexsOdd[5] = new NodeMoveOffset(0, -1);

        mTaskId = 1;
        mNodeValue = new NodeValue[mNodeRow, mNodeCol];
        mNodeClosed = new int[mNodeRow, mNodeCol];
        mNodeOpen = new int[mNodeRow, mNodeCol];
        mNodeOpenList = new List<NodeValue>();

        mCellScaleX = pScaleX;
        mCellScaleZ = pScaleZ;
        mBlockScaleX = pBlockScaleX;
        mBlockScaleZ = pBlockScaleZ;

        for (int i = 0; i < mNodeRow; ++i) {
            for (int j = 0; j < mNodeCol; ++j) {
                mNodeValue[i, j] = new NodeValue();
                mNodeValue[i, j].aRow = i;
                mNodeValue[i, j].aCol = j;

                mNodeClosed[i, j] = 0;
                mNodeOpen[i, j] = 0;
            }
        }
    }

    public void SetHeuristicValue(int pValue) {
        mHeuristicValue = pValue;
    }

    /// <summary>
    /// Returns the number of expansions; success shows as outPathCount &gt; 0. pResultNodes
    /// receives the path target first and start last, truncated to its length.
    /// </summary>
    public int Search(T_Tile pStartNode, T_Tile pTargetNode, OnGetNodeWeightDelegate pOnGetNodeWeightDelegate, T_Tile[] pResultNodes, out int outPathCount) {
        // A null delegate falls back to each tile's own aWeight.
        OnGetNodeWeightDelegate zGetWeight = pOnGetNodeWeightDelegate != null
            ? pOnGetNodeWeightDelegate
            : new OnGetNodeWeightDelegate(OnGetNodeWeight);

        outPathCount = 0;
        if (mNodePaths == null)
            return 0;

        // Identical start and target return before any marking, so mTaskId need not advance.
        if (pStartNode.aRow == pTargetNode.aRow && pStartNode.aCol == pTargetNode.aCol)
            return 0;

        mNodeOpenList.Clear();
        mDebugNodePath.Clear();

        mNodeClosed[pStartNode.aRow, pStartNode.aCol] = mTaskId;
        mNodeValue[pStartNode.aRow, pStartNode.aCol].mParent = null;

        for (int i = 0; i < 6; ++i) {
            int zToRow = pStartNode.aRow + (pStartNode.aCol % 2 != 0 ? mMoveIndexsOdd[i].mMoveRow : mMoveIndexsEven[i].mMoveRow);
            int zToCol = pStartNode.aCol + (pStartNode.aCol % 2 != 0 ? mMoveIndexsOdd[i].mMoveCol : mMoveIndexsEven[i].mMoveCol);

            if (zToRow < 0 || zToRow >= mNodeRow)
                continue;
            if (zToCol < 0 || zToCol >= mNodeCol)
                continue;
            if (zGetWeight(mNodePaths[zToRow, zToCol]) == cMaxWeight)
                continue;

            // First-ring neighbours get G equal to the start tile's weight, while later cells add
            // their own weight to their parent's G.
            mNodeValue[zToRow, zToCol].mG = zGetWeight(mNodePaths[pStartNode.aRow, pStartNode.aCol]);

            int zHeuristic = _GetHeuristic(mNodeValue[zToRow, zToCol], mNodeValue[pTargetNode.aRow, pTargetNode.aCol]);
            mNodeValue[zToRow, zToCol].mF = zHeuristic + mNodeValue[zToRow, zToCol].mG;
            mNodeValue[zToRow, zToCol].mParent = mNodeValue[pStartNode.aRow, pStartNode.aCol];
            mNodeOpenList.Add(mNodeValue[zToRow, zToCol]);

            mNodeOpen[zToRow, zToCol] = mTaskId;
        }

        SortUtil.SortList<NodeValue>(mNodeOpenList, _AStarComparer);

        int retryCount = 0;
        while (mNodeOpenList.Count > 0) {
            // The list is kept sorted by F, so index 0 is the cheapest estimate.
            var zNodeValue = mNodeOpenList[0];
            mNodeOpenList.RemoveAt(0);

            mDebugNodePath.Add(mNodeValue[zNodeValue.aRow, zNodeValue.aCol]);

            mNodeClosed[zNodeValue.aRow, zNodeValue.aCol] = mTaskId;

            if (zNodeValue.aRow == pTargetNode.aRow && zNodeValue.aCol == pTargetNode.aCol) {
                // Walks parent links from the target; the start's parent was set to null, which
                // ends the chain.
                for (var zNode = mNodeValue[pTargetNode.aRow, pTargetNode.aCol]; zNode != null; zNode = zNode.mParent) {
                    pResultNodes[outPathCount] = mNodePaths[zNode.aRow, zNode.aCol];
                    outPathCount++;
                    if (outPathCount >= pResultNodes.Length)
                        break;
                }
                mTaskId++;

                return retryCount;
            }

            for (int i = 0; i < 6; ++i) {
                int zToRow = zNodeValue.aRow + (zNodeValue.aCol % 2 != 0 ? mMoveIndexsOdd[i].mMoveRow : mMoveIndexsEven[i].mMoveRow);
                int zToCol = zNodeValue.aCol + (zNodeValue.aCol % 2 != 0 ? mMoveIndexsOdd[i].mMoveCol : mMoveIndexsEven[i].mMoveCol);

                if (zToRow < 0 || zToRow >= mNodeRow)
                    continue;
                if (zToCol < 0 || zToCol >= mNodeCol)
                    continue;
                if (zGetWeight(mNodePaths[zToRow, zToCol]) == cMaxWeight)
                    continue;
                if (mNodeClosed[zToRow, zToCol] == mTaskId)
                    continue;
                // A cell already open keeps its first G and parent; a cheaper route found later is
                // not applied.
                if (mNodeOpen[zToRow, zToCol] == mTaskId)
                    continue;
                // Example: parent G 5 and tile weight 3 give G 8. With heuristic value 10 and the
                // target 2 rows and 1 column away, F = 8 + 30 = 38.
                mNodeValue[zToRow, zToCol].mG = zGetWeight(mNodePaths[zToRow, zToCol]) + mNodeValue[zNodeValue.aRow, zNodeValue.aCol].mG;
                var zHeuristic = _GetHeuristic(mNodeValue[zToRow, zToCol], mNodeValue[pTargetNode.aRow, pTargetNode.aCol]);
                mNodeValue[zToRow, zToCol].mF = zHeuristic + mNodeValue[zToRow, zToCol].mG;
                mNodeValue[zToRow, zToCol].mParent = zNodeValue;
                mNodeOpenList.Add(mNodeValue[zToRow, zToCol]);
                mNodeOpen[zToRow, zToCol] = mTaskId;
            }

            SortUtil.SortList<NodeValue>(mNodeOpenList, _AStarComparer);
            retryCount++;
        }
        // When no path is found, outPathCount stays 0 and the return value is the expansion count.
        mTaskId++;
        return retryCount;
    }

    /// <summary>
    /// Default cost: the tile's own weight.
    /// </summary>
    public static int OnGetNodeWeight(AStarNode pAStarNode) {
        return pAStarNode.aWeight;
    }

    private int _AStarComparer(NodeValue lValue, NodeValue rValue) {
        if (lValue.mF < rValue.mF)
            return -1;
        else if (lValue.mF > rValue.mF)
            return 1;
        return 0;
    }

    private int _GetHeuristic(NodeValue pCurrentNode, NodeValue pTargetNode) {
        // Manhattan distance over row and column indices scaled by mHeuristicValue: (2,3) to (5,1)
        // with value 10 gives (3 + 2) * 10 = 50.
        return (Mathf.Abs(pTargetNode.aRow - pCurrentNode.aRow) * mHeuristicValue)
            + (Mathf.Abs(pTargetNode.aCol - pCurrentNode.aCol) * mHeuristicValue);
    }

    private CoordXZ _GetCellCenterCoord(int pCellRowIndex, int pCellColIndex) {
        // The column sets X; even columns are shifted by mBlockScaleZ in Z.
        int cellX = pCellColIndex * mCellScaleX + mBlockScaleX;
        int cellZ = 0;
        if ((pCellColIndex & 1) == 0) {
            cellZ = pCellRowIndex * mCellScaleZ + mBlockScaleZ;
        } else {
            cellZ = pCellRowIndex * mCellScaleZ;
        }
        return new CoordXZ(cellX, cellZ);
    }
}
