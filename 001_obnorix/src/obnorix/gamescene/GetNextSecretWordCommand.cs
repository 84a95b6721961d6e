/*
 * Picks the next secret word for the word hunt, or ends the hunt when none are left. With
 * candidates, it picks one at random, finds its tiles, rebuilds the per-letter reveal list and
 * dispatches HUNT_SECRET_WORD. With none, it hides detectives on active tiles, switches to the
 * completed mode and dispatches DONE.
 */
namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using strange.extensions.dispatcher.api;
    using strange.extensions.sequencer;
    using System.Collections.Generic;
    using UnityEngine;

    public class GetNextSecretWordCommand : EventCommand
    {
        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public GridData gridData { get; set; }

        [Inject]
        public PuzzleData puzzleData { get; set; }

        [Inject]
        public MultiplayerData multiplayerData { get; set; }
        
        public override void Execute()
        {
            Retain();
            
            GameData.GAME_BLOCKED = false;
            // The reveal list is cleared before picking, so it is also empty on the no-word path.
            puzzleData.level.lettersRevealed.Clear();
            List<string> secretWords = puzzleData.GetListOfSecretWord(multiplayerData);

            if (secretWords.Count > 0)
            {
                gameData.wordsFoundInBetweenSecretWords = 0;
                // With ints, Range excludes the upper bound, so any index from 0 to Count-1 can be
                // chosen.
                string currentSecretWord = secretWords[UnityEngine.Random.Range(0, secretWords.Count)];
                Debug.Log("SECRET WORD: "+ currentSecretWord);
                puzzleData.level.secretWord = currentSecretWord;
                if (gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER)
                {
                    gridData.extraWordPositions = puzzleData.GetWordPositionInGrid(
                        currentSecretWord, gridData);
                }
                else
                {
                     // In multiplayer, the word is searched directly in the 4 by 4 grid string.
                     gridData.extraWordPositions = GridUtils.FindWord(currentSecretWord, puzzleData.level.grid, 4,4).ToArray();
                }
                
                puzzleData.level.detectivesInSecretWord = 0;
                // The first found position is used, so the search must return at least one.
                puzzleData.level.detectivesInSecretGrid = gridData.extraWordPositions[0];
                // One false is added per letter, so a 5-letter word gives five hidden entries,
                // indexed by letter as GetRevealedTilesCommand reads them.
                for (int i = 0; i < currentSecretWord.Length; i++)
                {
                    puzzleData.level.lettersRevealed.Add(false);
                }

                puzzleData.PackIsDirty(puzzleData.packNumber);

                dispatcher.Dispatch(GameEvents.HUNT_SECRET_WORD, currentSecretWord);
            }
            else
            {
                foreach (GridTileView tileView in gridData.gridTiles)
                {
                    if (!tileView.gameObject.activeSelf)
                    {
                        continue;
                    }
                    tileView.HideDetective();
                }
                gameData.gameMode = GameMode.GAME_MODE_WORD_HUNT_COMPLETE;
                dispatcher.Dispatch(evt.type + EventCommand.DONE);
            }
            Release();
        }
        
    }

}
