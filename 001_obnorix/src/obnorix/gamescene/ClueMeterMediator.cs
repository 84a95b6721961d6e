/*
 * Keeps the clue meter view in step with the current level's clue count, meter power and maximum,
 * responding both to dispatcher events and to the view's own signals. BUILD_GRID from
 * ClueGridMediator resets the meter and refreshes it half a second later from puzzleData.level. A
 * clue button press becomes USE_CLUE_COMMAND. When clues have run out and the video icon shows, it
 * becomes a video-tutorial or video-ad request instead, and none of this happens while the static
 * GameData.GAME_BLOCKED flag is set. Clues granted from a notification are added once a level is
 * open, and the static notification flags are then cleared.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using obnorix.network;
using obnorix.xservice;
using strange.extensions.mediation.impl;
using Firebase.Analytics;

namespace obnorix.gamescene {
    public class ClueMeterMediator : EventMediator 
    {
        [Inject]
        public ClueMeterView view { get; set; }

		[Inject]
		public PuzzleData puzzleData { get; set; }
        
        [Inject]
        public GameData gameData { get; set; }
		
        public override void OnRegister ()
	    {
            dispatcher.AddListener(GameEvents.UPDATE_CLUE_METER, HandleOnUpdateClueMeter);
            dispatcher.AddListener(GameEvents.UPDATE_CLUE_METER_MAX, HandleOnUpdateClueMeterMax);
            dispatcher.AddListener(GameEvents.UPDATE_CLUES_COUNT, HandleOnUpdateClues);
            dispatcher.AddListener(GameEvents.WRAP_CLUE_METER, HandleWrapClueMeter);
            dispatcher.AddListener(GameEvents.BUILD_GRID, HandleOnStartNewLevel);
            dispatcher.AddListener(GameEvents.SHOW_WORD_LIST, HandleShowWordList);
            dispatcher.AddListener(GameEvents.HIDE_WORD_LIST, HandleHideWordList);
            dispatcher.AddListener(GameEvents.FILL_UP_CLUE_METER, HandleFillUpClueMeter);
            dispatcher.AddListener(TutorialEvents.SHAKE_CLUE_BUTTON, HandleShakeClueButton);
            dispatcher.AddListener(GameEvents.CLEAR_GAME_SCREEN, HandleClearGameScreen);
            dispatcher.AddListener(GameEvents.LOAD_BONUS_CLUES, HandleBonusClues);
            dispatcher.AddListener(TransitionEvents.ANIMATE_CLUE_METER_IN, HandleInitTransition);
            dispatcher.AddListener(GameEvents.PLAY_CLUE_INCREMENT_PARTICLES, HandleClueIncrement);
            
            // View signals carry the button input; they are removed in OnRemove together with the
            // dispatcher listeners.
            view.sigUseClue.AddListener(HandleUseClue);
            view.sigShowVideo.AddListener(HandleShowVideo);
            view.sigUpdateClues.AddListener(HandleUpdateClues);
            
            view.viewGameObject.SetActive(false);
            
            // Gives the view a reference back to this mediator, through which public members such
            // as GetGameMode are reachable.
            view.mediator = this;
        }
  		public GameMode GetGameMode()
		{
			return gameData.gameMode;
		}

		private void HandleBonusClues()
  		{
	    	// Bonus hints wait until the game is loaded and a level is open (the meter shows); the
	    	// flag stays set so LoadLevelCommand grants them at the next level load.
	    	if (view == null || puzzleData == null || puzzleData.gamePuzzleData == null || !GameData.GAME_LOADED || !view.viewGameObject.activeSelf) return;
            
			if (GameData.HAS_NOTIFICATION_CLUES)
			{
				// Single pack writes the clues into the saved LevelStateData for the current pack
				// and level, found through packIDs[packNumber]. If that pack state or level index
				// is missing, nothing is added, but the flags below are still cleared.
				if (GameData.GAME_MODE == GameMode.GAME_MODE_SINGLE_PACK)
				{
					int packNumber = puzzleData.packNumber;
					int levelNumber = puzzleData.levelNumber;

					string packID = puzzleData.gamePuzzleData.packIDs[packNumber];
					if (puzzleData.packsState.ContainsKey(packID))
					{
						var packState = puzzleData.packsState[packID];
						
						if (packState.levels.Count > levelNumber)
						{
							LevelStateData levelState = packState.levels[levelNumber];
							levelState.clues = levelState.clues + GameData.CLUES_FROM_NOTIFICATION;
                            puzzleData.PackIsDirty(puzzleData.packNumber);
							view.UpdateCluesCount(levelState.clues, levelState.cluesUsed, true);
						}
					}
				}
				else if (GameData.GAME_MODE == GameMode.GAME_MODE_WORD_HUNT)
				{
					// Word hunt adds straight to puzzleData.level. Other modes, such as
					// multiplayer, add nothing but still clear the flags and dispatch
					// TRACK_BONUS_CLUES.
					puzzleData.level.clues = puzzleData.level.clues + GameData.CLUES_FROM_NOTIFICATION;
                    puzzleData.PackIsDirty(puzzleData.packNumber);
					view.UpdateCluesCount(puzzleData.level.clues, puzzleData.level.cluesUsed, true);
				}
                
                if (GameData.GAME_MODE == GameMode.GAME_MODE_SINGLE_PACK || GameData.GAME_MODE == GameMode.GAME_MODE_WORD_HUNT)
                {
                    // The notification event is tracked only when an action name was recorded.
                    if (!string.IsNullOrEmpty(GameData.NOTIFICATION_ACTION))
                    {
                        TrackEventDictionaryVO trackEvent = new TrackEventDictionaryVO();
                        trackEvent.event_name = GameTrackEvents.EVENT_NOTIFICATION;
                        trackEvent.event_params = new Firebase.Analytics.Parameter[] {
                            new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_LOCAL_NOTIFICATION, GameData.NOTIFICATION_ACTION)
                        };
                        dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, trackEvent);
                    }
                }

				// Clearing both flags makes the grant happen once; a later LOAD_BONUS_CLUES finds
				// HAS_NOTIFICATION_CLUES false and does nothing.
				GameData.HAS_NOTIFICATION_CLUES = false;
				GameData.NOTIFICATION_ACTION = null;

				dispatcher.Dispatch(TrackEvents.TRACK_BONUS_CLUES);
			}
		}
		
		private void HandleInitTransition()
		{
			view.AnimateIn();
		}
		
		private void HandleShakeClueButton()
		{
			view.ShakeForTutorial();
		}
		
		private void HandleClearGameScreen()
		{			
			view.viewGameObject.SetActive(false);
		}
		
		private void HandleShowWordList()
		{
			view.EnableClueButton(false);
		}
		
		private void HandleHideWordList()
		{
			view.EnableClueButton(true);
		}
		
		private void HandleUseClue()
		{
			if (GameData.GAME_BLOCKED) return;
				
			// The zero-clue path runs only while the video icon shows; with 0 clues and the icon
			// hidden, USE_CLUE_COMMAND is still dispatched.
			if (view.videoIcon.gameObject.activeSelf && puzzleData.level.clues == 0)
			{
				// Multiplayer returns here with nothing dispatched, as does single-pack pack 0
				// through the check below.
				if (gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER) return;
				
				// the bonus clues pack offers no video
				if (puzzleData.packNumber != 0 || GameData.GAME_MODE != GameMode.GAME_MODE_SINGLE_PACK)
				{
					// The tutorial comes first only when its UserData flag is unset and packNumber
					// is above 0; otherwise the ad is requested directly. Example: word hunt with
					// packNumber 0 passes the outer check and goes straight to HandleShowVideo.
					if (!UserData.GetValue(UserData.SHOW_VIDEO_TUTORIAL) && puzzleData.packNumber > 0)
					{
						dispatcher.Dispatch(TutorialEvents.SHOW_VIDEO_TUTORIAL);
					}
					else
					{
						HandleShowVideo();
					}
				}
			}
			else
			{
				dispatcher.Dispatch(CommandEvents.USE_CLUE_COMMAND);
			}
		}

		private void HandleShowVideo()
		{
			// Reached both from HandleUseClue and directly from the view's sigShowVideo; from
			// either path, multiplayer requests no ad.
			if (gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER)
			{
        		dispatcher.Dispatch(CommandEvents.LOAD_VIDEO_AD_COMMAND);
        	}
		}

        private void HandleUpdateClues()
        {
            if (puzzleData.level.clues != 0)
            {
                // Refreshes only on a mismatch: with 3 clues, a label of "3" and a clueCount of 3
                // lead to no call. At zero, a hidden video icon also forces a refresh even when
                // the label and count already read 0.
                if (view.cluesLabel.text != string.Empty + puzzleData.level.clues || view.clueCount != puzzleData.level.clues)
                {
                    view.UpdateCluesCount(puzzleData.level.clues, puzzleData.level.cluesUsed, true);
                }
            }
            else 
            {
                if (view.cluesLabel.text != "0" || view.clueCount != 0 || !view.videoIcon.gameObject.activeSelf)
                {
                    view.UpdateCluesCount(0, puzzleData.level.cluesUsed, true);
                }
            }
        }
        
        private void HandleOnUpdateClueMeter(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {            
            // Power is the number of words found toward the next clue against clueCost; WrapMeter
            // below takes the same pair.
            view.SetPower(puzzleData.level.wordsForClueFoundCount, puzzleData.level.clueCost);
        }

        private void HandleFillUpClueMeter()
        {            
            // Started by name, so the coroutine must keep the name DelayAndFillUpMeter; Unity
            // resolves it only at run time.
            StartCoroutine("DelayAndFillUpMeter");
        }
        
        private IEnumerator DelayAndFillUpMeter()
        {
            // After 2 s the level gains one clue and its word counter restarts at 0 before the
            // view fills the meter.
            yield return new WaitForSeconds(2f);
            
            puzzleData.level.clues++;
            puzzleData.level.wordsForClueFoundCount = 0;
            view.FillUpPower();
            
            dispatcher.Dispatch(TrackEvents.TRACK_BONUS_CLUES);
        }

        private void HandleWrapClueMeter()
        {            
            view.WrapMeter(puzzleData.level.wordsForClueFoundCount, puzzleData.level.clueCost);
        }

        private void HandleOnUpdateClueMeterMax(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {            
            ClueMeterMaxVO vo = (ClueMeterMaxVO)evt.data;
            // Animated changes go through SetNewMaxPower; otherwise maxValue is set without
            // animation.
            if (vo.animate)
            {
                view.SetNewMaxPower(vo.max);
            }
            else
            {
                view.maxValue = vo.max;
            }
        }


        private void HandleOnStartNewLevel()
        {
            // The reset happens at once, but the counts and power are read from puzzleData.level
            // 0.5 s later, so they reflect the level as it stands by then.
            view.Reset();
			
			GameRoot.DelayAndCall(0.5f, () => {
			    view.UpdateCluesCount(puzzleData.level.clues, puzzleData.level.cluesUsed, false);
				view.SetPower(puzzleData.level.wordsForClueFoundCount, puzzleData.level.clueCost);
			});
			
			// The Multiplayer animator bool is set only once the animator is initialized;
			// otherwise it keeps its previous value.
			if (view.hintButtonAnimator.isInitialized)
			{
				view.hintButtonAnimator.SetBool("Multiplayer", gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER);
			}
        }
        
        private void HandleOnUpdateClues(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
			// evt.data must be a boxed int; the same UPDATE_CLUES_COUNT event also hides the
			// spelling view in ClueGridMediator.
			int clues = (int)evt.data;
            view.UpdateCluesCount(clues, puzzleData.level.cluesUsed, true);
        }
        
        private void HandleClueIncrement()
        {
	        view.PlayIncrementParticles();
        }
        
        private void onAdStartedEvent()
		{
			Debug.Log("onAdStartedEvent");
		}
		
		private void onCachedAdAvailableEvent(bool value)
		{
			Debug.Log("onCachedAdAvailableEvent");
		}

		/// <summary>
		/// Removes what OnRegister added; keep both lists in step when editing.
		/// </summary>
		public override void OnRemove ()
		{
            dispatcher.RemoveListener(GameEvents.UPDATE_CLUE_METER, HandleOnUpdateClueMeter);
            dispatcher.RemoveListener(GameEvents.UPDATE_CLUE_METER_MAX, HandleOnUpdateClueMeterMax);
            dispatcher.RemoveListener(GameEvents.UPDATE_CLUES_COUNT, HandleOnUpdateClues);
            dispatcher.RemoveListener(GameEvents.WRAP_CLUE_METER, HandleWrapClueMeter);
            dispatcher.RemoveListener(GameEvents.BUILD_GRID, HandleOnStartNewLevel);
            dispatcher.RemoveListener(GameEvents.SHOW_WORD_LIST, HandleShowWordList);
            dispatcher.RemoveListener(GameEvents.HIDE_WORD_LIST, HandleHideWordList);
            dispatcher.RemoveListener(GameEvents.FILL_UP_CLUE_METER, HandleFillUpClueMeter);
            dispatcher.RemoveListener(TutorialEvents.SHAKE_CLUE_BUTTON, HandleShakeClueButton);
            dispatcher.RemoveListener(GameEvents.CLEAR_GAME_SCREEN, HandleClearGameScreen);
            dispatcher.RemoveListener(GameEvents.LOAD_BONUS_CLUES, HandleBonusClues);
            dispatcher.RemoveListener(TransitionEvents.ANIMATE_CLUE_METER_IN, HandleInitTransition);
            dispatcher.RemoveListener(GameEvents.PLAY_CLUE_INCREMENT_PARTICLES, HandleClueIncrement);
            
            view.sigUseClue.RemoveListener(HandleUseClue);
            view.sigShowVideo.RemoveListener(HandleShowVideo);
            view.sigUpdateClues.RemoveListener(HandleUpdateClues);
            Debug.Log("ClueMeterView Mediator OnRemove");
		}
	}
}
