/// <summary>
/// AStarNode tile holding a row, a column and a weight. The default constructor sets the weight to
/// int.MaxValue, which AStarPathFinder treats as impassable until aWeight is assigned.
/// </summary>
public class NodeWeight : AStarNode {
    public int mRow;
    public int mCol;
    public int mWeight;

    public NodeWeight() {
        mRow = 0;
        mCol = 0;
        mWeight = int.MaxValue;
    }

    public NodeWeight(int pRow, int pCol, int pWeight) {
        mRow = pRow;
        mCol = pCol;
        mWeight = pWeight;
    }

    public int aRow {
        get { return mRow; }
    }
    public int aCol {
        get { return mCol; }
    }
    public int aWeight {
        get {
            return mWeight;
        }
        set {
            mWeight = value;
        }
    }
}
