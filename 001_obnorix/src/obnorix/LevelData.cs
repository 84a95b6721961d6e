/*
 * Presents one level's puzzle layout and its per-play progress through a single object, so callers
 * never branch on game mode themselves. Layout values such as grid size, grid letters, word lists
 * and word positions are read from puzzleData.levelPuzzle on every access. Progress values such as
 * clues, found words and the secret word are routed on each get and set by GameData.GAME_MODE. In
 * multiplayer they go to multiplayerData.multiplayerGameState, and otherwise to
 * puzzleData.levelState. Because the mode is checked on every access, changing GAME_MODE changes
 * which store every later read or write reaches.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using obnorix.gamescene;

namespace obnorix
{
    public class LevelData
    {
        private PuzzleData puzzleData;

        /// <summary>
        /// The constructor does not set this. It must be assigned before any progress property is
        /// used in multiplayer mode, because most multiplayer branches below dereference it without
        /// a null check.
        /// </summary>
        public MultiplayerData multiplayerData;

        /// <summary>
        /// Only the puzzle source is stored here. Every property reads through this puzzleData
        /// field at the moment it is accessed, so nothing is cached.
        /// </summary>
        public LevelData(PuzzleData puzzleData) {
            this.puzzleData = puzzleData;
        }
        #region Level
        /// <summary>
        /// Layout properties fetch their value from puzzleData.levelPuzzle on each read. Their
        /// private setters have empty bodies, so targetWords is the only layout value that can be
        /// written through this class.
        /// </summary>
        public int columns { get { return puzzleData.levelPuzzle.columns; } private set { ; } }

        public int rows { get { return puzzleData.levelPuzzle.rows; } private set { ; } }

        public string grid { get { return puzzleData.levelPuzzle.grid; } private set { ; } }

        public int[] detectivesInWords { get { return puzzleData.levelPuzzle.detectivesInWords; } private set { ; } }

        public int[] detectivesInGrid { get { return puzzleData.levelPuzzle.detectivesInGrid; } private set { ; } }

        public int[] murderersInGrid { get { return puzzleData.levelPuzzle.murderersInGrid; } private set { ; } }

        /// <summary>
        /// Unlike the other layout properties, this setter writes straight into levelPuzzle. It
        /// replaces the target word list for everything that reads it afterwards, including
        /// GetTargetWordsRevealed.
        /// </summary>
        public List<string> targetWords { get { return puzzleData.levelPuzzle.targetWords; } set { puzzleData.levelPuzzle.targetWords = value; } }

        /// <summary>
        /// The value is produced by levelPuzzle.GetTargetWordPositions on every read. The integers
        /// are flat indices into a one-dimensional grid, which GridData.GetTilesForGridPositions
        /// turns into tiles.
        /// </summary>
        public List<int[]> targetWordsPositions { get { return puzzleData.levelPuzzle.GetTargetWordPositions(); } private set { ; } }   // Positions of the target words in the grid, this is a one-dimensional grid.

        public List<string> extraWordsToFind { get { return puzzleData.levelPuzzle.extraWordsToFind; } private set { ; } }

        public List<int[]> extraWordPositions { get { return puzzleData.levelPuzzle.GetExtraWordPositions(); } private set { ; } }   // Positions of the extra words in the grid, if there are extra words

        /// <summary>
        /// In multiplayer, a missing game state reads as null and any write is dropped. In
        /// single-player, a null levelState also makes the setter drop the value, but the getter
        /// reads levelState without a check.
        /// </summary>
        public string secretWord
        {
            get {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    if (multiplayerData.multiplayerGameState == null) { return null; }
                    return multiplayerData.multiplayerGameState.secretWord;
                }
                else
                {
                    return puzzleData.levelState.secretWord;
                }
            }
            set
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    if (multiplayerData.multiplayerGameState != null)
                    {
                        multiplayerData.multiplayerGameState.secretWord = value;
                    }
                }
                else
                {
                    if (puzzleData.levelState != null)
                    {
                        puzzleData.levelState.secretWord = value;
                    }
                }
            }
        }

        /// <summary>
        /// Both accessors dereference the active store directly. The multiplayer game state, or
        /// levelState in single-player, must already exist.
        /// </summary>
        public int detectivesInSecretWord
        {
            get
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    return multiplayerData.multiplayerGameState.detectivesInSecretWord;
                }
                else
                {
                    return puzzleData.levelState.detectivesInSecretWord;
                }
            }
            set
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    multiplayerData.multiplayerGameState.detectivesInSecretWord = value;
                }
                else
                {
                    puzzleData.levelState.detectivesInSecretWord = value;
                }
            }
        }

        /// <summary>
        /// In multiplayer the getter yields -1 when multiplayerData or its game state is missing,
        /// instead of reaching into them. The setter has no such guard.
        /// </summary>
        public int detectivesInSecretGrid {
            get {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    if (multiplayerData == null || multiplayerData.multiplayerGameState == null) { return -1; }
                    return multiplayerData.multiplayerGameState.detectivesInSecretGrid;
                }
                else
                {
                    return puzzleData.levelState.detectivesInSecretGrid;
                }
            }

            set
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    multiplayerData.multiplayerGameState.detectivesInSecretGrid = value;
                }
                else
                {
                    puzzleData.levelState.detectivesInSecretGrid = value;
                }
            }
        }

        #endregion Level


        #region LevelState
        public int cluesUsed
        {
            get
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    return multiplayerData.multiplayerGameState.cluesUsed;
                }
                else
                {
                    return puzzleData.levelState.cluesUsed;
                }
            }
            set
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    multiplayerData.multiplayerGameState.cluesUsed = value;
                }
                else
                {
                    puzzleData.levelState.cluesUsed = value;
                }
            }
        }

        /// <summary>
        /// The single-player getter is the only path that tolerates a missing puzzleData or
        /// levelState, and it reads 0 in that case. The setter and the multiplayer getter expect
        /// their store to exist.
        /// </summary>
        public int clues
        {
            get
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    return multiplayerData.multiplayerGameState.clues;
                }
                else
                {
                    if (puzzleData == null) { return 0; }
                    if (puzzleData.levelState == null) { return 0; }

                    return puzzleData.levelState.clues;
                }
            }
            set
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    multiplayerData.multiplayerGameState.clues = value;
                }
                else
                {
                    puzzleData.levelState.clues = value;
                }
            }
        }

        /// <summary>
        /// Null handling matches secretWord. In multiplayer a missing game state gives null on read
        /// and ignores writes, and in single-player a null levelState ignores writes.
        /// </summary>
        public List<bool> lettersRevealed
        {
            get
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    if (multiplayerData.multiplayerGameState == null) { return null; }
                    return multiplayerData.multiplayerGameState.lettersRevealed;
                }
                else
                {
                    return puzzleData.levelState.lettersRevealed;
                }
            }
            set
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    if (multiplayerData.multiplayerGameState != null)
                    {
                        multiplayerData.multiplayerGameState.lettersRevealed = value;
                    }
                }
                else
                {
                    if (puzzleData.levelState != null)
                    {
                        puzzleData.levelState.lettersRevealed = value;
                    }
                }
            }
        }

        /// <summary>
        /// GetTargetWordsRevealed builds a new list on every read. Changing the returned list
        /// changes no stored state.
        /// </summary>
        public List<bool> targetWordsRevealed { get { return GetTargetWordsRevealed(); } }


        /// <summary>
        /// Multiplayer goes through the WordsFound() and SetWordsFound methods of the game state.
        /// Single-player hands out and replaces the levelState list itself.
        /// </summary>
        public List<string> wordsFound
        {
            get
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    return multiplayerData.multiplayerGameState.WordsFound();
                }
                else
                {
                    return puzzleData.levelState.wordsFound;
                }
            }
            set
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    multiplayerData.multiplayerGameState.SetWordsFound(value);
                }
                else
                {
                    puzzleData.levelState.wordsFound = value;
                }
            }
        }

        public int wordsForClueFoundCount
        {
            get
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    return multiplayerData.multiplayerGameState.wordsForClueFoundCount;
                }
                else
                {
                    return puzzleData.levelState.wordsForClueFoundCount;
                }
            }
            set
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    multiplayerData.multiplayerGameState.wordsForClueFoundCount = value;
                }
                else
                {
                    puzzleData.levelState.wordsForClueFoundCount = value;
                }            
            }
        }

        public int clueCost
        {
            get
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    return multiplayerData.multiplayerGameState.clueCost;
                }
                else
                {
                    return puzzleData.levelState.clueCost;
                }
            }
            set
            {
                // A value of 0 is taken as a request for the default cost, which is
                // gamePuzzleState.startClueCost when that is non-zero, otherwise 3. For example,
                // setting 0 with startClueCost 5 stores 5, and setting 0 with startClueCost 0
                // stores 3. Any other value, negative ones included, is stored unchanged. The
                // default is read from puzzleData even in multiplayer mode.
                if (value == 0)
                {
                    if (puzzleData.gamePuzzleState.startClueCost != 0)
                    {
                        value = puzzleData.gamePuzzleState.startClueCost;
                    }
                    else
                    {
                        value = 3;
                    }
                }

                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    multiplayerData.multiplayerGameState.clueCost = value;
                }
                else
                {
                    puzzleData.levelState.clueCost = value;
                }
            }
        }

        /// <summary>
        /// Produces one flag per entry of puzzleData.level.targetWords, in the same order, telling
        /// whether that word has been found. Single-player uses List.Contains on wordsFound, an
        /// exact, case-sensitive string match, while multiplayer asks the game state's
        /// HasFoundWord. Example: target words CAT and DOG with only DOG found gives [false, true].
        /// </summary>
        List<bool> GetTargetWordsRevealed()
        {
            List<bool> revealedWords = new List<bool>();
            for (int i = 0; i < puzzleData.level.targetWords.Count; i++)
            {
                if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
                {
                    revealedWords.Add(multiplayerData.multiplayerGameState.HasFoundWord(puzzleData.level.targetWords[i]));

                }
                else
                {
                    revealedWords.Add(puzzleData.levelState.wordsFound.Contains(puzzleData.level.targetWords[i]));
                }
            }

            return revealedWords;
        }

        /// <summary>
        /// In multiplayer this returns false without consulting puzzleData. Otherwise it asks
        /// puzzleData about its current packNumber and levelNumber.
        /// </summary>
        public bool IsLevelCompleted()
        {
            if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
            {
                return false;   // Guard
            }

            return puzzleData.IsLevelCompleted(puzzleData.packNumber, puzzleData.levelNumber);
        }

        /// <summary>
        /// Follows the same pattern as IsLevelCompleted: false in multiplayer, otherwise the lock
        /// state of puzzleData's current pack and level.
        /// </summary>
        public bool IsLevelLocked()
        {
            if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER)
            {
                return false;   // Guard
            }

            return puzzleData.IsLevelLocked(puzzleData.packNumber, puzzleData.levelNumber);
        }
#endregion LevelState
    }
}
