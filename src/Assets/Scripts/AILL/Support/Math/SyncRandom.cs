/*
 * Generates a reproducible pseudo-random stream from sixteen 32-bit states and a rotating index.
 * Each Randomize method seeds these and snapshots them into aSeedStates and aSeedStateIdx, which
 * can be passed to RandomizeSync to replay the same sequence. Every helper draws through Generate,
 * so instances meant to match must make identical calls in identical order.
 */
using UnityEngine;

public class SyncRandom {
    public int[] aSeedStates { get; private set; }
    public int aSeedStateIdx { get; private set; }
    public const int cStateCount = 16;
    private uint[] mStates;
    int mStateIdx;

    public SyncRandom() {
        mStates = new uint[cStateCount];
    }

    public void Randomize() {
        for (int i = 0; i < cStateCount; i++) {
            mStates[i] = (uint)Random.Range(0, 10000);
        }
        mStateIdx = Random.Range(0, cStateCount);
        _SaveSeed();
    }

    /// <summary>
    /// pStates may hold up to 16 entries. A negative seed takes the index from Unity's Random;
    /// otherwise a seed of 37 gives index 37 % 16 = 5.
    /// </summary>
    public void RandomizeSync(int[] pStates, int pRandomSeed) {
        for (int i = 0; i < pStates.Length; i++) {
            mStates[i] = (uint)pStates[i];
        }
        if (pRandomSeed < 0) {
            mStateIdx = Random.Range(0, cStateCount);
        } else {
            mStateIdx = pRandomSeed % cStateCount;
        }
        _SaveSeed();
    }

    public void RandomizeStatic(int pRandomSeed) {
        for (int i = 0; i < mStates.Length; i++) {
            // States become 100, 200, … 1600, so only the index depends on the seed.
            mStates[i] = (uint)100 * ((uint)i + 1);
        }
        if (pRandomSeed < 0) {
            mStateIdx = Random.Range(0, cStateCount);
        } else {
            mStateIdx = pRandomSeed % cStateCount;
        }
        _SaveSeed();
    }

    public uint Generate() {
        uint z, y, x;
        x = mStates[mStateIdx];
        y = mStates[(mStateIdx + 13) & 15];
        // The & 15 masks and this shift by cStateCount both assume exactly 16 states.
        z = x ^ y ^ (x << cStateCount) ^ (y << 15);
        y = mStates[(mStateIdx + 9) & 15];
        y ^= (y >> 11);
        x = mStates[mStateIdx] = z ^ y;
        uint result = x ^ ((x << 5) & 0xda442d24U);
        mStateIdx = (mStateIdx + 15) & 15;
        x = mStates[mStateIdx];
        mStates[mStateIdx] = x ^ z ^ result ^ (x << 2) ^ (z << 18) ^ (y << 28);
        return mStates[mStateIdx];
    }

    public int Range(int pRange) {
        return (int)(Generate() % pRange);
    }

    public int Range(int pMin, int pMax) {
        if (pMax <= pMin)
            return pMin;
        // pMax is exclusive: Range(3, 7) gives Generate() % 4 + 3, so a value from 3 to 6.
        return (int)(Generate() % (pMax - pMin) + pMin);
    }

    public int NormalDistributionRange(int pMin, int pMax) {
        if (pMax <= pMin)
            return pMin;
        return (int)(Generate() % (pMax - pMin) + pMin);
    }

    #region Prob
    public bool CheckProb(int pProb) {
        // pProb is out of 10000, so 2500 passes a quarter of draws. A non-positive pProb returns
        // false without drawing, so it leaves the state unchanged.
        return (pProb > 0 && ((((Generate() % 10000) + 1) <= pProb) == true));
    }

    public bool CheckProb(int pPercentIntValue, int pProbRange) {
        return (pPercentIntValue > 0 && ((Generate() % pProbRange + 1) <= pPercentIntValue));
    }

    public int RandomIndex(int[] pProbs) {
        int sum = 0;
        for (int i = 0; i < pProbs.Length; i++) {
            sum += pProbs[i];
        }
        // For {1, 3}, r = 0 picks 0 and r = 1 to 3 pick 1; the sum must be positive.
        int r = Range(sum);
        for (int i = 0; i < pProbs.Length; i++) {
            if (r < pProbs[i]) return i;
            r -= pProbs[i];
        }
        return -1;
    }
    #endregion

    #region Shuffle
    public void RandomNotOverlap(int pMin, int pMax, out int[] pOutRandomIndex) {
        // Swaps each slot with a random one; (5, 8) shuffles {5, 6, 7}, and pMin > pMax still
        // counts upward from pMin.
        int size = Mathf.Abs(pMax - pMin);
        pOutRandomIndex = new int[size];
        for (int i = 0; i < size; i++)
            pOutRandomIndex[i] = i + pMin;
        for (int i = 0; i < size; i++) {
            int j = Range(0, size);
            var v = pOutRandomIndex[i];
            if (j == i)
                continue;
            pOutRandomIndex[i] = pOutRandomIndex[j];
            pOutRandomIndex[j] = v;
        }
    }
    #endregion

    #region Debug
    public void DebugState() {
    }

    void _SaveSeed() {
        aSeedStates = new int[cStateCount];
        for (int i = 0; i < cStateCount; i++) {
            aSeedStates[i] = (int)mStates[i];
        }
        aSeedStateIdx = mStateIdx;
    }
    #endregion
}
