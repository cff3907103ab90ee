/*
 * Streams one layer's scroll objects in and out as a vertical window moves, using callbacks for
 * height range, presence, creation and destruction. After Init, each UpdateScroll compares the new
 * bounds with the previous ones and walks two indices. mIdxMin trails the objects lying wholly
 * below the window, and mIdxMax leads up to the last object whose bottom is at or under the window
 * top. Each walk stops at the first object that fails its test, so objects must be ordered by
 * height along their index.
 */
using UnityEngine;



public class StageMapLoadingCursor
{
	OnGetScrollObjectHeightDelegate mOnGetScrollObjectMinHeightDelegate;
	OnGetScrollObjectHeightDelegate mOnGetScrollObjectMaxHeightDelegate;
	OnCheckScrollObjectListDelegate mOnCheckScrollObjectListDelegate;
	OnCreateScrollObjectDelegate mOnCreateScrollObjectDelegate;
	OnDestroyScrollObjectDelegate mOnDestroyScrollObjectDelegate;

	int mLayerIdx;
	int mIdxMin;
	int mIdxMax;
	int mHeightMin;
	int mHeightMax;



	public StageMapLoadingCursor(
		OnGetScrollObjectHeightDelegate pOnGetScrollObjectMinHeightDelegate,
		OnGetScrollObjectHeightDelegate pOnGetScrollObjectMaxHeightDelegate,
		OnCheckScrollObjectListDelegate pOnCheckScrollObjectListDelegate, 
		OnCreateScrollObjectDelegate pOnCreateScrollObjectDelegate,
		OnDestroyScrollObjectDelegate pOnDestroyScrollObjectDelegate)
	{
		mOnGetScrollObjectMinHeightDelegate = pOnGetScrollObjectMinHeightDelegate;
		mOnGetScrollObjectMaxHeightDelegate = pOnGetScrollObjectMaxHeightDelegate;
		mOnCheckScrollObjectListDelegate = pOnCheckScrollObjectListDelegate;
		mOnCreateScrollObjectDelegate = pOnCreateScrollObjectDelegate;
		mOnDestroyScrollObjectDelegate = pOnDestroyScrollObjectDelegate;
	}


	public void Init(int pLayerIdx)
	{
		mLayerIdx = pLayerIdx;

		mIdxMin = -1;
		mIdxMax = -1;
		// The int.MinValue bounds make the first UpdateScroll take both growing branches and scan
		// upward from index 0.
		mHeightMin = int.MinValue;
		mHeightMax = int.MinValue;
	}
	public void UpdateScroll(int pScrollHeightMin, int pScrollHeightMax, int pMaxObjectIdx)
	{
		// Example with objects 0 [0,100], 1 [100,200] and 2 [200,300] on a first call of (150,
		// 250, 2). Object 0 ends below 150, so mIdxMin becomes 0. The top walk skips creating
		// object 0, creates objects 1 and 2, and leaves mIdxMax at 2.
		if (mHeightMin < pScrollHeightMin) {
			while (mIdxMin < pMaxObjectIdx) {
				int lIdx = mIdxMin + 1;

				if (mOnGetScrollObjectMaxHeightDelegate(mLayerIdx, lIdx) < pScrollHeightMin) {
					if (mOnCheckScrollObjectListDelegate(mLayerIdx, lIdx)) {
						mOnDestroyScrollObjectDelegate(mLayerIdx, lIdx);
					}
					mIdxMin = lIdx;
				}
				else {
					break;
				}
			}
		}
		else if (mHeightMin > pScrollHeightMin) {
			while (0 <= mIdxMin) {
				if (mOnGetScrollObjectMaxHeightDelegate(mLayerIdx, mIdxMin) >= pScrollHeightMin) {
					// An object is created here only if it also starts at or below the window top.
					if (!mOnCheckScrollObjectListDelegate(mLayerIdx, mIdxMin) && mOnGetScrollObjectMinHeightDelegate(mLayerIdx, mIdxMin) <= pScrollHeightMax) {
						mOnCreateScrollObjectDelegate(mLayerIdx, mIdxMin);
					}

					mIdxMin -= 1;
				}
				else {
					break;
				}
			}
		}
		mHeightMin = pScrollHeightMin;

		if (mHeightMax > pScrollHeightMax) {
			while (0 <= mIdxMax) {
				// If the object count has dropped below mIdxMax, the walk stops without querying
				// that index.
				if (mIdxMax <= pMaxObjectIdx && mOnGetScrollObjectMinHeightDelegate(mLayerIdx, mIdxMax) > pScrollHeightMax) {
					if (mOnCheckScrollObjectListDelegate(mLayerIdx, mIdxMax)) {
						mOnDestroyScrollObjectDelegate(mLayerIdx, mIdxMax);
					}
					mIdxMax -= 1;
				}
				else {
					break;
				}
			}
		}
		else if (mHeightMax < pScrollHeightMax) {
			while (mIdxMax + 1 <= pMaxObjectIdx) {
				int lIdx = mIdxMax + 1;

				if (mOnGetScrollObjectMinHeightDelegate(mLayerIdx, lIdx) <= pScrollHeightMax) {
					if (!mOnCheckScrollObjectListDelegate(mLayerIdx, lIdx) && mOnGetScrollObjectMaxHeightDelegate(mLayerIdx, lIdx) >= pScrollHeightMin) {
						mOnCreateScrollObjectDelegate(mLayerIdx, lIdx);
					}

					mIdxMax = lIdx;
				} 
				else {
					break;
				}
			}
		}
		mHeightMax = pScrollHeightMax;
	}



	public delegate int OnGetScrollObjectHeightDelegate(int pLayerIdx, int pObjectIdx);
	public delegate bool OnCheckScrollObjectListDelegate(int pLayerIdx, int pObjectIdx);
	public delegate void OnCreateScrollObjectDelegate(int pLayerIdx, int pObjectIdx);
	public delegate void OnDestroyScrollObjectDelegate(int pLayerIdx, int pObjectIdx);
}
