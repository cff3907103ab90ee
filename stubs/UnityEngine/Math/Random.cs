// Stand-in for UnityEngine's math types (Unity is not available here): only the members the game calls.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random sGenerator = new System.Random();

        // [min, max) for ints: max is never returned unless min == max; with min > max the range is (max, min].
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            long lSpan = (long)max - min;
            long lOffset;
            lock (sGenerator) lOffset = sGenerator.NextInt64(System.Math.Abs(lSpan));
            return (int)(lSpan > 0 ? min + lOffset : min - lOffset);
        }

        // [min, max] for floats, both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;

        public static float value
        {
            get { lock (sGenerator) return sGenerator.Next(0x1000001) / (float)0x1000000; }
        }
    }
}
