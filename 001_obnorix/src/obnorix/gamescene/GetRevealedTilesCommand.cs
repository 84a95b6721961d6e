/*
 * Rebuilds gridData.revealedTiles, the clue letters to show, from the level's reveal flags. In
 * play mode the flags cover all target words laid end to end. Three helpers walk the words to map
 * a flag index to its word and letter, and letters of found words are skipped. In word hunt or
 * multiplayer, the flags belong to the secret word and are used only when MULTIPLAYER_UNIQUE_WORDS
 * is set. Other modes leave the list empty.
 */
namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using System.Collections.Generic;
    using UnityEngine;

    public class GetRevealedTilesCommand : EventCommand
    {

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public PuzzleData puzzleData { get; set; }

        [Inject]
        public GridData gridData { get; set; }

        public override void Execute()
        {
            Retain();
            
            // A new list is made on each run, so earlier results are dropped.
            gridData.revealedTiles = new List<ShowClueVO>();
            if (gameData.gameMode == GameMode.GAME_MODE_PLAY)
            {
                for (int i = 0; i < puzzleData.level.lettersRevealed.Count; i++)
                {
                    if (puzzleData.level.lettersRevealed[i] && !IsWordRevealedForLetter(i))
                    {
                        ShowClueVO tile = new ShowClueVO();
                        tile.charIndex = WordCharForLetter(i);
                        tile.word = WordForLetter(i);
                        gridData.revealedTiles.Add(tile);
                    }
                }
            }
            else if (gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT || gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
            {
                if (GameData.MULTIPLAYER_UNIQUE_WORDS)
                {
                    for (int i = 0; i < puzzleData.level.lettersRevealed.Count; i++)
                    {
                        // Until the secret word is found, each revealed flag gives a tile, with
                        // the flag index as the letter index.
                        if (puzzleData.level.lettersRevealed[i] && !puzzleData.level.wordsFound.Contains(puzzleData.level.secretWord))
                        {
                            ShowClueVO tile = new ShowClueVO();
                            tile.charIndex = i;
                            tile.word = puzzleData.level.secretWord;
                            gridData.revealedTiles.Add(tile);
                        }
                    }
                }
               
            }
            Release();
        }

        /// <summary>
        /// Word lengths are added until the total passes the index, and that word holds the letter.
        /// An index past all words gives false.
        /// </summary>
        private bool IsWordRevealedForLetter(int index)
        {
            int totalLetterCount = 0;
            for (int i = 0; i < puzzleData.level.targetWords.Count; i++)
            {
                totalLetterCount += puzzleData.level.targetWords[i].Length;
                if (totalLetterCount > index)
                {
                    return puzzleData.level.wordsFound.Contains(puzzleData.level.targetWords[i]);
                }
            }
            return false;
        }

        /// <summary>
        /// This walks the words the same way and returns the word holding the letter, or an empty
        /// string past the end.
        /// </summary>
        private string WordForLetter(int index)
        {
            int totalLetterCount = 0;
            for (int i = 0; i < puzzleData.level.targetWords.Count; i++)
            {
                totalLetterCount += puzzleData.level.targetWords[i].Length;
                if (totalLetterCount > index)
                {
                    return puzzleData.level.targetWords[i];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// With targets CAT and DOG, index 4 first passes the total at 6, in DOG, and gives 3 - (6
        /// - 4) = 1, the O. Past all words the result is -1.
        /// </summary>
        private int WordCharForLetter(int index)
        {
            int totalLetterCount = 0;
            for (int i = 0; i < puzzleData.level.targetWords.Count; i++)
            {
                totalLetterCount += puzzleData.level.targetWords[i].Length;
                if (totalLetterCount > index)
                {
                    string targetWord = puzzleData.level.targetWords[i];

                    if (i == 0 && index < targetWord.Length)
                    {
                        return index;
                    }
                    return targetWord.Length - (totalLetterCount - index);
                }
            }
            return -1;
        }
    }
}
