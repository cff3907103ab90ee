/*
 * Keeps one player's state in the jumping game: height progress, combo count, jump charge, item
 * pickups, buffs and game-over detection. OnCreatePlayer creates the JumpObject through the room
 * and hooks its landing callback to _OnBottomPlatformLanding. That callback turns each landing
 * into a combo change through _UpdateComboCount, which recomputes the next combo-skill threshold
 * and plays a combo skill when one is crossed. Update advances only locally simulated players;
 * networked players are moved through UpdateSyncCoord instead. Reward gold is recomputed whenever
 * record height, max combo or item count changes, and listeners hear about changes through the
 * public delegate properties.
 */
using System;
using System.Collections.Generic;

public class JumpPlayer : PoolingObject
{
	public delegate void OnItemCaptureDelegate(JumpMapItem pMapItem);
	public delegate void OnComboCountUpdateDelegate();
	public delegate void OnBuffAddDelegate(JumpBuffType pBuffType);
	public delegate void OnBuffAlarmDelegate(JumpBuffType pBuffType);
	public delegate void OnBuffRemoveDelegate(JumpBuffType pBuffType, JumpPlayer.BuffRemoveType pBuffRemoveType);
	public delegate void OnDieDelegate();
	public delegate void OnUpdateRewardGoldDelegate(int pRewardGold);
	
	public enum ActionType
	{
		SkillA,
		SkillB
	}
	
	public enum BuffRemoveType
	{
		JustRemove,
		BuffEnd,
		BuffInvoke
	}
	
	public enum GameOverState
	{
		None,
		TimeUp,
		Falling,
		FlameTouch
	}
	
	public JumpRoom aRoom { get; private set; }
	public int aPlayerIdx { get; private set; }
	public string aPlayerName { get; private set; }
	public JumpCharacterSpec aCharacterSpec { get; private set; }
	public bool aIsNetworkUpdating { get; private set; }
	public JumpObject aJumpObject { get; private set; }
	public int aMaxJumpHeight { get; private set; }
	public int aRecordHeight { get; private set; }
	public int aPlayCenterCoordY { get; private set; }
	public bool aIsPlayCenterIsDown { get; private set; }
	public int[] aSkillCounts { get; private set; }
	public JumpPlayer.GameOverState aGameOverState { get; private set; }

	/// <summary>
	/// Sync time at which charging began, or -1 when not charging; aIsCharging and GetChargePercent
	/// both read the sign.
	/// </summary>
	private int mChargeStartTime;
	public bool aIsCharging
	{
		get
		{
			return this.mChargeStartTime >= 0;
		}
	}

	/// <summary>
	/// Update uses this to pause play time while a combo skill runs in single play.
	/// </summary>
	public bool aIsInComboSkill
	{
		get
		{
			return this.aJumpObject.aPlayingSkillSpec != null && this.aJumpObject.aPlayingSkillSpec.aActivationType == JumpSkillActivationType.Combo;
		}
	}

	public bool aIsPlaying { get; private set; }
	public int aPlayTime { get; private set; }
	public int aRewardGold { get; private set; }
	public int aMaxComboCount { get; private set; }
	public int aItemUseCount { get; private set; }
	public bool aIsComboSkill { get; private set; }
	public int aComboCount { get; private set; }
	public int aPrevComboCount { get; private set; }
	public int aNextComboCount { get; private set; }
	public int aReadyToSkillIdx { get; private set; }
	public int aReadyToSkillPercent { get; private set; }
	public bool aIsReadyToPlay { get; set; }
	public bool aIsContinue { get; private set; }
	public JumpPlayer.OnItemCaptureDelegate aOnItemCaptureDelegate { get; set; }
	public JumpPlayer.OnComboCountUpdateDelegate aOnComboCountUpdateDelegate { get; set; }
	public JumpPlayer.OnBuffAddDelegate aOnBuffAddDelegate { get; set; }
	public JumpPlayer.OnBuffAlarmDelegate aOnBuffAlarmDelegate { get; set; }
	public JumpPlayer.OnBuffRemoveDelegate aOnBuffRemoveDelegate { get; set; }
	public JumpPlayer.OnDieDelegate aOnDieDelegate { get; set; }
	public JumpPlayer.OnUpdateRewardGoldDelegate aOnUpdateRewardGoldDelegate { get; set; }
	/// <summary>
	/// When true, a normal jump that lands on a platform of equal height resets the combo instead
	/// of leaving it unchanged.
	/// </summary>
	public bool aIsResetComboOnSamePlatformLanding { get; set; }

	private JumpMap mMap;
	private List<JumpMapPlatform> mPlatformList;
	/// <summary>
	/// Set by a ComboUp pickup; after an ItemSpring jump, landing on this platform restores
	/// mLastComboUpCount, while landing anywhere else resets the combo.
	/// </summary>
	private JumpMapPlatform mLastComboUpItemBottomPlatform;
	private int mLastComboUpCount;
	public bool aTestIsBarrierOn { get; set; }

	public override string ToString()
	{
		return string.Format("JumpPlayer[{0}:{1}] - {2}", this.aPlayerIdx, this.aPlayerName, this.aJumpObject);
	}

	public string ToWorldString()
	{
		return string.Format("JumpPlayer[{0}:{1}] - {2}", this.aPlayerIdx, this.aPlayerName, this.aJumpObject.ToWorldString());
	}

	/// <summary>
	/// Must run before Update or any other call, because every other member reads the room, map and
	/// JumpObject set here.
	/// </summary>
	public void OnCreatePlayer(JumpRoom pRoom, int pPlayerIdx, string pPlayerName, JumpCharacterSpec pCharacterSpec, CoordXY pSpawnCoord, bool pIsNetworkUpdating)
	{
		aRoom = pRoom;
		mMap = pRoom.aMap;
		mPlatformList = mMap.aPlatformList;
		aPlayerIdx = pPlayerIdx;
		aPlayerName = pPlayerName;
		aCharacterSpec = pCharacterSpec;
		aIsNetworkUpdating = pIsNetworkUpdating;
		int lMoveSpeed = aCharacterSpec.aMoveSpeed;
		// A player spawned right of the centre starts moving left, e.g. move speed 5 becomes -5.
		if (pSpawnCoord.x > GameConfig.get.aCenterX)
		{
			lMoveSpeed = -lMoveSpeed;
		}
		aJumpObject = aRoom.CreateObject(aCharacterSpec, pSpawnCoord, lMoveSpeed, pIsNetworkUpdating);
		aJumpObject.aOnBottomPlatformLandingDelegate = new JumpObject.OnBottomPlatformLandingDelegate(this._OnBottomPlatformLanding);
		aMaxJumpHeight = aJumpObject.aCoordY;
		// The start height also sets the initial record height, so gold only changes once the
		// player climbs past the next record step.
		aRecordHeight = GameConfig.get.GetRecordHeight(aMaxJumpHeight);
		aPlayCenterCoordY = aJumpObject.aCoordY;
		aIsPlayCenterIsDown = false;
		aSkillCounts = new int[aCharacterSpec.aComboSkillSpecs.Length];
		for (int i = 0; i < aSkillCounts.Length; i++)
		{
			aSkillCounts[i] = 0;
		}
		aGameOverState = JumpPlayer.GameOverState.None;
		mChargeStartTime = -1;
		aComboCount = 0;
		aPrevComboCount = 0;
		this._UpdateNextComboCount(0);
		// Passive skills receive the player after all counters are reset; null slots are skipped.
		for (int i = 0; i < pCharacterSpec.aPassiveSkillSpecs.Length; i++)
		{
			if (pCharacterSpec.aPassiveSkillSpecs[i] != null)
			{
				pCharacterSpec.aPassiveSkillSpecs[i].AffectPlayer(this);
			}
		}
		aIsComboSkill = false;
		// aIsComboSkill becomes true as soon as any combo skill slot is non-null. When it is
		// false, _UpdateNextComboCount returns early, skipping its modulo loops and its open-ended
		// search.
		for (int i = 0; i < aCharacterSpec.aComboSkillSpecs.Length; i++)
		{
			if (aCharacterSpec.aComboSkillSpecs[i] != null)
			{
				aIsComboSkill = true;
				break;
			}
		}
		aIsPlaying = false;
		aPlayTime = 0;
		aRewardGold = 0;
		aMaxComboCount = 0;
		aItemUseCount = 0;
		aIsReadyToPlay = false;
		aIsContinue = false;
		aIsResetComboOnSamePlatformLanding = false;
		aTestIsBarrierOn = false;
	}



	/// <summary>
	/// Disposes the JumpObject, unregisters the player from the room, then drops the room and the
	/// listener references.
	/// </summary>
	protected override void OnPoolingDispose()
	{
		aJumpObject.Dispose();
		aRoom.OnDestroyPlayer(this);
		aRoom = null;
		aOnItemCaptureDelegate = null;
		aOnComboCountUpdateDelegate = null;
		aOnBuffAddDelegate = null;
		aOnBuffAlarmDelegate = null;
		aOnBuffRemoveDelegate = null;
		aOnDieDelegate = null;
		mLastComboUpItemBottomPlatform = null;
	}

	/// <summary>
	/// Called each tick. Networked players return at once, because their position and height come
	/// from UpdateSyncCoord.
	/// </summary>
	public void Update(int pUpdateDelta)
	{
		if (aIsNetworkUpdating)
		{
			return;
		}
		if (aIsPlaying)
		{
			// Play time pauses during a combo skill in single play but keeps running in multiplay.
			if (!aIsInComboSkill || this.aRoom.aIsMultiPlay)
			{
				aPlayTime += pUpdateDelta;
			}
		}
		// The play centre normally follows the object upward only. It follows downward only while
		// the object is falling during a big jump, and that tick is marked with
		// aIsPlayCenterIsDown.
		this.aIsPlayCenterIsDown = false;
		if (this.aPlayCenterCoordY <= this.aJumpObject.aCoordY)
		{
			this.aPlayCenterCoordY = this.aJumpObject.aCoordY;
		}
		else if (this.aJumpObject.aVelocityY < 0 && this.aJumpObject.aIsBigJump)
		{
			this.aPlayCenterCoordY = this.aJumpObject.aCoordY;
			this.aIsPlayCenterIsDown = true;
		}
		// A new max height recomputes gold only when it moves the record height to a different
		// value.
		if (this.aMaxJumpHeight < this.aPlayCenterCoordY)
		{
			this.aMaxJumpHeight = this.aPlayCenterCoordY;
			int recordHeight = GameConfig.get.GetRecordHeight(this.aMaxJumpHeight);
			if (this.aRecordHeight != recordHeight)
			{
				this.aRecordHeight = recordHeight;
				this._UpdateRewardGold();
			}
		}
		else if (aJumpObject.aPlayingSkillSpec == null)
		{
			// The player dies on a fall of at least aGameOverHeightOffset below the centre, e.g.
			// centre 1000, offset 300, y 700, or on touching or passing below the bottom flame.
			if (this.aPlayCenterCoordY - this.aJumpObject.aCoordY >= GameConfig.get.aGameOverHeightOffset || this.aJumpObject.aCoordY <= this.mMap.aBottomFlame.aCoordY)
			{
				// A Barrier buff is used up instead of dying, and the barrier jump skill is
				// played.
				if (this.aRoom.FindPlayerBuff(JumpBuffType.Barrier, this))
				{
					this.aRoom.RemovePlayerBuffs(JumpBuffType.Barrier, this, JumpPlayer.BuffRemoveType.BuffInvoke);
					this._PlaySkill(aCharacterSpec.aBarrierJumpSkillSpec);
				}
				else
				{
					// When both conditions hold, Falling is reported instead of FlameTouch.
					if (aPlayCenterCoordY - aJumpObject.aCoordY >= GameConfig.get.aGameOverHeightOffset)
					{
						aGameOverState = JumpPlayer.GameOverState.Falling;
					}
					else
					{
						aGameOverState = JumpPlayer.GameOverState.FlameTouch;
					}
					if (this.aOnDieDelegate != null)
					{
						this.aOnDieDelegate();
					}
				}
			}
		}
		// While airborne, the charge start keeps moving to the current time, so charge only builds
		// up while standing on a platform.
		if (this.mChargeStartTime >= 0 && !this.aJumpObject.aIsBottomLanding)
		{
			this.mChargeStartTime = this.aRoom.aSyncTime;
		}
		// Items are picked up only outside skill jumps, while not holding a move, and before game
		// over. Only the bottom platform and its neighbours, index minus 1 to plus 1 clamped to
		// the list, are checked.
		if (this.aJumpObject.aJumpState != JumpObject.JumpState.SkillJump && !this.aJumpObject.aIsHoldingMove && this.aGameOverState == JumpPlayer.GameOverState.None)
		{
			int lMinPlatformIdx = this.aJumpObject.aBottomPlatform.aIdx - 1;
			if (lMinPlatformIdx < 0)
			{
				lMinPlatformIdx = 0;
			}
			int lMaxPlatformIdx = this.aJumpObject.aBottomPlatform.aIdx + 1;
			if (lMaxPlatformIdx >= this.mPlatformList.Count)
			{
				lMaxPlatformIdx = this.mPlatformList.Count - 1;
			}
			for (int i = lMinPlatformIdx; i <= lMaxPlatformIdx; i++)
			{
				if (this.mPlatformList[i].aDropItem != null)
				{
					JumpMapItem lDropItem = this.mPlatformList[i].aDropItem;
					// Box overlap test: the vertical spans [y, y+height] must meet, and the
					// horizontal spans centred on each x with their half widths must meet.
					if (lDropItem.aCoordY <= this.aJumpObject.aCoordY + this.aJumpObject.aHeight)
					{
						if (lDropItem.aCoordY + lDropItem.aHeight >= this.aJumpObject.aCoordY)
						{
							int lItemCoordX = lDropItem.aCoordX;
							if (lItemCoordX - lDropItem.aHalfWidth <= this.aJumpObject.aCoordX + this.aJumpObject.aHalfWidth)
							{
								if (lItemCoordX + lDropItem.aHalfWidth >= this.aJumpObject.aCoordX - this.aJumpObject.aHalfWidth)
								{
									this.UseItem(lDropItem);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Networked counterpart of the height tracking in Update. The centre only rises and there is
	/// no death check; the record height changes without recalculating gold.
	/// </summary>
	public void UpdateSyncCoord(CoordXY pSyncCoord)
	{
		this.aJumpObject.UpdateSyncCoord(pSyncCoord);
		if (this.aPlayCenterCoordY <= this.aJumpObject.aCoordY)
		{
			this.aPlayCenterCoordY = this.aJumpObject.aCoordY;
		}
		if (this.aMaxJumpHeight < this.aPlayCenterCoordY)
		{
			this.aMaxJumpHeight = this.aPlayCenterCoordY;
			this.aRecordHeight = GameConfig.get.GetRecordHeight(this.aMaxJumpHeight);
		}
	}

	public void StartPlay()
	{
		this.aIsPlaying = true;
	}

	public void StartCharge()
	{
		this.mChargeStartTime = this.aRoom.aSyncTime;
	}

	/// <summary>
	/// The charge percent is read before the charge is cleared to -1; jumping also marks the player
	/// as playing.
	/// </summary>
	public void Jump()
	{
		int chargePercent = this.GetChargePercent();
		this.aJumpObject.NormalJump(chargePercent, false);
		this.mChargeStartTime = -1;
		this.aIsPlaying = true;
	}

	/// <summary>
	/// Clears game over and sets play time to 30000 below the time-attack limit. It then plays the
	/// first combo skill if one exists, otherwise a normal jump.
	/// </summary>
	public void StartContinue()
	{
		this.aIsContinue = true;
		this.aGameOverState = JumpPlayer.GameOverState.None;
		this.aPlayTime = GameConfig.get.aTimeAttackModeTimeLimit - 30000;
		if (this.aCharacterSpec.aComboSkillSpecs.Length > 0 && this.aCharacterSpec.aComboSkillSpecs[0] != null)
		{
			this._PlaySkill(this.aCharacterSpec.aComboSkillSpecs[0]);
		}
		else
		{
			this.Jump();
		}
	}

	/// <summary>
	/// Touch input always gives a full charge. Otherwise the result is elapsed charge time * 100 /
	/// aGaugeTime, capped at 100: with a gauge of 1000, 450 gives 45 and 1500 gives 100. Not
	/// charging gives 0.
	/// </summary>
	public int GetChargePercent()
	{
		if (GameConfig.get.aGameInputType == GameInputType.Touch)
		{
			return 100;
		}
		if (this.mChargeStartTime < 0)
		{
			return 0;
		}
		int lChargeTime = this.aRoom.aSyncTime - this.mChargeStartTime;
		int lGaugePercent = lChargeTime * 100 / aCharacterSpec.aGaugeTime;
		if (lGaugePercent > 100)
		{
			lGaugePercent = 100;
		}
		return lGaugePercent;
	}

	/// <summary>
	/// The use count, gold and capture listener are updated before the item's effect, and the item
	/// is destroyed last. Spring creates a room-level buff at the item's height. Each timed player
	/// buff first removes an existing buff of the same type with JustRemove, so picking it up again
	/// restarts it rather than stacking.
	/// </summary>
	public void UseItem(JumpMapItem pMapItem)
	{
		this.aItemUseCount++;
		this._UpdateRewardGold();
		if (this.aOnItemCaptureDelegate != null)
		{
			this.aOnItemCaptureDelegate(pMapItem);
		}
		switch (pMapItem.aType)
		{
		case JumpMapItemType.Spring:
			JumpBuff.CreateSpringBuff(this.aRoom, pMapItem.aCoordY, pMapItem.aItemSpec.aSpringDurationTime, pMapItem.aItemSpec.aSpringChangeRange);
			break;
		case JumpMapItemType.Slow:
			this.aRoom.RemovePlayerBuffs(JumpBuffType.Slow, this, JumpPlayer.BuffRemoveType.JustRemove);
			JumpBuff.CreateSlowBuff(this.aRoom, this, pMapItem.aItemSpec.aSlowDurationTime, pMapItem.aItemSpec.aSlowSpeedDownScale);
			break;
		case JumpMapItemType.ComboUp:
			this.mLastComboUpItemBottomPlatform = pMapItem.aBottomPlatform;
			this.mLastComboUpCount = pMapItem.aComboUpCount;
			// The bonus applies at once, and the platform is remembered for the landing rule after
			// an ItemSpring jump.
			this._UpdateComboCount(this.aComboCount + pMapItem.aComboUpCount);
			break;
		case JumpMapItemType.ComboBoost:
			this.aRoom.RemovePlayerBuffs(JumpBuffType.ComboBoost, this, JumpPlayer.BuffRemoveType.JustRemove);
			JumpBuff.CreateComboBoostBuff(this.aRoom, this, pMapItem.aItemSpec.aComboBoostDurationTime, pMapItem.aItemSpec.aComboBoostValue);
			break;
		case JumpMapItemType.Barrier:
			this.aRoom.RemovePlayerBuffs(JumpBuffType.Barrier, this, JumpPlayer.BuffRemoveType.JustRemove);
			JumpBuff.CreateBarrierBuff(this.aRoom, this, pMapItem.aItemSpec.aBarrierDurationTime);
			break;
		case JumpMapItemType.JumpBoost:
			this.aRoom.RemovePlayerBuffs(JumpBuffType.JumpBoost, this, JumpPlayer.BuffRemoveType.JustRemove);
			JumpBuff.CreateJumpBoostBuff(this.aRoom, this, pMapItem.aItemSpec.aJumpBoostDurationTime, pMapItem.aItemSpec.aJumpBoostScale);
			break;
		}
		this.mMap.DestroyItem(pMapItem.aIdx);
	}

	/// <summary>
	/// Resets the object's buff stats, then passes this player to every buff in the room, so stats
	/// are rebuilt from scratch each call.
	/// </summary>
	public void UpdateBuff()
	{
		this.aJumpObject.ResetBuffStat();
		foreach (JumpBuff current in this.aRoom.aBuffList)
		{
			current.AffectPlayer(this);
		}
	}

	/// <summary>
	/// Clamps at zero, e.g. combo 2 with change -5 gives 0.
	/// </summary>
	public void UpdateComboCount(int pChange)
	{
		int lNewComboCount = this.aComboCount + pChange;
		if (lNewComboCount < 0)
		{
			lNewComboCount = 0;
		}
		this._UpdateComboCount(lNewComboCount);
	}

	public void SetTimeUp()
	{
		this.aGameOverState = JumpPlayer.GameOverState.TimeUp;
	}

	/// <summary>
	/// After a NormalJump, landing higher adds 1 plus the buff bonus and landing lower resets the
	/// combo. Landing level resets it only when the flag is set. A SkillJump adds only when it is a
	/// combo-up jump. ItemSpring follows the remembered ComboUp platform, and other states leave
	/// the combo alone.
	/// </summary>
	private void _OnBottomPlatformLanding(JumpMapPlatform pLastBottomPlatform, JumpMapPlatform pLandingBottomPlatform, JumpObject.JumpState pLastJumpState, bool pIsComboUpJump)
	{
		switch (pLastJumpState)
		{
		case JumpObject.JumpState.NormalJump:
			if (pLastBottomPlatform.aHeightY < pLandingBottomPlatform.aHeightY)
			{
				this._UpdateComboCount(this.aComboCount + 1 + this.aJumpObject.aBuffJumpCountAdd);
			}
			else if (pLastBottomPlatform.aHeightY > pLandingBottomPlatform.aHeightY || this.aIsResetComboOnSamePlatformLanding)
			{
				this._UpdateComboCount(0);
			}
			break;
		case JumpObject.JumpState.SkillJump:
			if (pIsComboUpJump)
			{
				this._UpdateComboCount(this.aComboCount + 1 + this.aJumpObject.aBuffJumpCountAdd);
			}
			break;
		default:
			if (pLastJumpState == JumpObject.JumpState.ItemSpring)
			{
				if (this.mLastComboUpItemBottomPlatform != pLandingBottomPlatform)
				{
					this._UpdateComboCount(0);
				}
				else
				{
					this.mLastComboUpItemBottomPlatform = null;
					this._UpdateComboCount(this.mLastComboUpCount);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Max combo and gold are updated first; then the count is stored and the skill crossed is
	/// found. Listeners are notified before the skill plays, so they see the new count first.
	/// </summary>
	private void _UpdateComboCount(int pUpdateComboCount)
	{
		if (this.aMaxComboCount < pUpdateComboCount)
		{
			this.aMaxComboCount = pUpdateComboCount;
			this._UpdateRewardGold();
		}
		int lLastComboCount = this.aComboCount;
		this.aComboCount = pUpdateComboCount;
		int lSkillIdx = this._UpdateNextComboCount(lLastComboCount);
		if (this.aOnComboCountUpdateDelegate != null)
		{
			this.aOnComboCountUpdateDelegate();
		}
		if (lSkillIdx >= 0)
		{
			this._PlaySkill(this.aCharacterSpec.aComboSkillSpecs[lSkillIdx]);
			this.aSkillCounts[lSkillIdx]++;
		}
	}

	/// <summary>
	/// Returns the combo skill triggered by the counts crossed, or -1, and refreshes the next
	/// threshold and progress. If the combo dropped, the previous threshold resets to 0 and no
	/// range is scanned.
	/// </summary>
	private int _UpdateNextComboCount(int pLastComboCount)
	{
		if (!this.aIsComboSkill)
		{
			return -1;
		}
		if (pLastComboCount > this.aComboCount)
		{
			this.aPrevComboCount = 0;
			pLastComboCount = this.aComboCount;
		}
		int result = -1;
		int lMaxSkillComboCount = 0;
		// For each crossed count, a skill triggers when the count is a multiple of its
		// aComboCount, and the larger aComboCount wins. For skills at 5 and 10, going from 8 to 10
		// picks the 10 skill, and aPrevComboCount becomes 10.
		for (int i = pLastComboCount + 1; i <= this.aComboCount; i++)
		{
			for (int j = 0; j < this.aCharacterSpec.aComboSkillSpecs.Length; j++)
			{
				if (this.aCharacterSpec.aComboSkillSpecs[j] != null)
				{
					if (i % aCharacterSpec.aComboSkillSpecs[j].aComboCount == 0 && lMaxSkillComboCount <= aCharacterSpec.aComboSkillSpecs[j].aComboCount)
					{
						result = j;
						lMaxSkillComboCount = aCharacterSpec.aComboSkillSpecs[j].aComboCount;
						this.aPrevComboCount = i;
					}
				}
			}
		}
		// Searches upward from combo+1 for the first count that is a multiple of any skill's
		// aComboCount; at equal counts the later index wins. This relies on aIsComboSkill having
		// found a non-null skill.
		this.aReadyToSkillIdx = -1;
		this.aNextComboCount = this.aComboCount + 1;
		while (true)
		{
			for (int j = 0; j < this.aCharacterSpec.aComboSkillSpecs.Length; j++)
			{
				if (this.aCharacterSpec.aComboSkillSpecs[j] != null)
				{
					if (this.aNextComboCount % aCharacterSpec.aComboSkillSpecs[j].aComboCount == 0)
					{
						this.aReadyToSkillIdx = j;
					}
				}
			}
			if (this.aReadyToSkillIdx >= 0)
			{
				break;
			}
			this.aNextComboCount++;
		}
		// Progress between thresholds, e.g. previous 10, combo 12, next 15: 2*100/5 = 40.
		this.aReadyToSkillPercent = (this.aComboCount - this.aPrevComboCount) * 100 / (this.aNextComboCount - this.aPrevComboCount);
		return result;
	}

	private void _PlaySkill(JumpSkillSpec pSkillSpec)
	{
		pSkillSpec.AffectPlayer(this);
	}

	/// <summary>
	/// Gold is always the total from GameConfig over record height, max combo and item use count,
	/// not an increment.
	/// </summary>
	private void _UpdateRewardGold()
	{
		this.aRewardGold = GameConfig.get.GetTotalRewardGold(this.aRecordHeight, this.aMaxComboCount, this.aItemUseCount);
		if (this.aOnUpdateRewardGoldDelegate != null)
		{
			this.aOnUpdateRewardGoldDelegate(this.aRewardGold);
		}
	}
}
