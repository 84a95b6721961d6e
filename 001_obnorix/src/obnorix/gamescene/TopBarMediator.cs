/*
 * Drives the top bar's stars, diamond and word counter for non-multiplayer levels, and opens the
 * word list on request. BUILD_GRID resets the rating and shows the pack title and replay
 * containers outside multiplayer, hiding them in multiplayer, as the multiplayer events also do.
 * Word reveals go through UpdateWordFoundCount. It compares the stars from PuzzleData with the
 * count last shown in view.visibleStars, opens the rating popup on a gain or a diamond, then
 * refreshes the counter through UpdateStarsAndDiamonds, 1.5 s later after a new star. A diamond
 * confirmed in the popup leaves the game for the main menu or the level menu.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using obnorix.gamescene;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace obnorix.gamescene
{
	public class TopBarMediator : EventMediator
	{
		public TopBarMediator()
		{
			
		}
		
		[Inject] public TopBarView view { get; set; }
		[Inject] public PuzzleData puzzleData {get; set;}
		[Inject] public GameData gameData { get; set; }
		[Inject] public GridData gridData { get; set; }

		public override void OnRegister()
		{
			Debug.Log("Creating Top Bar Replay Panel Mediator");
			dispatcher.AddListener(GameEvents.REVEAL_TARGET_WORD, HandleOnRevealTargetWord);
			dispatcher.AddListener(GameEvents.REVEAL_SECRET_WORD, HandleUpdateCount);
			dispatcher.AddListener(GameEvents.REVEAL_EXTRA_WORD, HandleUpdateCount);
			dispatcher.AddListener(GameEvents.BUILD_GRID, HandleBuildGrid);
			dispatcher.AddListener(GameEvents.SHOW_MULTIPLAYER_GAME_INIT_SCREEN, HandleMultiplayerEvent);
			dispatcher.AddListener(GameEvents.SHOW_MULTIPLAYER_GAME_LOADED, HandleMultiplayerEvent);
			dispatcher.AddListener(GameEvents.SHOW_MULTIPLAYER_GAME_CREATED, HandleMultiplayerEvent);
			dispatcher.AddListener(GameEvents.START_MULTIPLAYER_CHALLENGE, HandleMultiplayerEvent);
			dispatcher.AddListener(CommandEvents.START_LOADED_MULTIPLAYER_GAME_COMMAND, HandleMultiplayerEvent);
			dispatcher.AddListener(TransitionEvents.SHOW_MAIN_MENU_FROM_PACK_MENU, HandleReset);
			view.sigShowWordList.AddListener(HandleShowWordList);
			view.wordCountPopup.sigDiamondAchieved.AddListener(HandleDiamondRating);
			// The counter and containers start hidden; HandleBuildGrid shows them for a
			// non-multiplayer level.
			view.replay_wordCnt.text = "0";
			view.replay_wordCntLabel.text = "Words Found";
			view.replayViewContainer.SetActive(false);
			view.packTitleContainer.SetActive(false);
		}

		void HandleReset()
		{
			view.Reset();
		}

		void HandleMultiplayerEvent()
		{
			// Only multiplayer mode hides the containers. In any other mode these events leave the
			// bar unchanged.
			if(gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
			{
				view.packTitleContainer.SetActive(false);
				view.replayViewContainer.SetActive(false);
			}
		}

		void HandleBuildGrid()
		{
			if(gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER)
			{
				view.ClearRating ();
				view.packTitleContainer.SetActive(true);
				// visibleStars is cleared here, and UpdateStarsAndDiamonds then sets it to the
				// level's current star count.
				view.visibleStars=0;
				view.replayViewContainer.SetActive(true);
				UpdateStarsAndDiamonds();
			}
			else 
			{
				view.ClearRating ();
				view.packTitleContainer.SetActive(false);
				view.replayViewContainer.SetActive(false);
			}
		}
		
		void HandleShowWordList()
		{
				dispatcher.Dispatch(GameEvents.SHOW_WORD_LIST);
		}

		void HandleLoadCompletedLevel()
		{
			view.replayViewContainer.SetActive(true);
		}

		void HandleDiamondRating()
		{
			// Nothing happens in the default game mode. In any other mode the tutorial is ended
			// and the player leaves the level.
			if(gameData.gameMode != default(GameMode))
			{
				dispatcher.Dispatch(TutorialEvents.KILL_TUTORIAL);
				// A daily puzzle or a negative pack number goes to the main menu and clears the
				// daily flag; every other level goes to the level menu.
				if (GameData.PLAYING_DAILY_PUZZLE || puzzleData.packNumber< 0)
				{	
					GameData.PLAYING_DAILY_PUZZLE = false;
					dispatcher.Dispatch(TransitionEvents.SHOW_MAIN_MENU_FROM_GAME);
				}
				else 
				{
					dispatcher.Dispatch(TransitionEvents.SHOW_LEVEL_MENU_FROM_GAME);
				}
			}
		}

		void HandleUpdateCount()
		{
			// Secret and extra words pass false, so the HasWordsToBeSolved check never blocks
			// their popup.
			UpdateWordFoundCount (false);

		}

		void UpdateWordFoundCount(bool isTargetWord)
		{
			if(gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER) 
				return;
			
			bool isDiamond = false;
			// The old count is read before visibleStars is overwritten, because the comparison
			// below needs it. For example, 1 star shown and GetStarsCount returning 2 counts as a
			// gain.
			int currentVisibleStars = view.visibleStars;
			int updatedStar = puzzleData.GetStarsCount(-1); 
			view.visibleStars = updatedStar;
			isDiamond = puzzleData.HasDiamond(); 
			if(updatedStar > currentVisibleStars || isDiamond)
			{
				// For a target word, the popup opens only while HasWordsToBeSolved is true for the
				// current pack and level.
				if(!isTargetWord || puzzleData.HasWordsToBeSolved(puzzleData.packNumber, puzzleData.levelNumber))
				{
					//PROCESS STAR RATING POPUP
					if(isDiamond && gameData.gameMode != default(GameMode))
					{
						// A diamond in any non-default mode sets the static GAME_BLOCKED flag
						// before the popup opens.
						GameData.GAME_BLOCKED = true;
					}
		
					// Pack 0 in the default mode never gets the popup. When ShowData returns true,
					// FILL_UP_CLUE_METER is dispatched.
					if(puzzleData.packNumber != 0 || gameData.gameMode != default(GameMode))
					{
						if (view.wordCountPopup.ShowData(updatedStar, puzzleData.level.wordsFound.Count, false, isDiamond, false))
						{
							dispatcher.Dispatch(GameEvents.FILL_UP_CLUE_METER);
						}
					}
				}			
			}
			
			if(!isDiamond)
			{
				if(updatedStar > currentVisibleStars)
				{
					//delayed action 
					view.replay_wordCnt.text = "0";
					GameRoot.DelayAndCall(1.5f, delegate {
						UpdateStarsAndDiamonds();
					});
				}
				else 
				{
					UpdateStarsAndDiamonds();
				}
			}
			else
			{
				// With a diamond the counter shows the total words found and visibleStars is
				// pinned at 3, skipping UpdateStarsAndDiamonds.
				view.replay_wordCnt.text = puzzleData.levelState.wordsFound.Count+ string.Empty;
				view.replay_wordCntLabel.text =  "Words Found";
				view.visibleStars = 3;
			}
		}

		void UpdateStarsAndDiamonds()
		{
			view.replay_wordCnt.text =  puzzleData.levelState.wordsFound.Count+ string.Empty;
			view.replay_wordCntLabel.text =  "Words Found";
			
			int updatedStar = puzzleData.GetStarsCount(-1); 
			int wordCountForNextStar = puzzleData.GetWordsForNextStar();
			//show a "diamond" this is when we already have 3 stars.
			if(wordCountForNextStar==0)
			{
				// When no more words are needed for a star, the diamond stars are drawn only if
				// the count is 3 and HasDiamond holds. The counter keeps showing the total found.
				if(updatedStar==3 && puzzleData.HasDiamond())
				{
					view.ShowStars(3, true);
				}
				view.replay_wordCnt.text = puzzleData.levelState.wordsFound.Count+ string.Empty;
				view.replay_wordCntLabel.text =  "Words Found";
			}
			else 
			{
				// Otherwise the counter shows the words still needed for the next star, for
				// example 4 with the label "Words Needed".
				view.replay_wordCnt.text = wordCountForNextStar+ string.Empty;
				view.replay_wordCntLabel.text =  "Words Needed";
			}
			
			view.visibleStars = updatedStar;
			int startsCurrentCount = 0;
			// Active star objects are counted so that UpdateStars runs only when the number shown
			// differs from the computed one.
			foreach(GameObject star in view.replay_stars)
			{
				if(star.activeSelf)	startsCurrentCount++;
			}
			
			if(startsCurrentCount!=updatedStar)
				view.UpdateStars(updatedStar);
		}

		void HandleOnRevealTargetWord()
		{
			// Target words pass true, which adds the HasWordsToBeSolved check before the popup can
			// open.
			UpdateWordFoundCount (true);

		}
		
		void HandleOnNextLevel()
		{
			view.visibleStars=1;
			foreach(GameObject star in view.replay_stars)
			{
				star.SetActive(false);
			}
		}


		/// <summary>
		/// Detaches every dispatcher listener and view signal listener added in OnRegister.
		/// </summary>
		public override void OnRemove()
		{
			dispatcher.RemoveListener(GameEvents.REVEAL_TARGET_WORD, HandleOnRevealTargetWord);
			dispatcher.RemoveListener(GameEvents.REVEAL_SECRET_WORD, HandleUpdateCount);
			dispatcher.RemoveListener(GameEvents.REVEAL_EXTRA_WORD, HandleUpdateCount);
			dispatcher.RemoveListener(GameEvents.BUILD_GRID, HandleBuildGrid);
			dispatcher.RemoveListener(GameEvents.SHOW_MULTIPLAYER_GAME_INIT_SCREEN, HandleMultiplayerEvent);
			dispatcher.RemoveListener(GameEvents.SHOW_MULTIPLAYER_GAME_LOADED, HandleMultiplayerEvent);
			dispatcher.RemoveListener(GameEvents.SHOW_MULTIPLAYER_GAME_CREATED, HandleMultiplayerEvent);
			dispatcher.RemoveListener(GameEvents.START_MULTIPLAYER_CHALLENGE, HandleMultiplayerEvent);
			dispatcher.RemoveListener(CommandEvents.START_LOADED_MULTIPLAYER_GAME_COMMAND, HandleMultiplayerEvent);
			dispatcher.RemoveListener(TransitionEvents.SHOW_MAIN_MENU_FROM_PACK_MENU, HandleReset);
			view.sigShowWordList.RemoveListener(HandleShowWordList);
			view.wordCountPopup.sigDiamondAchieved.RemoveListener(HandleDiamondRating);
			Debug.Log("Top Bar Replay Mediator OnRemove");
		}
	}
}
