public delegate int OnGetNodeWeightDelegate(AStarNode pAStarNode);

public interface AStarNode {
    int aRow { get; }
    int aCol { get; }
    int aWeight { get; set; }
}
