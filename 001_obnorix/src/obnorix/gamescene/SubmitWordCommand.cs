/*
 * Judges a word the player traced on the grid and applies the result for the current game mode.
 * Execute sends the SubmitWordVO to the mystery, word hunt or multiplayer checker. Each checker
 * ends in a found, repeat or wrong handler, which records the word in PuzzleData or in the
 * multiplayer state, clears the GridData selection, plays a sound and dispatches view and tutorial
 * events. Found words then feed the clue meter, which either grants a clue or updates its display.
 * DONE is dispatched whatever the mode.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using strange.extensions.context.api;

    public class SubmitWordCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }
        [Inject] public GameData gameData { get; set; }
        [Inject] public DictionaryData dictionary { get; set; }
        [Inject] public PuzzleData puzzleData { get; set; }
        [Inject] public GridData gridData { get; set; }
        [Inject] public MultiplayerData multiplayerData { get; set; }

        /// <summary>
        /// Ring buffer of the last three repeated words. It is static, so it outlives each command
        /// instance. lastRepeatedWordsIndex is the next slot to write and wraps from 3 back to 0.
        /// </summary>
        private static string[] lastRepeatedWords = new string[3];
        private static int lastRepeatedWordsIndex = 0;

        public override void Execute()
        {
            SubmitWordVO wordVO = (SubmitWordVO) evt.data;
            if (gameData.gameMode == GameMode.GAME_MODE_MYSTERY)
            {
                CheckWordMysteryWord(wordVO);
            }
            else if (gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT)
            {
                CheckWordHuntWord(wordVO);
            }
            else if (gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
            {
                CheckMultiplayerWord(wordVO);
            }

            dispatcher.Dispatch(evt.type + EventCommand.DONE);
        }

        /// <summary>
        /// Mystery mode: a target word that is still hidden gets revealed, an already revealed
        /// target word is treated as a repeat, and any other word goes to the dictionary-based
        /// extra word check.
        /// </summary>
        private void CheckWordMysteryWord(SubmitWordVO wordVO)
        {
            string word = wordVO.word;

            if (puzzleData.level.targetWords.Contains(word))
            {
                if (!puzzleData.IsTargetWordRevealed(word))
                {
                    ResetTilesForWords(word);//Reset tiles so this word can be revealed without becoming e.g. CATT again
                    FoundWord(wordVO, true);

                    puzzleData.RevealWord(word);
                    List<string> remainingTargetWords = puzzleData.GetHiddenTargetWords(puzzleData.level);
                    dispatcher.Dispatch(GameEvents.REVEAL_TARGET_WORD, wordVO);

                    // Ends the level when no hidden target words remain. The count-of-one case
                    // also ends it when the list still holds the word that was just revealed.
                    if (remainingTargetWords == null || remainingTargetWords.Count == 0 || (remainingTargetWords.Count == 1 && remainingTargetWords[0] == word))
                    {
                        dispatcher.Dispatch(CommandEvents.END_LEVEL_COMMAND);
                    }
                    else
                    {
                        MonoBehaviour gameRoot = contextView.GetComponent<GameRoot>();
                        if (gameRoot != null)
                        {
                            // The pause grows with word length at 0.15 s per letter, capped at 1
                            // s, plus 1 s. A 4-letter word waits 0.6 + 1 = 1.6 s; an 8-letter word
                            // waits 1 + 1 = 2 s.
                            float delay = Mathf.Min(word.Length * 0.15f, 1);
                            delay += 1;//longer pause befor showing the next anim
                            gameRoot.StartCoroutine(DelayAndShowNextDetective(delay));
                        }
                    }

                    FeedClueMeter();
                }
                else
                {
                    // Same handling as FoundRepeatWord, but without the recent-repeat reminder.
                    SoundsManagerView.Instance.PlaySameWord();
                    ResetSelectedTiles(false, false);
                    dispatcher.Dispatch(GameEvents.REPEAT_REVEAL_WORD, wordVO);

                    TutorialView.repeated_word = word;
                    if (!UserData.GetValue(UserData.REPEATED_WORD_TUTORIAL))
                    {
                        dispatcher.Dispatch(TutorialEvents.SHOW_REPEAT_WORD_TUTORIAL);
                    }
                }
            }
            else
            {
                CheckExtraWord(wordVO);
            }
        }

        /// <summary>
        /// Word hunt mode: any dictionary word not found yet counts. The secret word sets
        /// GAME_BLOCKED and is revealed as the secret; every other found word is revealed as an
        /// extra word.
        /// </summary>
        private void CheckWordHuntWord(SubmitWordVO wordVO)
        {
            string word = wordVO.word;

            if (dictionary.IsValidWord(word))
            {
                if (!puzzleData.level.wordsFound.Contains(word))
                {
                    bool isSecretWord = word == puzzleData.level.secretWord;
                    FoundWord(wordVO, isSecretWord);

                    if (isSecretWord)
                    {
                        GameData.GAME_BLOCKED = true;
                        // The bonus tutorial and a full clue meter happen only when
                        // wordsFoundInBetweenSecretWords is still zero and no entry in
                        // lettersRevealed is true.
                        if (gameData.wordsFoundInBetweenSecretWords == 0 && puzzleData.level.lettersRevealed.IndexOf(true) == -1)
                        {
                            dispatcher.Dispatch(TutorialEvents.SHOW_WORD_HUNT_BONUS_TUTORIAL);
                            dispatcher.Dispatch(GameEvents.FILL_UP_CLUE_METER);
                        }

                        dispatcher.Dispatch(GameEvents.REVEAL_SECRET_WORD, wordVO);
                    }
                    else
                    {
                        dispatcher.Dispatch(GameEvents.REVEAL_EXTRA_WORD, wordVO);
                    }

                    // The counter is incremented after the check above, so the secret word itself
                    // also increments it.
                    gameData.wordsFoundInBetweenSecretWords++;
                    FeedClueMeter();
                }
                else
                {
                    FoundRepeatWord(wordVO);
                }
            }
            else
            {
                FoundWrongWord(wordVO);
            }
        }

        /// <summary>
        /// Multiplayer mode: nothing happens while there is no game state with a secret word or
        /// while GAME_BLOCKED is set. A word counts if the dictionary or the level's target words
        /// contain it. The secret word is tested before the repeat check, and other words score
        /// only once each, as decided by HasFoundWord.
        /// </summary>
        private void CheckMultiplayerWord(SubmitWordVO wordVO)
        {
            if (multiplayerData.multiplayerGameState == null || multiplayerData.multiplayerGameState.secretWord == string.Empty)
                return;

            if (GameData.GAME_BLOCKED)
                return;

            string word = wordVO.word;

            if (dictionary.IsValidWord(word) || puzzleData.level.targetWords.Contains(word))
            {
                bool isSecretWord = word == multiplayerData.multiplayerGameState.secretWord;

                if (isSecretWord)
                {
                    // The flag is set before scoring, so every later submission returns at the
                    // guard above until the flag is cleared.
                    GameData.GAME_BLOCKED = true;
                    FoundMultiplayerWord(wordVO, isSecretWord);

                    if (gameData.wordsFoundInBetweenSecretWords == 0 && puzzleData.level.lettersRevealed.IndexOf(true) == -1)
                    {
                        dispatcher.Dispatch(GameEvents.FILL_UP_CLUE_METER);
                    }

                    gameData.wordsFoundInBetweenSecretWords++;
                    dispatcher.Dispatch(GameEvents.REVEAL_SECRET_WORD, wordVO);
                    FeedClueMeter();
                    //Prevents repeating points for the same level in case of crash.
                    //Previously, when opening the level again, the player would reveal the secret word without getting points.
                    puzzleData.level.secretWord = null;
                }
                else if (!multiplayerData.multiplayerGameState.HasFoundWord(word))
                {
                    FoundMultiplayerWord(wordVO);

                    gameData.wordsFoundInBetweenSecretWords++;
                    dispatcher.Dispatch(GameEvents.REVEAL_EXTRA_WORD, wordVO);
                    FeedClueMeter();
                }
                else
                {
                    FoundRepeatWord(wordVO);
                }
            }
            else
            {
                FoundWrongWord(wordVO);
            }
        }

        private void CheckExtraWord(SubmitWordVO wordVO)
        {
            string word = wordVO.word;
            
            if (dictionary.IsValidWord(word))
            {
                if (!puzzleData.level.wordsFound.Contains(word))
                {
                    FoundWord(wordVO);

                    dispatcher.Dispatch(GameEvents.REVEAL_EXTRA_WORD, wordVO);

                    FeedClueMeter();
                }
                else
                {
                    FoundRepeatWord(wordVO);
                }
            }
            else
            {
                FoundWrongWord(wordVO);
            }
        }


        /// <summary>
        /// Records a single-player find: adds the word to the level, counts it toward a clue, and
        /// marks the pack dirty so UpdatePlayerStateCommand writes its state. Outside multiplayer
        /// it sends an eight-parameter analytics event. Target words skip the found sound.
        /// </summary>
        private void FoundWord(SubmitWordVO wordVO, bool targetWord = false)
        {
            string word = wordVO.word;

            puzzleData.level.wordsFound.Add(word);
            puzzleData.AddClueForWord(word);
            puzzleData.PackIsDirty(puzzleData.packNumber);

            ResetSelectedTiles(targetWord, true);

            if (GameData.GAME_MODE != GameMode.GAME_MODE_MULTIPLAYER)
            {
                TrackEventDictionaryVO trackEventDictionaryVO = new TrackEventDictionaryVO();
                trackEventDictionaryVO.event_name = GameTrackEvents.EVENT_SINGLE_PLAYER_FOUND_WORD;
                trackEventDictionaryVO.event_params = new Firebase.Analytics.Parameter[8];
                trackEventDictionaryVO.event_params[0] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_BOOK_ID, puzzleData.GetPackIdForAnalytics(puzzleData.packNumber));
                trackEventDictionaryVO.event_params[1] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_BOOK_INDEX, puzzleData.packNumber + 1);
                trackEventDictionaryVO.event_params[2] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_ID, puzzleData.GetLevelId(puzzleData.packNumber, puzzleData.levelNumber));
                trackEventDictionaryVO.event_params[3] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_HASH, puzzleData.GetPuzzleHash(puzzleData.packNumber, puzzleData.levelNumber));
                trackEventDictionaryVO.event_params[4] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_INDEX, puzzleData.levelNumber + 1);
                trackEventDictionaryVO.event_params[5] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_WORD, word);

                // This is the same comparison FeedClueMeter makes after this method returns.
                if (puzzleData.level.wordsForClueFoundCount >= puzzleData.level.clueCost)
                    trackEventDictionaryVO.event_params[6] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_EARNED_CLUE, 1);
                else
                    trackEventDictionaryVO.event_params[6] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_EARNED_CLUE, 0);

                // Reported as 0 in mystery mode and as 1 in any other single-player mode.
                trackEventDictionaryVO.event_params[7] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_SOLVED, GameData.GAME_MODE == GameMode.GAME_MODE_MYSTERY ? 0 : 1);
                dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, trackEventDictionaryVO);
            }

            if (!targetWord)
                SoundsManagerView.Instance.PlayWordFound();
        }

        /// <summary>
        /// Records a multiplayer find in the game state and adds a secret word to secretWordsFound
        /// only once. For words traced over three or more tiles, it gets a WordScoreVO for the
        /// current player from AddClueForMultiplayerWord and shows the points bubble offset from
        /// the last tile by 0.5 in x and 0.8 in y.
        /// </summary>
        private void FoundMultiplayerWord(SubmitWordVO wordVO, bool targetWord = false)
        {
            string word = wordVO.word;

            if (!targetWord)
                SoundsManagerView.Instance.PlayWordFound();

            multiplayerData.multiplayerGameState.AddWordFound(word);

            if (targetWord)
            {
                if (!multiplayerData.multiplayerGameState.secretWordsFound.Contains(word))
                {
                    multiplayerData.multiplayerGameState.secretWordsFound.Add(word);
                }
            }

            if (wordVO.tiles != null && wordVO.tiles.Count > 2)
            {
                WordScoreVO wordScoreVO = puzzleData.AddClueForMultiplayerWord(wordVO, gameData.players[gameData.currentPlayer], multiplayerData.multiplayerGameState.secretWord);
                wordScoreVO.lastTilePosition = wordVO.tiles[wordVO.tiles.Count - 1].transform.position;
                wordScoreVO.lastTilePosition.x += 0.5f;
                wordScoreVO.lastTilePosition.y += 0.8f;
                dispatcher.Dispatch(GameEvents.SHOW_POINTS_BUBBLE, wordScoreVO);
            }

            // Unlike FoundWord, this always deselects tiles as an extra word, even for the secret
            // word.
            ResetSelectedTiles(false, true);

            dispatcher.Dispatch(GameEvents.UPDATE_MULTIPLAYER_SCORE);
        }


        /// <summary>
        /// Handles a word that was already found: clears the selection without marking it, and
        /// shows the repeat tutorial until UserData records that it was seen. After that, a word
        /// matching any of the last three repeats triggers a reminder. For example, repeating cat,
        /// then dog, then cat fires the reminder on the second cat.
        /// </summary>
        private void FoundRepeatWord(SubmitWordVO wordVO)
        {
            string word = wordVO.word;

            SoundsManagerView.Instance.PlaySameWord();
            ResetSelectedTiles(false, false);
            dispatcher.Dispatch(GameEvents.REPEAT_REVEAL_WORD, wordVO);

            TutorialView.repeated_word = word;
            if (!UserData.GetValue(UserData.REPEATED_WORD_TUTORIAL))
            {
                dispatcher.Dispatch(TutorialEvents.SHOW_REPEAT_WORD_TUTORIAL);
            }
            else
            {
                if (Array.IndexOf(lastRepeatedWords, word) != -1)
                {
                    TutorialView.repeated_word = word;

                    dispatcher.Dispatch(TutorialEvents.SHOW_REPEAT_WORD_REMINDER);
                }

                // The word is stored after the check, so it is compared only with earlier repeats.
                lastRepeatedWords[lastRepeatedWordsIndex] = word;
                lastRepeatedWordsIndex++;
                if (lastRepeatedWordsIndex == lastRepeatedWords.Length)
                    lastRepeatedWordsIndex = 0;
            }
        }

        /// <summary>
        /// Plays the not-a-word sound, clears the selection and sends the traced tiles with
        /// SHOW_WRONG_WORD. The literal word below also opens a dedicated tutorial.
        /// </summary>
        private void FoundWrongWord(SubmitWordVO wordVO)
        {
            string word = wordVO.word;

            SoundsManagerView.Instance.PlayNotAWord();
            ResetSelectedTiles(false, false);
            dispatcher.Dispatch(GameEvents.SHOW_WRONG_WORD, wordVO.tiles);

            if (word == "wordface")
            {
                dispatcher.Dispatch(TutorialEvents.WORDFACE_TUTORIAL);
            }
        }

        /// <summary>
        /// Target word positions are grid tile indices. Resetting those tiles clears their earlier
        /// reveal state. This acts only while the word is still unrevealed, so it has to run before
        /// RevealWord.
        /// </summary>
        private void ResetTilesForWords(string word)
        {
            int index = puzzleData.level.targetWords.IndexOf(word);//Check if found word is a target word
            if (index != -1 && !puzzleData.level.targetWordsRevealed[index])
            {//Still hidden so reset
                int[] positions = puzzleData.level.targetWordsPositions[index];
                foreach (int position in positions)
                {
                    gridData.gridTiles[position].ResetReveal();
                }
            }
        }

        /// <summary>
        /// Deselects every selected tile, passing the target and extra flags that control how each
        /// tile is drawn. It then empties the selection, clears the single selected tile, and
        /// broadcasts the now-empty list through SELECT_TILES.
        /// </summary>
        private void ResetSelectedTiles(bool targetWord, bool extraWord)
        {
            for (int i = 0; i < gridData.selectedTiles.Count; i++)
            {
                GridTileView tile = gridData.selectedTiles[i];
                tile.Select(false, targetWord, extraWord);
            }
            gridData.selectedTiles.Clear();
            gridData.selectedTile = null;

            dispatcher.Dispatch(GameEvents.SELECT_TILES, gridData.selectedTiles);
        }

        /// <summary>
        /// Once wordsForClueFoundCount reaches clueCost, GET_EXTRA_CLUE_COMMAND is requested with
        /// argument 0; below that, only the meter display updates. With clueCost 4, counts 0 to 3
        /// update the meter and 4 or more request a clue.
        /// </summary>
        private void FeedClueMeter()
        {
            if (puzzleData.level.wordsForClueFoundCount >= puzzleData.level.clueCost)
            {
                dispatcher.Dispatch(CommandEvents.GET_EXTRA_CLUE_COMMAND, 0);
            }
            else
            {
                dispatcher.Dispatch(GameEvents.UPDATE_CLUE_METER);
            }
        }

        /// <summary>
        /// Runs on GameRoot because a command is not a MonoBehaviour and cannot start a coroutine
        /// itself.
        /// </summary>
        private IEnumerator DelayAndShowNextDetective(float delay)
        {
            yield return new WaitForSeconds(delay);
            dispatcher.Dispatch(CommandEvents.SHOW_DETECTIVE_COMMAND, 1);
        }
    }
}
