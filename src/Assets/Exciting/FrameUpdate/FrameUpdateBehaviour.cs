/*
 * Base class that keeps at most one repeating FrameUpdater task per behaviour. RepeatUpdate stores
 * the frame object and updater, cancels any task it already owns, and schedules OnFrameUpdate
 * again. StopUpdate cancels the task and forgets it. Subclasses put their per-frame work in
 * OnFrameUpdate.
 */
using UnityEngine;

public abstract class FrameUpdateBehaviour : MonoBehaviour
{
    //----------------------------------------------------------------------
    private IFrameObject mFrameObject;
    private FrameUpdater mFrameUpdater;
    private FrameTask mOnFrameUpdateTask;
    //----------------------------------------------------------------------
    public IFrameObject aFrameObject
    {
        get
        {
            return mFrameObject;
        }
    }

    public FrameUpdater aFrameUpdater
    {
        get
        {
            return mFrameUpdater;
        }
    }
    //----------------------------------------------------------------------
    public void RepeatUpdate(IFrameObject pFrameObject, FrameUpdater pFrameUpdater, FrameUpdateLayer pFrameUpdateLayer)
    {
        mFrameObject = pFrameObject;

        mFrameUpdater = pFrameUpdater;

        // Cancelling first means a second RepeatUpdate call replaces the schedule instead of
        // adding another callback.
        if (mOnFrameUpdateTask != null)
        {
            mOnFrameUpdateTask.Cancel();
        }

        mOnFrameUpdateTask = pFrameUpdater.RepeatTask(pFrameObject, OnFrameUpdate, pFrameUpdateLayer);
    }

    public void StopUpdate()
    {
        if (mOnFrameUpdateTask == null)
        {
            return;
        }

        mOnFrameUpdateTask.Cancel();

        // Clearing the reference makes a later StopUpdate return early instead of cancelling
        // again.
        mOnFrameUpdateTask = null;
    }

    /// <summary>
    /// Called by the scheduled task with the task and a frame delta. The base version does nothing.
    /// </summary>
    public virtual void OnFrameUpdate(FrameTask pTask, int pFrameDelta)
    {

    }
    //----------------------------------------------------------------------
}
