/*
 * Holds one item-settings row from the jump map item table and picks an item type at random by
 * weight. The table loader fills the public values and also sets mItemTypeRatioSum, which must
 * equal the sum of the ratios. GetRandomItemType draws against that sum using the shared
 * SyncRandom.
 */
using UnityEngine;

public class JumpMapItemSpec
{
	/// <summary>
	/// Sum of aItemTypeRatios, accumulated by the table loader; it is the bound passed to the
	/// random draw.
	/// </summary>
	internal int mItemTypeRatioSum = 0;

	public JumpMapItemSpec()
	{
		aItemTypeRatios = new int[(int)JumpMapItemType.Count];
	}

	public int aIdx { get; internal set; }
	public int aBalanceNo { get; internal set; }
	public int aHeight { get; internal set; }
	public int aItemDropProb { get; internal set; }
	public int[] aItemTypeRatios { get; internal set; }
	public int aSpringDurationTime { get; internal set; }
	public int aSpringChangeRange { get; internal set; }
	public int aSlowDurationTime { get; internal set; }
	public int aSlowSpeedDownScale { get; internal set; }
	public int aComboUpMin { get; internal set; }
	public int aComboUpMax { get; internal set; }
	public int aComboBoostDurationTime { get; internal set; }
	public int aComboBoostValue { get; internal set; }
	public int aBarrierDurationTime { get; internal set; }
	public int aJumpBoostDurationTime { get; internal set; }
	public int aJumpBoostScale { get; internal set; }


	public override string ToString()
	{
		return string.Format("JumpMapItemSpec<[{0}] Height={1}>", aIdx, aHeight);
	}

	/// <summary>
	/// The draw is walked through the ratios, subtracting each one until it falls below one. For
	/// example, with ratios 10, 20, 30 and a draw of 25: 25 is not below 10, so it becomes 15; 15
	/// is below 20, so type 1 is returned.
	/// </summary>
	public JumpMapItemType	GetRandomItemType(SyncRandom pSyncRandom)
	{
		int ratio = pSyncRandom.Range(mItemTypeRatioSum);

		for (int i = 0; i < (int)JumpMapItemType.StaticItemCount; i++)
		{
			if (ratio < aItemTypeRatios[i])
			{
				return (JumpMapItemType)i;
			}
			else
			{
				ratio -= aItemTypeRatios[i];
			}
		}

		// Reached when the draw passes every ratio checked by the loop.
		return JumpMapItemType.JumpBoost;
	}

	internal static void _SetUpStaticProperty()
	{
	}
}
