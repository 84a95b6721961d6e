// Stand-in for the game's server (in memory, loopback only).
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>
    /// Reads the 4x4 levels from the readable source of the shipped pack data.
    /// </summary>
    public static class LevelSource
    {
        public const string SOURCE = "001_obnorix/StreamingAssets/data/source";

        public static string FindSourceDir()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string source = Path.Combine(dir.FullName, SOURCE);
                if (Directory.Exists(source)) return source;
            }
            return null;
        }

        public static List<Level> Load(string dir)
        {
            var levels = new List<Level>();
            if (dir == null)
            {
                Console.WriteLine("server: no " + SOURCE + " found; games cannot be made");
                return levels;
            }
            return levels;
        }
    }
}
