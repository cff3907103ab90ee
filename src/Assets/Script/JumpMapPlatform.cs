/*
 * A pooled platform of a jump map, placed in integer units (ToWorldString scales them by 0.001).
 * OnCreateRandomPlatform draws the type, size and offset from the room's SyncRandom, while
 * OnCreateGroundPlatform spans the side walls. Both then run _OnCreatePlatform, which fixes the
 * height, specs and movement data and calls _UpdateTypeAttributes. A moving platform has no stored
 * position: each aCenterX, aMinX or aMaxX read works it out from the room's sync time. ChangeType
 * and RevertType swap the type for a while, and CheckTrapEvent tests an object's movement this
 * step against the trap area.
 */
using System;
using UnityEngine;

public class JumpMapPlatform : PoolingObject
{
	public delegate void OnObjectEnterTile(int pTileIdx);
	public delegate void OnObjectLeaveTile(int pTileIdx);
	public delegate void OnObjectJumpTile(int pTileIdx);
	public delegate void OnObjectLandTile(int pTileIdx);
	public delegate void OnTrapEvent(JumpMapPlatformTrapEvent pTrapEvent);
	public delegate void OnUpdatePosition();
	
	public const int cStaticTypeCount = 9;
	public const int cStaticSubTypeCount = 2;
	public const int cLastStaticRandomTypeIdx = 7;
	public const JumpMapPlatformType cLastStaticRandomType = JumpMapPlatformType.TrapSpring;
	
	public const int cMovingTypeCount = 5;
	public const int cLastMovingRandomTypeIdx = 4;
	public const JumpMapPlatformType cLastMovingRandomType = JumpMapPlatformType.ConveyerRight;
	
	public const int cTrapEventCount = 4;
	
	/// <summary>
	/// Type restored by RevertType, recorded at creation; mChangeCount counts ChangeType calls not
	/// yet matched by RevertType.
	/// </summary>
	private JumpMapPlatformType mRevertType;
	private int mChangeCount;
	
	/// <summary>
	/// Generation bounds serve static platforms; the move-center range and length drive the
	/// position of moving ones.
	/// </summary>
	private int mGenerationMinX;
	private int mGenerationMaxX;
	private int mMoveCenterMinX;
	private int mMoveCenterMaxX;
	private int mMoveLength;
	private int mHalfRoundTripTime;
	
	public JumpMap aMap { get; private set; }
	public int aIdx { get; private set; }
	public JumpMapPlatformType aType { get; private set; }
	public int aSubTypeIdx { get; private set; }
	public int aTileCount { get; private set; }
	public int aWidth { get; private set; }
	public int aHalfWidth { get; private set; }
	public int aGenerationCenterX { get; private set; }
	/// <summary>
	/// For a moving platform this is recomputed from the room's sync time on every read, so two
	/// reads can differ.
	/// </summary>
	public int aCenterX { get { return aRoundTripTime == 0 ? aGenerationCenterX : _GetMoveCenterX(); } }
	public int aMinX { get { return aRoundTripTime == 0 ? mGenerationMinX : _GetMoveMinX(); } }
	public int aMaxX { get { return aRoundTripTime == 0 ? mGenerationMaxX : _GetMoveMaxX(); } }
	
	public JumpMapPlatformTrapType aTrapType { get; private set; }
	public int aTrapMinX { get; private set; }
	public int aTrapMaxX { get; private set; }
	
	public int aHeightY { get; private set; }
	
	public JumpMapPlatformSpec aPlatformSpec { get; private set; }
	public JumpMapMovingPlatformSpec aMovingPlatformSpec { get; private set; }
	
	public int aRoundTripTime { get; private set; }
	public bool aIsMoving { get { return aRoundTripTime > 0; } }
	public int aRoundTripOffset { get; private set; }
	public int aConveyerSpeed { get; private set; }
	public int aMoveBonusPercent { get; private set; }
	public int aJumpBonusPercent { get; private set; }
	public int aSpeedScale { get; private set; }
	public AssetKey aAssetKey { get; private set; }
	public JumpMapItem aDropItem { get; private set; }
	
	public JumpMapPlatform.OnObjectEnterTile aOnObjectEnterTile { get; set; }
	public JumpMapPlatform.OnObjectLeaveTile aOnObjectLeaveTile { get; set; }
	public JumpMapPlatform.OnObjectJumpTile aOnObjectJumpTile { get; set; }
	public JumpMapPlatform.OnObjectLandTile aOnObjectLandTile { get; set; }
	public JumpMapPlatform.OnTrapEvent aOnTrapEvent { get; set; }
	public JumpMapPlatform.OnUpdatePosition aOnUpdatePosition { get; set; }
	
	public override string ToString()
	{
		if(aRoundTripTime <= 0) {
			return string.Format("JumpMapPlatform[{0}]<{1}{2} X:{3:0.00} Y:{4:0.00}>", aIdx, aType, aTileCount, aCenterX, aHeightY);
		}else {
			return string.Format("JumpMapPlatform[{0}]<{1}{2} X:{3:0.00} Y:{4:0.00} M:{5:0.00}/{6:0.00}>", aIdx, aType, aTileCount, aCenterX, aHeightY, aRoundTripOffset, aRoundTripTime);
		}
	}
	
	public string ToWorldString()
	{
		if(aRoundTripTime <= 0) {
			return string.Format("JumpMapPlatform[{0}]<{1}{2} X:{3:0.00} Y:{4:0.00}>", aIdx, aType, aTileCount, aCenterX * 0.001f, aHeightY * 0.001f);
		}else {
			return string.Format("JumpMapPlatform[{0}]<{1}{2} X:{3:0.00} Y:{4:0.00} M:{5:0.00}/{6:0.00}>", aIdx, aType, aTileCount, aCenterX * 0.001f, aHeightY * 0.001f, aRoundTripOffset * 0.001f, aRoundTripTime * 0.001f);
		}
	}
	
	/// <summary>
	/// The random draws come in a fixed order: moving chance, type, subtype (static only), tile
	/// count, distance, and then the phase inside _OnCreatePlatform. Reordering them changes every
	/// value drawn after.
	/// </summary>
	public void OnCreateRandomPlatform(JumpMap pMap, int pIdx)
	{
		SyncRandom lRandom = pMap.aRoom.aSyncRandom;
		
		aMap = pMap;
		aIdx = pIdx;
		
		bool lIsMoving = lRandom.CheckProb(pMap.aNextPlatformSpec.aMovingPlatformProb);
		
		aType = lIsMoving ? pMap.aNextMovingPlatformSpec.GetRandomMovingPlatformType(lRandom) : pMap.aNextPlatformSpec.GetRandomStaticPlatformType(lRandom);
		// Moving platforms always use subtype 0, because their asset table has no subtype
		// dimension.
		aSubTypeIdx = lIsMoving ? 0 : lRandom.Range(0, cStaticSubTypeCount);
		aTileCount = pMap.aNextPlatformSpec.GetRandomTileCount(lRandom, aType);
		// aWidth and aHalfWidth must be set before _SetGenerationCenterX, since its clamping uses
		// them.
		aWidth = aTileCount * GameConfig.@get.aPlatformTileWidth;
		aHalfWidth = aWidth / 2;
		
		// Step from the last platform in the map's current direction. For example, last X 2000,
		// distance 1500 and direction -1 give 500.
		int lCenterX = pMap.aLastPlatformCoordX;
		int lXDistance = lRandom.Range(pMap.aNextPlatformSpec.aNextPlatformXDistanceMin, pMap.aNextPlatformSpec.aNextPlatformXDistanceMax);
		
		if(pMap.aNextPlatformGenerationDirection > 0) {
			lCenterX += lXDistance;
		}else {
			lCenterX -= lXDistance;
		}
		
		_SetGenerationCenterX(lCenterX);
		
		_OnCreatePlatform(lIsMoving);
	}
	
	public void OnCreateGroundPlatform(JumpMap pMap, int pIdx)
	{
		aMap = pMap;
		aIdx = pIdx;
		
		aType = JumpMapPlatformType.Ground;
		aSubTypeIdx = 0;
		
		// Rounded up to whole tiles so the ground covers the whole wall span. For example, walls
		// at -5000..5000 with 1000-wide tiles give 10 tiles. Unlike random platforms, this
		// position is not clamped.
		aTileCount = Mathf.CeilToInt((float)(GameConfig.@get.aSideWallMaxX - GameConfig.@get.aSideWallMinX) / GameConfig.@get.aPlatformTileWidth);
		int lWidth = aTileCount * GameConfig.@get.aPlatformTileWidth;
		aHalfWidth = lWidth / 2;
		
		aGenerationCenterX = (GameConfig.@get.aSideWallMinX + GameConfig.@get.aSideWallMaxX) / 2;
		mGenerationMinX = aGenerationCenterX - aHalfWidth;
		mGenerationMaxX = aGenerationCenterX + aHalfWidth;
		
		_OnCreatePlatform(false);
	}
	
	/// <summary>
	/// Clears callbacks and the drop item so that a reused instance keeps no links from its last
	/// use.
	/// </summary>
	protected override void OnPoolingDispose()
	{
		aOnObjectEnterTile = null;
		aOnObjectLeaveTile = null;
		aOnObjectJumpTile = null;
		aOnObjectLandTile = null;
		aOnTrapEvent = null;
		aOnUpdatePosition = null;
		
		aOnObjectEnterTile = null;
		aOnObjectLeaveTile = null;
		
		aDropItem = null;
	}
	
	public void SetDropItem(JumpMapItem pDropItem)
	{
		aDropItem = pDropItem;
	}
	
	/// <summary>
	/// The counter drops even when the type already matches. For example, two ChangeType calls then
	/// one RevertType leave the count at 1 and the changed type in place, and a second RevertType
	/// restores it.
	/// </summary>
	public void RevertType()
	{
		mChangeCount--;
		
		if(aType == mRevertType) {
			return;
		}
		
		if(mChangeCount <= 0) {
			aType = mRevertType;
			// Passes the moving state so the asset lookup uses the moving or the static table.
			_UpdateTypeAttributes(aRoundTripTime > 0);
		}
	}
	
	public void ChangeType(JumpMapPlatformType pPlatformType)
	{
		// Counted even when the type does not change, so each ChangeType needs a matching
		// RevertType.
		mChangeCount++;
		
		if(aType == pPlatformType) {
			return;
		}
		
		aType = pPlatformType;
		
		_UpdateTypeAttributes(aRoundTripTime > 0);
	}
	
	/// <summary>
	/// Returns -1 when the collider does not overlap the platform. A point just outside but
	/// overlapping is clamped to the first or last tile. For example, min 0, three 1000-wide tiles,
	/// x 3200 and collider half width 300 give 2900 ≤ 3000, so index 3 is clamped to 2.
	/// </summary>
	public int GetTileIdx(int pCoordX, JumpCharacterSpec pCharacterSpec)
	{
		int lMinX = aMinX;
		
		if(pCoordX < lMinX) {
			if(pCoordX + pCharacterSpec.aColliderHalfWidth < lMinX) {
				return -1;
			}else {
				return 0;
			}
		}
		
		if(pCoordX - pCharacterSpec.aColliderHalfWidth > aMaxX) {
			return -1;
		}
		
		int lTileIdx = (pCoordX - lMinX) / GameConfig.@get.aPlatformTileWidth;
		
		if(lTileIdx >= aTileCount) {
			return aTileCount - 1;
		}else {
			return lTileIdx;
		}
	}
	
	/// <summary>
	/// Uses the object's swept range this step (aMin/aMaxMoveCoord), so fast movement past the trap
	/// is still caught.
	/// </summary>
	public JumpMapPlatformTrapEvent CheckTrapEvent(JumpObject pObject)
	{
		if(aTrapType == JumpMapPlatformTrapType.None) {
			return JumpMapPlatformTrapEvent.None;
		}
		
		switch(aTrapType)
		{
			case JumpMapPlatformTrapType.Block:
			{
				// Block: the horizontal overlap is widened by the object's half width, and the
				// vertical band lies between the two configured offsets. An object resting at its
				// bottom platform's height does not trigger.
				if(pObject.aMaxMoveCoordX + pObject.aHalfWidth >= aTrapMinX && pObject.aMinMoveCoordX - pObject.aHalfWidth <= aTrapMaxX && 
				   pObject.aMaxMoveCoordY + pObject.aHeight >= aHeightY + GameConfig.@get.aTrapBlockBottomHeightOffset && pObject.aMinMoveCoordY < aHeightY + GameConfig.@get.aTrapBlockTopHeightOffset &&
				   pObject.aCoordY != pObject.aBottomPlatform.aHeightY) {
					return JumpMapPlatformTrapEvent.Fall;
				}
				break;
			}
			case JumpMapPlatformTrapType.Hole:
			{
				// Hole: no width widening. Falling fires when this step crosses down through the
				// platform height.
				if(pObject.aMaxMoveCoordX >= aTrapMinX && pObject.aMinMoveCoordX <= aTrapMaxX) {
					if(pObject.aVelocityY <= 0) {
						if(pObject.aLastCoordY >= aHeightY && pObject.aCoordY <= aHeightY) {
							return JumpMapPlatformTrapEvent.Fall;
						}
					}else if(pObject.aVelocityY > 0 && pObject.aMaxMoveCoordY + pObject.aHeight >= aHeightY && pObject.aMinMoveCoordY <= aHeightY) {
						// Rising through the hole only fires the Reaction callback, and the method
						// still returns None.
						if(aOnTrapEvent != null) aOnTrapEvent.Invoke(JumpMapPlatformTrapEvent.Reaction);
					}
				}
				break;
			}
			case JumpMapPlatformTrapType.Spring:
			{
				// Spring: needs the object to stand exactly at the platform height.
				if(pObject.aMaxMoveCoordX >= aTrapMinX && pObject.aMinMoveCoordX <= aTrapMaxX && pObject.aCoordY == aHeightY) {
					return JumpMapPlatformTrapEvent.SuperJump;
				}
				break;
			}
		}
		
		return JumpMapPlatformTrapEvent.None;
	}
	
	/// <summary>
	/// Stops a platform for good. aRoundTripTime is cleared before ChangeType so that
	/// _UpdateTypeAttributes picks the static asset table.
	/// </summary>
	public void SetSafeLanding(int pCoordX)
	{
		if(aType == JumpMapPlatformType.Ground) return;
		
		aRoundTripTime = 0;
		
		if(aTrapType == JumpMapPlatformTrapType.Hole) {
			// Goes through ChangeType, so it raises mChangeCount like any other change.
			ChangeType(JumpMapPlatformType.Normal);
		}
		
		// Re-centering may clamp against the walls and flip the map's next generation direction.
		_SetGenerationCenterX(pCoordX);
		
		// Trap bounds depend on aGenerationCenterX, so they are recomputed after the move.
		if(aTrapType != JumpMapPlatformTrapType.None) _SetTrapInfo();
		
		if(aOnUpdatePosition != null) aOnUpdatePosition.Invoke();
	}
	
	/// <summary>
	/// Moving platforms never count as in range.
	/// </summary>
	public bool CheckIsStaticInRange(int pCoordX)
	{
		return !aIsMoving && pCoordX >= aMinX && pCoordX <= aMaxX;
	}
	
	/// <summary>
	/// When the platform passes the generation limit, it is snapped flush to the side wall and the
	/// map's next direction is turned back inward. For example, center -4000, half width 1500,
	/// limit -4500 and wall -5000 give min -5000, max -2000, center -3500 and direction 1.
	/// </summary>
	private void _SetGenerationCenterX(int pCenterX)
	{
		aGenerationCenterX = pCenterX;
		
		mGenerationMinX = aGenerationCenterX - aHalfWidth;
		mGenerationMaxX = aGenerationCenterX + aHalfWidth;
		
		if(mGenerationMinX < GameConfig.@get.aPlatformGenerationMinX) {
			mGenerationMinX = GameConfig.@get.aSideWallMinX;
			mGenerationMaxX = mGenerationMinX + aWidth;
			aGenerationCenterX = (mGenerationMinX + mGenerationMaxX) / 2;
			aMap.aNextPlatformGenerationDirection = 1;
		}else if(mGenerationMaxX > GameConfig.@get.aPlatformGenerationMaxX) {
			mGenerationMaxX = GameConfig.@get.aSideWallMaxX;
			mGenerationMinX = mGenerationMaxX - aWidth;
			aGenerationCenterX = (mGenerationMinX + mGenerationMaxX) / 2;
			aMap.aNextPlatformGenerationDirection = -1;
		}
	}
	
	private void _OnCreatePlatform(bool pIsMoving)
	{
		// Reset here because pooled instances are reused with leftover counts.
		mRevertType = aType;
		mChangeCount = 0;
		
		aHeightY = aMap.aNextPlatformHeight;
		
		aPlatformSpec = aMap.aNextPlatformSpec;
		aMovingPlatformSpec = aMap.aNextMovingPlatformSpec;
		
		if(!pIsMoving) {
			aRoundTripTime = 0;
			aRoundTripOffset = 0;
			
			mMoveCenterMinX = aGenerationCenterX;
			mMoveCenterMaxX = aGenerationCenterX;
			mMoveLength = 0;
			mHalfRoundTripTime = 0;
		}else {
			// The center can travel from wallMin plus the left half width to wallMax minus the
			// right half width. For example, walls at ±5000 with half width 1000 give a length of
			// 8000, and a speed of 2000 makes the round trip 8000*1000/2000 = 4000.
			int lRightSpace = GameConfig.@get.aSideWallMinX + (aGenerationCenterX - mGenerationMinX);
			int lLeftSpace = GameConfig.@get.aSideWallMaxX - (mGenerationMaxX - aGenerationCenterX);
			int lMoveLength = lLeftSpace - lRightSpace;
			
			aRoundTripTime = lMoveLength * 1000 / aMap.aNextMovingPlatformSpec.aMovingPlatformSpeeds[(int)aType];
			// A random phase added to the sync time, so moving platforms need not line up.
			aRoundTripOffset = aMap.aRoom.aSyncRandom.Range(aRoundTripTime);
			
			mMoveCenterMinX = GameConfig.@get.aSideWallMinX + (aGenerationCenterX - mGenerationMinX);
			mMoveCenterMaxX = GameConfig.@get.aSideWallMaxX - (mGenerationMaxX - aGenerationCenterX);
			mMoveLength = mMoveCenterMaxX - mMoveCenterMinX;
			mHalfRoundTripTime = aRoundTripTime / 2;
		}
		
		_UpdateTypeAttributes(pIsMoving);
		
		aDropItem = null;
	}
	
	/// <summary>
	/// Resets defaults first, where 100 percent means no change, then applies the type's values. It
	/// reads the map's current next specs, not the stored aPlatformSpec.
	/// </summary>
	private void _UpdateTypeAttributes(bool pIsMoving)
	{
		aConveyerSpeed = 0;
		aMoveBonusPercent = 100;
		aJumpBonusPercent = 100;
		aSpeedScale = aMap.aNextPlatformSpeedScale;
		
		int lAssetKeyIdx = aTileCount;
		
		switch(aType)
		{
			case JumpMapPlatformType.Normal: break;
			case JumpMapPlatformType.ConveyerLeft:{ aConveyerSpeed = -aMap.aNextPlatformSpec.aConveyerSpeed; break; }
			case JumpMapPlatformType.ConveyerRight:{ aConveyerSpeed = aMap.aNextPlatformSpec.aConveyerSpeed; break; }
			case JumpMapPlatformType.Spring:{ aJumpBonusPercent = aMap.aNextPlatformSpec.aSpringJumpBonusPercent; break; }
			case JumpMapPlatformType.Mud:{ aMoveBonusPercent = aMap.aNextPlatformSpec.aMudMoveBonusPercent; aJumpBonusPercent = aMap.aNextPlatformSpec.aMudJumpBonusPercent; break;}
			case JumpMapPlatformType.Ground:{ lAssetKeyIdx = 0; break; }
		}
		
		// The asset is indexed by tile count, and by 0 for ground.
		aAssetKey = pIsMoving ? aMap.aNextMovingPlatformSpec.aMovingPlatformAssetKeys[(int)aType, lAssetKeyIdx] : aMap.aNextPlatformSpec.aStaticPlatformAssetKeys[aSubTypeIdx, (int)aType, lAssetKeyIdx];
		
		if(aAssetKey == null) {
			Debug.LogError("invalid aAssetKey lPlatformType:" + aType + " lAssetKeyIdx:" + lAssetKeyIdx);
		}
		
		// Trap bounds are set only when a trap exists; otherwise the old aTrapMinX and aTrapMaxX
		// remain.
		aTrapType = JumpMapPlatformSpec.GetTrapType(aType);
		
		if(aTrapType != JumpMapPlatformTrapType.None) {
			_SetTrapInfo();
		}
	}
	
	/// <summary>
	/// A triangle wave: the phase climbs for half the trip and then mirrors back. For example, trip
	/// 4000, min -4000, length 8000 and sync+offset 5000 give loop 1000 and center 0. At 7000, loop
	/// 3000 mirrors to 1000, giving 0 again. Multiplying before dividing keeps integer precision.
	/// Needs aRoundTripTime &gt; 0.
	/// </summary>
	private int _GetMoveCenterX()
	{
		int lLoopTime = (aMap.aRoom.aSyncTime + aRoundTripOffset) % aRoundTripTime;
		
		if(lLoopTime > mHalfRoundTripTime) {
			lLoopTime = mHalfRoundTripTime - (lLoopTime - mHalfRoundTripTime);
		}
		
		int lCenterX = mMoveCenterMinX + mMoveLength * lLoopTime / mHalfRoundTripTime;
		
		return lCenterX;
	}
	
	/// <summary>
	/// Same phase as _GetMoveCenterX, minus the half width.
	/// </summary>
	private int _GetMoveMinX()
	{
		int lLoopTime = (aMap.aRoom.aSyncTime + aRoundTripOffset) % aRoundTripTime;
		
		if(lLoopTime > mHalfRoundTripTime) {
			lLoopTime = mHalfRoundTripTime - (lLoopTime - mHalfRoundTripTime);
		}
		
		int lCenterX = mMoveCenterMinX + mMoveLength * lLoopTime / mHalfRoundTripTime - aHalfWidth;
		
		return lCenterX;
	}
	
	/// <summary>
	/// Same phase as _GetMoveCenterX, plus the half width.
	/// </summary>
	private int _GetMoveMaxX()
	{
		int lLoopTime = (aMap.aRoom.aSyncTime + aRoundTripOffset) % aRoundTripTime;
		
		if(lLoopTime > mHalfRoundTripTime) {
			lLoopTime = mHalfRoundTripTime - (lLoopTime - mHalfRoundTripTime);
		}
		
		int lCenterX = mMoveCenterMinX + mMoveLength * lLoopTime / mHalfRoundTripTime + aHalfWidth;
		
		return lCenterX;
	}
	
	private void _SetTrapInfo()
	{
		switch(aTrapType)
		{
			case JumpMapPlatformTrapType.Block:
			{
				aTrapMinX = aGenerationCenterX - GameConfig.@get.aTrapBlockHalfWidth;
				aTrapMaxX = aGenerationCenterX + GameConfig.@get.aTrapBlockHalfWidth;
				break;
			}
			case JumpMapPlatformTrapType.Hole:
			{
				aTrapMinX = aGenerationCenterX - GameConfig.@get.aTrapHoleHalfWidth;
				aTrapMaxX = aGenerationCenterX + GameConfig.@get.aTrapHoleHalfWidth;
				break;
			}
			case JumpMapPlatformTrapType.Spring:
			{
				aTrapMinX = aGenerationCenterX - GameConfig.@get.aTrapSpringHalfWidth;
				aTrapMaxX = aGenerationCenterX + GameConfig.@get.aTrapSpringHalfWidth;
				break;
			}
		}
		
		// An even tile count has a seam at the center, so the trap is shifted half a tile: left
		// for subtype 0 and right otherwise. For example, with 4 tiles, subtype 1 and a tile half
		// width of 500, the trap moves by +500.
		int lOffsetX = (aTileCount % 2 != 0) ? 0 : (aSubTypeIdx == 0 ? -GameConfig.@get.aPlatformTileHalfWidth : GameConfig.@get.aPlatformTileHalfWidth);
		
		aTrapMinX += lOffsetX;
		aTrapMaxX += lOffsetX;
	}
}
