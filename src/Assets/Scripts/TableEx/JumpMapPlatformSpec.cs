/*
 * Holds one static-platform row: per-type weights, per-type tile-count weights and prefab asset
 * keys. It also holds the random pickers that use them. Static lookup tables map a platform type
 * to its trap type and a trap event to whether it blocks horizontal movement. _SetUpStaticProperty
 * must run before GetTrapType or CheckBlockHorizontalMove, since both index arrays it creates.
 */
using UnityEngine;

public class JumpMapPlatformSpec
{
	public enum PrefabNamePart { Up = 0, Down = 1 }

	private static JumpMapPlatformTrapType[] sTrapTypes;
	private static bool[] sBlockHorizontalMoveFlags;


	internal int mStaticPlatformRatioSum = 0;
	/// <summary>
	/// One weight total per platform type, used as the draw bound in GetRandomTileCount.
	/// </summary>
	internal int[] mPlatformTileCountRatioSums;

	public JumpMapPlatformSpec()
	{
		aStaticPlatformRatios = new int[(int)JumpMapPlatformType.Count];
		// Columns are offset by the minimum tile count, so column 0 holds the weight of the
		// smallest allowed count.
		aPlatformTileCountRatios = new int[(int)JumpMapPlatformType.Count, GameConfig.@get.aPlatformTileCountMax - GameConfig.@get.aPlatformTileCountMin + 1];
		mPlatformTileCountRatioSums = new int[(int)JumpMapPlatformType.Count];
		// The first dimension has length 2, matching the two PrefabNamePart values; the last is
		// indexed by the tile count itself.
		aStaticPlatformAssetKeys = new AssetKey[2, (int)JumpMapPlatformType.Count, 1 + GameConfig.@get.aPlatformTileCountMax];
	}

	public int aIdx { get; internal set; }
	public int aBalanceNo { get; internal set; }
	public int aHeight { get; internal set; }
	public int[] aStaticPlatformRatios { get; internal set; }
	public int[,] aPlatformTileCountRatios { get; internal set; }
	public AssetKey[,,] aStaticPlatformAssetKeys { get; internal set; }
	public int aMovingPlatformProb { get; internal set; }
	public int[] aTileCountRatios { get; internal set; }
	public int aConveyerSpeed { get; internal set; }
	public int aMudMoveBonusPercent { get; internal set; }
	public int aMudJumpBonusPercent { get; internal set; }
	public int aSpringJumpBonusPercent { get; internal set; }
	public int aNextPlatformXDistanceMin { get; internal set; }
	public int aNextPlatformXDistanceMax { get; internal set; }
	public int aNextPlatformHeightMin { get; internal set; }
	public int aNextPlatformHeightMax { get; internal set; }
	public int aSpeedScaleCorrection { get; internal set; }


	public override string ToString()
	{
		return string.Format("JumpMapPlatformSpec<[{0}] Height={1}>", aIdx, aHeight);
	}

	public JumpMapPlatformType GetRandomStaticPlatformType(SyncRandom pSyncRandom)
	{
		int ratio = pSyncRandom.Range(mStaticPlatformRatioSum);

		for (int i = 0; i < (int)JumpMapPlatformType.StaticPlatformCount; i++)
		{
			if (ratio < aStaticPlatformRatios[i])
			{
				return (JumpMapPlatformType)i;
			}
			else
			{
				ratio -= aStaticPlatformRatios[i];
			}
		}

		// Returned when the draw passes every ratio checked by the loop.
		return JumpMapPlatformType.TrapSpring;
	}

	/// <summary>
	/// For example, with a minimum of 1, a maximum of 3 and weights 4, 4, 2, a draw of 6 skips
	/// count 1, leaving 2. Since 2 is below 4, it returns 2. Any draw past the first two weights
	/// returns 3 without testing the last column.
	/// </summary>
	public int GetRandomTileCount(SyncRandom pSyncRandom, JumpMapPlatformType pPlatformType)
	{
		int platformType = (int)pPlatformType;
		int ratio = pSyncRandom.Range(mPlatformTileCountRatioSums[platformType]);

		for (int i = GameConfig.@get.aPlatformTileCountMin; i < GameConfig.@get.aPlatformTileCountMax; i++)
		{
			int tileNo = i - GameConfig.@get.aPlatformTileCountMin;

			if (ratio < aPlatformTileCountRatios[platformType, tileNo])
			{
				return i;
			}
			else
			{
				ratio -= aPlatformTileCountRatios[platformType, tileNo];
			}
		}

		return GameConfig.@get.aPlatformTileCountMax;
	}

	/// <summary>
	/// Valid only after _SetUpStaticProperty has filled sTrapTypes.
	/// </summary>
	public static JumpMapPlatformTrapType	GetTrapType(JumpMapPlatformType pType)
	{
		return sTrapTypes[(int)pType];
	}

	public static bool	CheckBlockHorizontalMove(JumpMapPlatformTrapEvent pTrapEvent)
	{
		return sBlockHorizontalMoveFlags[(int)pTrapEvent];
	}

	/// <summary>
	/// Each platform type defaults to no trap, except the three trap types. Only collision enter
	/// and stay events block horizontal movement.
	/// </summary>
	internal static void _SetUpStaticProperty()
	{
		sTrapTypes = new JumpMapPlatformTrapType[(int)JumpMapPlatformType.Count];

		for (int i = 0; i < (int)JumpMapPlatformType.Count; i++)
		{
			sTrapTypes[i] = JumpMapPlatformTrapType.None;
		}

		sTrapTypes[(int)JumpMapPlatformType.TrapBlock] = JumpMapPlatformTrapType.Block;
		sTrapTypes[(int)JumpMapPlatformType.TrapHole] = JumpMapPlatformTrapType.Hole;
		sTrapTypes[(int)JumpMapPlatformType.TrapSpring] = JumpMapPlatformTrapType.Spring;


		sBlockHorizontalMoveFlags = new bool[(int)JumpMapPlatformTrapEvent.Count];

		sBlockHorizontalMoveFlags[(int)JumpMapPlatformTrapEvent.NoEvent] = false;
		sBlockHorizontalMoveFlags[(int)JumpMapPlatformTrapEvent.OnCollisionEnter] = true;
		sBlockHorizontalMoveFlags[(int)JumpMapPlatformTrapEvent.OnCollisionStay] = true;
		sBlockHorizontalMoveFlags[(int)JumpMapPlatformTrapEvent.OnCollisionExit] = false;
	}
}
