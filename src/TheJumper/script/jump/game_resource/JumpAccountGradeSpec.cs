/// <summary>
/// Holds one account grade's balance-table record. Its setters are internal, so only code in the
/// same assembly fills it.
/// </summary>
public class JumpAccountGradeSpec
{
	public int aBalanceNo { get; internal set; }

	public int aIdx { get; internal set; }

	public int aGrade { get; internal set; }

	public string aGradeName { get; internal set; }

	public string aLabelKey { get; internal set; }

	public int aRandUpGold { get; internal set; }

	public AssetKey aIconAssetKey { get; internal set; }

	/// <summary>
	/// Prints aIdx in brackets and labels aGrade as No.
	/// </summary>
	public override string ToString()
	{
		return string.Format("JumpAccountGradeSpec[{0}]<No={1} Name={2}>", aIdx, aGrade, aGradeName);
	}
}
