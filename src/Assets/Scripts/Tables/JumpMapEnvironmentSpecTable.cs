/*
 * Describes one environment entry: its index, its height, the block table it draws from, and a
 * fixed array of three event weights.
 */
using UnityEngine;
using DALTETEC.Table;

public class JumpMapEnvironmentSpec
{
    public int aIdx
    {
        get;
        internal set;
    }

    public int aHeight
    {
        get;
        internal set;
    }

    public JumpMapBlockSpecTable aBlockSpecTable
    {
        get;
        internal set;
    }

    public int[] aEventRatios
    {
        get;
        internal set;
    }

    public const int cEventCount = 3;

    internal int[] mEventRatioSums;

    public JumpMapEnvironmentSpec()
    {
        aEventRatios = new int[cEventCount];
        // The running-sum array gets the same cEventCount slots as aEventRatios, so the two stay
        // index-aligned.
        mEventRatioSums = new int[cEventCount];
    }

    public override string ToString()
    {
        return string.Format("JumpMapEnvironmentSpec<[{0}] aHeight={1} aBlockSpecTable={2}>", aIdx, aHeight, aBlockSpecTable.aName);
    }

    internal static void _SetUpStaticProperty()
    {
    }
}
