/*
 * Drives the clue grid, the set of gap (clue) tiles that stand for the target or secret words, by
 * turning dispatcher events into changes on ClueGridView and the shared GridData and PuzzleData.
 * BuildGrid lays out the tiles, maps them to words and re-shows what the level has already
 * revealed; HandleOnStartNewLevel then dispatches BUILD_GRID for listeners such as
 * ClueMeterMediator. Selecting tiles spells the word and judges it against the dictionary and the
 * level's target words. Revealing a clue checks whether its word is complete and, after a short
 * coroutine delay, submits that word through SUBMIT_WORD_COMMAND. Leaving for the level menu stops
 * any coroutine still pending here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using obnorix.tutorial;
using strange.extensions.mediation.impl;
using Firebase.Analytics;

namespace obnorix.gamescene
{
	public class ClueGridMediator : EventMediator 
	{
        [Inject]
        public ClueGridView view { get; set; }
    
        [Inject]
        public GameData gameData { get; set; }
			
		[Inject]
		public GridData gridData { get; set; }
        
        [Inject]
        public DictionaryData dictionaryData { get; set; }
        
        [Inject]
        public PuzzleData puzzleData { get; set; }
        
        public ClueGridMediator()
		{
		}

        /// <summary>
        /// Listeners added here are removed in OnRemove, so keep both lists in step when editing.
        /// </summary>
        public override void OnRegister ()
		{
            dispatcher.AddListener(CommandEvents.SUBMIT_WORD_COMMAND, HandleHideSpelling);
            dispatcher.AddListener(GameEvents.SELECT_TILES, HandleOnTilesSelected);
            dispatcher.AddListener(GameEvents.UPDATE_CLUES_COUNT, HandleHideSpelling);
            dispatcher.AddListener(GameEvents.SHOW_CLUE, HandleShowClue);
            dispatcher.AddListener(GameEvents.BUILD_CLUE_GRID, HandleOnStartNewLevel);
            dispatcher.AddListener(GameEvents.WORD_HUNT_MODE_DONE, HandleOnStartNewLevel);
            dispatcher.AddListener(GameEvents.CLEAR_GAME_SCREEN, HandleClearGameScreen);
            dispatcher.AddListener(GameEvents.REVEAL_TARGET_WORD, HandleOnRevealWord);
            dispatcher.AddListener(GameEvents.REVEAL_SECRET_WORD, HandleOnRevealSecretWord);
            dispatcher.AddListener(GameEvents.REVEAL_MULTIPLAYER_WORD, HandleOnRevealMultiplayerWord);
            dispatcher.AddListener(GameEvents.HUNT_SECRET_WORD, HandleShowSecretWord);
            dispatcher.AddListener(TransitionEvents.SHOW_LEVEL_MENU_FROM_GAME, HandleShowLevelMenu);
        	dispatcher.AddListener(TransitionEvents.SHOW_LEVEL_MENU_FROM_PACK_MENU, HandleShowLevelMenu);
            dispatcher.AddListener(TransitionEvents.ANIMATE_CLUE_METER_IN, HandleAnimateIn);
            // The view starts inactive; outside multiplayer it is switched on when a
            // BUILD_CLUE_GRID or WORD_HUNT_MODE_DONE event arrives.
            view.viewGameObject.SetActive(false);
            Debug.Log("Creating ClueGridView Mediator");
        }
        
        private void HandleAnimateIn()
        {
			view.AnimateViewIn();
        }
        
        private void HandleOnTilesSelected(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
			// evt.data must be the selected tiles in spelling order; the word uses their TypeChar
			// values as given, without the lowercasing that HandleOnRevealWord applies.
			List<GridTileView> tiles = (List<GridTileView>)evt.data;
			char[] chars = new char[tiles.Count];
			for(int i=0; i<tiles.Count; i++)
			{
				GridTileView tileView = tiles[i];
				chars[i] = tileView.TypeChar;  
			}
			string word = new string(chars); 
			
			// A dictionary word is a repeat if it is already in wordsFound; a word the dictionary
			// rejects can still be valid when it is one of the level's target words, and is then a
			// repeat once that target is revealed.
			bool valid = dictionaryData.IsValidWord(word);
			bool repeat = false;
			
			if (valid)
			{
				repeat = puzzleData.level.wordsFound.Contains(word);
			}
			else
			{
				valid = puzzleData.level.targetWords.Contains(word);
				if (valid)
				{
					repeat = puzzleData.IsTargetWordRevealed(word);
				}
			}
			
			if (valid)
			{
				if (repeat)
				{
					view.spellingView.ShowRepeat();
				}
				else
				{
					view.spellingView.ShowCorrect();
				}
			}
			else if (word.Length > 2)
			{
				view.spellingView.ShowWrong();
			}
			
			// Invalid words of one or two letters get no wrong feedback, and any word under three
			// letters resets the spelling view even after ShowCorrect or ShowRepeat, so a
			// two-letter target word ends with a reset view.
			if (word.Length < 3)
			{
				view.spellingView.Reset();
			}
			
			if (gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
			{
				ShowSpellingAndScore(word, tiles, valid, repeat);
			}
			else
			{
	            ShowSpelling(word, tiles, valid, repeat);
	    	}
        }
        
        /// <summary>
        /// Bound to both SUBMIT_WORD_COMMAND and UPDATE_CLUES_COUNT, so the spelling readout clears
        /// when a word is submitted or the clue count changes; evt itself is ignored.
        /// </summary>
        private void HandleHideSpelling(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
			view.spellingView.Hide();
        }
        
        private void HandleShowLevelMenu()
        {
	        // Stops coroutines started on this mediator, so a pending DelayAndRevealByClues or
	        // DelayAndDispatchTutorialAction does not submit a word or fire a tutorial event after
	        // the move to the level menu.
	        StopAllCoroutines();
        }
        
        private void HandleShowSecretWord(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
			List<string> words = new List<string>();
			words.Add((string)evt.data);
            
            BuildGrid(words);
            // GAME_BLOCKED is cleared only once the one-word grid exists;
            // ClueMeterMediator.HandleUseClue ignores clue presses while it is set.
            GameData.GAME_BLOCKED = false;
        }
        
        private void HandleShowClue(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
			ShowClueVO vo = (ShowClueVO)evt.data;	
			// A null clueTile means nothing happens: no hint, tutorial event, word check or sound.
			if (vo.clueTile != null)
			{
				//reveal clue letter:
				vo.clueTile.ShowHint();
				// The tutorial event goes out 0.25 s later through a coroutine, so leaving for the
				// level menu before then cancels it.
				StartCoroutine(DelayAndDispatchTutorialAction(0.25f, TutorialEvents.SHOW_CLUE_REVEALED_TUTORIAL));
				
	            CheckIfWordRevealed(vo.clueTile);
	            SoundsManagerView.Instance.PlayClueRevealed();
	        }
        }
        
        private void HandleClearGameScreen()
        {
			view.viewGameObject.SetActive(false);
        }
        
        private void HandleOnStartNewLevel(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
			// In multiplayer the grid is still rebuilt, but the view is not switched on here.
			if (gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER)
			{
				view.viewGameObject.SetActive(true);
	        }
			
            string wordToCluify = (string)evt.data;
            // A non-empty word in evt.data builds a grid for that word alone; null or empty falls
            // back to every target word of levelPuzzle.
            if(wordToCluify != null && wordToCluify != string.Empty)
            {
                List<string> words = new List<string>();
                words.Add(wordToCluify);
                BuildGrid(words);
            }
            else
            {
                BuildGrid(puzzleData.levelPuzzle.targetWords);
            }
			view.spellingView.Hide();
			
            // Sent after the grid and spelling view are ready; ClueMeterMediator answers
            // BUILD_GRID by resetting the meter.
            dispatcher.Dispatch(GameEvents.BUILD_GRID);
        }
        
		private void HandleOnRevealWord(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
		{
			List<GridTileView> tiles = ((SubmitWordVO)evt.data).tiles;
			
			char[] chars = new char[tiles.Count];
			for(int i=0; i<tiles.Count; i++)
			{
				GridTileView tileView = tiles[i];
				chars[i] = tileView.TypeChar;
			}
			// The letters are lowercased before ShowWord uses the word as a clueWordMap key.
			string word = new string(chars).ToLower();
			
			ShowWord(word);
			
		}
		
		private void HandleOnRevealSecretWord(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
		{
			SubmitWordVO vo = (SubmitWordVO)evt.data;
            ShowWord(vo.word);
		}
		
		private void HandleOnRevealMultiplayerWord(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
		{
			SubmitWordVO vo = (SubmitWordVO)evt.data;
            
			int index = 0;
			// Spreads the jumps over about one second: with 4 tiles duration is 0.25, so tiles
			// jump at 0.25, 0.5, 0.75 and 1.0 s. Unlike ShowWord, this does not request the next
			// secret word.
			float duration = 1f / gridData.clueTiles.Count;
			
			foreach (ClueTileView tile in gridData.clueTiles)
            {
                tile.Show();
                tile.Jump(0.25f + index * duration);
				index++;
            }
		}
		
        // build a grid full of gaps (or Clue Tiles)
        public void BuildGrid(List<string> words)
        {               
            // The view and GridData are both reset before view.BuildGrid creates the new tiles,
            // which are then stored in gridData.clueTiles.
            view.Reset();
            
            // Clear the Grid Data
            gridData.ResetClueGrid();
            
            // word grid view builds the clue tiles and maps them back to the words
            gridData.clueTiles = view.BuildGrid(words);
			
			// Normal modes map tiles to every word of the level; word hunt and multiplayer take
			// words[0] as the level's secret word, so words must not be empty there.
			if (gameData.gameMode != GameMode.GAME_MODE_WORD_HUNT && gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER)
			{
	            // figure out what tiles are in what words
	            gridData.MapCluesToWords(puzzleData.level);
            }
            else
            {
				puzzleData.level.secretWord = words[0];
				gridData.MapCluesToSecretWord(puzzleData.level, puzzleData.level.secretWord);
			}
			
			// reveal clue tiles for revealed target words
			int i = 0;
			// detective marks the first target word not yet revealed. Only that word's tiles
			// flagged detective are shown, and later unrevealed words are skipped. Example:
			// revealed [true, false, false] shows all of word 0 with one sound per tile, only the
			// detective tiles of word 1, and nothing of word 2. targetWords must be at least as
			// long as targetWordsRevealed.
			int detective = 0;
			for (i = 0; i < puzzleData.level.targetWordsRevealed.Count; i++)
			{
				if(puzzleData.level.targetWordsRevealed[i])
				{
					if (gridData.clueWordMap.ContainsKey(puzzleData.level.targetWords[i]))
					{
						List<ClueTileView> clueTiles = gridData.clueWordMap[puzzleData.level.targetWords[i]];
						foreach (ClueTileView clueTile in clueTiles)
						{
							// reveal all word that has been completed
							clueTile.Show();
							SoundsManagerView.Instance.PlayClueRevealed();
						}
					}
				}
				else if (detective == 0)
				{
					detective = 1;
					if (gridData.clueWordMap.ContainsKey(puzzleData.level.targetWords[i]))
					{
						List<ClueTileView> clueTiles = gridData.clueWordMap[puzzleData.level.targetWords[i]];
						foreach (ClueTileView clueTile in clueTiles)
						{
							if (clueTile.detective && !clueTile.showing)
							{
								clueTile.Show();
							}
						}
			        }
	        	}
	        }

            // show clues
            i = 0;
            // lettersRevealed is indexed by a tile's position in gridData.clueTiles, not by word,
            // and detective tiles are left to the loop above. In WORD_HUNT_COMPLETE every tile is
            // shown and REFRESH_GRID is not dispatched.
            foreach (var clueTile in gridData.clueTiles)
            {
				if (gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT_COMPLETE)
				{
					clueTile.Show();
				}
				else if(!clueTile.detective && puzzleData.level.lettersRevealed != null && puzzleData.level.lettersRevealed.Count > i && puzzleData.level.lettersRevealed[i])
                {
                    clueTile.Show();
                }
                i++;
            }
            
            if (gameData.gameMode != GameMode.GAME_MODE_WORD_HUNT_COMPLETE)
			{
				dispatcher.Dispatch(GameEvents.REFRESH_GRID);
			}
        }
	    
        public void CheckIfWordRevealed(ClueTileView tile)
        {
            // is it a part of a word
            string word = gridData.FindWordForTile(tile);
            // A tile that FindWordForTile maps to no word (null) never leads to a submission.
            if(word != null)
            {
                // The tile passed in counts as revealed even if its showing flag is not set yet;
                // one hidden tile anywhere else in the word ends the check.
                bool found = true;
                List<ClueTileView> tiles = gridData.clueWordMap[word];
                foreach (ClueTileView tileView in tiles)
                {
                    // if other tiles are not revealed
                    if (!tileView.showing && tileView != tile)
                    {
                        // then the word is not complete
                        found = false;
                        break;
                    }
                }
                // reveal the word if all tiles are found
                if (found)
                {
                    // Runs as a coroutine, so the word is submitted 0.1 s later.
                    StartCoroutine(DelayAndRevealByClues(word));
                }
            }
        }
        
        public void ClearGrid()
        {
            foreach (ClueTileView tile in gridData.clueTiles)
            {
                tile.Destroy();
            }
            // Each tile's Destroy runs before the list is emptied.
            gridData.clueTiles.Clear();
        }
        
        public void ShowWord(string word)
        {
			int index = 0;
			float max = Mathf.Min(gridData.clueTiles.Count * 0.1f, 1f);
			float duration = max;
            
            if (gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT || gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
            {
            	// Word hunt and multiplayer animate every clue tile, not only the word's. With 5
            	// tiles duration is 0.2, so jumps start at 0.25 through 1.05 s, and the next
            	// secret word is requested at 0.25 + 5 × 0.2 = 1.25 s. Any tile count gives that
            	// same 1.25 s.
            	duration = 1f / gridData.clueTiles.Count;
                
            	foreach (ClueTileView tile in gridData.clueTiles)
                {
                    tile.Show();
                    tile.Jump(0.25f + index * duration);
					index++;
                }
                  
                GameRoot.DelayAndCall(0.25f + gridData.clueTiles.Count * duration, () => {
	                dispatcher.Dispatch(CommandEvents.GET_NEXT_SECRET_WORD_COMMAND);
				});
            }
            else if (gridData.clueWordMap != null && gridData.clueWordMap.ContainsKey(word))
            {
				index = 0;
				// Other modes animate only the word's tiles within at most one second. 5 tiles
				// give max 0.5 and duration 0.1, so jumps start at 0.35 through 0.75 s; 12 tiles
				// give max 1 and duration 1/12. A null map or a missing word shows nothing.
				max = Mathf.Min(gridData.clueWordMap[word].Count * 0.1f, 1f);
				duration = max / gridData.clueWordMap[word].Count;
                foreach (ClueTileView tile in gridData.clueWordMap[word])
                {
                    tile.Show();
                    tile.Jump(0.35f + index * duration);
					index++;
                }
            }
        }
        
        private IEnumerator DelayAndRevealByClues(string word)
        {
			yield return new WaitForSeconds(0.1f);
			
			int[] positions = null;
			// Single pack reads the stored positions by the word's index in targetWords, while
			// word hunt and multiplayer look them up in the live grid. Any other mode, or a word
			// that is not found, gets no positions, and nothing is submitted.
			if (gameData.gameMode == GameMode.GAME_MODE_SINGLE_PACK)
            {
				int index = puzzleData.level.targetWords.IndexOf(word);
				if (index != -1)
				{
					positions = puzzleData.level.targetWordsPositions[index];
				}
				
			}
            else if (gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT || gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
			{
				positions = puzzleData.GetWordPositionInGrid(word, gridData);
			}
			
			if (positions != null)
			{
				List<GridTileView> tiles = gridData.GetTilesForGridPositions(positions);
				// The submission carries the word's grid tiles, Vector2.zero and the number of
				// target words still hidden. SUBMIT_WORD_COMMAND also reaches HandleHideSpelling
				// here.
				dispatcher.Dispatch(CommandEvents.SUBMIT_WORD_COMMAND, new SubmitWordVO(tiles, word, Vector2.zero, puzzleData.GetHiddenTargetWords(puzzleData.levelPuzzle, puzzleData.levelState).Count));
			}
        }
        
		private IEnumerator DelayAndDispatchTutorialAction(float delay, object action)
		{
			yield return new WaitForSeconds(delay);
			dispatcher.Dispatch(action);
		}
        
        private void ShowSpelling(string word, List<GridTileView> tiles, bool valid, bool repeat)
        {
			view.spellingView.ShowSpelling(word);
        }
        
        private void ShowSpellingAndScore(string word, List<GridTileView> tiles, bool valid, bool repeat)
        {
			view.spellingView.ShowSpelling(word);
        }

		public override void OnRemove ()
		{
            // Each removal mirrors one AddListener in OnRegister; a handler left out here would
            // keep receiving events after the mediator is removed.
            dispatcher.RemoveListener(CommandEvents.SUBMIT_WORD_COMMAND, HandleHideSpelling);
            dispatcher.RemoveListener(GameEvents.SELECT_TILES, HandleOnTilesSelected);
            dispatcher.RemoveListener(GameEvents.UPDATE_CLUES_COUNT, HandleHideSpelling);
            dispatcher.RemoveListener(GameEvents.SHOW_CLUE, HandleShowClue);
            dispatcher.RemoveListener(GameEvents.BUILD_CLUE_GRID, HandleOnStartNewLevel);
            dispatcher.RemoveListener(GameEvents.WORD_HUNT_MODE_DONE, HandleOnStartNewLevel);
            dispatcher.RemoveListener(GameEvents.CLEAR_GAME_SCREEN, HandleClearGameScreen);
            dispatcher.RemoveListener(GameEvents.REVEAL_TARGET_WORD, HandleOnRevealWord);
            dispatcher.RemoveListener(GameEvents.REVEAL_SECRET_WORD, HandleOnRevealSecretWord);
            dispatcher.RemoveListener(GameEvents.REVEAL_MULTIPLAYER_WORD, HandleOnRevealMultiplayerWord);
            dispatcher.RemoveListener(GameEvents.HUNT_SECRET_WORD, HandleShowSecretWord);
            dispatcher.RemoveListener(TransitionEvents.SHOW_LEVEL_MENU_FROM_GAME, HandleShowLevelMenu);
        	dispatcher.RemoveListener(TransitionEvents.SHOW_LEVEL_MENU_FROM_PACK_MENU, HandleShowLevelMenu);
            dispatcher.RemoveListener(TransitionEvents.ANIMATE_CLUE_METER_IN, HandleAnimateIn);
            Debug.Log("ClueGridView Mediator OnRemove");
		}
	}
}
