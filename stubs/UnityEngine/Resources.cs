// Stand-in for Unity's UnityEngine.Resources (no engine here): the build holds no Resources folder.
namespace UnityEngine
{
    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
    }
}
