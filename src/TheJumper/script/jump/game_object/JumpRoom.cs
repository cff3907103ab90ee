using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JumpRoom
{
	private float mLastUpdateTime;

	private float mExtraMilliUpdateDelta;

	private uint mObjectGuidGenerator;

	private LinkedList<JumpObject> mObjectList;

	private Queue<JumpObject> mObjectDestroyQueue;

	private bool[] mPlayerBuffUpdateFlags;

	private bool mIsCheckPvpSlow;

	private JumpObject mPvpSlowPassingObject;

	public SyncRandom aSyncRandom { get; private set; }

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
		while (aBuffList.First != null)
		{
			aBuffList.First.Value.Dispose();
		}
	}

	public void StartPlay()
	{
		Time.timeScale = 1f;
		mLastUpdateTime = Time.timeSinceLevelLoad;
	}

	public void UpdatePlay(JumpPlayer pControlPlayer)
	{
		float deltaTime = Time.deltaTime;
		mLastUpdateTime = Time.timeSinceLevelLoad;
		int pSyncUpdateDelta = _UpdateSyncTime(deltaTime);
		aMap.Update(pSyncUpdateDelta);
		_UpdateObjectList(pSyncUpdateDelta);
		_UpdatePlayer(pSyncUpdateDelta, pControlPlayer);
		_UpdateBuff(pSyncUpdateDelta);
	}

	public JumpObject CreateObject(JumpCharacterSpec pCharacterSpec, CoordXY pCoord, int pVelocityX, bool pIsNetworkUpdating)
	{
		JumpObject jumpObject = ObjectPool<JumpObject>.get.Allocate();
		jumpObject.OnCreateObject(this, ++mObjectGuidGenerator, pCharacterSpec, pCoord, pCharacterSpec.aColliderHalfWidth, pCharacterSpec.aColliderHeight, pCharacterSpec.aMass, pVelocityX, pIsNetworkUpdating);
		mObjectList.AddLast(jumpObject.aUpdateNode);
		return jumpObject;
	}

	public void OnDestroyObject(JumpObject pObject)
	{
		mObjectList.Remove(pObject);
	}

	public JumpPlayer CreatePlayer(int pPlayerIdx, string pPlayerName, JumpCharacterSpec pCharacterSpec, bool pIsNetworkUpdating)
	{
		if (aPlayerCount >= GameConfig.get.aMaxPlayerCount)
		{
			Debug.LogError("aPlayerCount exceeds the limit:" + GameConfig.get.aMaxPlayerCount);
		}
		if (aPlayers[pPlayerIdx] != null)
		{
			Debug.LogError("CreatePlayer() aPlayers[" + pPlayerIdx + "] is not empty");
		}
		CoordXY pStartCoordXY = (pPlayerIdx != 0) ? aMap.GetPlayerSpawnMaxCoord(pCharacterSpec) : aMap.GetPlayerSpawnMinCoord(pCharacterSpec);
		JumpPlayer jumpPlayer = ObjectPool<JumpPlayer>.get.Allocate();
		jumpPlayer.OnCreatePlayer(this, pPlayerIdx, pPlayerName, pCharacterSpec, pStartCoordXY, pIsNetworkUpdating);
		aPlayerCount++;
		if (aPlayerCount >= 2)
		{
			aIsMultiPlay = true;
		}
		aPlayers[pPlayerIdx] = jumpPlayer;
		return jumpPlayer;
	}

	public void OnDestroyPlayer(JumpPlayer pPlayer)
	{
		RemovePlayerBuffs(pPlayer, JumpPlayer.BuffRemoveType.JustRemove);
		aPlayers[pPlayer.aPlayerIdx] = null;
		aPlayerCount--;
	}

	public void NotifyPlayerBuffUpdate(JumpBuff pBuff, bool pIsAddBuff)
	{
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
		for (LinkedListNode<JumpBuff> linkedListNode = aBuffList.First; linkedListNode != null; linkedListNode = next)
		{
			JumpBuff value = linkedListNode.Value;
			next = linkedListNode.Next;
			if (value.aType == pBuffType && (pExclusiveTargetPlayer == null || value.aExclusiveTargetPlayer == pExclusiveTargetPlayer))
			{
				if (pPlayerBuffRemoveType != 0)
				{
					_CallPlayerBuffRemoveDelegates(value, pPlayerBuffRemoveType);
				}
				value.Dispose();
			}
		}
	}

	public void RemovePlayerBuffs(JumpPlayer pPlayer, JumpPlayer.BuffRemoveType pPlayerBuffRemoveType)
	{
		LinkedListNode<JumpBuff> next;
		for (LinkedListNode<JumpBuff> linkedListNode = aBuffList.First; linkedListNode != null; linkedListNode = next)
		{
			JumpBuff value = linkedListNode.Value;
			next = linkedListNode.Next;
			if (value.aExclusiveTargetPlayer == pPlayer)
			{
				if (pPlayerBuffRemoveType != 0)
				{
					_CallPlayerBuffRemoveDelegates(value, pPlayerBuffRemoveType);
				}
				value.Dispose();
			}
		}
	}

	public bool FindPlayerBuff(JumpBuffType pBuffType, JumpPlayer pTargetPlayer)
	{
		for (LinkedListNode<JumpBuff> linkedListNode = aBuffList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			JumpBuff value = linkedListNode.Value;
			if (value.aType == pBuffType && (value.aExclusiveTargetPlayer == pTargetPlayer || value.aExclusiveTargetPlayer == null))
			{
				return true;
			}
		}
		return false;
	}

	public void SetPvpSlow(int pPvpSlowCheckRange, int pPvpSlowVelocityLimit)
	{
		mIsCheckPvpSlow = (pPvpSlowCheckRange > 0 && pPvpSlowVelocityLimit > 0);
		aPvpSlowCheckRange = pPvpSlowCheckRange;
		aPvpSlowVelocityLimit = pPvpSlowVelocityLimit;
		mPvpSlowPassingObject = null;
	}

	private int _UpdateSyncTime(float pSecondUpdateDelta)
	{
		int num = aSyncTime;
		float num2 = pSecondUpdateDelta * 1000f;
		int num3 = (int)num2;
		aSyncTime += num3;
		mExtraMilliUpdateDelta += num2 - (float)num3;
		while (mExtraMilliUpdateDelta >= 1f)
		{
			aSyncTime++;
			mExtraMilliUpdateDelta -= 1f;
		}
		int result = aSyncTime - num;
		return result;
	}

	private void _UpdateObjectList(int pUpdateDelta)
	{
		for (LinkedListNode<JumpObject> linkedListNode = mObjectList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			JumpObject value = linkedListNode.Value;
			if (!value.aIsValid || !value.Update(pUpdateDelta))
			{
				mObjectDestroyQueue.Enqueue(value);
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
		long num = 0L;
		int num2 = 0;
		aPlayerHeightMin = int.MaxValue;
		aPlayerHeightMax = int.MinValue;
		for (int i = 0; i < aPlayers.Length; i++)
		{
			if (aPlayers[i] != null)
			{
				if (mPlayerBuffUpdateFlags[i])
				{
					aPlayers[i].UpdateBuff();
					mPlayerBuffUpdateFlags[i] = false;
				}
				aPlayers[i].Update(pUpdateDelta);
				num += aPlayers[i].aJumpObject.aCoordY;
				num2++;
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
		aPlayerHeightAverage = (int)(num / num2);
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
		foreach (JumpBuff aBuff in aBuffList)
		{
			if (aBuff.aExclusiveTargetPlayer == null || aBuff.aExclusiveTargetPlayer.aJumpObject.aPlayingSkillSpec == null)
			{
				aBuff.Update(pUpdateDelta);
				if (aBuff.aAlarmTime > 0 && aBuff.aAlarmTime >= aBuff.aDurationTime)
				{
					_CallPlayerBuffAlarmDelegates(aBuff);
					aBuff.SetAlarmed();
				}
			}
		}
		LinkedListNode<JumpBuff> next;
		for (LinkedListNode<JumpBuff> linkedListNode = aBuffList.First; linkedListNode != null; linkedListNode = next)
		{
			JumpBuff value = linkedListNode.Value;
			next = linkedListNode.Next;
			if (value.aDurationTime <= 0)
			{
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
		int num;
		int num2;
		JumpObject jumpObject;
		JumpObject jumpObject2;
		if (aPlayers[0].aMaxJumpHeight < aPlayers[1].aMaxJumpHeight)
		{
			num = aPlayers[0].aMaxJumpHeight;
			num2 = aPlayers[1].aMaxJumpHeight;
			jumpObject = aPlayers[0].aJumpObject;
			jumpObject2 = aPlayers[1].aJumpObject;
		}
		else
		{
			num = aPlayers[1].aMaxJumpHeight;
			num2 = aPlayers[0].aMaxJumpHeight;
			jumpObject = aPlayers[1].aJumpObject;
			jumpObject2 = aPlayers[0].aJumpObject;
		}
		if (mPvpSlowPassingObject == null)
		{
			if (jumpObject.aVelocityY <= 0)
			{
				return 1f;
			}
			int num3 = num - aPvpSlowCheckRange;
			int num4 = num + aPvpSlowCheckRange;
			if (num2 < num3 || num2 > num4)
			{
				return 1f;
			}
			if (jumpObject.aVelocityY <= aPvpSlowVelocityLimit)
			{
				Debug.Log("아래 오브젝트가 속도가 느림 lLowerObject.aVelocityY=" + jumpObject.aVelocityY);
				return 1f;
			}
			if (jumpObject.aJumpUpExpectationY < num2 + aPvpSlowCheckRange)
			{
				Debug.Log("시야 안에서 멈출 것 같음 lLowerObject.aJumpUpExpectationY=" + jumpObject.aJumpUpExpectationY);
				return 1f;
			}
			mPvpSlowPassingObject = jumpObject;
			aPvpSlowTimeScale = (float)aPvpSlowVelocityLimit / (float)jumpObject.aVelocityY;
			Debug.Log("시간 느려짐 aPvpSlowTimeScale=" + aPvpSlowTimeScale);
			return aPvpSlowTimeScale;
		}
		if (mPvpSlowPassingObject.aVelocityY > 0)
		{
			int num5 = num - aPvpSlowCheckRange;
			int num6 = num + aPvpSlowCheckRange;
			if (num2 >= num5 && num2 <= num6)
			{
				return aPvpSlowTimeScale;
			}
		}
		mPvpSlowPassingObject = null;
		Debug.Log("정상 시간 속도");
		return 1f;
	}
}
