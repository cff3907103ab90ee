/*
 * Places ranking panels on stage platforms as the map scrolls. Two cursors walk the ranking
 * entries by scroll index, which runs in reverse of data order. Init puts both cursors at the
 * player's entry. Each UpdateScroll call lets the upper cursor take at most one entry whose jump
 * height is below the scroll top, making a panel only for rank 1 or 5, and lets the lower cursor
 * drop at most one panel below the scroll bottom. Panels between the cursors step from Show to
 * Open to Close, and dropped panels wait on a stack for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageMapRankingPanelManager : MonoBehaviour
{
	public StageMap				vMap;					// 맵

	public StageMapRankingPanel	vRankingPanelPrefab;	// 랭킹 패널 프리팹
	public float				vPanelOpenOffset	= -0.1f;// 패널 갱신 오픈 오프셋
	public float				vPanelCloseOffset	= 0.1f;	// 패널 갱신 클로즈 오프셋
	public float				vPanelZ				= 0.05f;

	GameRankingData[]	mGameRankingDatas;		// 랭킹 정보 리스트
	int					mPlayerDataIdx;			// 플레이어 랭킹 정보 위치
	int					mScrollUpCursorIdx;		// 스크롤 위 부분 커서
	GameRankingData		mScrollUpGameRankingData;
	int					mScrollUpJumpHeightY;
	int					mScrollDownCursorIdx;	// 스크롤 아래 부분 커서
	GameRankingData		mScrollDownGameRankingData;
	int					mScrollDownJumpHeightY;

	int					mPanelOpenOffset;
	int					mPanelCloseOffset;

	bool				mIsNewRecord;

	Stack<StageMapRankingPanel>	mRankingPanelPoolingStack;
	StageMapRankingPanel[]		mRankingPanels;

	public Transform	aTransform	{ get; private set; }

	void Awake()
	{
		if (vMap == null) {
			Debug.Log("vMap is empty - " + this);
		}

		if (vRankingPanelPrefab == null) {
			Debug.LogError("vRankingPanelPrefab is empty - " + this);
		}

		aTransform					= transform;

		// Offsets are scaled by 1000 and truncated so they can be added to the integer scroll
		// heights; the defaults give -100 and 100.
		mPanelOpenOffset			= (int)(vPanelOpenOffset * 1000f);
		mPanelCloseOffset			= (int)(vPanelCloseOffset * 1000f);

		mRankingPanelPoolingStack	= new Stack<StageMapRankingPanel>();
	}

	// 초기화
	public void Init(GameRankingData[] pGameRankingDatas, int pPlayerDataIdx)
	{
		mGameRankingDatas			= pGameRankingDatas;
		mPlayerDataIdx				= pPlayerDataIdx;
		// One slot per entry, indexed by scroll index, holding that entry's panel or null.
		mRankingPanels				= new StageMapRankingPanel[mGameRankingDatas.Length];

		// -----------------------
		// 스크롤 위 부분 초기화
		// -----------------------
		mScrollUpCursorIdx			= _GetScrollIdx(mPlayerDataIdx);
		// Example: with 10 entries and player index 3, the scroll index is 6, which maps back to
		// data index 3.
		mScrollUpGameRankingData	= mGameRankingDatas[_GetRankingDataIdx(mScrollUpCursorIdx)];

		// If the player's entry has no best height, start at the next scroll index instead, if one
		// exists.
		if (mScrollUpGameRankingData.aRecord.aBestHeight <= 0 && mScrollUpCursorIdx + 1 < mGameRankingDatas.Length) {
			++mScrollUpCursorIdx;
			mScrollUpGameRankingData	= mGameRankingDatas[_GetRankingDataIdx(mScrollUpCursorIdx)];
		}

		mScrollUpJumpHeightY		= GameConfig.get.GetJumpHeight(mScrollUpGameRankingData.aRecord.aBestHeight);

		// -----------------------
		// 스크롤 아래 부분 초기화
		// -----------------------
		mScrollDownCursorIdx		= mScrollUpCursorIdx;
		// The lower cursor starts on the same entry, so nothing is removed until the upper cursor
		// has moved past it.
		mScrollDownGameRankingData	= mScrollUpGameRankingData;
		mScrollDownJumpHeightY		= mScrollUpJumpHeightY;

		mIsNewRecord				= false;
	}

	// 스크롤 갱신
	public void UpdateScroll(int pScrollHeightMin, int pScrollHeightMax)
	{
		// ---------------
		// 스크롤 위 부분
		// ---------------
		if (mScrollUpGameRankingData != null && mScrollUpJumpHeightY < pScrollHeightMax) {
			// 랭킹이 1이거나 5일떄만 생성
			if (mScrollUpGameRankingData.aRanking == 1 || mScrollUpGameRankingData.aRanking == 5) {
				// The panel sits on the highest jump-map platform for this entry's height, found
				// in the platform list by that platform's index.
				JumpMapPlatform		tJumpPlatform	= vMap.aJumpMap.SearchHighestPlatform(mScrollUpJumpHeightY);

				StageMapPlatform	tStageMapPlatform	= vMap.aPlatformList[tJumpPlatform.aIdx];

				StageMapRankingPanel	tRankingPanel		= _CreateRankingPanel();

				mRankingPanels[mScrollUpCursorIdx]			= tRankingPanel;

				tRankingPanel.UpdateInfo(mScrollUpGameRankingData);
				tRankingPanel.vBottomPlatform				= tStageMapPlatform;
				if (tStageMapPlatform != null) {
					tRankingPanel.aTransform.parent			= tStageMapPlatform.aLinkObjectRoot;
				}
				tRankingPanel.SetState(StageMapRankingPanel.PanelState.Show);
			}

			// The cursor advances whether or not a panel was made.
			++mScrollUpCursorIdx;

			if (mScrollUpCursorIdx < mGameRankingDatas.Length) {
				mScrollUpGameRankingData	= mGameRankingDatas[_GetRankingDataIdx(mScrollUpCursorIdx)];
				mScrollUpJumpHeightY		= GameConfig.get.GetJumpHeight(mScrollUpGameRankingData.aRecord.aBestHeight);
			}
			else {
				// A null entry stops the upper cursor until Init runs again.
				mScrollUpGameRankingData	= null;
			}
		}

		// -----------------
		// 스크롤 아래 부분
		// -----------------
		if (mScrollDownGameRankingData != null && mScrollDownCursorIdx < mScrollUpCursorIdx && mScrollDownJumpHeightY < pScrollHeightMin) {
			StageMapRankingPanel	tRankingPanel	= mRankingPanels[mScrollDownCursorIdx];

			if (tRankingPanel != null) {
				tRankingPanel.vBottomPlatform	= null;
				// Reparent to the manager before hiding so the panel stops following its platform.
				tRankingPanel.aTransform.parent	= aTransform;

				tRankingPanel.SetState(StageMapRankingPanel.PanelState.Hide);
				_DestroyRankingPanel(tRankingPanel);

				mRankingPanels[mScrollDownCursorIdx]	= null;
			}

			++mScrollDownCursorIdx;

			// At the end the lower data is left as it is; the check against the upper cursor keeps
			// this block from running again.
			if (mScrollDownCursorIdx < mGameRankingDatas.Length) {
				mScrollDownGameRankingData	= mGameRankingDatas[_GetRankingDataIdx(mScrollDownCursorIdx)];
				mScrollDownJumpHeightY		= GameConfig.get.GetJumpHeight(mScrollDownGameRankingData.aRecord.aBestHeight);
			}
		}

		for (int i = mScrollDownCursorIdx; i < mScrollUpCursorIdx; ++i) {
			if (mRankingPanels[i] == null) {
				continue;
			}

			switch (mRankingPanels[i].aPanelState) {
				case StageMapRankingPanel.PanelState.Show:
				{
					// Open once below the scroll top plus the open offset, which is 100 below the
					// top by default.
					if (mRankingPanels[i].aJumpHeightY < pScrollHeightMax + mPanelOpenOffset) {
						mRankingPanels[i].SetState(StageMapRankingPanel.PanelState.Open);
					}
					break;
				}
				case StageMapRankingPanel.PanelState.Open:
				{
					// Close once below the scroll bottom plus the close offset, which is 100 above
					// the bottom by default.
					if (mRankingPanels[i].aJumpHeightY < pScrollHeightMin + mPanelCloseOffset) {
						mRankingPanels[i].SetState(StageMapRankingPanel.PanelState.Close);

						// The new-record notice shows on the first close after Init, and only
						// once.
						if (mIsNewRecord == false) {
							mIsNewRecord	= true;
							if (vMap.vStage.aControlPlayer != null) {
								vMap.vStage.aControlPlayer.aHud.ShowNewRecord();
							}
						}
					}
					break;
				}
			}
		}
	}

	StageMapRankingPanel _CreateRankingPanel()
	{
		StageMapRankingPanel	tRankingPanel;

		// Only fresh instances need their manager set; pooled panels got it when they were
		// created.
		if (mRankingPanelPoolingStack.Count <= 0) {
			tRankingPanel			= ResourceUtil.InstantiateComponentObject<StageMapRankingPanel>(vRankingPanelPrefab);
			tRankingPanel.vManager	= this;
		}
		else {
			tRankingPanel			= mRankingPanelPoolingStack.Pop();
			tRankingPanel.gameObject.SetActive(true);
		}

		return tRankingPanel;
	}

	void _DestroyRankingPanel(StageMapRankingPanel pRankingPanel)
	{
		pRankingPanel.gameObject.SetActive(false);
		mRankingPanelPoolingStack.Push(pRankingPanel);
	}

	int _GetScrollIdx(int pDataIdx)
	{
		// With 5 entries, data index 0 is scroll index 4.
		return mGameRankingDatas.Length - pDataIdx - 1;
	}

	int _GetRankingDataIdx(int pScrollIdx)
	{
		// Same formula as _GetScrollIdx, so each undoes the other.
		return mGameRankingDatas.Length - pScrollIdx - 1;
	}
}
