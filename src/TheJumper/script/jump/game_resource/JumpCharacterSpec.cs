/// <summary>
/// Holds one character's balance-table record: asset keys for its prefabs and icon, collider and
/// movement numbers, jump speed parameters, skill specs, display stat ranks and gauges, and pricing
/// with an unlock method. Every property has an internal setter, so only code in the same assembly
/// can fill it. The class computes nothing apart from its ToString label.
/// </summary>
public class JumpCharacterSpec
{
	/// <summary>
	/// Values run 0 to 3 in declaration order. GoldAndCash is its own member, and the enum carries
	/// no Flags attribute.
	/// </summary>
	public enum UnlockMethod
	{
		None,
		Gold,
		Cash,
		GoldAndCash
	}

	/// <summary>
	/// Declared from SPlus down to C, so the underlying ints run 0 to 7 and SPlus has the lowest
	/// value in comparisons.
	/// </summary>
	public enum StatRank
	{
		SPlus,
		S,
		APlus,
		A,
		BPlus,
		B,
		CPlus,
		C
	}

	/// <summary>
	/// Count constant that goes with aPassiveSkillSpecs. As a const it is compiled into callers,
	/// and the array property itself does not limit its length.
	/// </summary>
	public const int cMaxPassiveSkillCount = 3;

	public const int cMaxComboSkillCount = 3;

	public int aIdx { get; internal set; }

	public int aBalanceNo { get; internal set; }

	public int aSpecNo { get; internal set; }

	public int aCharacterType { get; internal set; }

	public int aCharacterRank { get; internal set; }

	public int aCharacterCode { get; internal set; }

	public string aSpecName { get; internal set; }

	public string aLabelKey { get; internal set; }

	public AssetKey aStagePrefabAssetKey { get; internal set; }

	public AssetKey aLobbyPrefabAssetKey { get; internal set; }

	public AssetKey aDummyPrefabAssetKey { get; internal set; }

	public AssetKey aIconAssetKey { get; internal set; }

	public int aColliderHalfWidth { get; internal set; }

	public int aColliderHeight { get; internal set; }

	public int aMoveMinX { get; internal set; }

	public int aMoveMaxX { get; internal set; }

	public int aMass { get; internal set; }

	public int aPreLandingDistance { get; internal set; }

	public int aHoldMoveDelayOnJumping { get; internal set; }

	public int aHoldMoveDelayOnLanding { get; internal set; }

	public bool aIsPlatformMoveOnJumping { get; internal set; }

	public bool aIsPlatformMoveOnLanding { get; internal set; }

	public bool aIsPassiveJumpUp { get; internal set; }

	/// <summary>
	/// This is the only float property, while the other speed and distance values are ints.
	/// </summary>
	public float aLandAnimationSpeedScale { get; internal set; }

	public int aMoveSpeed { get; internal set; }

	public int aGaugeTime { get; internal set; }

	public int aNormalJumpBaseSpeed { get; internal set; }

	public int aNormalJumpSpeedScale { get; internal set; }

	public int aNormalJumpSpeedMin { get; internal set; }

	public int aNormalJumpSpeedMax { get; internal set; }

	public int aSpringJumpBaseSpeed { get; internal set; }

	public int aSpringJumpSpeedScale { get; internal set; }

	public int aSpringJumpSpeedMin { get; internal set; }

	public int aSpringJumpSpeedMax { get; internal set; }

	/// <summary>
	/// Single JumpSkillSpec references, whereas passive and combo skills are held as arrays.
	/// </summary>
	public JumpSkillSpec aSuperSpringJumpSkillSpec { get; internal set; }

	public JumpSkillSpec aBarrierJumpSkillSpec { get; internal set; }

	public JumpSkillSpec[] aPassiveSkillSpecs { get; internal set; }

	public JumpSkillSpec[] aComboSkillSpecs { get; internal set; }

	public StatRank aInfoJumpRank { get; internal set; }

	public StatRank aInfoSpringRank { get; internal set; }

	public StatRank aInfoAgilityRank { get; internal set; }

	public int aInfoJumpGauge { get; internal set; }

	public int aInfoSpringGauge { get; internal set; }

	public int aInfoAgilityGauge { get; internal set; }

	public int aInfoJumpAddGauge { get; internal set; }

	public int aInfoSpringAddGauge { get; internal set; }

	public int aInfoAgilityAddGauge { get; internal set; }

	public int aPriceGold { get; internal set; }

	/// <summary>
	/// The cash price is kept as display text, while the gold price is an int.
	/// </summary>
	public string aPriceCashText { get; internal set; }

	public UnlockMethod aUnlockMethod { get; internal set; }

	public string aAOSProductKey { get; internal set; }

	public string aIOSProductKey { get; internal set; }

	/// <summary>
	/// Labels aSpecNo as No and leaves out aBalanceNo, aCharacterCode and every other field.
	/// </summary>
	public override string ToString()
	{
		return string.Format("JumpCharacterSpec[{0}]<No={1} Name={2}>", aIdx, aSpecNo, aSpecName);
	}
}
