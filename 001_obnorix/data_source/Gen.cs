// Writes ../StreamingAssets/data from words.txt and packs.txt, encoded the way the loading
// commands read them (run: dotnet run --project 001_obnorix/data_source):
//   abcdictionary.bytes = CLZF2(protobuf WordsDictionary)
//   abcpacks.bytes      = Encryption(protobuf GamePacksData)
//   <pack id>.bytes     = Encryption(protobuf PackPuzzleData)
// Grids are read column by column (index = column * rows + row); words run along neighbouring
// tiles, diagonals included. Fixed seeds keep the output the same on every run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using obnorix.gamescene;

/// <summary>
/// Reads words.txt and packs.txt, then writes the dictionary first and each pack file after it;
/// every level is built only after all of packs.txt is parsed, so the words list Build scans
/// already holds every level's words.
/// </summary>
static class Gen
{
    /// <summary>
    /// Repeated letters are drawn more often: the string is 51 letters long and holds 'e' six
    /// times, so each blank cell becomes 'e' with chance 6/51.
    /// </summary>
    const string FillLetters = "aaaabcddeeeeeefghhiiiijklmmnnnooooprrrssssttttuuvwy";

    /// <summary>
    /// Starts as the tokens of words.txt and gains every target and extra word from the level
    /// lines, without duplicates; Build searches each grid for all of them.
    /// </summary>
    static List<string> words;

    static void Main()
    {
        string here = Here();
        // Paths are relative to this source file's folder (see Here), not to the working
        // directory.
        string outDir = Path.Combine(here, "..", "StreamingAssets", "data");
        Directory.CreateDirectory(outDir);
        words = Tokens(File.ReadAllLines(Path.Combine(here, "words.txt")));

        GamePacksData packsData = new GamePacksData();
        List<PackPuzzleData> packs = new List<PackPuzzleData>();
        List<List<string>> packLevels = new List<List<string>>();
        List<int> repeats = new List<int>();
        foreach (string line in File.ReadAllLines(Path.Combine(here, "packs.txt")).Select(l => l.Trim()))
        {
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line.StartsWith("pack "))
            {
                string[] parts = line.Split('|');
                // Header format, split on spaces: pack <number> <id> <shop id or -> <DetectiveType
                // name> <color>, followed by "| title | description".
                string[] f = parts[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string id = f[2];
                // Keyed by the parsed number, so two pack lines with the same number leave the
                // later id.
                packsData.packIDs[int.Parse(f[1])] = id;
                packsData.packTitles[id] = parts[1].Trim();
                packsData.packDescriptions[id] = parts[2].Trim();
                packsData.packColors[id] = f[5];
                if (f[3] != "-")
                {
                    packsData.packShopIds[f[3]] = id;
                }
                PackPuzzleData pack = new PackPuzzleData();
                pack.packID = id;
                pack.packTitle = parts[1].Trim();
                pack.detectiveType = Enum.Parse<DetectiveType>(f[4]);
                packs.Add(pack);
                packLevels.Add(new List<string>());
                repeats.Add(0);
            }
            else if (line.StartsWith("repeat "))
            {
                // Sets the repeat count of the latest pack, so it must come after a pack line;
                // before any pack line the index is -1 and this throws.
                repeats[repeats.Count - 1] = int.Parse(line.Substring(7));
            }
            else
            {
                packLevels[packLevels.Count - 1].Add(line);
                // Drops the leading size token, then takes every target and every '+' extra word,
                // lowercased, into the dictionary.
                foreach (string word in Tokens(line.Substring(line.IndexOf(' ')).Split('+')).Where(w => !words.Contains(w)))
                {
                    words.Add(word);
                }
            }
        }

        WordsDictionary dictionary = new WordsDictionary();
        dictionary.words = words;
        File.WriteAllBytes(Path.Combine(outDir, "abcdictionary.bytes"), CLZF2.Compress(ProtoLoader.serializeProtoObject(dictionary)));

        for (int p = 0; p < packs.Count; p++)
        {
            PackPuzzleData pack = packs[p];
            int count = Math.Max(repeats[p], packLevels[p].Count);
            for (int n = 0; n < count; n++)
            {
                // With repeat set and no level lines this is n % 0, which throws.
                int source = n % packLevels[p].Count;
                LevelPuzzleData level = Build(packLevels[p][source], p * 100 + source);
                level.levelID = pack.packID + "-" + (n + 1);
                pack.levels.Add(level);
            }
            packsData.totalLevels[pack.packID] = pack.levels.Count;
            File.WriteAllBytes(Path.Combine(outDir, pack.packID + ".bytes"), Encryption.Encrypt(ProtoLoader.serializeProtoObject(pack)));
        }
        File.WriteAllBytes(Path.Combine(outDir, "abcpacks.bytes"), Encryption.Encrypt(ProtoLoader.serializeProtoObject(packsData)));
        Console.WriteLine(words.Count + " words, " + packs.Count + " packs written to " + Path.GetFullPath(outDir));
    }

    static LevelPuzzleData Build(string line, int seed)
    {
        Random random = new Random(seed);
        string[] parts = line.Split('+');
        string[] head = parts[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        LevelPuzzleData level = new LevelPuzzleData();
        level.columns = int.Parse(head[0].Split('x')[0]);
        level.rows = int.Parse(head[0].Split('x')[1]);
        char[] cells = new char[level.columns * level.rows];

        List<int> detectivesInWords = new List<int>();
        List<int> detectivesInGrid = new List<int>();
        List<List<int>> targetPaths = new List<List<int>>();
        foreach (string target in head.Skip(1))
        {
            string word = target.ToLowerInvariant();
            // Targets are placed without overlap, so no two share a tile; extras later may cross
            // them where letters match.
            List<int> path = Place(word, cells, level.columns, level.rows, random, false);
            // The first uppercase letter marks the detective: "caT" gives 2, and the grid index
            // stored is path[2]; a target with no uppercase letter makes First throw.
            int detective = target.IndexOf(target.First(char.IsUpper));
            level.targetWords.Add(word);
            level.AddTargetWordPositions(path);
            detectivesInWords.Add(detective);
            detectivesInGrid.Add(path[detective]);
            targetPaths.Add(path);
        }
        foreach (string extra in parts.Skip(1).SelectMany(s => s.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
        {
            Place(extra.ToLowerInvariant(), cells, level.columns, level.rows, random, true);
        }
        for (int i = 0; i < cells.Length; i++)
        {
            if (cells[i] == '\0')
            {
                // Cells still empty after every word is placed get random filler letters.
                cells[i] = FillLetters[random.Next(FillLetters.Length)];
            }
        }
        level.grid = new string(cells);
        level.detectivesInWords = detectivesInWords.ToArray();
        level.detectivesInGrid = detectivesInGrid.ToArray();
        // The murderer is a random cell on no target path; it may sit on an extra word, and a grid
        // filled entirely by targets gets none.
        List<int> free = Enumerable.Range(0, cells.Length).Where(i => !targetPaths.Any(t => t.Contains(i))).ToList();
        level.murderersInGrid = free.Count > 0 ? new int[] { free[random.Next(free.Count)] } : new int[0];

        // Targets come first in the find list with the paths they were placed on; other dictionary
        // words follow only if GridUtils.FindWord returns a path for them.
        for (int t = 0; t < level.targetWords.Count; t++)
        {
            level.extraWordsToFind.Add(level.targetWords[t]);
            level.AddExtraWordPositions(targetPaths[t]);
        }
        // Targets are skipped here so they are not listed twice.
        foreach (string word in words.Where(w => !level.targetWords.Contains(w)))
        {
            List<int> path = GridUtils.FindWord(word, level.grid, level.columns, level.rows);
            if (path != null)
            {
                level.extraWordsToFind.Add(word);
                level.AddExtraWordPositions(path);
            }
        }
        return level;
    }

    // Lays the word along a random path of neighbouring tiles: empty ones, or with overlap also
    // tiles that already hold the same letter.
    static List<int> Place(string word, char[] cells, int columns, int rows, Random random, bool overlap)
    {
        // Tries start cells in random order and writes letters only after a full path is found,
        // because Walk never changes cells; failing every start throws.
        foreach (int start in Enumerable.Range(0, cells.Length).OrderBy(i => random.Next()).ToList())
        {
            List<int> path = new List<int>();
            if (Walk(word, cells, columns, rows, random, overlap, start, path))
            {
                for (int k = 0; k < path.Count; k++)
                {
                    cells[path[k]] = word[k];
                }
                return path;
            }
        }
        throw new Exception("No room for " + word);
    }

    static bool Walk(string word, char[] cells, int columns, int rows, Random random, bool overlap, int index, List<int> path)
    {
        char cell = cells[index];
        // Rejects a tile already on the path, and any tile holding a letter unless overlap is on
        // and it holds the letter this step needs (word[path.Count]).
        if (path.Contains(index) || !(cell == '\0' || (overlap && cell == word[path.Count])))
        {
            return false;
        }
        path.Add(index);
        if (path.Count == word.Length)
        {
            return true;
        }
        // Column-major decode: index 7 with 4 rows is column 1, row 3.
        int column = index / rows;
        int row = index % rows;
        List<int> next = new List<int>();
        // The 3x3 block includes the current tile, which the path check then rejects.
        for (int c = column - 1; c <= column + 1; c++)
        {
            for (int r = row - 1; r <= row + 1; r++)
            {
                if (c >= 0 && c < columns && r >= 0 && r < rows)
                {
                    next.Add(c * rows + r);
                }
            }
        }
        foreach (int n in next.OrderBy(i => random.Next()).ToList())
        {
            if (Walk(word, cells, columns, rows, random, overlap, n, path))
            {
                return true;
            }
        }
        // Backtracks, so on failure the path holds only the prefix the caller had.
        path.RemoveAt(path.Count - 1);
        return false;
    }

    static List<string> Tokens(IEnumerable<string> lines)
    {
        // Skips lines starting with '#', splits on any whitespace, lowercases, and keeps the first
        // of each duplicate in order.
        return lines.Where(l => !l.TrimStart().StartsWith("#"))
            .SelectMany(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            .Select(w => w.ToLowerInvariant()).Distinct().ToList();
    }

    /// <summary>
    /// CallerFilePath fills in this source file's path at compile time.
    /// </summary>
    static string Here([CallerFilePath] string path = "")
    {
        return Path.GetDirectoryName(path);
    }
}
