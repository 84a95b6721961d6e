// Stand-in for Unity's UnityEngine.Application (no engine here): folders, platform and identity of this build.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string persistent;

        public static string persistentDataPath
        {
            get
            {
                if (persistent == null)
                {
                    var env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");
                    persistent = string.IsNullOrEmpty(env)
                        ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "wordgame")
                        : Path.GetFullPath(env);
                    Directory.CreateDirectory(persistent);
                }
                return persistent;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(Path.GetDirectoryName(typeof(Application).Assembly.Location), "StreamingAssets"); } }

        public static string temporaryCachePath
        {
            get
            {
                var path = Path.Combine(Path.GetTempPath(), "wordgame-cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // A platform the game ships on, so the store's receipt check and restore purchases run as they do there.
        public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string bundleIdentifier { get { return identifier; } }
        public static string identifier { get { return "com.example.wordgame"; } }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }
}
