public class FrameUpdaterStatistics
{
    //----------------------------------------------------------------------
    public int aRepeatTaskUpdateCount { get; private set; }
    public int aReservationTaskUpdateCount { get; private set; }
    //----------------------------------------------------------------------
    public void Reset()
    {
        aRepeatTaskUpdateCount = 0;
        aReservationTaskUpdateCount = 0;
    }

    public void IncrementRepeatTaskUpdateCount()
    {
        ++aRepeatTaskUpdateCount;
    }

    public void IncrementReservationTaskUpdateCount()
    {
        ++aReservationTaskUpdateCount;
    }
    //----------------------------------------------------------------------
}
