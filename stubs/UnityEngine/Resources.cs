// Stand-in for Unity's UnityEngine.Resources (no engine here): the build's Resources folder holds blank placeholder art.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Path.GetDirectoryName(typeof(Resources).Assembly.Location), "Resources", path);
            if (typeof(T) != typeof(Sprite) || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f).Select(f => (T)(Object)new Sprite { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }
}
