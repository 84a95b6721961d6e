// Stand-in for the game's server (in memory, loopback only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// Reads the 4x4 levels of the shipped books (StreamingAssets/data) with the game's own
    /// loaders: its readable source (data_source/packs.txt) names the words but not the grids.
    /// </summary>
    public static class LevelSource
    {
        public const string DATA = "001_obnorix/StreamingAssets/data";

        public static string FindDataDir()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string data = Path.Combine(dir.FullName, DATA);
                if (File.Exists(Path.Combine(data, "abcpacks.bytes"))) return data;
            }
            return null;
        }

        public static List<Level> Load(string dir)
        {
            var levels = new List<Level>();
            if (dir == null)
            {
                Console.WriteLine("server: no " + DATA + " found; games cannot be made");
                return levels;
            }
            GamePacksData packs = Read<GamePacksData>(Path.Combine(dir, "abcpacks.bytes"));
            foreach (var pack in packs.packIDs.Where(p => p.Key >= 0).OrderBy(p => p.Key))
            {
                PackPuzzleData data = Read<PackPuzzleData>(Path.Combine(dir, pack.Value + ".bytes"));
                foreach (LevelPuzzleData level in data.levels.Where(l => l.columns == 4 && l.rows == 4 && l.grid.Length == 16))
                {
                    levels.Add(new Level
                    {
                        grid = level.grid,
                        targetWords = level.targetWords.ToArray(),
                        extraWords = level.extraWordsToFind.ToArray(),
                    });
                }
            }
            return levels;
        }

        static T Read<T>(string file)
        {
            return ProtoLoader.deserializeProtoObject<T>(Encryption.Decrypt(File.ReadAllBytes(file)));
        }
    }
}
