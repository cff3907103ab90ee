/*
 * Runs timed buffs inside a JumpRoom, using objects taken from a pool. Each static Create method
 * sets the buff's type and parameter object. _OnCreateBuff then adds the buff to the room's buff
 * list, runs the start handler for its effect function and notifies the room. Behaviour is chosen
 * through static delegate tables indexed by JumpBuffEffectFunction, and SetUpStaticProperty must
 * fill them before any buff is created. Callers lower the remaining time through Update and apply
 * effects through AffectPlayer; returning the buff to the pool runs the end handler, notifies the
 * room and removes the buff from the list.
 */
using System.Collections.Generic;
using UnityEngine;


public class JumpBuff : PoolingObject
{
	//
	// Creation
	//
	private delegate void OnBuffStartDelegate(JumpBuff pBuff);
	private delegate void OnBuffEndDelegate(JumpBuff pBuff);
	private delegate void OnAffectPlayerDelegate(JumpBuff pBuff, JumpPlayer pPlayer);

	/// <summary>
	/// Bit flags in SpeedScaleParam.mBuffFlag that choose whether a speed scale applies to move
	/// speed, jump speed or both.
	/// </summary>
	public const uint cMoveBuffFlag = 0x01;
	public const uint cJumpBuffFlag = 0x02;

	/// <summary>
	/// Size of each static table; every JumpBuffEffectFunction value used as an index must be below
	/// it.
	/// </summary>
	private const int cTypeCount			= 5;
	private const int cEffectFunctionCount	= 5;

	/// <summary>
	/// Handlers for each effect function; a null entry means that effect does nothing at that
	/// stage.
	/// </summary>
	private static OnBuffStartDelegate[] sOnBuffStartDelegates;
	private static OnBuffEndDelegate[] sOnBuffEndDelegates;
	private static OnAffectPlayerDelegate[] sOnAffectPlayerDelegates;
	private static bool[] sIsPlayerBuffs;

	private class SpringParam
	{
		internal int mBuffCoordY;
		internal int mChangeRange;
	}
	private class SpeedScaleParam
	{
		internal int mSpeedScale;
		internal uint mBuffFlag;
	}
	private class ComboAddParam
	{
		internal int mComboAdd;
	}


	//
	// Private Fields
	//
	private JumpMap mMap;
	private JumpBuffEffectFunction mEffectFunction;

	private SpringParam mSpringParam;
	private SpeedScaleParam mSpeedScaleParam;
	private ComboAddParam mComboAddParam;

	/// <summary>
	/// Created once in the constructor and reused for every pooled life, so the buff can be removed
	/// from the room list in constant time.
	/// </summary>
	private LinkedListNode<JumpBuff> mUpdateNode;


	//
	// Constructor
	//
	public JumpBuff()
	{
		mSpringParam = new SpringParam();
		mSpeedScaleParam = new SpeedScaleParam();
		mComboAddParam = new ComboAddParam();

		mUpdateNode = new LinkedListNode<JumpBuff>(this);
	}


	//
	// Properties
	//
	public JumpBuffType aType
	{
		get;
		private set;
	}

	public JumpRoom aRoom
	{
		get;
		private set;
	}

	public bool aIsPlayerBuff
	{
		get
		{
			// Looked up by effect function rather than by aType, so buff types that share an
			// effect function give the same answer.
			return sIsPlayerBuffs[(int)mEffectFunction];
		}
	}

	public JumpPlayer aExclusiveTargetPlayer
	{
		get;
		set;
	}

	public int aDurationTime
	{
		get;
		private set;
	}

	public int aAlarmTime
	{
		get;
		private set;
	}


	//
	// Overrides - Common
	//
	public override string ToString()
	{
		// The object cast lets the conditional expression mix the player index with the "none"
		// string.
		return string.Format("JumpBuff<Type:{0} EffectFunction:{1} TargetPlayer[{2}] DurationTime:{3}>", aType, mEffectFunction, aExclusiveTargetPlayer != null ? (object)aExclusiveTargetPlayer.aPlayerIdx : "none", aDurationTime);
	}


	//
	// Static Interfaces
	//
	public static void SetUpStaticProperty()
	{
		// Returns at once on later calls, so the tables are built only once.
		if(sOnBuffStartDelegates != null)
		{
			return;
		}

		sOnBuffStartDelegates													= new OnBuffStartDelegate[cTypeCount];
		sOnBuffEndDelegates														= new OnBuffEndDelegate[cTypeCount];
		sOnAffectPlayerDelegates												= new OnAffectPlayerDelegate[cTypeCount];
		sOnBuffStartDelegates[(int)JumpBuffEffectFunction.Spring]				= _OnBuffStart_Spring;
		sOnBuffEndDelegates[(int)JumpBuffEffectFunction.Spring]					= _OnBuffEnd_Spring;
		// SpeedScaleSet gets no handlers, so a buff with that effect function does nothing when it
		// starts, ends or affects a player.
		sOnAffectPlayerDelegates[(int)JumpBuffEffectFunction.Spring]			= null;
		sOnBuffStartDelegates[(int)JumpBuffEffectFunction.SpeedScale]			= null;
		sOnBuffEndDelegates[(int)JumpBuffEffectFunction.SpeedScale]				= null;
		sOnAffectPlayerDelegates[(int)JumpBuffEffectFunction.SpeedScale]		= _OnAffectPlayer_SpeedScale;
		sOnAffectPlayerDelegates[(int)JumpBuffEffectFunction.ComboAdd]			= _OnAffectPlayer_ComboAdd;

		sIsPlayerBuffs															= new bool[cTypeCount];
		// Every effect function is marked as a player buff, so each create and dispose notifies
		// the room.
		sIsPlayerBuffs[(int)JumpBuffEffectFunction.None]					= true;
		sIsPlayerBuffs[(int)JumpBuffEffectFunction.Spring]					= true;
		sIsPlayerBuffs[(int)JumpBuffEffectFunction.SpeedScale]				= true;
		sIsPlayerBuffs[(int)JumpBuffEffectFunction.SpeedScaleSet]			= true;
		sIsPlayerBuffs[(int)JumpBuffEffectFunction.ComboAdd]				= true;
	}

	public static void CreateSpringBuff(JumpRoom pRoom, int pBuffCoordY, int pDurationTime, int pChangeRange)
	{
		JumpBuff lBuff					= ObjectPool<JumpBuff>.@get.Allocate();
		lBuff.aType						= JumpBuffType.Spring;

		SpringParam lSpringParam		= lBuff.mSpringParam;
		lSpringParam.mBuffCoordY		= pBuffCoordY;
		lSpringParam.mChangeRange		= pChangeRange;

		// No exclusive target and an alarm time of 0; the start handler turns the platforms into
		// springs as soon as the buff is created.
		lBuff._OnCreateBuff(pRoom, null, pDurationTime, 0, JumpBuffEffectFunction.Spring);
	}

	public static void CreateSlowBuff(JumpRoom pRoom, JumpPlayer pTargetPlayer, int pDurationTime, int pSpeedDownScale)
	{
		JumpBuff lBuff						= ObjectPool<JumpBuff>.@get.Allocate();
		lBuff.aType							= JumpBuffType.Slow;

		SpeedScaleParam lSpeedScaleParam	= lBuff.mSpeedScaleParam;
		lSpeedScaleParam.mSpeedScale		= pSpeedDownScale;
		lSpeedScaleParam.mBuffFlag			= cMoveBuffFlag;

		lBuff._OnCreateBuff(pRoom, pTargetPlayer, pDurationTime, 0, JumpBuffEffectFunction.SpeedScale);
	}

	public static void CreateJumpBoostBuff(JumpRoom pRoom, JumpPlayer pTargetPlayer, int pDurationTime, int pJumpUpScale)
	{
		JumpBuff lBuff						= ObjectPool<JumpBuff>.@get.Allocate();
		lBuff.aType							= JumpBuffType.JumpBoost;

		SpeedScaleParam lSpeedScaleParam	= lBuff.mSpeedScaleParam;
		lSpeedScaleParam.mSpeedScale		= pJumpUpScale;
		lSpeedScaleParam.mBuffFlag			= cJumpBuffFlag;

		// Jump boost and barrier buffs start with the configured end-alarm time, while the other
		// buffs start with 0.
		lBuff._OnCreateBuff(pRoom, pTargetPlayer, pDurationTime, GameConfig.@get.aBuffEndAlarmTime, JumpBuffEffectFunction.SpeedScale);
	}

	public static void CreateComboBoostBuff(JumpRoom pRoom, JumpPlayer pTargetPlayer, int pDurationTime, int pComboBoost)
	{
		JumpBuff lBuff						= ObjectPool<JumpBuff>.@get.Allocate();
		lBuff.aType							= JumpBuffType.ComboBoost;

		ComboAddParam lComboAddParam		= lBuff.mComboAddParam;
		lComboAddParam.mComboAdd			= pComboBoost;

		lBuff._OnCreateBuff(pRoom, pTargetPlayer, pDurationTime, 0, JumpBuffEffectFunction.ComboAdd);
	}
	
	public static void CreateBarrierBuff(JumpRoom pRoom, JumpPlayer pTargetPlayer, int pDurationTime)
	{
		JumpBuff lBuff						= ObjectPool<JumpBuff>.@get.Allocate();
		lBuff.aType							= JumpBuffType.Barrier;
		
		lBuff._OnCreateBuff(pRoom, pTargetPlayer, pDurationTime, GameConfig.@get.aBuffEndAlarmTime, JumpBuffEffectFunction.None);
	}


	//
	// Private Methods
	//
	private void _OnCreateBuff(JumpRoom pRoom, JumpPlayer pExclusiveTargetPlayer, int pDurationTime, int pAlarmTime, JumpBuffEffectFunction pEffectFunction)
	{
		// Also runs on recycled objects, so every field a buff reads must be set here or in the
		// Create method; callers set aType beforehand so the start handler and the room
		// notification can see it.
		aRoom						= pRoom;
		mMap						= pRoom.aMap;

		aExclusiveTargetPlayer		= pExclusiveTargetPlayer;
		aDurationTime				= pDurationTime;
		aAlarmTime					= pAlarmTime;
		mEffectFunction				= pEffectFunction;

		// LinkedList.AddLast throws if the node already belongs to a list, so a buff must be
		// disposed before it is created again.
		aRoom.aBuffList.AddLast(mUpdateNode);

		if(sOnBuffStartDelegates[(int)mEffectFunction] != null)
		{
			sOnBuffStartDelegates[(int)mEffectFunction](this);
		}

		if(aIsPlayerBuff == true)
		{
			aRoom.NotifyPlayerBuffUpdate(this, true);
		}
	}


	//
	// PoolingObject - Overrides
	//
	protected override void OnPoolingDispose()
	{
		// effect system
		if(sOnBuffEndDelegates[(int)mEffectFunction] != null)
		{
			sOnBuffEndDelegates[(int)mEffectFunction](this);
		}

		if(aIsPlayerBuff == true)
		{
			aRoom.NotifyPlayerBuffUpdate(this, false);
		}


		// Removing the node and clearing aRoom come last because the end handler and the
		// notification above still need the room and its map.
		aRoom.aBuffList.Remove(mUpdateNode);
		aRoom = null;
	}


	//
	// Public Methods
	//
	public void Update(int pUpdateDelta)
	{
		// Only counts down; the value can go below zero, and nothing here disposes the buff.
		aDurationTime -= pUpdateDelta;
	}

	/// <summary>
	/// Sets the remaining alarm time to 0, the same value buffs without an end alarm start with.
	/// </summary>
	public void SetAlarmed()
	{
		// Set to alaram state
		aAlarmTime = 0;
	}

	public void AffectPlayer(JumpPlayer pPlayer)
	{
		if(sOnAffectPlayerDelegates[(int)mEffectFunction] != null)
		{
			sOnAffectPlayerDelegates[(int)mEffectFunction](this, pPlayer);
		}
	}


	//
	// Static Effect functinos
	//
	private static void _OnBuffStart_Spring(JumpBuff pBuff)
	{
		// The range runs from mBuffCoordY to mBuffCoordY + mChangeRange, so 40 and 10 give 40 to
		// 50; the end handler reverts the same range because the parameters do not change while
		// the buff is active.
		pBuff.mMap.ChangePlatformsType(pBuff.mSpringParam.mBuffCoordY, pBuff.mSpringParam.mBuffCoordY + pBuff.mSpringParam.mChangeRange, JumpMapPlatformType.Spring);
	}

	private static void _OnBuffEnd_Spring(JumpBuff pBuff)
	{
		pBuff.mMap.RevertPlatformsType(pBuff.mSpringParam.mBuffCoordY, pBuff.mSpringParam.mBuffCoordY + pBuff.mSpringParam.mChangeRange);
	}

	private static void _OnAffectPlayer_SpeedScale(JumpBuff pBuff, JumpPlayer pPlayer)
	{
		SpeedScaleParam lSpeedScaleParam = pBuff.mSpeedScaleParam;

		if((lSpeedScaleParam.mBuffFlag & JumpBuff.cMoveBuffFlag) != 0)
		{
			// The scale is in thousandths and multiplies the current value, so 1000 * 700 / 1000 =
			// 700; integer division truncates, so 999 * 700 / 1000 = 699, and several buffs
			// applied to the same value multiply together.
			pPlayer.aJumpObject.aBuffMoveSpeedScale = (pPlayer.aJumpObject.aBuffMoveSpeedScale * lSpeedScaleParam.mSpeedScale) / 1000;
		}

		if((lSpeedScaleParam.mBuffFlag & JumpBuff.cJumpBuffFlag) != 0)
		{
			pPlayer.aJumpObject.aBuffJumpSpeedScale = (pPlayer.aJumpObject.aBuffJumpSpeedScale * lSpeedScaleParam.mSpeedScale) / 1000;
		}
	}

	private static void _OnAffectPlayer_ComboAdd(JumpBuff pBuff, JumpPlayer pPlayer)
	{
		ComboAddParam lComboAddParam = pBuff.mComboAddParam;

		// Keeps the largest bonus instead of adding them, so combo buffs of 3 and 5 leave 5.
		if(pPlayer.aJumpObject.aBuffJumpCountAdd < lComboAddParam.mComboAdd)
		{
			pPlayer.aJumpObject.aBuffJumpCountAdd = lComboAddParam.mComboAdd;
		}
	}
}
