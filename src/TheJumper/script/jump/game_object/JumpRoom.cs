/*
 * Runs one jump-game session: it owns the synced random source, the map, the live objects, up to
 * the configured number of player slots and a shared buff list, and advances them together each
 * frame. UpdatePlay turns the frame's real delta into a whole number of sync milliseconds and
 * passes that same integer delta to the map, the objects, the players and the buffs, in that
 * order. Buffs either target one player or are shared by every slot. An optional slow-motion mode
 * compares the first two player slots and lowers Unity's global time scale while one player rises
 * past the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JumpRoom
{
	private float mLastUpdateTime;

	/// <summary>
	/// Fractional milliseconds left over from earlier frames, carried forward so that truncating
	/// each frame's delta does not lose time.
	/// </summary>
	private float mExtraMilliUpdateDelta;

	/// <summary>
	/// Pre-incremented before use, so the first object gets guid 1 and 0 is never handed out.
	/// </summary>
	private uint mObjectGuidGenerator;

	private LinkedList<JumpObject> mObjectList;

	/// <summary>
	/// Objects that fail their update are queued here and disposed only after the list walk, so the
	/// walk never runs over a list that is changing under it.
	/// </summary>
	private Queue<JumpObject> mObjectDestroyQueue;

	/// <summary>
	/// One flag per player slot, raised when a buff touching that slot changes and cleared once
	/// _UpdatePlayer refreshes that player's buffs.
	/// </summary>
	private bool[] mPlayerBuffUpdateFlags;

	private bool mIsCheckPvpSlow;

	/// <summary>
	/// The lower player's object whose upward pass started the current slowdown; null while time
	/// runs at normal speed.
	/// </summary>
	private JumpObject mPvpSlowPassingObject;

	public SyncRandom aSyncRandom { get; private set; }

	/// <summary>
	/// Accumulated game time in whole milliseconds, advanced only by _UpdateSyncTime.
	/// </summary>
	public int aSyncTime { get; private set; }

	public JumpMap aMap { get; private set; }

	public Dictionary<uint, JumpObject> aObjectDictionary { get; private set; }

	public JumpPlayer[] aPlayers { get; private set; }

	public int aPlayerCount { get; private set; }

	public bool aIsMultiPlay { get; private set; }

	public int aPlayerHeightAverage { get; private set; }

	public int aPlayerHeightMin { get; private set; }

	public int aPlayerHeightMax { get; private set; }

	public float aPlayTimeScale { get; private set; }

	public int aPvpSlowCheckRange { get; private set; }

	public int aPvpSlowVelocityLimit { get; private set; }

	public float aPvpSlowTimeScale { get; private set; }

	public LinkedList<JumpBuff> aBuffList { get; private set; }

	public JumpRoom()
	{
		JumpBuff.SetUpStaticProperty();
		aSyncRandom = new SyncRandom();
		aMap = new JumpMap();
		mObjectGuidGenerator = 0u;
		aObjectDictionary = new Dictionary<uint, JumpObject>();
		mObjectList = new LinkedList<JumpObject>();
		mObjectDestroyQueue = new Queue<JumpObject>();
		// Player slots are indexed by player index, so both arrays are sized to the configured
		// maximum player count.
		aPlayers = new JumpPlayer[GameConfig.get.aMaxPlayerCount];
		aPlayerCount = 0;
		aIsMultiPlay = false;
		aBuffList = new LinkedList<JumpBuff>();
		mPlayerBuffUpdateFlags = new bool[GameConfig.get.aMaxPlayerCount];
		for (int i = 0; i < GameConfig.get.aMaxPlayerCount; i++)
		{
			mPlayerBuffUpdateFlags[i] = false;
		}
	}

	public void Init(int[] pRandomStates, int pRandomSeed)
	{
		// A full sync restore needs exactly 16 state values; anything else falls back to seeding
		// from pRandomSeed alone.
		if (pRandomStates != null && pRandomStates.Length == 16)
		{
			aSyncRandom.RandomizeSync(pRandomStates, pRandomSeed);
		}
		else
		{
			aSyncRandom.RandomizeStatic(pRandomSeed);
		}
		aSyncTime = 0;
		mExtraMilliUpdateDelta = 0f;
		aMap.Init(this);
		aPlayerHeightAverage = 0;
		aPlayerHeightMin = 0;
		aPlayerHeightMax = 0;
		aPlayTimeScale = 1f;
		mIsCheckPvpSlow = false;
		aPvpSlowCheckRange = 0;
		aPvpSlowVelocityLimit = 0;
		aPvpSlowTimeScale = 1f;
	}

	public void Reset()
	{
		aMap.Reset();
		aObjectDictionary.Clear();
		mObjectList.Clear();
		mObjectDestroyQueue.Clear();
		for (int i = 0; i < aPlayers.Length; i++)
		{
			if (aPlayers[i] != null)
			{
				aPlayers[i].Dispose();
			}
		}
		// This loop only ends because a buff's Dispose takes it off aBuffList.
		while (aBuffList.First != null)
		{
			aBuffList.First.Value.Dispose();
		}
	}

	public void StartPlay()
	{
		// Restores normal speed in case an earlier slowdown left Unity's global time scale
		// lowered.
		Time.timeScale = 1f;
		mLastUpdateTime = Time.timeSinceLevelLoad;
	}

	public void UpdatePlay(JumpPlayer pControlPlayer)
	{
		float deltaTime = Time.deltaTime;
		mLastUpdateTime = Time.timeSinceLevelLoad;
		// The delta is computed once so the map, objects, players and buffs all advance by the
		// same integer milliseconds.
		int lSyncUpdateDelta = _UpdateSyncTime(deltaTime);
		aMap.Update(lSyncUpdateDelta);
		_UpdateObjectList(lSyncUpdateDelta);
		_UpdatePlayer(lSyncUpdateDelta, pControlPlayer);
		_UpdateBuff(lSyncUpdateDelta);
	}

	public JumpObject CreateObject(JumpCharacterSpec pCharacterSpec, CoordXY pCoord, int pVelocityX, bool pIsNetworkUpdating)
	{
		JumpObject jumpObject = ObjectPool<JumpObject>.get.Allocate();
		jumpObject.OnCreateObject(this, ++mObjectGuidGenerator, pCharacterSpec, pCoord, pCharacterSpec.aColliderHalfWidth, pCharacterSpec.aColliderHeight, pCharacterSpec.aMass, pVelocityX, pIsNetworkUpdating);
		// The list node belongs to the object itself, so adding it reuses that node instead of
		// allocating a new one.
		mObjectList.AddLast(jumpObject.aUpdateNode);
		return jumpObject;
	}

	public void OnDestroyObject(JumpObject pObject)
	{
		mObjectList.Remove(pObject);
	}

	public JumpPlayer CreatePlayer(int pPlayerIdx, string pPlayerName, JumpCharacterSpec pCharacterSpec, bool pIsNetworkUpdating)
	{
		// Both checks only log; creation still goes ahead.
		if (aPlayerCount >= GameConfig.get.aMaxPlayerCount)
		{
			Debug.LogError("aPlayerCount exceeds the limit:" + GameConfig.get.aMaxPlayerCount);
		}
		if (aPlayers[pPlayerIdx] != null)
		{
			Debug.LogError("CreatePlayer() aPlayers[" + pPlayerIdx + "] is not empty");
		}
		// Slot 0 spawns at the map's minimum spawn coordinate and every other slot at the maximum.
		CoordXY lStartCoordXY = (pPlayerIdx != 0) ? aMap.GetPlayerSpawnMaxCoord(pCharacterSpec) : aMap.GetPlayerSpawnMinCoord(pCharacterSpec);
		JumpPlayer jumpPlayer = ObjectPool<JumpPlayer>.get.Allocate();
		jumpPlayer.OnCreatePlayer(this, pPlayerIdx, pPlayerName, pCharacterSpec, lStartCoordXY, pIsNetworkUpdating);
		aPlayerCount++;
		// Once set, aIsMultiPlay stays true; OnDestroyPlayer lowers aPlayerCount but never clears
		// it.
		if (aPlayerCount >= 2)
		{
			aIsMultiPlay = true;
		}
		aPlayers[pPlayerIdx] = jumpPlayer;
		return jumpPlayer;
	}

	public void OnDestroyPlayer(JumpPlayer pPlayer)
	{
		// The player's exclusive buffs are dropped before its slot is cleared, so no buff is left
		// pointing at an empty slot.
		RemovePlayerBuffs(pPlayer, JumpPlayer.BuffRemoveType.JustRemove);
		aPlayers[pPlayer.aPlayerIdx] = null;
		aPlayerCount--;
	}

	public void NotifyPlayerBuffUpdate(JumpBuff pBuff, bool pIsAddBuff)
	{
		// An exclusive buff flags only its target's slot; a shared buff flags every slot, empty
		// ones included, and fires the add callback for each occupied slot.
		if (pBuff.aExclusiveTargetPlayer != null)
		{
			mPlayerBuffUpdateFlags[pBuff.aExclusiveTargetPlayer.aPlayerIdx] = true;
			if (pIsAddBuff && pBuff.aExclusiveTargetPlayer.aOnBuffAddDelegate != null)
			{
				pBuff.aExclusiveTargetPlayer.aOnBuffAddDelegate(pBuff.aType);
			}
		}
		else
		{
			for (int i = 0; i < aPlayers.Length; i++)
			{
				mPlayerBuffUpdateFlags[i] = true;
				if (pIsAddBuff && aPlayers[i] != null && aPlayers[i].aOnBuffAddDelegate != null)
				{
					aPlayers[i].aOnBuffAddDelegate(pBuff.aType);
				}
			}
		}
	}

	public void RemovePlayerBuffs(JumpBuffType pBuffType, JumpPlayer pExclusiveTargetPlayer, JumpPlayer.BuffRemoveType pPlayerBuffRemoveType)
	{
		LinkedListNode<JumpBuff> next;
		// next is read before Dispose in case disposing the buff unlinks its node.
		for (LinkedListNode<JumpBuff> linkedListNode = aBuffList.First; linkedListNode != null; linkedListNode = next)
		{
			JumpBuff lBuff = linkedListNode.Value;
			next = linkedListNode.Next;
			// A null pExclusiveTargetPlayer matches every buff of this type, shared ones included.
			if (lBuff.aType == pBuffType && (pExclusiveTargetPlayer == null || lBuff.aExclusiveTargetPlayer == pExclusiveTargetPlayer))
			{
				// A remove type whose underlying value is 0 disposes the buff without calling any
				// remove delegate.
				if (pPlayerBuffRemoveType != 0)
				{
					_CallPlayerBuffRemoveDelegates(lBuff, pPlayerBuffRemoveType);
				}
				lBuff.Dispose();
			}
		}
	}

	public void RemovePlayerBuffs(JumpPlayer pPlayer, JumpPlayer.BuffRemoveType pPlayerBuffRemoveType)
	{
		LinkedListNode<JumpBuff> next;
		for (LinkedListNode<JumpBuff> linkedListNode = aBuffList.First; linkedListNode != null; linkedListNode = next)
		{
			JumpBuff lBuff = linkedListNode.Value;
			next = linkedListNode.Next;
			// Only buffs exclusive to pPlayer are removed; shared buffs stay.
			if (lBuff.aExclusiveTargetPlayer == pPlayer)
			{
				if (pPlayerBuffRemoveType != 0)
				{
					_CallPlayerBuffRemoveDelegates(lBuff, pPlayerBuffRemoveType);
				}
				lBuff.Dispose();
			}
		}
	}

	public bool FindPlayerBuff(JumpBuffType pBuffType, JumpPlayer pTargetPlayer)
	{
		for (LinkedListNode<JumpBuff> linkedListNode = aBuffList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			JumpBuff lBuff = linkedListNode.Value;
			// A shared buff (no exclusive target) counts as present for any player.
			if (lBuff.aType == pBuffType && (lBuff.aExclusiveTargetPlayer == pTargetPlayer || lBuff.aExclusiveTargetPlayer == null))
			{
				return true;
			}
		}
		return false;
	}

	public void SetPvpSlow(int pPvpSlowCheckRange, int pPvpSlowVelocityLimit)
	{
		// Slowdown checks are enabled only when both values are positive; the passing object is
		// reset either way.
		mIsCheckPvpSlow = (pPvpSlowCheckRange > 0 && pPvpSlowVelocityLimit > 0);
		aPvpSlowCheckRange = pPvpSlowCheckRange;
		aPvpSlowVelocityLimit = pPvpSlowVelocityLimit;
		mPvpSlowPassingObject = null;
	}

	/// <summary>
	/// Example: two frames of 0.0166 s give 16.6 ms each; the first adds 16 and carries 0.6, the
	/// second adds 16 plus 1 from the 1.2 carry and keeps 0.2, so it returns 16 then 17.
	/// </summary>
	private int _UpdateSyncTime(float pSecondUpdateDelta)
	{
		int lPrevSyncTime = aSyncTime;
		float lMilliUpdateDelta = pSecondUpdateDelta * 1000f;
		int lIntMilliUpdateDelta = (int)lMilliUpdateDelta;
		aSyncTime += lIntMilliUpdateDelta;
		mExtraMilliUpdateDelta += lMilliUpdateDelta - (float)lIntMilliUpdateDelta;
		while (mExtraMilliUpdateDelta >= 1f)
		{
			aSyncTime++;
			mExtraMilliUpdateDelta -= 1f;
		}
		int result = aSyncTime - lPrevSyncTime;
		return result;
	}

	private void _UpdateObjectList(int pUpdateDelta)
	{
		for (LinkedListNode<JumpObject> linkedListNode = mObjectList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			JumpObject lObject = linkedListNode.Value;
			// Objects already invalid are not updated; they and any object whose Update returns
			// false are disposed below.
			if (!lObject.aIsValid || !lObject.Update(pUpdateDelta))
			{
				mObjectDestroyQueue.Enqueue(lObject);
			}
		}
		while (mObjectDestroyQueue.Count > 0)
		{
			JumpObject jumpObject = mObjectDestroyQueue.Dequeue();
			jumpObject.Dispose();
		}
	}

	private void _UpdatePlayer(int pUpdateDelta, JumpPlayer pControlPlayer)
	{
		long lPlayerHeightSum = 0L;
		int lPlayerCount = 0;
		// Min and max start at the int extremes so the first occupied slot sets both.
		aPlayerHeightMin = int.MaxValue;
		aPlayerHeightMax = int.MinValue;
		for (int i = 0; i < aPlayers.Length; i++)
		{
			if (aPlayers[i] != null)
			{
				// Buffs are refreshed before Update so the player moves this frame with its
				// current buffs.
				if (mPlayerBuffUpdateFlags[i])
				{
					aPlayers[i].UpdateBuff();
					mPlayerBuffUpdateFlags[i] = false;
				}
				aPlayers[i].Update(pUpdateDelta);
				lPlayerHeightSum += aPlayers[i].aJumpObject.aCoordY;
				lPlayerCount++;
				if (aPlayerHeightMin > aPlayers[i].aJumpObject.aCoordY)
				{
					aPlayerHeightMin = aPlayers[i].aJumpObject.aCoordY;
				}
				if (aPlayerHeightMax < aPlayers[i].aJumpObject.aCoordY)
				{
					aPlayerHeightMax = aPlayers[i].aJumpObject.aCoordY;
				}
			}
		}
		// Integer division truncates: heights 10 and 15 give an average of 12.
		aPlayerHeightAverage = (int)(lPlayerHeightSum / lPlayerCount);
		// The bottom flame scrolls only for the controlled player, and not during a big jump or
		// while holding move in a skill; during a skill it is given its own aScrollY instead of
		// the player's height.
		if (pControlPlayer != null && !pControlPlayer.aJumpObject.aIsBigJump && (pControlPlayer.aJumpObject.aPlayingSkillSpec == null || !pControlPlayer.aJumpObject.aIsHoldingMove))
		{
			if (pControlPlayer.aJumpObject.aPlayingSkillSpec == null)
			{
				aMap.aBottomFlame.UpdateScroll(pControlPlayer.aJumpObject.aCoordY, pUpdateDelta);
			}
			else
			{
				aMap.aBottomFlame.UpdateScroll(aMap.aBottomFlame.aScrollY, pUpdateDelta);
			}
		}
	}

	private void _UpdateBuff(int pUpdateDelta)
	{
		foreach (JumpBuff lBuff in aBuffList)
		{
			// Buffs exclusive to a player who is playing a skill do not tick, so their duration
			// pauses until the skill ends.
			if (lBuff.aExclusiveTargetPlayer == null || lBuff.aExclusiveTargetPlayer.aJumpObject.aPlayingSkillSpec == null)
			{
				lBuff.Update(pUpdateDelta);
				// aDurationTime counts down, and the alarm fires once the remaining time has
				// reached aAlarmTime; a zero alarm time never fires.
				if (lBuff.aAlarmTime > 0 && lBuff.aAlarmTime >= lBuff.aDurationTime)
				{
					_CallPlayerBuffAlarmDelegates(lBuff);
					lBuff.SetAlarmed();
				}
			}
		}
		LinkedListNode<JumpBuff> next;
		// Expired buffs are disposed in a second pass because the foreach above cannot go on over
		// a list that loses nodes.
		for (LinkedListNode<JumpBuff> linkedListNode = aBuffList.First; linkedListNode != null; linkedListNode = next)
		{
			JumpBuff value = linkedListNode.Value;
			next = linkedListNode.Next;
			if (value.aDurationTime <= 0)
			{
				// Only player buffs report their end to the remove delegates; all expired buffs
				// are disposed.
				if (value.aIsPlayerBuff)
				{
					_CallPlayerBuffRemoveDelegates(value, JumpPlayer.BuffRemoveType.BuffEnd);
				}
				value.Dispose();
			}
		}
	}

	private void _CallPlayerBuffAlarmDelegates(JumpBuff pBuff)
	{
		// An exclusive buff notifies only its target; a shared buff notifies every occupied slot
		// with a delegate.
		if (pBuff.aExclusiveTargetPlayer != null)
		{
			if (pBuff.aExclusiveTargetPlayer.aOnBuffAlarmDelegate != null)
			{
				pBuff.aExclusiveTargetPlayer.aOnBuffAlarmDelegate(pBuff.aType);
			}
		}
		else
		{
			for (int i = 0; i < aPlayers.Length; i++)
			{
				if (aPlayers[i] != null && aPlayers[i].aOnBuffAlarmDelegate != null)
				{
					aPlayers[i].aOnBuffAlarmDelegate(pBuff.aType);
				}
			}
		}
	}

	private void _CallPlayerBuffRemoveDelegates(JumpBuff pBuff, JumpPlayer.BuffRemoveType pPlayerBuffRemoveType)
	{
		if (pBuff.aExclusiveTargetPlayer != null)
		{
			if (pBuff.aExclusiveTargetPlayer.aOnBuffRemoveDelegate != null)
			{
				pBuff.aExclusiveTargetPlayer.aOnBuffRemoveDelegate(pBuff.aType, pPlayerBuffRemoveType);
			}
		}
		else
		{
			for (int i = 0; i < aPlayers.Length; i++)
			{
				if (aPlayers[i] != null && aPlayers[i].aOnBuffRemoveDelegate != null)
				{
					aPlayers[i].aOnBuffRemoveDelegate(pBuff.aType, pPlayerBuffRemoveType);
				}
			}
		}
	}

	private void _UpdatePlayTimeScale()
	{
		// Only slots 0 and 1 are compared, and the result is written to Unity's global
		// Time.timeScale.
		if (mIsCheckPvpSlow && aPlayers[0] != null && aPlayers[1] != null)
		{
			aPlayTimeScale = _GetPvpTimeScale();
		}
		else
		{
			aPlayTimeScale = 1f;
		}
		Time.timeScale = aPlayTimeScale;
	}

	private float _GetPvpTimeScale()
	{
		int lLowerMaxJumpHeight;
		int lUpperMaxJumpHeight;
		JumpObject lLowerObject;
		JumpObject lUpperObject;
		// The players are sorted by max jump height; on a tie, slot 1 is treated as the lower one.
		if (aPlayers[0].aMaxJumpHeight < aPlayers[1].aMaxJumpHeight)
		{
			lLowerMaxJumpHeight = aPlayers[0].aMaxJumpHeight;
			lUpperMaxJumpHeight = aPlayers[1].aMaxJumpHeight;
			lLowerObject = aPlayers[0].aJumpObject;
			lUpperObject = aPlayers[1].aJumpObject;
		}
		else
		{
			lLowerMaxJumpHeight = aPlayers[1].aMaxJumpHeight;
			lUpperMaxJumpHeight = aPlayers[0].aMaxJumpHeight;
			lLowerObject = aPlayers[1].aJumpObject;
			lUpperObject = aPlayers[0].aJumpObject;
		}
		if (mPvpSlowPassingObject == null)
		{
			// A slowdown starts only if the lower player is rising, the upper player's max height
			// lies within ±range of the lower one's, the lower player is faster than the limit,
			// and its expected apex clears the upper height plus range.
			if (lLowerObject.aVelocityY <= 0)
			{
				return 1f;
			}
			int lCheckMinHeight = lLowerMaxJumpHeight - aPvpSlowCheckRange;
			int lCheckMaxHeight = lLowerMaxJumpHeight + aPvpSlowCheckRange;
			if (lUpperMaxJumpHeight < lCheckMinHeight || lUpperMaxJumpHeight > lCheckMaxHeight)
			{
				return 1f;
			}
			if (lLowerObject.aVelocityY <= aPvpSlowVelocityLimit)
			{
				Debug.Log("아래 오브젝트가 속도가 느림 lLowerObject.aVelocityY=" + lLowerObject.aVelocityY);
				return 1f;
			}
			if (lLowerObject.aJumpUpExpectationY < lUpperMaxJumpHeight + aPvpSlowCheckRange)
			{
				Debug.Log("시야 안에서 멈출 것 같음 lLowerObject.aJumpUpExpectationY=" + lLowerObject.aJumpUpExpectationY);
				return 1f;
			}
			mPvpSlowPassingObject = lLowerObject;
			// Example: a limit of 200 with an upward velocity of 800 gives a scale of 0.25, so the
			// pass plays at quarter speed.
			aPvpSlowTimeScale = (float)aPvpSlowVelocityLimit / (float)lLowerObject.aVelocityY;
			Debug.Log("시간 느려짐 aPvpSlowTimeScale=" + aPvpSlowTimeScale);
			return aPvpSlowTimeScale;
		}
		// The slowdown holds while the passing object is still rising and the two max heights stay
		// within range; otherwise it is cleared and normal speed returns.
		if (mPvpSlowPassingObject.aVelocityY > 0)
		{
			int lCheckMinHeight = lLowerMaxJumpHeight - aPvpSlowCheckRange;
			int lCheckMaxHeight = lLowerMaxJumpHeight + aPvpSlowCheckRange;
			if (lUpperMaxJumpHeight >= lCheckMinHeight && lUpperMaxJumpHeight <= lCheckMaxHeight)
			{
				return aPvpSlowTimeScale;
			}
		}
		mPvpSlowPassingObject = null;
		Debug.Log("정상 시간 속도");
		return 1f;
	}
}
