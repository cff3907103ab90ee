using System.Collections.Generic;

public delegate void FrameTaskDelegate(FrameTask pTask, int pFrameDelta);

public class FrameTask
{
    //----------------------------------------------------------------------
    // 객체의 guid가 바뀌면(해제, 재사용) 끊어지는 링크
    internal struct ObjectLink
    {
        private IFrameObject mObject;
        private uint mGuid;

        public void Set(IFrameObject pObject)
        {
            mObject = pObject;
            mGuid = (pObject != null) ? pObject.aGuid : 0;
        }

        public IFrameObject Get()
        {
            return ((mObject != null) && (mObject.aGuid == mGuid)) ? mObject : null;
        }
    }
    //----------------------------------------------------------------------
    internal LinkedListNode<FrameTask> mUpdateNode;
    internal ObjectLink mObjectLink;
    internal FrameTaskDelegate mTaskDelegate;
    internal uint mGuid;
    internal int mReservationDelay;
    //----------------------------------------------------------------------
    public FrameTask()
    {
        mUpdateNode = new LinkedListNode<FrameTask>(this);
    }

    public void InitRepeat(IFrameObject pFrameObject, FrameTaskDelegate pTaskDelegate)
    {
        mObjectLink.Set(pFrameObject);
        mTaskDelegate = pTaskDelegate;
        mReservationDelay = 0;
    }

    public void InitReservation(IFrameObject pFrameObject, FrameTaskDelegate pTaskDelegate, int pReservationDelay)
    {
        mObjectLink.Set(pFrameObject);
        mTaskDelegate = pTaskDelegate;
        mReservationDelay = pReservationDelay;
        pFrameObject.aTaskCount++;
    }

    public void Cancel()
    {
        mObjectLink.Set(null);
        mTaskDelegate = null;
    }
    //----------------------------------------------------------------------
}
