/*
 * Simulates one jumping character in a room in integer fixed-point units, where world distance is
 * thousandths (see ToWorldString). Each Update snapshots the previous coordinate, counts down any
 * movement hold, then runs horizontal movement and either the airborne or the standing vertical
 * step. The airborne step handles gravity or scripted skill rises, trap checks and landing. Jumps
 * start through NormalJump, SkillJump or the network sync methods. Platform traps, tile enter and
 * leave callbacks and the delegate properties report state changes to the room and the map.
 * OnCreateObject must run before Update, and Destroy followed by the pooling dispose ends the
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class JumpObject : PoolingObject
{
	/// <summary>
	/// None means standing or idle on a platform and is the only state that accepts an unforced
	/// normal jump; NormalJump and SkillJump are set when those jumps start, and Fall is set by a
	/// fall trap.
	/// </summary>
	public enum JumpState
	{
		None,
		NormalJump,
		SkillJump,
		Fall,
		ItemSpring
	}

	public delegate void OnJumpingDelegate(JumpSkillSpec pSkillSpec, int pJumpCount);

	public delegate void OnTakingOffDelegate(JumpSkillSpec pSkillSpec);

	public delegate void OnFallingDelegate();

	public delegate void OnPreLandingDelegate();

	public delegate void OnLandingDelegate(JumpSkillSpec pSkillSpec);

	public delegate void OnSkillCastingDelegate(JumpSkillSpec pSkillSpec);

	/// <summary>
	/// Returns how many skill jumps to chain; _InitSkillJump caps the result at the skill's
	/// aMaxJumpCount and does nothing when it is zero or less.
	/// </summary>
	public delegate int OnGetSkillJumpCountDelegate(JumpSkillSpec pSkillSpec);

	public delegate void OnSkillActivationDelegate(JumpSkillSpec pSkillSpec);

	/// <summary>
	/// Receives the platform of the previous landing, the new platform, the jump state held before
	/// landing reset it, and whether the jump counts as a combo.
	/// </summary>
	public delegate void OnBottomPlatformLandingDelegate(JumpMapPlatform pLastBottomPlatform, JumpMapPlatform pLandingBottomPlatform, JumpObject.JumpState pLastJumpState, bool pIsComboUpJump);

	public delegate void OnFallDownDelegate();

	private JumpMap mMap;

	private CoordXY mCoord;

	private CoordXY mLastCoord;

	/// <summary>
	/// Sub-unit horizontal remainder in thousandths, carried between frames so that slow speeds
	/// still move.
	/// </summary>
	private int mSpeedXExtra1000;

	/// <summary>
	/// Sub-unit remainder of the gravity change in millionths, carried between frames and cleared
	/// on landing.
	/// </summary>
	private int mGravityAccelExtra1000000;

	private int mSpeedYExtra1000;

	private int mConveyerXExtra1000;

	private JumpMapPlatform mLastBottomPlatform;

	private int mLastBottomPlatformTileIdx;

	private bool mIsTakingOff;

	private bool mIsLandingJump;

	private bool mIsPreLandingInvoked;

	/// <summary>
	/// Time left on a jump buffered while airborne; the standing step replays it if it is still
	/// positive.
	/// </summary>
	private int mPreLandingJumpTimer;

	private int mPreLandingJumpChargePercent;

	/// <summary>
	/// While positive, Update skips all movement and only counts down; the hold ends when it
	/// reaches zero or below.
	/// </summary>
	private int mHoldMoveTimer;

	/// <summary>
	/// X offset from the platform centre taken when the hold started, so the object can ride a
	/// moving platform during the hold.
	/// </summary>
	private int mHoldMovePlatformOffset;

	private bool mIsHoldMoveOnPlatform;

	/// <summary>
	/// Set on landing from a landing-movement skill; when that hold expires the skill spec is
	/// cleared, and no unforced jump is taken while it runs.
	/// </summary>
	private bool mIsJumpHoldMoveTimer;

	private int mJumpStartY;

	private int mSkillJumpCount;

	private int mSkillJumpUpDistance;

	private int mSkillJumpUpDelay;

	/// <summary>
	/// Remaining time of a scripted skill rise. SkillJump sets int.MaxValue so the airborne step
	/// takes the skill branch until _InitSkillJump sets the real duration; zero means gravity
	/// applies.
	/// </summary>
	private int mSkillJumpUpTimer;

	public JumpRoom aRoom { get; private set; }

	public uint aGuid { get; private set; }

	public bool aIsValid { get; private set; }

	public JumpCharacterSpec aCharacterSpec { get; set; }

	public bool aIsNetworkUpdating { get; private set; }

	public string aName { get; set; }

	public LinkedListNode<JumpObject> aUpdateNode { get; private set; }

	public JumpMapPlatform aBottomPlatform { get; private set; }

	public bool aIsBottomLanding { get; private set; }

	public JumpObject.JumpState aJumpState { get; private set; }

	public bool aIsBigJump { get; private set; }

	public bool aIsHoldingMove
	{
		get
		{
			return this.mHoldMoveTimer > 0;
		}
	}

	public CoordXY aCoord
	{
		get
		{
			return this.mCoord;
		}
	}

	public int aCoordX
	{
		get
		{
			return this.mCoord.x;
		}
	}

	public int aCoordY
	{
		get
		{
			return this.mCoord.y;
		}
	}

	public CoordXY aLastCoord
	{
		get
		{
			return this.mLastCoord;
		}
	}

	public int aLastCoordX
	{
		get
		{
			return this.mLastCoord.x;
		}
	}

	public int aLastCoordY
	{
		get
		{
			return this.mLastCoord.y;
		}
	}

	/// <summary>
	/// These four give the span covered between the previous and current coordinate in the last
	/// Update.
	/// </summary>
	public int aMinMoveCoordX
	{
		get
		{
			return (this.mCoord.x > this.mLastCoord.x) ? this.mLastCoord.x : this.mCoord.x;
		}
	}

	public int aMaxMoveCoordX
	{
		get
		{
			return (this.mCoord.x < this.mLastCoord.x) ? this.mLastCoord.x : this.mCoord.x;
		}
	}

	public int aMinMoveCoordY
	{
		get
		{
			return (this.mCoord.y > this.mLastCoord.y) ? this.mLastCoord.y : this.mCoord.y;
		}
	}

	public int aMaxMoveCoordY
	{
		get
		{
			return (this.mCoord.y < this.mLastCoord.y) ? this.mLastCoord.y : this.mCoord.y;
		}
	}

	public int aHalfWidth { get; private set; }

	public int aHeight { get; private set; }

	public int aMass { get; private set; }

	public int aObjectSpeedX { get; private set; }

	public int aVelocityX { get; private set; }

	public int aVelocityY { get; private set; }

	public int aJumpUpDistance { get; private set; }

	/// <summary>
	/// Height the current jump should peak at: the y when the jump started plus aJumpUpDistance.
	/// </summary>
	public int aJumpUpExpectationY { get; private set; }

	public int aSpringJumpBonusPercent { get; set; }

	public int aPassiveJumpSpeedAdd { get; set; }

	/// <summary>
	/// The scale buffs are per mille, so 1000 means unchanged; the Add buffs are plain offsets (see
	/// ResetBuffStat).
	/// </summary>
	public int aBuffMoveSpeedScale { get; set; }

	public int aBuffJumpSpeedScale { get; set; }

	public int aBuffMoveSpeedAdd { get; set; }

	public int aBuffJumpSpeedAdd { get; set; }

	public int aBuffJumpCountAdd { get; set; }

	public JumpObject.OnJumpingDelegate aOnJumpingDelegate { get; set; }

	public JumpObject.OnTakingOffDelegate aOnTakingOffDelegate { get; set; }

	public JumpObject.OnFallingDelegate aOnFallingDelegate { get; set; }

	public JumpObject.OnPreLandingDelegate aOnPreLandingDelegate { get; set; }

	public JumpObject.OnLandingDelegate aOnLandingDelegate { get; set; }

	public JumpObject.OnSkillCastingDelegate aOnSkillCastingDelegate { get; set; }

	public JumpObject.OnGetSkillJumpCountDelegate aOnGetSkillJumpCountDelegate { get; set; }

	public JumpObject.OnSkillActivationDelegate aOnSkillActivationDelegate { get; set; }

	public JumpObject.OnBottomPlatformLandingDelegate aOnBottomPlatformLandingDelegate { get; set; }

	public JumpObject.OnFallDownDelegate aOnFallDownDelegate { get; set; }

	public JumpSkillSpec aPlayingSkillSpec { get; private set; }

	public JumpMapPlatformTrapEvent aMapPlatformTrapEvent { get; private set; }

	/// <summary>
	/// When set, _InitSkillJump asks the map to prepare a landing at the skill's target height,
	/// passing aSafeSkillJumpLandingLimit.
	/// </summary>
	public bool aIsSafeSkillJumpLanding { get; set; }

	public int aSafeSkillJumpLandingLimit { get; set; }

	/// <summary>
	/// When set, Update moves nothing, although hold and buffered-jump timers still count down.
	/// </summary>
	public bool aIsPositionLock { get; set; }

	/// <summary>
	/// The list node is created once and kept across pooled reuse; the object starts invalid until
	/// OnCreateObject.
	/// </summary>
	public JumpObject()
	{
		this.aUpdateNode = new LinkedListNode<JumpObject>(this);
		this.aIsValid = false;
	}

	public override string ToString()
	{
		return string.Format("JumpObject<Coord:({0:0.00},{1:0.00}) Size:({2:0.00},{3:0.00}) Velocity:({4:0.00},{5:0.00})>", new object[]
		{
			this.mCoord.x,
			this.mCoord.y,
			this.aHalfWidth * 2,
			this.aHeight,
			this.aVelocityX,
			this.aVelocityY
		});
	}

	/// <summary>
	/// Same layout as ToString, with every value divided by 1000 into world units.
	/// </summary>
	public string ToWorldString()
	{
		return string.Format("JumpObject<Coord:({0:0.00},{1:0.00}) Size:({2:0.00},{3:0.00}) Velocity:({4:0.00},{5:0.00})>", new object[]
		{
			(float)this.mCoord.x * 0.001f,
			(float)this.mCoord.y * 0.001f,
			(float)(this.aHalfWidth * 2) * 0.001f,
			(float)this.aHeight * 0.001f,
			(float)this.aVelocityX * 0.001f,
			(float)this.aVelocityY * 0.001f
		});
	}

	/// <summary>
	/// Resets every field for a pooled reuse and registers the object in the room under pGuid. The
	/// map must return a platform at or below the start height, because its tile index is read at
	/// once.
	/// </summary>
	public void OnCreateObject(JumpRoom pRoom, uint pGuid, JumpCharacterSpec pCharacterSpec, CoordXY pCoord, int pHalfWidth, int pHeight, int pMass, int pVelocityX, bool pIsNetworkUpdating)
	{
		this.aRoom = pRoom;
		this.mMap = pRoom.aMap;
		this.aGuid = pGuid;
		// Dictionary.Add throws when pGuid is already registered.
		this.aRoom.aObjectDictionary.Add(this.aGuid, this);
		this.aIsValid = true;
		this.aCharacterSpec = pCharacterSpec;
		this.aIsNetworkUpdating = pIsNetworkUpdating;
		this.aName = string.Empty;
		this.mCoord = pCoord;
		// Negative heights are clamped to zero before the start platform is searched.
		if (this.mCoord.y < 0)
		{
			this.mCoord.y = 0;
		}
		this.mLastCoord = this.mCoord;
		this.aHalfWidth = pHalfWidth;
		this.aHeight = pHeight;
		this.aMass = pMass;
		this.aObjectSpeedX = pVelocityX;
		this.aVelocityX = pVelocityX;
		this.mSpeedXExtra1000 = 0;
		this.aVelocityY = 0;
		this.mGravityAccelExtra1000000 = 0;
		this.mSpeedYExtra1000 = 0;
		this.mConveyerXExtra1000 = 0;
		this.mSkillJumpUpTimer = 0;
		this.aSpringJumpBonusPercent = 100;
		this.aPassiveJumpSpeedAdd = 0;
		this.ResetBuffStat();
		this.aBottomPlatform = this.mMap.SearchHighestPlatform(this.mCoord.y);
		this.mLastBottomPlatform = this.aBottomPlatform;
		// Clearing the index first means the next call fires only the enter callback for the start
		// tile and no leave callback.
		this.mLastBottomPlatformTileIdx = -1;
		this._UpdateLastBottomPlatformTileIdx(this.aBottomPlatform.GetTileIdx(this.mCoord.x, this.aCharacterSpec));
		this.aIsBottomLanding = true;
		this.mIsTakingOff = false;
		this.mIsLandingJump = false;
		this.mIsPreLandingInvoked = false;
		this.mPreLandingJumpTimer = 0;
		this.aJumpState = JumpObject.JumpState.None;
		this.aIsBigJump = false;
		this.aJumpUpDistance = 0;
		this.aJumpUpExpectationY = this.mCoord.y;
		this.mHoldMoveTimer = 0;
		this.mIsJumpHoldMoveTimer = false;
		this.aPlayingSkillSpec = null;
		this.aMapPlatformTrapEvent = JumpMapPlatformTrapEvent.None;
		this.aIsPositionLock = false;
	}

	/// <summary>
	/// Leaves the current tile before the references are cleared, so the platform's leave callback
	/// still runs, then notifies the room and drops the links.
	/// </summary>
	protected override void OnPoolingDispose()
	{
		if (this.aBottomPlatform != null)
		{
			this._UpdateLastBottomPlatformTileIdx(-1);
		}
		this.aRoom.OnDestroyObject(this);
		this.aRoom = null;
		this.mMap = null;
		this.aBottomPlatform = null;
		this.mLastBottomPlatform = null;
		this.aOnJumpingDelegate = null;
		this.aOnTakingOffDelegate = null;
		this.aOnFallingDelegate = null;
		this.aOnPreLandingDelegate = null;
		this.aOnLandingDelegate = null;
		this.aOnBottomPlatformLandingDelegate = null;
		this.aOnFallDownDelegate = null;
	}

	/// <summary>
	/// Repeated calls do nothing; after this Update returns false.
	/// </summary>
	public void Destroy()
	{
		if (!this.aIsValid)
		{
			return;
		}
		this.aIsValid = false;
		this.aRoom.aObjectDictionary.Remove(this.aGuid);
	}

	/// <summary>
	/// Returns false only for a destroyed object. Network-driven objects skip simulation, and their
	/// coordinates come from UpdateSyncCoord.
	/// </summary>
	public bool Update(int pUpdateDelta)
	{
		if (!this.aIsValid)
		{
			return false;
		}
		if (this.aIsNetworkUpdating)
		{
			return true;
		}
		// Snapshotted before any movement so aLastCoord and the min/max move properties span this
		// frame only.
		this.mLastCoord = this.mCoord;
		if (this.mHoldMoveTimer <= 0)
		{
			if (!this.aIsPositionLock)
			{
				if (!JumpMapPlatformSpec.CheckBlockHorizontalMove(this.aMapPlatformTrapEvent))
				{
					this._UpdateHorizontalMove(pUpdateDelta);
				}
				if (!this.aIsBottomLanding)
				{
					this._UpdateVerticalFlyingMove(pUpdateDelta);
				}
				else
				{
					this._UpdateVerticalLandingMove(pUpdateDelta);
				}
			}
		}
		else
		{
			// When the hold runs out, a pending take-off is reported first, then a
			// landing-movement skill is ended; otherwise a still-active skill spec, as after
			// SkillJump's pre-activation delay, is reported as activated.
			this.mHoldMoveTimer -= pUpdateDelta;
			if (this.mHoldMoveTimer <= 0)
			{
				if (this.mIsTakingOff)
				{
					this.mIsTakingOff = false;
					if (this.aOnTakingOffDelegate != null)
					{
						this.aOnTakingOffDelegate(this.aPlayingSkillSpec);
					}
				}
				if (this.mIsJumpHoldMoveTimer)
				{
					this.mIsJumpHoldMoveTimer = false;
					this.aPlayingSkillSpec = null;
				}
				if (this.aPlayingSkillSpec != null && this.aOnSkillActivationDelegate != null)
				{
					this.aOnSkillActivationDelegate(this.aPlayingSkillSpec);
				}
			}
			else if (this.mIsHoldMoveOnPlatform && this.aBottomPlatform != null)
			{
				// Keeps the object at the offset recorded from the platform centre, so it follows
				// the platform while held.
				this.mCoord.x = this.aBottomPlatform.aCenterX + this.mHoldMovePlatformOffset;
			}
		}
		// Counts down after the vertical step, so a buffered jump can still fire in the same frame
		// it expires.
		if (this.mPreLandingJumpTimer > 0)
		{
			this.mPreLandingJumpTimer -= pUpdateDelta;
		}
		return true;
	}

	/// <summary>
	/// Derives velocity from the change in coordinate. Y velocity is only updated when the synced y
	/// is not higher, so a rising sync leaves the jump velocity in place.
	/// </summary>
	public void UpdateSyncCoord(CoordXY pSyncCoord)
	{
		if (pSyncCoord.x != this.mCoord.x)
		{
			this.aVelocityX = pSyncCoord.x - this.mCoord.x;
		}
		if (pSyncCoord.y <= this.mCoord.y)
		{
			this.aVelocityY = pSyncCoord.y - this.mCoord.y;
		}
		this.mCoord = pSyncCoord;
	}

	public void UpdateSyncVelocityX(int pVelocityX)
	{
		this.aVelocityX = pVelocityX;
	}

	/// <summary>
	/// Replays a remote jump: a skill jump goes straight to _InitSkillJump, and a normal jump is
	/// forced at full charge.
	/// </summary>
	public void UpdateSyncJump(JumpSkillSpec pJumpSkillSpec)
	{
		if (pJumpSkillSpec != null)
		{
			this._InitSkillJump(pJumpSkillSpec);
		}
		else
		{
			this._InitNormalJump(100, true);
		}
	}

	public void ResetBuffStat()
	{
		this.aBuffMoveSpeedScale = 1000;
		this.aBuffJumpSpeedScale = 1000;
		this.aBuffMoveSpeedAdd = 0;
		this.aBuffJumpSpeedAdd = 0;
		this.aBuffJumpCountAdd = 0;
	}

	/// <summary>
	/// True when either jump buff would raise jump speed above the unbuffed value.
	/// </summary>
	public bool CheckIsJumpBoost()
	{
		return this.aBuffJumpSpeedScale > 1000 || this.aBuffJumpSpeedAdd > 0;
	}

	public void NormalJump(int pChargePercent, bool pIsForceJump)
	{
		this._InitNormalJump(pChargePercent, pIsForceJump);
	}

	/// <summary>
	/// Starts a skill: holds movement for the pre-activation delay, then the first airborne step
	/// finds mSkillJumpCount at zero and calls _InitSkillJump.
	/// </summary>
	public void SkillJump(JumpSkillSpec pSkillSpec)
	{
		this.mPreLandingJumpTimer = 0;
		this.mSkillJumpCount = 0;
		this._SetHoldMoveTimer(pSkillSpec.aPreActivationDelay, false);
		this.mJumpStartY = this.mCoord.y;
		this.aPlayingSkillSpec = pSkillSpec;
		// Downward velocity is cleared so the scripted rise starts from rest and the falling loop
		// does not run on it.
		if (this.aVelocityY < 0)
		{
			this.aVelocityY = 0;
		}
		this.aJumpState = JumpObject.JumpState.SkillJump;
		this.aIsBottomLanding = false;
		this.mSkillJumpUpTimer = int.MaxValue;
		if (this.aOnSkillCastingDelegate != null)
		{
			this.aOnSkillCastingDelegate(this.aPlayingSkillSpec);
		}
	}

	/// <summary>
	/// Peak height for launch speed pVelocityY under the map gravity scaled by mass. With
	/// aGravityAccel -10 and aMass 1000, the force is -10; v = 1000 gives time 1000*1000/10 =
	/// 100000 and height (1e8 - 10*1e10/2000)/1000 = 50000. This equals v*v/(2*10). The product
	/// aGravityAccel*aMass must be negative and non-zero.
	/// </summary>
	public int GetJumpUpDistance(int pVelocityY)
	{
		if (pVelocityY <= 0)
		{
			return 0;
		}
		long lGravityForce = (long)this.mMap.aGravityAccel * (long)this.aMass / 1000L;
		long lJumpUpTime = (long)pVelocityY * 1000L / -lGravityForce;
		return (int)(((lJumpUpTime * (long)pVelocityY) + (lGravityForce * lJumpUpTime * lJumpUpTime / 2000L)) / 1000L);
	}

	/// <summary>
	/// Unless forced, a jump is refused during a landing-movement hold. While airborne it is stored
	/// as a buffered jump, and it is refused when the state is not None.
	/// </summary>
	private void _InitNormalJump(int pChargePercent, bool pIsForceJump)
	{
		if (!pIsForceJump)
		{
			if (this.mIsJumpHoldMoveTimer && this.mHoldMoveTimer > 0)
			{
				return;
			}
			if (!this.aIsBottomLanding)
			{
				this.mPreLandingJumpTimer = GameConfig.get.aPreLandingJumpDelay;
				this.mPreLandingJumpChargePercent = pChargePercent;
				return;
			}
			if (this.aJumpState != JumpObject.JumpState.None)
			{
				return;
			}
		}
		this.mPreLandingJumpTimer = 0;
		int lJumpSpeedMin = (this.aBottomPlatform.aType != JumpMapPlatformType.Spring) ? this.aCharacterSpec.aNormalJumpSpeedMin : this.aCharacterSpec.aSpringJumpSpeedMin;
		int lJumpSpeedMax = (this.aBottomPlatform.aType != JumpMapPlatformType.Spring) ? this.aCharacterSpec.aNormalJumpSpeedMax : this.aCharacterSpec.aSpringJumpSpeedMax;
		// Charge scales only the max part. With min 5000, max 3000, charge 100 and gauge percent
		// 50: 3000*100*50/10000 = 1500, so the speed is 6500 before the buffs.
		int lJumpSpeed = lJumpSpeedMin + lJumpSpeedMax * pChargePercent * GameConfig.get.aJumpGaugePercent / 10000 + this.aPassiveJumpSpeedAdd + this.aBuffJumpSpeedAdd;
		lJumpSpeed = lJumpSpeed * this.aBuffJumpSpeedScale / 1000;
		if (lJumpSpeed < 0)
		{
			lJumpSpeed = 0;
		}
		if (this.aBottomPlatform.aType == JumpMapPlatformType.Spring)
		{
			lJumpSpeed = lJumpSpeed * this.aSpringJumpBonusPercent / 100;
		}
		// Widened to long so the percent multiplication cannot overflow int.
		int lJumpVelocityY = (int)((long)lJumpSpeed * (long)this.aBottomPlatform.aJumpBonusPercent / 100L);
		this.aVelocityY = lJumpVelocityY;
		this.aJumpUpDistance = this.GetJumpUpDistance(this.aVelocityY);
		this.aJumpUpExpectationY = this.mCoord.y + this.aJumpUpDistance;
		this.mConveyerXExtra1000 = 0;
		// The jump tile callback uses the tile index before it is cleared just below.
		if (this.aBottomPlatform.aOnObjectJumpTile != null && this.mLastBottomPlatformTileIdx >= 0)
		{
			this.aBottomPlatform.aOnObjectJumpTile(this.mLastBottomPlatformTileIdx);
		}
		this.aIsBottomLanding = false;
		this.mIsTakingOff = true;
		this.mIsLandingJump = false;
		this._UpdateLastBottomPlatformTileIdx(-1);
		this.aJumpState = JumpObject.JumpState.NormalJump;
		// The take-off hold may pin the object to the platform; its expiry in Update fires the
		// take-off delegate.
		this._SetHoldMoveTimer(this.aCharacterSpec.aHoldMoveDelayOnJumping, this.aCharacterSpec.aIsPlatformMoveOnJumping);
		this.mJumpStartY = this.mCoord.y;
		this.aPlayingSkillSpec = null;
		if (!this.aIsNetworkUpdating && this.aOnJumpingDelegate != null)
		{
			this.aOnJumpingDelegate(null, 1);
		}
	}

	/// <summary>
	/// Sets up a scripted rise of a fixed distance over a fixed time instead of gravity; the count
	/// and duration come from the skill parameters.
	/// </summary>
	private void _InitSkillJump(JumpSkillSpec pSkillSpec)
	{
		if (this.aOnGetSkillJumpCountDelegate != null)
		{
			// Without a delegate the count is just the skill's maximum.
			this.mSkillJumpCount = Mathf.Min(this.aOnGetSkillJumpCountDelegate(pSkillSpec), pSkillSpec.aSkillJumpParam.aMaxJumpCount);
		}
		else
		{
			this.mSkillJumpCount = Mathf.Min(pSkillSpec.aSkillJumpParam.aMaxJumpCount, int.MaxValue);
		}
		if (this.mSkillJumpCount <= 0)
		{
			return;
		}
		int jumpUpDistance = pSkillSpec.aSkillJumpParam.GetJumpUpDistance(this.mSkillJumpCount);
		int lJumpUpTime = pSkillSpec.aSkillJumpParam.GetTotalJumpUpTime(this.mSkillJumpCount);
		// Landing skill types replace the raw distance with the height of the next static platform
		// above the target, so the rise ends exactly on that platform.
		this.mIsLandingJump = (pSkillSpec.aMovementType == JumpSkillMovementType.AcceleratedLanding || pSkillSpec.aMovementType == JumpSkillMovementType.ConstantLanding);
		if (this.mIsLandingJump)
		{
			int lJumpUpTargetY = this.mJumpStartY + jumpUpDistance;
			JumpMapPlatform jumpMapPlatform = this.mMap.SearchNextHighestStaticPlatform(this.mCoord.x, lJumpUpTargetY, this.mLastBottomPlatform);
			jumpUpDistance = jumpMapPlatform.aHeightY - this.mJumpStartY;
		}
		// Nominal upward speed in thousandths; lJumpUpTime must be non-zero.
		this.aVelocityY = jumpUpDistance * 1000 / lJumpUpTime;
		this.mSkillJumpUpDistance = jumpUpDistance;
		this.mSkillJumpUpDelay = lJumpUpTime;
		this.mSkillJumpUpTimer = this.mSkillJumpUpDelay;
		this.aJumpUpDistance = this.mSkillJumpUpDistance;
		this.aJumpUpExpectationY = this.mCoord.y + this.aJumpUpDistance;
		if (this.aIsSafeSkillJumpLanding)
		{
			this.mMap.SetSafeSkillJumpLanding(this.mCoord.x, this.mJumpStartY + this.mSkillJumpUpDistance, this.aVelocityX, this.aSafeSkillJumpLandingLimit);
		}
		this.mConveyerXExtra1000 = 0;
		if (this.aBottomPlatform.aOnObjectJumpTile != null && this.mLastBottomPlatformTileIdx >= 0)
		{
			this.aBottomPlatform.aOnObjectJumpTile(this.mLastBottomPlatformTileIdx);
		}
		this._UpdateLastBottomPlatformTileIdx(-1);
		if (!this.aIsNetworkUpdating && this.aOnJumpingDelegate != null)
		{
			this.aOnJumpingDelegate(pSkillSpec, this.mSkillJumpCount);
		}
	}

	/// <summary>
	/// Skill jumps freeze x. Otherwise the speed magnitude gets the additive buff, is clamped at
	/// zero, and is scaled by the platform's per-mille speed, by its move bonus percent only while
	/// standing, and by the per-mille buff. The direction comes from the sign of aVelocityX.
	/// </summary>
	private void _UpdateHorizontalMove(int pUpdateDelta)
	{
		if (this.aJumpState != JumpObject.JumpState.SkillJump)
		{
			int lMoveSpeed = (this.aVelocityX >= 0) ? this.aVelocityX : (-this.aVelocityX);
			lMoveSpeed += this.aBuffMoveSpeedAdd;
			if (lMoveSpeed < 0)
			{
				lMoveSpeed = 0;
			}
			lMoveSpeed = lMoveSpeed * this.aBottomPlatform.aSpeedScale / 1000;
			if (this.aIsBottomLanding)
			{
				lMoveSpeed = lMoveSpeed * this.aBottomPlatform.aMoveBonusPercent / 100;
			}
			this.aObjectSpeedX = lMoveSpeed * this.aBuffMoveSpeedScale / 1000;
			// Whole units move now; the thousandths left over go into mSpeedXExtra1000 and are
			// added once they exceed 1000.
			int lMoveDistance1000 = this.aObjectSpeedX * pUpdateDelta;
			int lMoveDistance = lMoveDistance1000 / 1000;
			this.mSpeedXExtra1000 += lMoveDistance1000 - lMoveDistance * 1000;
			if (this.mSpeedXExtra1000 > 1000)
			{
				int lExtraMoveDistance = this.mSpeedXExtra1000 / 1000;
				lMoveDistance += lExtraMoveDistance;
				this.mSpeedXExtra1000 -= lExtraMoveDistance * 1000;
			}
			if (this.aVelocityX >= 0)
			{
				this.mCoord.x += lMoveDistance;
			}
			else
			{
				this.mCoord.x -= lMoveDistance;
			}
			// Reflects the overshoot at the bounds and reverses direction. With aMoveMaxX 10000
			// and x reaching 10300, x becomes 9700 and aVelocityX flips sign; the reflected x is
			// clamped to the opposite bound.
			if (this.aVelocityX > 0)
			{
				if (this.mCoord.x >= this.aCharacterSpec.aMoveMaxX)
				{
					this.mCoord.x = this.aCharacterSpec.aMoveMaxX - (this.mCoord.x - this.aCharacterSpec.aMoveMaxX);
					if (this.mCoord.x < this.aCharacterSpec.aMoveMinX)
					{
						this.mCoord.x = this.aCharacterSpec.aMoveMinX;
					}
					this.aVelocityX = -this.aVelocityX;
				}
			}
			else if (this.aVelocityX < 0 && this.mCoord.x <= this.aCharacterSpec.aMoveMinX)
			{
				this.mCoord.x = this.aCharacterSpec.aMoveMinX + (this.aCharacterSpec.aMoveMinX - this.mCoord.x);
				if (this.mCoord.x > this.aCharacterSpec.aMoveMaxX)
				{
					this.mCoord.x = this.aCharacterSpec.aMoveMaxX;
				}
				this.aVelocityX = -this.aVelocityX;
			}
		}
	}

	/// <summary>
	/// Airborne step: upward trap scan, bottom-platform refresh, gravity or scripted rise, then the
	/// falling loop that can land on one or more platforms per frame.
	/// </summary>
	private void _UpdateVerticalFlyingMove(int pUpdateDelta)
	{
		if (this.aPlayingSkillSpec == null && this.aMapPlatformTrapEvent == JumpMapPlatformTrapEvent.None)
		{
			JumpMapPlatformTrapEvent jumpMapPlatformTrapEvent = JumpMapPlatformTrapEvent.None;
			JumpMapPlatform jumpMapPlatform = this.aBottomPlatform;
			// Walks the platforms listed after the bottom one while the head (y plus height)
			// reaches their height; a trap that _ProcessTrapEvent handles ends the frame.
			while (jumpMapPlatform.aIdx < this.mMap.aPlatformList.Count - 1)
			{
				jumpMapPlatform = this.mMap.aPlatformList[jumpMapPlatform.aIdx + 1];
				if (this.mCoord.y + this.aHeight < jumpMapPlatform.aHeightY)
				{
					break;
				}
				jumpMapPlatformTrapEvent = jumpMapPlatform.CheckTrapEvent(this);
				if (jumpMapPlatformTrapEvent != JumpMapPlatformTrapEvent.None && this._ProcessTrapEvent(jumpMapPlatformTrapEvent, jumpMapPlatform))
				{
					return;
				}
			}
		}
		// The bottom platform is re-searched whenever the object is off its surface, so it tracks
		// the highest platform at or below the current height.
		if (this.mCoord.y != this.aBottomPlatform.aHeightY)
		{
			this.aBottomPlatform = this.mMap.SearchNextHighestPlatform(this.mCoord.y, this.aBottomPlatform);
		}
		int lLastVelocityY = this.aVelocityY;
		// Gravity step. With aGravityAccel -10, aMass 1000 and delta 16, the change is 160000
		// millionths, so 0 whole units; the remainder accumulates and adds 1 after seven frames.
		if (this.mSkillJumpUpTimer <= 0)
		{
			long lGravityDelta1000000 = -(long)this.mMap.aGravityAccel * (long)this.aMass * (long)pUpdateDelta;
			long lGravityDelta = lGravityDelta1000000 / 1000000L;
			this.mGravityAccelExtra1000000 += (int)(lGravityDelta1000000 - lGravityDelta * 1000000L);
			if (this.mGravityAccelExtra1000000 > 1000000)
			{
				long lExtraGravityDelta = (long)this.mGravityAccelExtra1000000 / 1000000L;
				lGravityDelta += lExtraGravityDelta;
				this.mGravityAccelExtra1000000 -= (int)(lExtraGravityDelta * 1000000L);
			}
			this.aVelocityY -= (int)lGravityDelta;
			int lMoveSpeed = (this.aVelocityY >= 0) ? this.aVelocityY : (-this.aVelocityY);
			int lMoveDistance1000 = lMoveSpeed * pUpdateDelta;
			int lMoveDistance = lMoveDistance1000 / 1000;
			this.mSpeedYExtra1000 += lMoveDistance1000 - lMoveDistance * 1000;
			if (this.mSpeedYExtra1000 > 1000)
			{
				int lExtraMoveDistance = this.mSpeedYExtra1000 / 1000;
				lMoveDistance += lExtraMoveDistance;
				this.mSpeedYExtra1000 -= lExtraMoveDistance * 1000;
			}
			if (this.aVelocityY >= 0)
			{
				this.mCoord.y += lMoveDistance;
			}
			else
			{
				this.mCoord.y -= lMoveDistance;
			}
		}
		else
		{
			// The first frame after SkillJump initialises the rise. If the count is still zero,
			// the timer is zeroed so gravity takes over next frame.
			if (this.mSkillJumpCount <= 0)
			{
				this._InitSkillJump(this.aPlayingSkillSpec);
			}
			if (this.mSkillJumpCount > 0)
			{
				this.mSkillJumpUpTimer -= pUpdateDelta;
				if (this.mSkillJumpUpTimer <= 0)
				{
					this.mSkillJumpUpTimer = 0;
					// At the end of the rise velocity is zeroed; gravity then makes it negative
					// and the falling loop starts.
					this.aVelocityY = 0;
				}
				switch (this.aPlayingSkillSpec.aMovementType)
				{
				case JumpSkillMovementType.Accelerated:
				case JumpSkillMovementType.AcceleratedLanding:
				{
					// x goes from 0 to 1 over the rise and y = 1-(x-1)^2 eases out, so halfway
					// through time the object has risen 0.75 of the distance.
					float lXFactor = 1f - (float)this.mSkillJumpUpTimer / (float)this.mSkillJumpUpDelay;
					float lXMinusOne = lXFactor - 1f;
					float lYFactor = -lXMinusOne * lXMinusOne + 1f;
					this.mCoord.y = this.mJumpStartY + (int)(lYFactor * (float)this.mSkillJumpUpDistance);
					break;
				}
				case JumpSkillMovementType.Constant:
				case JumpSkillMovementType.ConstantLanding:
				{
					// Linear rise: the covered distance is proportional to elapsed time.
					int lCurrentJumpUpDistance = this.mSkillJumpUpDistance - this.mSkillJumpUpDistance * this.mSkillJumpUpTimer / this.mSkillJumpUpDelay;
					this.mCoord.y = this.mJumpStartY + lCurrentJumpUpDistance;
					break;
				}
				}
			}
			else
			{
				this.mSkillJumpUpTimer = 0;
			}
		}
		// Rising at least aBigJumpHeightOffset above the jump start marks a big jump, which pulls
		// the bottom flame scroll while falling.
		if (this.aVelocityY > 0 && !this.aIsBigJump && this.mCoord.y - this.mJumpStartY >= GameConfig.get.aBigJumpHeightOffset)
		{
			this.aIsBigJump = true;
		}
		// Each pass either lands and breaks, stops because the object is above the bottom
		// platform, returns for a trap, or drops to the next lower platform and checks again.
		while (this.aVelocityY < 0)
		{
			// The falling delegate fires once, when velocity first turns negative; updating
			// lLastVelocityY stops repeats within the loop.
			if (lLastVelocityY >= 0)
			{
				lLastVelocityY = this.aVelocityY;
				if (this.aOnFallingDelegate != null)
				{
					this.aOnFallingDelegate();
				}
			}
			// The pre-landing notice fires once per fall, when within aPreLandingDistance above a
			// horizontally overlapping platform.
			if (!this.mIsPreLandingInvoked)
			{
				int lPreLandingY = this.mCoord.y - this.aCharacterSpec.aPreLandingDistance;
				if (lPreLandingY <= this.aBottomPlatform.aHeightY)
				{
					int lCoordX = this.mCoord.x;
					if (lCoordX + this.aCharacterSpec.aColliderHalfWidth >= this.aBottomPlatform.aMinX && lCoordX - this.aCharacterSpec.aColliderHalfWidth <= this.aBottomPlatform.aMaxX)
					{
						this.mIsPreLandingInvoked = true;
						if (this.aOnPreLandingDelegate != null)
						{
							this.aOnPreLandingDelegate();
						}
					}
				}
			}
			if (this.aIsBigJump)
			{
				this.mMap.aBottomFlame.PullDownScroll(this.aCoordY);
			}
			if (this.mCoord.y <= this.aBottomPlatform.aHeightY)
			{
				// Landing-movement skill jumps ignore traps on the platform they land on.
				JumpMapPlatformTrapEvent lLandingTrapEvent = (this.aBottomPlatform.aTrapType == JumpMapPlatformTrapType.None || this.mIsLandingJump) ? JumpMapPlatformTrapEvent.None : this.aBottomPlatform.CheckTrapEvent(this);
				if (lLandingTrapEvent != JumpMapPlatformTrapEvent.None)
				{
					// A trap already being processed ends the frame without landing.
					if (lLandingTrapEvent == this.aMapPlatformTrapEvent)
					{
						return;
					}
					if (this._ProcessTrapEvent(lLandingTrapEvent, this.aBottomPlatform))
					{
						return;
					}
				}
				// Lands only if the collider overlaps the platform horizontally; otherwise the
				// object passes down to the next lower platform.
				if (this.mCoord.x + this.aCharacterSpec.aColliderHalfWidth >= this.aBottomPlatform.aMinX && this.mCoord.x - this.aCharacterSpec.aColliderHalfWidth <= this.aBottomPlatform.aMaxX)
				{
					// The previous state and the combo flag are captured before the landing resets
					// them, for the bottom-landing delegate.
					JumpObject.JumpState jumpState = this.aJumpState;
					bool lIsComboUpJump = this.aPlayingSkillSpec == null || this.aPlayingSkillSpec.aIsComboUpJump;
					this.mCoord.y = this.aBottomPlatform.aHeightY;
					this.aIsBottomLanding = true;
					this.mIsLandingJump = false;
					this.aIsBigJump = false;
					this._UpdateLastBottomPlatformTileIdx(this.aBottomPlatform.GetTileIdx(this.mCoord.x, this.aCharacterSpec));
					this.mIsPreLandingInvoked = false;
					this.aJumpState = JumpObject.JumpState.None;
					this.aMapPlatformTrapEvent = JumpMapPlatformTrapEvent.None;
					this.aVelocityY = 0;
					this.mGravityAccelExtra1000000 = 0;
					this.mSpeedYExtra1000 = 0;
					// Landing-movement skills get no land-tile callback, and the tile enter
					// callback is skipped for them too.
					if (this.aBottomPlatform.aOnObjectLandTile != null && (this.aPlayingSkillSpec == null || !this.aPlayingSkillSpec.aIsLandingMovement))
					{
						this.aBottomPlatform.aOnObjectLandTile(this.mLastBottomPlatformTileIdx);
					}
					// A skill landing holds for its post-activation delay; a normal landing uses
					// the character's landing delay and may ride the platform.
					int lHoldMoveDelay = (this.aPlayingSkillSpec == null) ? this.aCharacterSpec.aHoldMoveDelayOnLanding : this.aPlayingSkillSpec.aPostActivationDelay;
					bool lIsHoldMoveOnPlatform = this.aPlayingSkillSpec == null && this.aCharacterSpec.aIsPlatformMoveOnJumping;
					this._SetHoldMoveTimer(lHoldMoveDelay, lIsHoldMoveOnPlatform);
					this.mIsJumpHoldMoveTimer = (this.aPlayingSkillSpec != null && this.aPlayingSkillSpec.aIsLandingMovement);
					if (this.aOnLandingDelegate != null)
					{
						this.aOnLandingDelegate(this.aPlayingSkillSpec);
					}
					if (this.aPlayingSkillSpec != null && !this.aPlayingSkillSpec.aIsLandingMovement)
					{
						this.aPlayingSkillSpec = null;
					}
					if (this.aOnBottomPlatformLandingDelegate != null)
					{
						this.aOnBottomPlatformLandingDelegate(this.mLastBottomPlatform, this.aBottomPlatform, jumpState, lIsComboUpJump);
					}
					// Updated after the delegate so it still receives the previous landing
					// platform.
					this.mLastBottomPlatform = this.aBottomPlatform;
					break;
				}
				// Searches one unit below the current platform so the same platform is not found
				// again.
				this.aBottomPlatform = this.mMap.SearchNextHighestPlatform(this.aBottomPlatform.aHeightY - 1, this.aBottomPlatform);
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Standing step: platform trap check, conveyor drift, tile tracking, walking off an edge, and
	/// replay of a buffered jump.
	/// </summary>
	private void _UpdateVerticalLandingMove(int pUpdateDelta)
	{
		if (this.aMapPlatformTrapEvent == JumpMapPlatformTrapEvent.None)
		{
			JumpMapPlatformTrapEvent jumpMapPlatformTrapEvent = (this.aBottomPlatform.aTrapType == JumpMapPlatformTrapType.None) ? JumpMapPlatformTrapEvent.None : this.aBottomPlatform.CheckTrapEvent(this);
			if (jumpMapPlatformTrapEvent != JumpMapPlatformTrapEvent.None && this._ProcessTrapEvent(jumpMapPlatformTrapEvent, this.aBottomPlatform))
			{
				return;
			}
		}
		// Conveyor drift uses the same thousandths carry as horizontal movement, in its own
		// remainder that jumps reset.
		if (this.aBottomPlatform.aConveyerSpeed != 0)
		{
			int lConveyerSpeed = (this.aBottomPlatform.aConveyerSpeed >= 0) ? this.aBottomPlatform.aConveyerSpeed : (-this.aBottomPlatform.aConveyerSpeed);
			int lMoveDistance1000 = lConveyerSpeed * pUpdateDelta;
			int lMoveDistance = lMoveDistance1000 / 1000;
			this.mConveyerXExtra1000 += lMoveDistance1000 - lMoveDistance * 1000;
			if (this.mConveyerXExtra1000 > 1000)
			{
				int lExtraMoveDistance = this.mConveyerXExtra1000 / 1000;
				lMoveDistance += lExtraMoveDistance;
				this.mConveyerXExtra1000 -= lExtraMoveDistance * 1000;
			}
			if (this.aBottomPlatform.aConveyerSpeed >= 0)
			{
				this.mCoord.x += lMoveDistance;
			}
			else
			{
				this.mCoord.x -= lMoveDistance;
			}
		}
		int tileIdx = this.aBottomPlatform.GetTileIdx(this.mCoord.x, this.aCharacterSpec);
		if (this.mLastBottomPlatformTileIdx != tileIdx)
		{
			this._UpdateLastBottomPlatformTileIdx(tileIdx);
		}
		// A negative tile index means the object is off the platform, so it starts falling toward
		// the next lower platform.
		if (this.mLastBottomPlatformTileIdx < 0)
		{
			this.aIsBottomLanding = false;
			this.aBottomPlatform = this.mMap.SearchNextHighestPlatform(this.aBottomPlatform.aHeightY - 1, this.aBottomPlatform);
			if (this.aOnFallDownDelegate != null)
			{
				this.aOnFallDownDelegate();
			}
		}
		// A jump pressed shortly before landing fires here once the object stands with state None.
		if (this.mPreLandingJumpTimer > 0)
		{
			this.NormalJump(this.mPreLandingJumpChargePercent, false);
		}
	}

	/// <summary>
	/// Records the event and reports it to the platform. Returns true when the event took over
	/// movement, so the caller stops this frame; the event stays recorded until a landing clears
	/// it.
	/// </summary>
	private bool _ProcessTrapEvent(JumpMapPlatformTrapEvent pMapPlatformTrapEvent, JumpMapPlatform pEventPlatform)
	{
		this.aMapPlatformTrapEvent = pMapPlatformTrapEvent;
		if (pEventPlatform.aOnTrapEvent != null)
		{
			pEventPlatform.aOnTrapEvent(pMapPlatformTrapEvent);
		}
		switch (this.aMapPlatformTrapEvent)
		{
		// A fall trap cancels any upward motion and drops the object off the platform.
		case JumpMapPlatformTrapEvent.Fall:
			this.aJumpState = JumpObject.JumpState.Fall;
			if (this.aVelocityY > 0)
			{
				this.aVelocityY = 0;
				this.mGravityAccelExtra1000000 = 0;
				this.mSpeedYExtra1000 = 0;
			}
			this.aIsBottomLanding = false;
			this._UpdateLastBottomPlatformTileIdx(-1);
			return true;
		case JumpMapPlatformTrapEvent.SuperJump:
			this.SkillJump(this.aCharacterSpec.aSuperSpringJumpSkillSpec);
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Fires leave for the old tile and enter for the new one on the current bottom platform; -1
	/// means no tile and fires nothing. Enter is skipped during landing-movement skills.
	/// </summary>
	private void _UpdateLastBottomPlatformTileIdx(int pLastBottomPlatformTileIdx)
	{
		if (this.mLastBottomPlatformTileIdx >= 0 && this.aBottomPlatform != null && this.aBottomPlatform.aOnObjectLeaveTile != null)
		{
			this.aBottomPlatform.aOnObjectLeaveTile(this.mLastBottomPlatformTileIdx);
		}
		this.mLastBottomPlatformTileIdx = pLastBottomPlatformTileIdx;
		if (this.mLastBottomPlatformTileIdx >= 0 && this.aBottomPlatform != null && this.aBottomPlatform.aOnObjectEnterTile != null && (this.aPlayingSkillSpec == null || !this.aPlayingSkillSpec.aIsLandingMovement))
		{
			this.aBottomPlatform.aOnObjectEnterTile(this.mLastBottomPlatformTileIdx);
		}
	}

	/// <summary>
	/// Records the platform-relative x so Update can pin the object during the hold; the offset is
	/// left unchanged when there is no bottom platform.
	/// </summary>
	private void _SetHoldMoveTimer(int pHoldMoveDelay, bool pIsHoldMoveOnPlatform)
	{
		this.mHoldMoveTimer = pHoldMoveDelay;
		if (this.aBottomPlatform != null)
		{
			this.mHoldMovePlatformOffset = this.mCoord.x - this.aBottomPlatform.aCenterX;
		}
		this.mIsHoldMoveOnPlatform = pIsHoldMoveOnPlatform;
	}
}
