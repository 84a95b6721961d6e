// Stand-in for the game's server (in memory, loopback only).
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// One 4x4 level of the shipped packs: its grid string (one letter a cell) and its words.
    /// </summary>
    public class Level
    {
        public string grid;
        public string[] targetWords;
        public string[] extraWords;

        /// <summary>
        /// The letters transposed: the client's create and load commands transpose the comma list
        /// back (stride 4), so the game gets the level's own grid string.
        /// </summary>
        public IEnumerable<string> ColumnOrder()
        {
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    yield return grid[j * 4 + i].ToString();
        }
    }
}
