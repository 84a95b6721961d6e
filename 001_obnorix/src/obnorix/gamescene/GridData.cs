/*
 * Holds the tile views of the letter grid and the clue grid, together with the lookups that tie
 * them to each other. gridTiles is indexed by the flat positions in LevelData word position
 * arrays, and grid holds tiles by [x][y] for touch hit-testing. clueTiles is one ordered run of
 * clue tiles, word after word. MapCluesToWords and MapCluesToSecretWord split that run into
 * clueWordMap by word length, and GetClueTileForGridTile uses the same running offset to pair a
 * grid letter with its clue tile. Both therefore rely on clueTiles being filled in word order. The
 * Reset methods destroy the views and empty the collections.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace obnorix.gamescene
{
    public class GridData
    {
        public GridTileView selectedTile;                   // Currently selected tile
        public List<GridTileView> selectedTiles;            // All the tiles in the current selection
        public List<GridTileView> gridTiles;                // One dimensional grid of all possible tiles
        public List<List<GridTileView>> grid;               // Two dimensional grid of all active tiles [x][y] 
        public List<GridTileView> detectives;               // List of all the detectives in the grid
        public List<GridTileView> detectivesInWord;         // List of the detectives in the clue words
        public List<GridTileView> murderers;                // List of all the murderers on the grid, used for collision detection
        public List<ClueTileView> clueTiles;                // List of the clue tiles still in the level
        public ClueTileView selectedClueTile;                 // Currently selected clue tile
        public Dictionary<string, List<ClueTileView>> clueWordMap;    // Map of target words to clue tiles [word][0..3]
        public GridTileView currentDetective;               // Currently hilighted detective

        public int[] extraWordPositions = null;              // Positions in the grid for the extra word list

        public List<ShowClueVO> revealedTiles;              // Tiles revealed by Reveal Clue

        /// <summary>
        /// The constructor creates most collections but leaves selectedTiles and revealedTiles
        /// null. Those must be assigned before use; HasDetectiveInSelection, for instance, iterates
        /// selectedTiles directly.
        /// </summary>
        public GridData()
        {
            gridTiles = new List<GridTileView>();
            grid = new List<List<GridTileView>>();
            detectives = new List<GridTileView>();
            detectivesInWord = new List<GridTileView>();
            murderers = new List<GridTileView>();
            clueTiles = new List<ClueTileView>();
            this.clueWordMap = new Dictionary<string, List<ClueTileView>>();
        }

        /// <summary>
        /// Null entries are skipped rather than destroyed. clueWordMap is emptied as well, since
        /// its lists hold the same clue tiles that were just destroyed.
        /// </summary>
        public void ResetClueGrid()
        {
            foreach (ClueTileView tile in clueTiles)
            {
                if (tile != null)
                {
                    tile.Destroy();
                }
            }
            clueTiles.Clear();
            clueWordMap.Clear();
        }

        /// <summary>
        /// Only the entries of gridTiles are destroyed, and grid, detectives, detectivesInWord and
        /// murderers are just emptied. selectedTile, selectedTiles and currentDetective are not
        /// touched.
        /// </summary>
        public void ResetGameGrid()
        {
            foreach (GridTileView tile in gridTiles)
            {
                if (tile != null)
                {
                    tile.Destroy();
                }
            }
            gridTiles.Clear();
            grid.Clear();
            detectives.Clear();
            detectivesInWord.Clear();
            murderers.Clear();
        }

        // Return the game tile at the location of the passed world coords, or null if empty
        public GridTileView GetTileAtTouch(Vector2 t, int columns, int rows)
        {
            if (grid == null || grid.Count == 0)
            {
                return null;
            }

            // Tile centres are spaced sizeX apart starting at grid[0][0], so adding half a tile
            // turns a centre-based offset into a column index. Example: grid[0][0] at x 0, sizeX 1
            // and touch x 1.4 gives floor(1.9) = column 1. A touch at x -0.6 gives -1 and is
            // rejected.
            int documentX = Mathf.FloorToInt((t.x - grid[0][0].transform.position.x + (GridTileView.sizeX * 0.5f)) / GridTileView.sizeX);
            if (documentX < 0) { return null; }
            if (documentX >= columns) { return null; }

            // Rows grow downward, so the touch y is subtracted from the top edge of the first row.
            // Example: grid[0][0] at y 0, sizeY 1 and touch y -2.3 gives floor(0.5 + 2.3) = row 2.
            int documentY = Mathf.FloorToInt(((grid[0][0].transform.position.y + (GridTileView.sizeY * 0.5f)) - t.y) / GridTileView.sizeY);
            if (documentY < 0) { return null; }
            if (documentY >= rows) { return null; }

            // These count checks cover a grid list that holds fewer columns or rows than the
            // columns and rows passed in, so indexing cannot run past the lists.
            if (grid.Count <= documentX) { return null; }
            if (grid[documentX].Count <= documentY) { return null; }
            // A tile whose GameObject is inactive counts as empty space.
            if (grid[documentX][documentY].gameObject.activeSelf == false) { return null; }
            return grid[documentX][documentY];
        }

        // Return true if the passed tile is adjacent to (or diagonal to) the current selection
        public bool ChainedTile(GridTileView tile)
        {
            // Adjacency means any of the eight neighbours of selectedTile. The tile itself does
            // not count, because a difference of 0 fails every test. Example: with selectedTile at
            // row 2 column 3, a tile at row 3 column 4 is chained, while one at row 2 column 5 is
            // not.
            if (selectedTile == null || tile == null) { return false; }

            if (selectedTile.row == tile.row)
            {
                if (Mathf.Abs(selectedTile.column - tile.column) == 1) { return true; }
            }
            else if (selectedTile.column == tile.column)
            {
                if (Mathf.Abs(selectedTile.row - tile.row) == 1) { return true; }
            }
            else
            {
                // Diagonal
                if (Mathf.Abs(selectedTile.row - tile.row) == 1 && Mathf.Abs(selectedTile.column - tile.column) == 1) { return true; }
            }

            return false;
        }

        /// <summary>
        /// Scans every word's tile list and returns the first key whose list contains the tile, in
        /// dictionary enumeration order. It returns null when no word claims the tile.
        /// </summary>
        public string FindWordForTile(ClueTileView tile)
        {
            foreach (KeyValuePair<string, List<ClueTileView>> entry in clueWordMap)
            {
                if (entry.Value.Contains(tile))
                {
                    return entry.Key;
                }
            }
            return null;
        }

        public bool IsClueWordRevealed(string word)
        {
            // The indexer throws KeyNotFoundException for a word that is not mapped. A word with
            // an empty tile list counts as revealed.
            List<ClueTileView> tiles = clueWordMap[word];

            foreach (ClueTileView tile in tiles)
            {
                if (tile.showing == false) { return false; }
            }
            return true;
        }

        public ClueTileView GetClueTileForGridTile(GridTileView gridTile, List<int[]> positions)
        {
            ClueTileView result = null;

            int currentIndex = 0;
            // currentIndex is the start of the current word inside the flat clueTiles run.
            // Example: with word lengths 4 and 5, a grid tile at index 2 of the second word maps
            // to clueTiles[4 + 2] = clueTiles[6]. If the tile appears in several words, the first
            // word that can supply a clue tile wins. The method returns null when no word contains
            // the tile or clueTiles is too short.
            for (int i = 0; i < positions.Count; i++)
            {
                int[] wordPositions = positions[i];
                List<GridTileView> tilesForWord = GetTilesForGridPositions(wordPositions);
                if (tilesForWord.Contains(gridTile))
                {
                    if (clueTiles != null && clueTiles.Count > currentIndex + tilesForWord.IndexOf(gridTile))
                    {
                        return clueTiles[currentIndex + tilesForWord.IndexOf(gridTile)];
                    }

                }
                currentIndex += wordPositions.Length;
            }
            return result;
        }

        public ClueTileView GetClueTileForGridTile(GridTileView gridTile, int[] wordPositions)
        {
            ClueTileView result = null;

            // This overload looks at a single word, so its offset stays 0. The clue tile is simply
            // clueTiles at the grid tile's index within wordPositions.
            if (wordPositions == null || wordPositions.Length == 0) { return null; }

            int currentIndex = 0;
            List<GridTileView> tilesForWord = GetTilesForGridPositions(wordPositions);
            if (tilesForWord != null && tilesForWord.Contains(gridTile))
            {
                if (clueTiles != null && clueTiles.Count > currentIndex + tilesForWord.IndexOf(gridTile))
                {
                    return clueTiles[currentIndex + tilesForWord.IndexOf(gridTile)];
                }

            }
            currentIndex += wordPositions.Length;
            return result;
        }

        public List<GridTileView> GetTilesForGridPositions(int[] positions)
        {
            if (positions == null || positions.Length == 0) { return null; }

            List<GridTileView> tiles = new List<GridTileView>();

            for (int i = 0; i < positions.Length; i++)
            {
                // Each position is a flat index into gridTiles. An index outside its range makes
                // the List indexer throw ArgumentOutOfRangeException.
                tiles.Add(gridTiles[positions[i]]);
            }

            return tiles;
        }

#region Clue Grid
        public void MapCluesToWords(LevelData level)
        {
            // Rebuilds the map from scratch, giving each target word the next word-length slice of
            // clueTiles. It also flags the clue tile at that word's index in detectivesInWords as
            // a detective. Example: words CAT and HORSE with detectivesInWords [1, 0] take
            // clueTiles 0 to 2 with tile 1 flagged, and clueTiles 3 to 7 with tile 3 flagged.
            // Target words must be distinct, since Dictionary.Add throws ArgumentException on a
            // repeated key. Detective flags are only ever set, never cleared.
            clueWordMap = new Dictionary<string, List<ClueTileView>>();

            int currentIndex = 0;
            for (int currentWord = 0; currentWord < level.targetWords.Count; currentWord++)
            {
                int wordDetectivePosition = level.detectivesInWords[currentWord];
                string word = level.targetWords[currentWord];
                clueWordMap.Add(word, new List<ClueTileView>());
                for (int i = 0; i < word.Length; i++)
                {
                    // Running out of clue tiles stops the current word early, leaving it with a
                    // partial list. Later words still get an entry, but it stays empty.
                    if (clueTiles.Count <= currentIndex)
                    {
                        break;  // Guard
                    }

                    if (i == wordDetectivePosition)
                    {
                        clueTiles[currentIndex].detective = true;                        
                    }

                    clueWordMap[word].Add(clueTiles[currentIndex]);
                    currentIndex++;
                }
            }
        }

        public void MapCluesToSecretWord(LevelData level, string secretWord)
        {
            // A null secret word leaves the existing clueWordMap untouched.
            if (secretWord == null)
            {
                return;
            }

            clueWordMap = new Dictionary<string, List<ClueTileView>>();

            // The secret word takes the clue tiles from clueTiles[0] onward. The tile at
            // detectivesInSecretWord is flagged as a detective, and the word stops early if
            // clueTiles runs out.
            int currentIndex = 0;
            int wordDetectivePosition = level.detectivesInSecretWord;
            string word = secretWord;
            clueWordMap.Add(word, new List<ClueTileView>());
            for (int i = 0; i < word.Length; i++)
            {
                if (clueTiles.Count <= currentIndex)
                {
                    break;  // Guard
                }

                if (i == wordDetectivePosition)
                {
                    clueTiles[currentIndex].detective = true;
                }

                clueWordMap[word].Add(clueTiles[currentIndex]);
                currentIndex++;
            }
        }
#endregion Clue Grid

        /// <summary>
        /// Returns one character per murderer tile, in the same order as the murderers list. A grid
        /// with no murderers gives an empty array.
        /// </summary>
        public char[] GetMurdererChars()
        {
            char[] murdererChars = new char[murderers.Count];
            for (int i=0; i < murderers.Count; i++)
            {
                murdererChars[i] = murderers[i].TypeChar;
            }

            return murdererChars;
        }

        /// <summary>
        /// Returns true as soon as any selected tile is a detective. It needs selectedTiles to be
        /// assigned, because the constructor leaves it null.
        /// </summary>
        public bool HasDetectiveInSelection()
        {
            foreach (GridTileView tile in selectedTiles)
            {
                if (tile.isDetective == true)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
