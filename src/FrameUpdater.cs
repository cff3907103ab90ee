/*
 * Drives a fixed-step frame loop that is split into slices, spreads per-object work across those
 * slices, and runs two kinds of pooled tasks on them. UpdateFrameDelta turns elapsed time into
 * slice steps, while UpdateFrame runs a whole frame at once. Both call _UpdateFrameSlice for each
 * slice and _UpdateFrameIdx after the last slice. Repeat tasks run every frame in their object's
 * slice, while reservation tasks wait in a ring of frame slots and run once after their delay.
 * Finished and orphaned tasks return to a shared pool that RepeatTask and ReserveTask reuse.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrameUpdater {
	uint mObjectGuidGenerator;
	uint mTaskGuidGenerator;

	int mFrameDelta;
	int mFrameSliceCount;
	/// <summary>
	/// Integer division drops the remainder. With a delta of 100 and 3 slices, each slice takes 33,
	/// so UpdateFrameDelta finishes a frame every 99 units of time.
	/// </summary>
	int mFrameSliceDelta;
	int mTaskFrameRange;
	float mFramePerSecond;

	/// <summary>
	/// Added before dividing by mFrameDelta so the division rounds up.
	/// </summary>
	int mFrameDeltaMinusOne;

	bool mIsRequestStopUpdate;
	bool mIsStopped;

	/// <summary>
	/// Time accumulated but not yet consumed by slice steps. When UpdateFrameDelta returns after
	/// stepping, it is either below mFrameSliceDelta or cleared.
	/// </summary>
	int mFrameTimer;

	int mFrameSliceIdx;
	int mFrameIdx;
	int mElapsedTime;

	/// <summary>
	/// Counts how many items GenerateFrameSliceIdx has assigned to each slice, less those released
	/// through DeleteFrameSliceIdx.
	/// </summary>
	int[] mFrameSlotItemCounts;

	// task system
	Queue<FrameTask> mFrameTaskPoolingQueue;

	LinkedList<FrameTask>[] mRepeatTaskLists;
	/// <summary>
	/// Repeat tasks wait here until the next slice update moves them into the list for their
	/// object's slice.
	/// </summary>
	Queue<FrameTask> mRepeatTaskAddQueue; // used for safe add proc

	int mReservationTaskFrameIdxRange;
	/// <summary>
	/// A ring indexed by [frame slot][slice]. mCurrentReservationTaskSlotIdx marks the slot due
	/// this frame, and a task due n frames ahead sits n slots further on, wrapping around.
	/// </summary>
	ReservationTaskSlot[][] mReservationTaskSlots;
	int mCurrentReservationTaskSlotIdx;

	class ReservationTaskSlot {
		internal Queue<FrameTask> mFrameTaskQueue;
		internal ReservationTaskSlot() {
			mFrameTaskQueue = new Queue<FrameTask>();
		}
	}

	// calculation
	FrameUpdaterStatistics mStatistics;


	public FrameUpdater(int pFrameDelta, int pFrameSliceCount, int pTaskFrameRange) {
		mFrameDelta = pFrameDelta;
		mFrameSliceCount = pFrameSliceCount;
		mFrameSliceDelta = pFrameDelta / pFrameSliceCount;
		mTaskFrameRange = pTaskFrameRange;
		mFramePerSecond = 1000.0f / (float)mFrameDelta;

		mFrameDeltaMinusOne = mFrameDelta - 1;

		// init stuff about tasks	
		mRepeatTaskLists = new LinkedList<FrameTask>[mFrameSliceCount];
		mRepeatTaskAddQueue = new Queue<FrameTask>();
		for (int i = 0; i < mFrameSliceCount; ++i) {
			mRepeatTaskLists[i] = new LinkedList<FrameTask>();
		}
		mFrameSlotItemCounts = new int[mFrameSliceCount];
		mFrameTaskPoolingQueue = new Queue<FrameTask>();

		// Computes the ceiling of (mTaskFrameRange + mFrameDelta) / mFrameDelta. A delta of 100
		// and a range of 1000 give 11 slots, one more than the 10 frames the longest single hop
		// can span, so a hop never lands back on the current slot.
		mReservationTaskFrameIdxRange = (mTaskFrameRange + mFrameDelta + mFrameDeltaMinusOne) / mFrameDelta;
		
		mReservationTaskSlots = new ReservationTaskSlot[mReservationTaskFrameIdxRange][];
		for (int lIdx = 0; lIdx < mReservationTaskFrameIdxRange; ++lIdx) {
			mReservationTaskSlots[lIdx] = new ReservationTaskSlot[mFrameSliceCount];
			for (int j = 0; j < mFrameSliceCount; ++j) {
				mReservationTaskSlots[lIdx][j] = new ReservationTaskSlot();
			}	
		}
		mStatistics = new FrameUpdaterStatistics();

		_CommonReset();
	}
	public int aFrameDelta { get { return mFrameDelta; } }
	public int aFrameSliceCount { get { return mFrameSliceCount; } }
	public int aTaskFrameRange { get { return mTaskFrameRange; } }
	public float aFramePerSecond { get { return mFramePerSecond; } }
	public bool aIsStopped { get { return mIsStopped; } }
	public int aFrameIdx { get { return mFrameIdx; } }
	public int aElapsedTime { get { return mElapsedTime; } }

	public delegate void OnFrameChangeDelegate(int pFrameIdx);
	public OnFrameChangeDelegate aOnFrameChangeDelegate { get; set; }
	public delegate void OnFrameSliceChangeDelegate(int pFrameIdx, int pFrameSliceIdx, int pFrameDelta);
	public OnFrameSliceChangeDelegate aOnFrameSliceChangeDelegate { get; set; }

	public LinkedList<FrameTask>[] aRepeatTaskList { get { return mRepeatTaskLists; } }
	public FrameUpdaterStatistics aStatistics { get { return mStatistics; } }

	void _CommonReset() {
		mObjectGuidGenerator = 0;
		mTaskGuidGenerator = 0;
		
		mIsRequestStopUpdate = false;
		mIsStopped = false;

		mFrameTimer = 0;

		mFrameSliceIdx = 0;
		mFrameIdx = 0;

		for (int i = 0; i < mFrameSliceCount; ++i) {
			mFrameSlotItemCounts[i] = 0;
		}
		mElapsedTime = 0;

		mCurrentReservationTaskSlotIdx = 0;
		
		mStatistics.Reset();
	}
	/// <summary>
	/// Besides resetting counters, returns every queued, listed and reserved task to the pool and
	/// drops both callbacks. A listed or reserved task whose object is still linked is logged as an
	/// error and cancelled first.
	/// </summary>
	public void Reset() {
		_CommonReset();

		while (mRepeatTaskAddQueue.Count > 0) {
			FrameTask lRepeatTask = mRepeatTaskAddQueue.Dequeue();
			lRepeatTask.Cancel();
			mFrameTaskPoolingQueue.Enqueue(lRepeatTask);
		}

		for (int i = 0; i < mFrameSliceCount; ++i) {
			LinkedList<FrameTask> lRepeatTaskList = mRepeatTaskLists[i];
			while (lRepeatTaskList.First != null){
				FrameTask lRepeatTask = lRepeatTaskList.First.Value;
				lRepeatTaskList.RemoveFirst();
				if (lRepeatTask.mObjectLink.Get() != null) {
					Debug.LogError("lRepeatTask.mObjectLink.Get()=" + lRepeatTask.mObjectLink.Get());
					lRepeatTask.Cancel();
				}
				mFrameTaskPoolingQueue.Enqueue(lRepeatTask);
			}
	
			for (int j = 0; j < mReservationTaskFrameIdxRange; ++j) {
				Queue<FrameTask> lReservationTaskQueue = mReservationTaskSlots[j][i].mFrameTaskQueue;
				while (lReservationTaskQueue.Count > 0) {
					FrameTask lReservationTask = lReservationTaskQueue.Dequeue();
					if (lReservationTask.mObjectLink.Get() != null) {
						Debug.LogError("lFrameTask.mObjectLink.Get()=" + lReservationTask.mObjectLink.Get());
						lReservationTask.Cancel();
					}
					mFrameTaskPoolingQueue.Enqueue(lReservationTask);
				}
			}
		}
		
		aOnFrameChangeDelegate = null;
		aOnFrameSliceChangeDelegate = null;
	}

	/// <summary>
	/// Adds pFrameDelta to the timer and runs one slice per mFrameSliceDelta of accumulated time.
	/// With a delta of 100, 4 slices and an input of 60, two slices run and 10 is carried over to
	/// the next call.
	/// </summary>
	public void UpdateFrameDelta(int pFrameDelta, int pFrameIdxUpdateLimit) {
		if (mIsStopped) return;
		// While the limit is reached at a frame boundary, no time is banked, so time that passes
		// while held there is discarded rather than replayed later.
		if (mFrameSliceIdx == 0 && mFrameIdx >= pFrameIdxUpdateLimit) {
			mFrameTimer = 0;
			return;
		}
		mFrameTimer += pFrameDelta;
		while (mFrameTimer >= mFrameSliceDelta) {
			{
				_UpdateFrameSlice(mFrameSliceIdx);

				mFrameTimer -= mFrameSliceDelta;
				++mFrameSliceIdx;
				// After the last slice the frame index advances, unless a stop was requested; in
				// that case the updater stops at this boundary without advancing.
				if (mFrameSliceIdx == mFrameSliceCount) {
					if (!mIsRequestStopUpdate) {
						_UpdateFrameIdx();
					} 
					else {
					 	mIsStopped = true;
					}
					mFrameSliceIdx = 0;
					// Leftover time is cleared on stopping or on reaching the limit, so a single
					// call never advances past pFrameIdxUpdateLimit.
					if (mIsStopped || mFrameIdx >= pFrameIdxUpdateLimit) {
						mFrameTimer = 0;
						break;
					}
				}
			}
		}
	}

	public void UpdateFrame() {
		// Unlike in UpdateFrameDelta, a pending stop request takes effect here at once, before any
		// slice runs.
		mIsStopped = mIsRequestStopUpdate;
		if (mIsStopped) return;
	
		for (int i = 0; i < mFrameSliceCount; ++i) {
			_UpdateFrameSlice(i);
		}
		_UpdateFrameIdx();
	}

	/// <summary>
	/// Passing true only requests a stop, which takes effect at the next frame boundary or the next
	/// UpdateFrame call. Passing false clears both the request and the stopped state.
	/// </summary>
	public void StopUpdate(bool pIsStopUpdate) {
		if (pIsStopUpdate) {
			mIsRequestStopUpdate = true;
		}
		else {
			mIsRequestStopUpdate = false;
			mIsStopped = false;
		}
	}

	public uint GenerateObjectGuid() {
		return ++mObjectGuidGenerator;
	}

	/// <summary>
	/// Picks the slice with the fewest assigned items, choosing the lowest index on a tie, and
	/// counts the new item there. For example, counts {2,1,1} give slice 1. Callers release the
	/// slot with DeleteFrameSliceIdx.
	/// </summary>
	public int GenerateFrameSliceIdx() {
		int lSelectedSlotIdx = 0;
		for (int i = 1; i < mFrameSliceCount; ++i) {
			if (mFrameSlotItemCounts[lSelectedSlotIdx] > mFrameSlotItemCounts[i]) {
				lSelectedSlotIdx = i;
			}
		}
		mFrameSlotItemCounts[lSelectedSlotIdx]++;
		return lSelectedSlotIdx;
	}
	public void DeleteFrameSliceIdx(int pFrameSliceIdx) {
		mFrameSlotItemCounts[pFrameSliceIdx]--;
	}
	
	/// <summary>
	/// The task is not listed yet. The next _UpdateFrameSlice call, for whichever slice, moves it
	/// into its object's slice list, so its first run may come in that same call or in a later
	/// slice.
	/// </summary>
	public FrameTask RepeatTask(IFrameObject pFrameObject, FrameTaskDelegate pRepeatTaskDelegate, FrameUpdateLayer pFrameUpdateLayer) {
		FrameTask lRepeatTask;
		
		if (mFrameTaskPoolingQueue.Count <= 0) {
			lRepeatTask = new FrameTask();
		}
		else {
			lRepeatTask = mFrameTaskPoolingQueue.Dequeue();
		}
		lRepeatTask.InitRepeat(pFrameObject, pRepeatTaskDelegate);
		lRepeatTask.mGuid = ++mTaskGuidGenerator;

		mRepeatTaskAddQueue.Enqueue(lRepeatTask);

		return lRepeatTask;
	}
	public FrameTask ReserveTask(IFrameObject pFrameObject, FrameTaskDelegate pReservationTaskDelegate, int pReservationDelay) {                             
		FrameTask lReservationTask;		
		if (mFrameTaskPoolingQueue.Count <= 0) {
			lReservationTask = new FrameTask();
		}
		else {
			lReservationTask = mFrameTaskPoolingQueue.Dequeue();
		}
		
		lReservationTask.mGuid = ++mTaskGuidGenerator;
	
		lReservationTask.InitReservation(pFrameObject, pReservationTaskDelegate, pReservationDelay);
		// The task is queued under its object's own slice, so it runs when that slice is updated.
		_AddReservationTask(lReservationTask, pFrameObject.aUpdateFrameSliceIdx);
		

		return lReservationTask;
	}
	/// <summary>
	/// Schedules at most mTaskFrameRange of the delay per hop and keeps the rest in
	/// mReservationDelay, and _UpdateFrameSlice re-adds the task until nothing remains. With a
	/// delta of 100, a range of 1000 and a delay of 2500, the hops are 10, 10 and 5 frames, 25 in
	/// total.
	/// </summary>
	void _AddReservationTask(FrameTask pReservationTask, int pFrameSliceIdx) {
		int lReservationDelay = pReservationTask.mReservationDelay;
		if (lReservationDelay > mTaskFrameRange) {
			lReservationDelay = mTaskFrameRange;
			pReservationTask.mReservationDelay -= mTaskFrameRange;
		}
		else {
			pReservationTask.mReservationDelay = 0;
		}

		int lReservationTaskFrameIdx;
		if (lReservationDelay > 0) {
			// Rounds up to whole frames, so a delay of 250 gives 3. A zero or negative delay goes
			// to the next frame.
			lReservationTaskFrameIdx = (lReservationDelay + mFrameDeltaMinusOne) / mFrameDelta;
		}
		else {
			lReservationTaskFrameIdx = 1;
		}
		ReservationTaskSlot lReservationTaskSlot = mReservationTaskSlots[(mCurrentReservationTaskSlotIdx + lReservationTaskFrameIdx) % mReservationTaskFrameIdxRange][pFrameSliceIdx];

		lReservationTaskSlot.mFrameTaskQueue.Enqueue(pReservationTask);
	}
	void _UpdateFrameSlice(int pFrameSliceIdx) {
		LinkedList<FrameTask> lRepeatFrameTaskList = mRepeatTaskLists[pFrameSliceIdx];
		
		// Pending repeat tasks are drained on every slice call. A task whose object link is
		// already null is dropped here rather than listed.
		while (mRepeatTaskAddQueue.Count > 0) {
			FrameTask lRepeatFrameTask = mRepeatTaskAddQueue.Dequeue();
			if (lRepeatFrameTask.mObjectLink.Get() != null) {
				mRepeatTaskLists[lRepeatFrameTask.mObjectLink.Get().aUpdateFrameSliceIdx].AddLast(lRepeatFrameTask.mUpdateNode);
			}
		} 
		
		LinkedListNode<FrameTask> lRepeatFrameTaskNode = lRepeatFrameTaskList.First;
		while (lRepeatFrameTaskNode != null) {
			FrameTask lRepeatFrameTask = lRepeatFrameTaskNode.Value;
			
			// The next node is taken before the delegate runs or the node is removed, so removing
			// the current node doesn't break the walk.
			lRepeatFrameTaskNode = lRepeatFrameTaskNode.Next;
			if (lRepeatFrameTask.mObjectLink.Get() != null) {
				// Repeat delegates receive the whole frame delta, not the slice delta.
				lRepeatFrameTask.mTaskDelegate(lRepeatFrameTask, mFrameDelta);
				mStatistics.IncrementRepeatTaskUpdateCount();
			}
			else {
				lRepeatFrameTaskList.Remove(lRepeatFrameTask.mUpdateNode);
				mFrameTaskPoolingQueue.Enqueue(lRepeatFrameTask);
			}
		}

		// Only this slice's column of the current frame slot is processed. The slot index advances
		// only in _UpdateFrameIdx, so every slice of a frame uses the same slot.
		Queue<FrameTask> lReservationTaskQueue = mReservationTaskSlots[mCurrentReservationTaskSlotIdx][pFrameSliceIdx].mFrameTaskQueue;
		while (lReservationTaskQueue.Count > 0) {
			FrameTask lReservationTask = lReservationTaskQueue.Dequeue();
		
			if (lReservationTask.mObjectLink.Get() != null) {
				if (lReservationTask.mReservationDelay <= 0) {
					// The object's task count drops before the delegate runs. The delegate
					// receives the negated remaining delay, which _AddReservationTask has left at
					// zero.
					lReservationTask.mObjectLink.Get().aTaskCount--;
					lReservationTask.mTaskDelegate(lReservationTask, -(lReservationTask.mReservationDelay));
					mStatistics.IncrementReservationTaskUpdateCount();
					lReservationTask.Cancel();
					mFrameTaskPoolingQueue.Enqueue(lReservationTask);
				}
				else {
					// A re-add lands at least one slot ahead and never on the current slot, so
					// this loop ends.
					_AddReservationTask(lReservationTask, pFrameSliceIdx);
				}
			} 
			else {
				mFrameTaskPoolingQueue.Enqueue(lReservationTask);
			}
		}
		
		if (aOnFrameSliceChangeDelegate != null) {
			aOnFrameSliceChangeDelegate(mFrameIdx, pFrameSliceIdx, mFrameDelta);
		}
	}

	void _UpdateFrameIdx() {
		++mFrameIdx;
		mElapsedTime += mFrameDelta;

		// Advances the ring one slot per frame, matching the frame offsets computed in
		// _AddReservationTask.
		mCurrentReservationTaskSlotIdx = (mCurrentReservationTaskSlotIdx + 1) % mReservationTaskFrameIdxRange;

		if (aOnFrameChangeDelegate != null) {
			aOnFrameChangeDelegate(mFrameIdx);	
		}
	}
}
