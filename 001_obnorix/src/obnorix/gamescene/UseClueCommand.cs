/*
 * Spends one of the level's clues to reveal a hidden letter tile. Execute picks the hint routine
 * for the game mode. Mystery and word hunt also mark the pack dirty so its state gets saved;
 * multiplayer does not. Both routines take one clue and send an analytics event outside
 * multiplayer. They then choose a random unshown tile from the word of the first unshown clue
 * tile, dispatch SHOW_CLUE, mark that letter in lettersRevealed and dispatch the new clue count.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using Firebase.Analytics;

    public class UseClueCommand : EventCommand
    {
        [Inject] public GameData gameData { get; set; }
        [Inject] public GridData gridData { get; set; }
        [Inject] public PuzzleData puzzleData { get; set; }

        public override void Execute()
        {
            // While GAME_BLOCKED is set, or when no clues remain, the command returns before DONE
            // is dispatched.
            if (GameData.GAME_BLOCKED)
                return;

            if (puzzleData.level.clues <= 0)
                return;

            SoundsManagerView.Instance.PlayClueUsed();

            if (gameData.gameMode == GameMode.GAME_MODE_MYSTERY)
            {
                ShowNextHint();
                puzzleData.PackIsDirty(puzzleData.packNumber);
            }
            else if (gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT)
            {
                ShowSecretWordHint();
                puzzleData.PackIsDirty(puzzleData.packNumber);
            }
            else if (gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
            {
                ShowSecretWordHint();
            }

            dispatcher.Dispatch(evt.type + EventCommand.DONE);
        }

        /// <summary>
        /// Called after the clue is taken, so the clue count parameter reports the clues left. The
        /// puzzle solved parameter is 0 in mystery mode and 1 otherwise.
        /// </summary>
        private void DispatchClueEvent()
        {
            if (GameData.GAME_MODE != GameMode.GAME_MODE_MULTIPLAYER)
            {
                TrackEventDictionaryVO trackEventDictionaryVO = new TrackEventDictionaryVO();
                trackEventDictionaryVO.event_name = GameTrackEvents.EVENT_SINGLE_PLAYER_PUZZLE_EVENT;
                trackEventDictionaryVO.event_params = new Firebase.Analytics.Parameter[8];
                trackEventDictionaryVO.event_params[0] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_BOOK_ID, puzzleData.GetPackIdForAnalytics(puzzleData.packNumber));
                trackEventDictionaryVO.event_params[1] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_BOOK_INDEX, puzzleData.packNumber + 1);
                trackEventDictionaryVO.event_params[2] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_ID, puzzleData.GetLevelId(puzzleData.packNumber, puzzleData.levelNumber));
                trackEventDictionaryVO.event_params[3] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_HASH, puzzleData.GetPuzzleHash(puzzleData.packNumber, puzzleData.levelNumber));
                trackEventDictionaryVO.event_params[4] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_INDEX, puzzleData.levelNumber + 1);
                trackEventDictionaryVO.event_params[5] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_NAME, GameTrackEvents.VALUE_CLUE_USED);
                trackEventDictionaryVO.event_params[6] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_SOLVED, GameData.GAME_MODE == GameMode.GAME_MODE_MYSTERY ? 0 : 1);
                trackEventDictionaryVO.event_params[7] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_CLUE_COUNT, puzzleData.level.clues);
                dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, trackEventDictionaryVO);
            }
        }

        /// <summary>
        /// Mystery hint: takes a clue only while the level still has words to solve, and clamps the
        /// count at zero. It returns false when there are no words left or when every clue tile is
        /// already showing.
        /// </summary>
        private bool ShowNextHint()
        {
            if (puzzleData.HasWordsToBeSolved(puzzleData.packNumber, puzzleData.levelNumber))
            {
                puzzleData.level.clues--;
                DispatchClueEvent();

                if (puzzleData.level.clues < 0)
                {
                    puzzleData.level.clues = 0;
                }

                puzzleData.level.cluesUsed++;

                for (int i = 0; i < gridData.clueTiles.Count; i++)
                {
                    if (!gridData.clueTiles[i].showing)
                    {
                        // The first hidden tile decides the word. The hint itself is a random
                        // still-hidden tile of that word. Random.Range with int arguments excludes
                        // its upper bound, so the result is always a valid list index.
                        string wordKey = gridData.FindWordForTile(gridData.clueTiles[i]);

                        List<ClueTileView> wordHints = new List<ClueTileView>();
                        wordHints.AddRange(gridData.clueWordMap[wordKey]);
                        for (int h = wordHints.Count - 1; h >= 0; h--)
                        {
                            if (wordHints[h].showing)
                                wordHints.RemoveAt(h);
                        }

                        ClueTileView newTile = wordHints[UnityEngine.Random.Range(0, wordHints.Count)];

                        int wordIndex = 0;
                        List<string> remainingTargetWords = puzzleData.GetHiddenTargetWords(puzzleData.level);
                        // A tile can appear in several words' lists. The word reported is the
                        // first one that holds the chosen tile and is still a hidden target word,
                        // along with the tile's position inside it. If none matches, the
                        // FindWordForTile word and index 0 are kept.
                        foreach (KeyValuePair<string, List<ClueTileView>> wordMap in gridData.clueWordMap)
                        {
                            if (wordMap.Value.Contains(newTile) && remainingTargetWords.Contains(wordMap.Key))
                            {
                                wordKey = wordMap.Key;
                                wordIndex = wordMap.Value.IndexOf(newTile);
                                break;
                            }
                        }

                        ShowClueVO showVO = new ShowClueVO(wordIndex, wordKey, newTile);

                        dispatcher.Dispatch(GameEvents.SHOW_CLUE, showVO);

                        // lettersRevealed is filled lazily with one false per letter of the level,
                        // so it can be indexed by the tile's position in clueTiles.
                        if (puzzleData.level.lettersRevealed.Count == 0)
                        {
                            int numLetters = puzzleData.NumLettersInLevel(puzzleData.levelPuzzle);
                            for (int l = 0; l < numLetters; l++)
                            {
                                puzzleData.level.lettersRevealed.Add(false);
                            }
                        }

                        puzzleData.level.lettersRevealed[gridData.clueTiles.IndexOf(newTile)] = true;

                        dispatcher.Dispatch(GameEvents.UPDATE_CLUES_COUNT, puzzleData.level.clues);

                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Secret word hint for word hunt and multiplayer: takes a clue without checking for words
        /// left and without clamping. It reports the tile's index within the FindWordForTile word's
        /// list. It writes to lettersRevealed directly, so that list must already hold an entry for
        /// each clue tile.
        /// </summary>
        private bool ShowSecretWordHint()
        {
            puzzleData.level.clues--;
            puzzleData.level.cluesUsed++;
            DispatchClueEvent();

            for (int i = 0; i < gridData.clueTiles.Count; i++)
            {
                if (!gridData.clueTiles[i].showing)
                {
                    string wordKey = gridData.FindWordForTile(gridData.clueTiles[i]);

                    List<ClueTileView> wordHints = new List<ClueTileView>();
                    wordHints.AddRange(gridData.clueWordMap[wordKey]);
                    for (int h = wordHints.Count - 1; h >= 0; h--)
                    {
                        if (wordHints[h].showing)
                            wordHints.RemoveAt(h);
                    }

                    int newTileIndex = UnityEngine.Random.Range(0, wordHints.Count);
                    ClueTileView newTile = wordHints[newTileIndex];
                    int wordIndex = gridData.clueWordMap[wordKey].IndexOf(newTile);
                    ShowClueVO showVO = new ShowClueVO(wordIndex, wordKey, newTile);
                    dispatcher.Dispatch(GameEvents.SHOW_CLUE, showVO);
                    puzzleData.level.lettersRevealed[gridData.clueTiles.IndexOf(newTile)] = true;

                    dispatcher.Dispatch(GameEvents.UPDATE_CLUES_COUNT, puzzleData.level.clues);

                    return true;
                }
            }
            return false;
        }
    }
}
