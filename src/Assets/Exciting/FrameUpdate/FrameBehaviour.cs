/*
 * Frame-updated behaviour that also registers itself with a FrameUpdater. GenerateFrameObjectGuid
 * takes an object id and a frame slice index from the updater. ResetFrameObjectGuid hands the
 * slice index back and clears the id. RepeatUpdate schedules this object's OnFrameUpdate on layer
 * 0 through the base class.
 */
using UnityEngine;

public abstract class FrameBehaviour : FrameUpdateBehaviour, IFrameObject, IGuidObject
{
    //----------------------------------------------------------------------
    public uint vGuid = 0;
    /// <summary>
    /// Exposed through aTaskCount for outside code to read and set; nothing in this class changes
    /// it.
    /// </summary>
    public int vTaskCount = 0;
    //----------------------------------------------------------------------
    private int mUpdateFrameSliceIdx;
    //----------------------------------------------------------------------
    public uint aGuid
    {
        get
        {
            return vGuid;
        }
    }

    public int aUpdateFrameSliceIdx
    {
        get
        {
            return mUpdateFrameSliceIdx;
        }
    }

    public int aTaskCount
    {
        get
        {
            return vTaskCount;
        }
        set
        {
            vTaskCount = value;
        }
    }
    //----------------------------------------------------------------------
    public void GenerateFrameObjectGuid(FrameUpdater pFrameUpdater)
    {
        vGuid = pFrameUpdater.GenerateObjectGuid();
        mUpdateFrameSliceIdx = pFrameUpdater.GenerateFrameSliceIdx();
    }

    public void ResetFrameObjectGuid(FrameUpdater pFrameUpdater)
    {
        // Only the updater is told the slice index is free; mUpdateFrameSliceIdx itself keeps its
        // old value.
        pFrameUpdater.DeleteFrameSliceIdx(mUpdateFrameSliceIdx);
        vGuid = 0;
    }

    public void RepeatUpdate(FrameUpdater pRepeatUpdater)
    {
        RepeatUpdate(this, pRepeatUpdater, FrameUpdateLayer.Layer0);
    }

    /// <summary>
    /// Unlike ResetFrameObjectGuid, this clears only the id and leaves the slice index registered
    /// with the updater.
    /// </summary>
    public void ResetGuid()
    {
        vGuid = 0;
    }
    //----------------------------------------------------------------------
}
