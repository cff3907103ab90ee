using System.Collections.Generic;
using UnityEngine;

// 맵: 0번 지면 발판 위로 높이 구간별 테이블(발판/이동 발판/아이템/환경)에 따라 플레이어보다 앞서 발판, 아이템, 배경 블럭을 만든다.
// 발판과 아이템은 방의 SyncRandom 을 차례대로 쓰므로 같은 시드면 같은 맵이 된다. 배경 블럭은 따로 된 난수를 쓴다.
public class JumpMap
{
	public delegate void OnDestroyItemDelegate(JumpMapItem pItem);

	public delegate void OnChangeToSpringDelegate(JumpMapPlatform pPlatform);

	private const int cConstructAheadHeight = 20000;

	private SyncRandom mBlockRandom;

	public JumpRoom aRoom { get; private set; }

	public List<JumpMapPlatform> aPlatformList { get; private set; }

	public List<JumpMapItem> aItemList { get; private set; }

	public List<JumpMapBlock>[] aBlockLists { get; private set; }

	public JumpMapBottomFlame aBottomFlame { get; private set; }

	public int aGravityAccel { get; private set; }

	public bool aTestIsNoPlatform { get; set; }

	public JumpMapPlatformSpec aNextPlatformSpec { get; private set; }

	public JumpMapMovingPlatformSpec aNextMovingPlatformSpec { get; private set; }

	public int aNextPlatformSpeedScale { get; private set; }

	public int aNextPlatformHeight { get; private set; }

	public int aNextPlatformGenerationDirection { get; set; }

	public int aLastPlatformCoordX { get; private set; }

	public OnDestroyItemDelegate aOnDestroyItemDelegate { get; set; }

	public OnChangeToSpringDelegate aOnChangeToSpringDelegate { get; set; }

	public JumpMap()
	{
		mBlockRandom = new SyncRandom();
		aPlatformList = new List<JumpMapPlatform>();
		aItemList = new List<JumpMapItem>();
		aBlockLists = new List<JumpMapBlock>[GameConfig.get.aBlockLayerCount];
		for (int i = 0; i < aBlockLists.Length; i++)
		{
			aBlockLists[i] = new List<JumpMapBlock>();
		}
	}

	public void Init(JumpRoom pRoom)
	{
		Reset();
		aRoom = pRoom;
		aGravityAccel = GameConfig.get.aGravityAccel;
		aBottomFlame = new JumpMapBottomFlame(Mathf.Min(JumpMapPlatformSpecTable.get.aBalanceNo, GameConfig.get.aBalanceCount - 1));
		mBlockRandom.RandomizeStatic(aRoom.aSyncRandom.aSeedStateIdx);
		aNextPlatformGenerationDirection = aRoom.aSyncRandom.Range(2) == 0 ? -1 : 1;
		aLastPlatformCoordX = GameConfig.get.aCenterX;
		aNextPlatformHeight = 0;
		_SelectNextSpecs();
		JumpMapPlatform lGroundPlatform = ObjectPool<JumpMapPlatform>.get.Allocate();
		lGroundPlatform.OnCreateGroundPlatform(this, 0);
		aPlatformList.Add(lGroundPlatform);
	}

	public void Reset()
	{
		for (int i = 0; i < aPlatformList.Count; i++)
		{
			aPlatformList[i].Dispose();
		}
		aPlatformList.Clear();
		aItemList.Clear();
		for (int i = 0; i < aBlockLists.Length; i++)
		{
			aBlockLists[i].Clear();
		}
	}

	public void Update(int pUpdateDelta)
	{
		Construct(Mathf.Max(aRoom.aPlayerHeightMax, 0) + cConstructAheadHeight);
	}

	public void Construct(int pMaxCoordY)
	{
		while (!aTestIsNoPlatform && aNextPlatformHeight < pMaxCoordY)
		{
			_CreateRandomPlatform();
		}
		for (int i = 0; i < aBlockLists.Length; i++)
		{
			_ConstructBlocks(i, pMaxCoordY);
		}
	}

	public JumpMapPlatform SearchHighestPlatform(int pCoordY)
	{
		int lMinIdx = 0;
		int lMaxIdx = aPlatformList.Count - 1;
		while (lMinIdx < lMaxIdx)
		{
			int lMidIdx = (lMinIdx + lMaxIdx + 1) / 2;
			if (aPlatformList[lMidIdx].aHeightY <= pCoordY)
			{
				lMinIdx = lMidIdx;
			}
			else
			{
				lMaxIdx = lMidIdx - 1;
			}
		}
		return aPlatformList[lMinIdx];
	}

	public JumpMapPlatform SearchNextHighestPlatform(int pCoordY, JumpMapPlatform pFromPlatform)
	{
		int lIdx = pFromPlatform.aIdx;
		while (lIdx > 0 && aPlatformList[lIdx].aHeightY > pCoordY)
		{
			lIdx--;
		}
		while (lIdx + 1 < aPlatformList.Count && aPlatformList[lIdx + 1].aHeightY <= pCoordY)
		{
			lIdx++;
		}
		return aPlatformList[lIdx];
	}

	// 착지형 스킬 점프: pCoordY 아래 가장 높은 고정 발판 (pCoordX 위의 발판이 먼저)
	public JumpMapPlatform SearchNextHighestStaticPlatform(int pCoordX, int pCoordY, JumpMapPlatform pFromPlatform)
	{
		Construct(pCoordY);
		JumpMapPlatform lFoundPlatform = pFromPlatform;
		for (JumpMapPlatform lPlatform = SearchNextHighestPlatform(pCoordY, pFromPlatform); lPlatform.aIdx > pFromPlatform.aIdx; lPlatform = aPlatformList[lPlatform.aIdx - 1])
		{
			if (lPlatform.CheckIsStaticInRange(pCoordX))
			{
				return lPlatform;
			}
			if (!lPlatform.aIsMoving && lFoundPlatform == pFromPlatform)
			{
				lFoundPlatform = lPlatform;
			}
		}
		return lFoundPlatform;
	}

	// 스킬 점프가 끝나는 높이 아래 pLimit 안의 발판을 멈추고 플레이어 밑 (진행 방향으로 여유를 두고) 으로 옮긴다.
	public void SetSafeSkillJumpLanding(int pCoordX, int pLandingCoordY, int pVelocityX, int pLimit)
	{
		Construct(pLandingCoordY);
		JumpMapPlatform lPlatform = SearchHighestPlatform(pLandingCoordY);
		if (pLandingCoordY - lPlatform.aHeightY > pLimit)
		{
			return;
		}
		int lOffsetX = Mathf.Max(lPlatform.aHalfWidth - GameConfig.get.aSafeLandingMarginX, 0);
		lPlatform.SetSafeLanding(pVelocityX >= 0 ? pCoordX + lOffsetX : pCoordX - lOffsetX);
	}

	public void DestroyItem(int pItemIdx)
	{
		JumpMapItem lItem = aItemList[pItemIdx];
		if (lItem == null)
		{
			return;
		}
		aItemList[pItemIdx] = null;
		lItem.aBottomPlatform.SetDropItem(null);
		if (aOnDestroyItemDelegate != null)
		{
			aOnDestroyItemDelegate(lItem);
		}
	}

	public void ChangePlatformsType(int pMinCoordY, int pMaxCoordY, JumpMapPlatformType pPlatformType)
	{
		Construct(pMaxCoordY);
		_ChangePlatformsType(pMinCoordY, pMaxCoordY, pPlatformType, false);
	}

	public void RevertPlatformsType(int pMinCoordY, int pMaxCoordY)
	{
		_ChangePlatformsType(pMinCoordY, pMaxCoordY, JumpMapPlatformType.Normal, true);
	}

	public CoordXY GetPlayerSpawnMinCoord(JumpCharacterSpec pCharacterSpec)
	{
		return new CoordXY(pCharacterSpec.aMoveMinX, aPlatformList[0].aHeightY);
	}

	public CoordXY GetPlayerSpawnMaxCoord(JumpCharacterSpec pCharacterSpec)
	{
		return new CoordXY(pCharacterSpec.aMoveMaxX, aPlatformList[0].aHeightY);
	}

	private void _CreateRandomPlatform()
	{
		SyncRandom lRandom = aRoom.aSyncRandom;
		aNextPlatformHeight += lRandom.Range(aNextPlatformSpec.aNextPlatformHeightMin, aNextPlatformSpec.aNextPlatformHeightMax + 1);
		_SelectNextSpecs();
		JumpMapPlatform lPlatform = ObjectPool<JumpMapPlatform>.get.Allocate();
		lPlatform.OnCreateRandomPlatform(this, aPlatformList.Count);
		aPlatformList.Add(lPlatform);
		aLastPlatformCoordX = lPlatform.aGenerationCenterX;
		JumpMapItemSpec lItemSpec = _FindSpec(JumpMapItemSpecTable.get.aSpecs, lPlatform.aHeightY, pSpec => pSpec.aHeight);
		if (lPlatform.aTrapType == JumpMapPlatformTrapType.None && lRandom.CheckProb(lItemSpec.aItemDropProb))
		{
			JumpMapItem lItem = new JumpMapItem(aItemList.Count, lPlatform, lItemSpec, lRandom);
			aItemList.Add(lItem);
			lPlatform.SetDropItem(lItem);
		}
	}

	// 지면을 뺀 높이 범위 안의 발판들
	private void _ChangePlatformsType(int pMinCoordY, int pMaxCoordY, JumpMapPlatformType pPlatformType, bool pIsRevert)
	{
		for (int i = aPlatformList.Count - 1; i > 0 && aPlatformList[i].aHeightY >= pMinCoordY; i--)
		{
			if (aPlatformList[i].aHeightY > pMaxCoordY)
			{
				continue;
			}
			if (pIsRevert)
			{
				aPlatformList[i].RevertType();
			}
			else
			{
				aPlatformList[i].ChangeType(pPlatformType);
			}
			if (aOnChangeToSpringDelegate != null)
			{
				aOnChangeToSpringDelegate(aPlatformList[i]);
			}
		}
	}

	private void _SelectNextSpecs()
	{
		aNextPlatformSpec = _FindSpec(JumpMapPlatformSpecTable.get.aSpecs, aNextPlatformHeight, pSpec => pSpec.aHeight);
		aNextMovingPlatformSpec = _FindSpec(JumpMapMovingPlatformSpecTable.get.aSpecs, aNextPlatformHeight, pSpec => pSpec.aHeight);
		aNextPlatformSpeedScale = GameConfig.get.aStartSpeedScale * aNextPlatformSpec.aSpeedScaleCorrection / 1000;
	}

	private void _ConstructBlocks(int pLayerIdx, int pMaxCoordY)
	{
		List<JumpMapBlock> lBlockList = aBlockLists[pLayerIdx];
		while (true)
		{
			int lHeightY = 0;
			if (lBlockList.Count > 0)
			{
				JumpMapBlock lLastBlock = lBlockList[lBlockList.Count - 1];
				lHeightY = lLastBlock.aHeightY + lLastBlock.aBlockSpec.aBlockHeight;
				if (lHeightY > pMaxCoordY)
				{
					return;
				}
			}
			JumpMapBlockLayerSpec lLayerSpec = _FindSpec(JumpMapEnvironmentSpecTable.get.aSpecs, lHeightY, pSpec => pSpec.aHeight).aBlockSpecTable.aLayerSpecs[pLayerIdx];
			JumpMapBlockSpec lBlockSpec = lBlockList.Count == 0 ? lLayerSpec.aGroundBlockSpec : lLayerSpec.GetRandomBlockSpec(mBlockRandom);
			if (lBlockSpec == null || lBlockSpec.aBlockHeight <= 0)
			{
				return;
			}
			lBlockList.Add(new JumpMapBlock(lHeightY, lBlockSpec));
		}
	}

	// 높이 구간: pHeightY 이하에서 시작하는 마지막 행 (행은 높이 오름차순)
	private static T _FindSpec<T>(T[] pSpecs, int pHeightY, System.Func<T, int> pGetHeight)
	{
		int lIdx = 0;
		while (lIdx + 1 < pSpecs.Length && pGetHeight(pSpecs[lIdx + 1]) <= pHeightY)
		{
			lIdx++;
		}
		return pSpecs[lIdx];
	}
}
