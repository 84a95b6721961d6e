// Stand-in for Unity's UnityEngine.Random (no engine here).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random source = new System.Random();

        public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
    }
}
