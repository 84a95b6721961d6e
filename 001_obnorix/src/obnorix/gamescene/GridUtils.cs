using System.Collections.Generic;

namespace obnorix.gamescene
{
    /// <summary>
    /// Word search in a level grid: the grid string is read column by column (index = column *
    /// rows + row, '-' for no tile) and a word runs along neighbouring tiles, diagonals included,
    /// each tile used once.
    /// </summary>
    public static class GridUtils
    {
        /// <summary>
        /// The grid indexes of the word's letters in order, or null when the grid does not hold it.
        /// </summary>
        public static List<int> FindWord(string word, string grid, int columns, int rows)
        {
            if (string.IsNullOrEmpty(word) || grid == null)
            {
                return null;
            }
            List<int> path = new List<int>();
            for (int i = 0; i < columns * rows && i < grid.Length; i++)
            {
                if (Extend(word, grid, columns, rows, i, path))
                {
                    return path;
                }
            }
            return null;
        }

        private static bool Extend(string word, string grid, int columns, int rows, int index, List<int> path)
        {
            if (path.Contains(index) || grid[index] != word[path.Count])
            {
                return false;
            }
            path.Add(index);
            if (path.Count == word.Length)
            {
                return true;
            }
            int column = index / rows;
            int row = index % rows;
            for (int c = column - 1; c <= column + 1; c++)
            {
                for (int r = row - 1; r <= row + 1; r++)
                {
                    int next = c * rows + r;
                    if (c >= 0 && c < columns && r >= 0 && r < rows && next < grid.Length && Extend(word, grid, columns, rows, next, path))
                    {
                        return true;
                    }
                }
            }
            path.RemoveAt(path.Count - 1);
            return false;
        }
    }
}
