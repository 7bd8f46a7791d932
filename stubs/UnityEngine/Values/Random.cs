// Stand-in for Unity's engine core (UnityEngine.CoreModule): Random, one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        // In [0, 1], both ends included, as in Unity.
        public static float value => (float)(Generator.Next(0, 16777217) / 16777216.0);

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // The upper end is excluded; equal ends give the lower one.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return Generator.Next(minInclusive, maxExclusive);
            }
            if (minInclusive > maxExclusive)
            {
                return Generator.Next(maxExclusive + 1, minInclusive + 1);
            }
            return minInclusive;
        }
    }
}
