/*
 * Holds one moving-platform row: weights, speeds and prefab asset keys per moving platform type.
 * GetRandomMovingPlatformType picks a type by weight against mMovingPlatformRatioSum, which the
 * table loader sets to the sum of aMovingPlatformRatios.
 */
using UnityEngine;

public class JumpMapMovingPlatformSpec
{
	internal int mMovingPlatformRatioSum = 0;

	public JumpMapMovingPlatformSpec()
	{
		aMovingPlatformRatios = new int[(int)JumpMapPlatformType.MovingPlatformCount];
		aMovingPlatformSpeeds = new int[(int)JumpMapPlatformType.MovingPlatformCount];
		// The second index is the tile count itself, so the width is one more than the maximum;
		// entries below the minimum count stay unset.
		aMovingPlatformAssetKeys = new AssetKey[(int)JumpMapPlatformType.MovingPlatformCount, 1 + GameConfig.@get.aPlatformTileCountMax];
	}

	public int aIdx { get; internal set; }
	public int aBalanceNo { get; internal set; }
	public int aHeight { get; internal set; }
	public int[] aMovingPlatformRatios { get; internal set; }
	public int[] aMovingPlatformSpeeds { get; internal set; }
	public AssetKey[,] aMovingPlatformAssetKeys { get; internal set; }


	public override string ToString()
	{
		return string.Format("JumpMapMovingPlatformSpec<[{0}] Height={1}>", aIdx, aHeight);
	}

	public JumpMapPlatformType GetRandomMovingPlatformType(SyncRandom pSyncRandom)
	{
		int ratio = pSyncRandom.Range(mMovingPlatformRatioSum);

		// The last type is never tested; any draw past the earlier ratios returns ConveyerRight.
		// For example, with ratios 5, 5, 5, 5, 5 and a draw of 22, the loop subtracts 5 four
		// times, leaving 2, and falls through.
		for (int i = 0; i < (int)JumpMapPlatformType.MovingPlatformCount - 1; i++)
		{
			if (ratio < aMovingPlatformRatios[i])
			{
				return (JumpMapPlatformType)i;
			}
			else
			{
				ratio -= aMovingPlatformRatios[i];
			}
		}

		return JumpMapPlatformType.ConveyerRight;
	}

	internal static void _SetUpMovingProperty()
	{
	}
}
