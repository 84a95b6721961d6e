// Stand-in for Unity's UnityEngine.Random (no engine here): seeded the same at every start, so a host run repeats.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random source = new System.Random(1);

        public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
    }
}
