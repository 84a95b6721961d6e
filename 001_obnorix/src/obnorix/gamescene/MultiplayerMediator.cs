/*
 * Connects the multiplayer view to the app-wide event dispatcher as a Strange EventMediator, so
 * each screen change, command and score update passes through one place. Global events and view
 * signals come in; the handlers switch between the create, loaded and final-result screens and the
 * preloader, and dispatch commands that create, load, start and end a multiplayer game. State is
 * shared with other code through puzzleData.multiplayerChallenge,
 * multiplayerData.multiplayerGameState and static GameData flags such as GAME_BLOCKED. A pushed
 * result growl is shown at once if the player is idle outside multiplayer; otherwise it is parked
 * in resultGrowl and shown on the next return to the main menu or the next non-multiplayer grid
 * build. Every listener added in OnRegister is removed again in OnRemove.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using CielaSpike;
using obnorix.gamescene;
using Facebook.Unity;

namespace obnorix.gamescene
{
	public class MultiplayerMediator : EventMediator
	{
        /// <summary>
        /// Result growl that arrived while the player was busy; HandleShowGrowl shows it later, and
        /// ShowResultGrowl sets it back to null once shown.
        /// </summary>
        private MultiplayerResultCM resultGrowl;
		/// <summary>
		/// Holds the finished game's playUrl from the round timeout until HandleShareAgain sets it
		/// back to null.
		/// </summary>
		private string last_share_url;
		/// <summary>
		/// Of the injected models, puzzleData.multiplayerChallenge,
		/// multiplayerData.multiplayerGameState and gameData.players are the fields these handlers
		/// read and write; gridData is used only to find the secret word's tiles at timeout.
		/// </summary>
		[Inject]
		public MultiplayerView view { get; set; }
		
		[Inject]
		public PuzzleData puzzleData { get; set; }
		
		[Inject]
		public MultiplayerData multiplayerData { get; set; }
		
		[Inject]
		public GameData gameData { get; set; }
		
		[Inject]
		public GridData gridData { get; set; }
		public MultiplayerMediator()
		{
		}
		
		/// <summary>
		/// Each AddListener here has a matching RemoveListener in OnRemove, so a new subscription
		/// has to be added in both places; the multiplayer HUD starts hidden and is shown only by
		/// HandleShowMultiplayerUI.
		/// </summary>
		public override void OnRegister()
		{
            Debug.Log("Creating Top Bar Replay Panel Mediator");
            dispatcher.AddListener(GameEvents.SHOW_MULTIPLAYER_GAME_INIT_SCREEN, HandleShowInitScreen);
            dispatcher.AddListener(GameEvents.SHOW_MULTIPLAYER_GAME_LOADED, HandleShowMultiplayerGameLoaded);
            dispatcher.AddListener(GameEvents.SHOW_MULTIPLAYER_GAME_CREATED, HandleShowMultiplayerGameCreated);
            dispatcher.AddListener(GameEvents.START_MULTIPLAYER_CHALLENGE, HandleStartChallenge);
			dispatcher.AddListener(GameEvents.BUILD_GRID, HandleBuildGrid);
            dispatcher.AddListener(CommandEvents.START_LOADED_MULTIPLAYER_GAME_COMMAND, HandleShowMultiplayerUI);
			dispatcher.AddListener(GameEvents.UPDATE_MULTIPLAYER_SCORE, HandleUpdateScore);
			dispatcher.AddListener(GameEvents.SHOW_MULTIPLAYER_RESULT, HandleShowGameResult);
			dispatcher.AddListener(GameEvents.KILL_MULTIPLAYER_GAME, HandleKillGame);

            // Each time the main menu shows, the app link is checked for an incoming challenge.
            dispatcher.AddListener(GameEvents.SHOW_MAIN_MENU, HandleInit);
			
			dispatcher.AddListener(InputEvents.HANDLE_OS_BACK, HandleOSBack);
			dispatcher.AddListener(GameEvents.QUIT_CHALLENGE, HandleQuitChallenge);

            dispatcher.AddListener(GameEvents.SHOW_MULTIPLAYER_RESULT_GROWL, HandleMultiplayerResultGrowl);

            // Four different routes back to the main menu all retry the parked growl.
            dispatcher.AddListener(TransitionEvents.SHOW_MAIN_MENU_FROM_PRELOADER, HandleShowGrowl);
            dispatcher.AddListener(TransitionEvents.SHOW_MAIN_MENU_FROM_PACK_MENU, HandleShowGrowl);
            dispatcher.AddListener(TransitionEvents.SHOW_MAIN_MENU_FROM_GAME, HandleShowGrowl);
            dispatcher.AddListener(TransitionEvents.GO_BACK_TO_MAIN_MENU_FROM_MULTIPLAYER, HandleShowGrowl);

            view.sigLoadedMultiplayerData.AddListener(HandleNewMultiplayerData); 
            view.sigMultiplayerTimerComplete.AddListener(HandleMultiplayerRoundTimeOut);
			view.sigOnlineStatusChange.AddListener(HandleOnlineStatusChange);

            // Both back buttons share HandleQuitChallenge, so leaving the create or loaded screen
            // clears the pending challenge.
            view.createGameScreen.actionButton.sigPressed.AddListener(HandleCreateMultiplayer);
            view.createGameScreen.backButton.sigPressed.AddListener(HandleQuitChallenge);
            view.loadedGameScreen.actionButton.sigPressed.AddListener(HandlePlayLoadedMultiplayer);
            view.loadedGameScreen.backButton.sigPressed.AddListener(HandleQuitChallenge);
			view.finalResultScreen.actionButton.sigPressed.AddListener (HandleShareAgain);
			view.finalResultScreen.backButton.sigPressed.AddListener (HandleQuitFinalResultScreen);
            view.growlButton.sigPressed.AddListener(HandleResultGrowlAction);
			view.multiplayerContainer.SetActive (false);
			
			view.init();
		}

        /// <summary>
        /// Does nothing until the Facebook SDK is initialized; the link result comes back
        /// asynchronously in HandleAppLink.
        /// </summary>
        private void HandleInit()
        {
            if (FB.IsInitialized)
            {
                FB.GetAppLink(HandleAppLink);
            }
        }

        /// <summary>
        /// Skips a null target and the one fixed URL compared here; any other URL is handed to the
        /// view, whose loaded data comes back through sigLoadedMultiplayerData to
        /// HandleNewMultiplayerData.
        /// </summary>
        private void HandleAppLink(IAppLinkResult result)
        {
            if (result.TargetUrl != null && result.TargetUrl != "mocktargeturl://mocktarget.url")
            {
                view.GetMultiplayerData(result.TargetUrl);
            }
        }

		/// <summary>
		/// Because the link is read on every main-menu show, the same gameId arriving twice is
		/// dropped. When the game is not yet loaded the data is only stored and nothing is
		/// dispatched from here; otherwise the loaded screen is shown in load mode and the load
		/// command runs.
		/// </summary>
		private void HandleNewMultiplayerData(MultiplayerChallengeData data)
		{
			if (puzzleData.multiplayerChallenge != null && puzzleData.multiplayerChallenge.gameId == data.gameId)
			{
				return;
			}
			
			puzzleData.multiplayerChallenge = data;
			
			if (GameData.GAME_LOADED)
			{
                this.HandleShowLoading(false);
				dispatcher.Dispatch(TutorialEvents.KILL_TUTORIAL);
				dispatcher.Dispatch(CommandEvents.LOAD_MULTIPLAYER_GAME_COMMAND, false);
			}
		}

        /// <summary>
        /// Screens are checked in the order loaded, final result, create; if none is active, this
        /// handler does nothing with the back press.
        /// </summary>
        private void HandleOSBack()
        {
            if (view.loadedGameScreen.viewGameObject.activeSelf)
            {
                HandleQuitChallenge();
            }
            else if (view.finalResultScreen.viewGameObject.activeSelf)
            {
                HandleQuitFinalResultScreen();
            } else if (view.createGameScreen.viewGameObject.activeSelf)
            {
                HandleQuitChallenge();
            }
        }

        /// <summary>
        /// Setting multiplayerChallenge to null lets a later link with the same gameId through the
        /// duplicate check in HandleNewMultiplayerData. HandleKillGame resets the view and drops
        /// the game state before the menu transition is dispatched.
        /// </summary>
        private void HandleQuitChallenge()
        {
            GameData.GAME_BLOCKED = false;
            view.preloaderContainer.SetActive(false);
            puzzleData.multiplayerChallenge = null;
            view.loadedGameScreen.viewGameObject.SetActive(false);
            view.finalResultScreen.viewGameObject.SetActive(false);
            view.createGameScreen.viewGameObject.SetActive(false);

            HandleKillGame();
            dispatcher.Dispatch(TransitionEvents.GO_BACK_TO_MAIN_MENU_FROM_MULTIPLAYER);
        }

        private void HandleShowGrowl()
        {
            if (this.resultGrowl != null)
            {
                GameRoot.DelayAndCall(1f, () => { this.ShowResultGrowl(this.resultGrowl); });
            }
        }

        /// <summary>
        /// The growl shows at once only when all five conditions hold: game loaded, current mode
        /// not multiplayer, and none of the three multiplayer screens active. Otherwise it replaces
        /// any parked growl, so only the latest result is kept.
        /// </summary>
        private void HandleMultiplayerResultGrowl(IEvent evt)
        {
            var growl = (MultiplayerResultCM)evt.data;
            if (GameData.GAME_LOADED && GameData.GAME_MODE != GameMode.GAME_MODE_MULTIPLAYER && !view.loadedGameScreen.viewGameObject.activeSelf && !view.finalResultScreen.viewGameObject.activeSelf && !view.createGameScreen.viewGameObject.activeSelf)
            {
                this.resultGrowl = null;
                this.ShowResultGrowl(growl);
            } else
            {
                this.resultGrowl = growl;
            }
        }

        /// <summary>
        /// A null growl is ignored. The growl is deactivated before it is filled and activated
        /// again, then the parked copy is cleared and the hide timer restarted.
        /// </summary>
        private void ShowResultGrowl(MultiplayerResultCM growl)
        {
            if (growl == null)
            {
                return;
            }

            this.view.growl.SetActive(false);

            this.view.growlPlayer1Score.text = string.Empty;
            this.view.growlPlayer2Score.text = string.Empty;
            this.view.growlPlayer1Words.text = string.Empty;
            this.view.growlPlayer2Words.text = string.Empty;

            // Concatenating with string.Empty turns the numbers into text; for example, Words 7
            // gives "7 words", and there is no singular form here.
            this.view.growlPlayer1Score.text = string.Empty + growl.You.Score;
            this.view.growlPlayer2Score.text = string.Empty + growl.Them.Score;
            this.view.growlPlayer1Words.text = string.Empty + growl.You.Words + " words";
            this.view.growlPlayer2Words.text = string.Empty + growl.Them.Words + " words";

            this.view.growl.SetActive(true);
			this.resultGrowl = null;

			this.CloseGrowl();
        }
		
		/// <summary>
		/// Owner's path after their round: with a game state present, opens the share sheet with
		/// the game's playUrl, logs an owner-share event carrying the game id and sets
		/// MultiplayerView.REQUEST_PUSH_NOTIFICATION. It ends by calling HandleQuitChallenge
		/// whether or not a state was present.
		/// </summary>
		private void HandleSendNewChallenge()
		{
			if (this.multiplayerData.multiplayerGameState != null)
			{
                string challengeString = "";
					
                Sharing.ShareString(challengeString, this.multiplayerData.multiplayerGameState.game.playUrl, "I'm playing Wordface", "Send to your friends", "Send to your friends");

                TrackEventDictionaryVO evt = new TrackEventDictionaryVO();
                evt.event_name = GameTrackEvents.EVENT_MULTI_PLAYER_OWNER_SHARE;
                evt.event_params = new Firebase.Analytics.Parameter[1];
                evt.event_params[0] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_GAME_ID, multiplayerData.multiplayerGameState.game.id);
                dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, evt);

                MultiplayerView.REQUEST_PUSH_NOTIFICATION = true;
			}
            this.HandleQuitChallenge();
        }
        
		/// <summary>
		/// Does the same teardown as HandleQuitChallenge, but keeps puzzleData.multiplayerChallenge
		/// and dispatches the transition before hiding the screens.
		/// </summary>
		private void HandleQuitNewChallenge()
		{
            GameData.GAME_BLOCKED = false;
            HandleKillGame();
			this.dispatcher.Dispatch(TransitionEvents.GO_BACK_TO_MAIN_MENU_FROM_MULTIPLAYER);
            view.preloaderContainer.SetActive(false);
            view.loadedGameScreen.viewGameObject.SetActive(false);
            view.finalResultScreen.viewGameObject.SetActive(false);
            view.createGameScreen.viewGameObject.SetActive(false);
        }
		
		/// <summary>
		/// Starts a fresh match from the final-result screen: the old state is dropped and the
		/// action button is hidden while creation runs. The preloader fill is a random value
		/// between 0.2 and 0.8.
		/// </summary>
		private void HandleShareAgain()
		{
			this.multiplayerData.multiplayerGameState = null;
            view.finalResultScreen.actionButton.gameObject.SetActive(false);
			this.view.preloaderContainer.SetActive (true);
            view.ShowPreloadValue(UnityEngine.Random.Range(0.2f, 0.8f));
			this.view.preloaderMsg.text = "CREATING MATCH";
			dispatcher.Dispatch (CommandEvents.CREATE_MULTIPLAYER_GAME_COMMAND);
            this.last_share_url = null;
        }

        /// <summary>
        /// Unlike HandleQuitChallenge, keeps puzzleData.multiplayerChallenge and does not touch the
        /// create screen.
        /// </summary>
        private void HandleQuitFinalResultScreen()
        {
            GameData.GAME_BLOCKED = false;
            HandleKillGame();
            this.dispatcher.Dispatch(TransitionEvents.GO_BACK_TO_MAIN_MENU_FROM_MULTIPLAYER);
            view.loadedGameScreen.viewGameObject.SetActive(false);
            view.finalResultScreen.viewGameObject.SetActive(false);
            view.preloaderContainer.SetActive(false);
        }

        /// <summary>
        /// Tapping the growl hides it, closes the level and pack menus and opens the create screen.
        /// The pending HideGrowl coroutine is stopped by name, which works because CloseGrowl
        /// started it with the string form.
        /// </summary>
        private void HandleResultGrowlAction()
        {
            this.view.growl.SetActive(false);
            dispatcher.Dispatch(TransitionEvents.HIDE_LEVEL_MENU);
            dispatcher.Dispatch(TransitionEvents.HIDE_PACK_MENU);
            dispatcher.Dispatch(GameEvents.SHOW_MULTIPLAYER_GAME_INIT_SCREEN);
            dispatcher.Dispatch(GameEvents.MULTIPLAYER_RESULT_GROWL_ACTION);
            this.StopCoroutine("HideGrowl");
        }
        
		/// <summary>
		/// Stopping before starting means a newly shown growl gets the full eight seconds, not
		/// whatever was left from an earlier one.
		/// </summary>
		private void CloseGrowl()
		{
			this.StopCoroutine("HideGrowl");
			this.StartCoroutine("HideGrowl");
		}
		
		/// <summary>
		/// The title stays empty unless the owner has played. owner.result is read only in that
		/// case; for example, 1 gives "Your friend found 1 word" and 3 gives "... 3 words".
		/// </summary>
		private void HandleShowMultiplayerGameLoaded()
		{
			this.view.uiOverlayBG.SetActive(false);
			this.view.uiOverlayBG2.SetActive(false);
			this.view.preloaderContainer.SetActive(false);
			this.view.loadedGameScreen.title.text = string.Empty;
			
			if (this.multiplayerData.multiplayerGameState != null && this.multiplayerData.multiplayerGameState.game != null && this.multiplayerData.multiplayerGameState.game.owner.played)
			{
                int ownerWordsFound = this.multiplayerData.multiplayerGameState.game.owner.result.wordsMade;
				
				if (ownerWordsFound == 1)
				{
					this.view.loadedGameScreen.title.text = "Your friend found " + ownerWordsFound + " word\nCan you beat that?";
				}
				else
				{
                    this.view.loadedGameScreen.title.text = "Your friend found " + ownerWordsFound + " words\nCan you beat that?";
				}
			}

			this.view.loadedGameScreen.actionButton.gameObject.SetActive(true);
			this.view.loadedGameScreen.viewGameObject.SetActive(true);
			this.view.finalResultScreen.viewGameObject.SetActive (false);
			this.view.createGameScreen.viewGameObject.SetActive(false);
        }

		/// <summary>
		/// Shows the create screen with its button and clears PLAYING_DAILY_PUZZLE, so a
		/// multiplayer game started from here is not treated as the daily puzzle.
		/// </summary>
		private void HandleShowInitScreen()
		{
            this.view.uiOverlayBG.SetActive(false);
            this.view.uiOverlayBG2.SetActive(false);
			GameData.PLAYING_DAILY_PUZZLE = false;
            this.view.createGameScreen.actionButton.gameObject.SetActive(true);
			this.view.createGameScreen.viewGameObject.SetActive (true);
            this.view.loadedGameScreen.actionButton.gameObject.SetActive(false);
			this.view.loadedGameScreen.viewGameObject.SetActive (false);
			this.view.preloaderContainer.SetActive (false);
			this.view.finalResultScreen.viewGameObject.SetActive (false);
		}

        /// <summary>
        /// Both action buttons are hidden while loading. HandleShowInitScreen or
        /// HandleShowMultiplayerGameLoaded turns them back on. create=true keeps the create screen
        /// up with "CREATING MATCH". false shows the loaded screen with shorter wording, for
        /// example "Can you beat 1 Word?" or "Can you beat 4 Words?".
        /// </summary>
        private void HandleShowLoading(bool create = true)
        {
            this.view.loadedGameScreen.actionButton.gameObject.SetActive(false);
            this.view.createGameScreen.actionButton.gameObject.SetActive(false);
            this.view.preloaderContainer.SetActive (true);
			this.view.ShowPreloadValue(UnityEngine.Random.Range(0.2f, 0.8f));
            if (create)
            {
                this.view.preloaderMsg.text = "CREATING MATCH";
                this.view.loadedGameScreen.viewGameObject.SetActive (false);
                this.view.createGameScreen.viewGameObject.SetActive (true);
            }
            else
            {
                this.view.loadedGameScreen.title.text = string.Empty;
			
                if (this.multiplayerData.multiplayerGameState != null && this.multiplayerData.multiplayerGameState.game != null && this.multiplayerData.multiplayerGameState.game.owner.played)
                {
                    int ownerWordsFound = this.multiplayerData.multiplayerGameState.game.owner.result.wordsMade;
				
                    if (ownerWordsFound == 1)
                    {
                        this.view.loadedGameScreen.title.text = "Can you beat " + ownerWordsFound + " Word?";
                    }
                    else
                    {
                        this.view.loadedGameScreen.title.text = "Can you beat " + ownerWordsFound + " Words?";
                    }
                }
                this.view.preloaderMsg.text = "LOADING CHALLENGE";
                this.view.loadedGameScreen.viewGameObject.SetActive (true);
                this.view.createGameScreen.viewGameObject.SetActive (false);
            }
			this.view.finalResultScreen.viewGameObject.SetActive (false);
        }

        /// <summary>
        /// The game state is set to null before the create command, so multiplayerGameState stays
        /// null until a new game is stored.
        /// </summary>
        private void HandleCreateMultiplayer()
        { 
			this.multiplayerData.multiplayerGameState = null;
            dispatcher.Dispatch(CommandEvents.CREATE_MULTIPLAYER_GAME_COMMAND);
            this.HandleShowLoading(true);
        }

        /// <summary>
        /// GAME_BLOCKED is set here and cleared again in HandleStartChallenge. The dispatched
        /// command is also heard by this mediator's HandleShowMultiplayerUI.
        /// </summary>
        private void HandlePlayLoadedMultiplayer()
        {
            this.view.preloaderContainer.SetActive(false);
            this.view.loadedGameScreen.viewGameObject.SetActive(false);
            this.view.finalResultScreen.viewGameObject.SetActive(false);
            this.view.createGameScreen.viewGameObject.SetActive(false);
            GameData.GAME_BLOCKED = true;
			dispatcher.Dispatch(CommandEvents.START_LOADED_MULTIPLAYER_GAME_COMMAND);        
			SoundsManagerView.Instance.StopBG();
        }

        /// <summary>
        /// The creator goes straight into the round through the same command as
        /// HandlePlayLoadedMultiplayer, with no confirmation screen; the overlays are hidden as
        /// well.
        /// </summary>
        private void HandleShowMultiplayerGameCreated()
		{
			this.view.uiOverlayBG.SetActive(false);
			this.view.uiOverlayBG2.SetActive(false);
			this.view.preloaderContainer.SetActive(false);
			this.view.loadedGameScreen.viewGameObject.SetActive(false);
			this.view.finalResultScreen.viewGameObject.SetActive(false);
			this.view.createGameScreen.viewGameObject.SetActive(false);
			
			GameData.GAME_BLOCKED = true;
			
			dispatcher.Dispatch(CommandEvents.START_LOADED_MULTIPLAYER_GAME_COMMAND);
			SoundsManagerView.Instance.StopBG();
		}

        /// <summary>
        /// Runs only in multiplayer mode: it unblocks the game, starts the countdown at
        /// MultiplayerView.GAME_TIME and writes the current scores.
        /// </summary>
        private void HandleStartChallenge()
        {
            if (this.gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
            {
                this.view.uiOverlayBG.SetActive(false);
                this.view.uiOverlayBG2.SetActive(false);
                GameData.GAME_BLOCKED = false;
                this.view.StartTimer(MultiplayerView.GAME_TIME);
                dispatcher.Dispatch(CommandEvents.SHOW_DETECTIVE_COMMAND, 0);
                this.HandleUpdateScore();
            }
        }

        /// <summary>
        /// Used by the quit paths as well as the KILL_MULTIPLAYER_GAME event.
        /// </summary>
        private void HandleKillGame()
        {
			this.view.Reset();
			this.multiplayerData.multiplayerGameState = null;
		}
		
		/// <summary>
		/// Fields are reset to empty or "0" first. The owner skips the result screen and goes
		/// through sharing and quitting. The challenger sees "You" with player 0's score and the
		/// count of words found, against "Them" with player 1's score and the owner's wordsMade;
		/// this branch reads multiplayerGameState without a null check.
		/// </summary>
		private void HandleShowGameResult()
		{
			this.view.finalResultScreen.words1.text = string.Empty;
			this.view.finalResultScreen.score1.text = "0";
			this.view.finalResultScreen.words2.text = string.Empty;
			this.view.finalResultScreen.score2.text = "0";

            if (GameData.MULTIPLAYER_GAME_MODE == MultiplayerGameMode.OWNER)
			{
				HandleSendNewChallenge();
			}
			else
			{
				this.view.finalResultScreen.title.text = "Hit the button below to start a new game";
				this.view.loadedGameScreen.viewGameObject.SetActive(false);
				this.view.createGameScreen.viewGameObject.SetActive(false);
				this.view.finalResultScreen.viewGameObject.SetActive(true);
                this.view.finalResultScreen.actionButton.gameObject.SetActive(true);
				this.view.finalResultScreen.player1.text = "You";
				this.view.finalResultScreen.score1.text = string.Empty + this.gameData.players[0].score;
                this.view.finalResultScreen.words1.text = string.Empty + this.multiplayerData.multiplayerGameState.WordsFound().Count + " words";
				
				this.view.finalResultScreen.player2.text = "Them";
				this.view.finalResultScreen.score2.text = string.Empty + this.gameData.players[1].score;
                this.view.finalResultScreen.words2.text = string.Empty + this.multiplayerData.multiplayerGameState.game.owner.result.wordsMade + " words";
                      
            }
		}

        /// <summary>
        /// Writes the timer's starting text from MultiplayerView.GAME_TIME.
        /// </summary>
        private void HandleShowNewGame()
        {
            // The total time is split into minutes and seconds. For example, 90 gives "1:30" and
            // 65 gives "1:05".
            int secs = MultiplayerView.GAME_TIME % 60;
            int min = MultiplayerView.GAME_TIME / 60;
            this.view.multiplayer_timer.text = min + ":" + secs.ToString("00");
        }
        
		/// <summary>
		/// Each player slot is null-checked on its own, but indexing players[1] expects the list to
		/// hold at least two entries.
		/// </summary>
		private void HandleUpdateScore()
		{
			if (this.gameData.players[0] != null)
			{
				this.view.playerOneScore.text = string.Empty + this.gameData.players[0].score;
			}
			
			if (this.gameData.players[1] != null)
			{
				this.view.playerTwoScore.text = string.Empty + this.gameData.players[1].score;
			}
		}

        /// <summary>
        /// Dispatches only when the status really changes; a repeated value sets nothing and raises
        /// no event.
        /// </summary>
        private void HandleOnlineStatusChange(bool status)
        {
			if (GameData.ONLINE != status)
            {
                GameData.ONLINE = status;
                dispatcher.Dispatch(GameEvents.UPDATE_GAME_ONLINE_STATUS);
            }
        }

        /// <summary>
        /// GAME_BLOCKED is set even outside multiplayer. In a multiplayer game with state, the
        /// secret word is revealed, the playUrl is kept, the end command runs and the times-up
        /// overlay follows via DelayAndCall with 0.4f. Setting secretWord to null afterwards means
        /// a second timeout cannot reveal it again.
        /// </summary>
        private void HandleMultiplayerRoundTimeOut()
        {
			GameData.GAME_BLOCKED = true;
            if (GameData.GAME_MODE == GameMode.GAME_MODE_MULTIPLAYER && this.multiplayerData.multiplayerGameState != null)
            {
                if (puzzleData.level.secretWord != null)
                {
                    int[] positions = puzzleData.GetWordPositionInGrid(puzzleData.level.secretWord, this.gridData);

                    List<GridTileView> tilesOnBoard = this.gridData.GetTilesForGridPositions(positions);

                    // More than two tiles means at least three; a word that maps to only two tiles
                    // is not revealed.
                    if (tilesOnBoard != null && tilesOnBoard.Count > 2)
                    {
                        SubmitWordVO cmd = new SubmitWordVO(tilesOnBoard, puzzleData.level.secretWord, Vector2.zero, 0);
                        dispatcher.Dispatch(GameEvents.REVEAL_MULTIPLAYER_WORD, cmd);
                    }
                }
				last_share_url = multiplayerData.multiplayerGameState.game.playUrl;
				dispatcher.Dispatch(CommandEvents.END_MULTIPLAYER_GAME_COMMAND);

                GameRoot.DelayAndCall(0.4f, delegate
                {
                    this.dispatcher.Dispatch(OverlayEvents.SHOW_TIMES_UP);
                });
                             
                
                puzzleData.level.secretWord = null;
            }
        }

		/// <summary>
		/// A grid built outside multiplayer hides the multiplayer HUD and gives a parked growl its
		/// chance to show.
		/// </summary>
		private void HandleBuildGrid()
		{
			if (this.gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER)
			{
				this.view.multiplayerContainer.SetActive(false);
                this.HandleShowGrowl();
			}
		}
		
		/// <summary>
		/// Listens to the same command that HandlePlayLoadedMultiplayer and
		/// HandleShowMultiplayerGameCreated dispatch. In multiplayer mode it passes DelayAndCall
		/// 1f, then zeroes both score texts and shows the HUD and back button.
		/// </summary>
		private void HandleShowMultiplayerUI()
		{
            if (this.gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
			{
                GameRoot.DelayAndCall(1f, delegate
                {
                    this.view.playerOneScore.text = "0";
                    this.view.playerTwoScore.text = "0";
                    this.view.multiplayerContainer.SetActive(true);
                    this.view.backButton.gameObject.SetActive(true);
                });
			}
		}
		
		
		/// <summary>
		/// Started by name from CloseGrowl. After eight seconds, an Animator gets the "Hide"
		/// trigger and the growl is deactivated via DelayAndCall 0.5f, after the trigger is set;
		/// without an Animator it is deactivated at once.
		/// </summary>
		private IEnumerator HideGrowl()
		{
			yield return new WaitForSeconds (8f);
			Animator controller = this.view.growl.GetComponent <Animator>();
			if (controller != null)
			{
				controller.SetTrigger ("Hide");
                GameRoot.DelayAndCall(0.5f, delegate
                {
                    this.view.growl.SetActive(false);
                });
			}
			else
			{
				this.view.growl.SetActive (false);
			}
		}
		
		/// <summary>
		/// Mirrors OnRegister listener for listener.
		/// </summary>
		public override void OnRemove()
		{
			this.dispatcher.RemoveListener(GameEvents.SHOW_MULTIPLAYER_GAME_INIT_SCREEN, this.HandleShowInitScreen);
            this.dispatcher.RemoveListener(GameEvents.SHOW_MULTIPLAYER_GAME_LOADED, this.HandleShowMultiplayerGameLoaded);
            this.dispatcher.RemoveListener(GameEvents.SHOW_MULTIPLAYER_GAME_CREATED, this.HandleShowMultiplayerGameCreated);
            this.dispatcher.RemoveListener(GameEvents.START_MULTIPLAYER_CHALLENGE, this.HandleStartChallenge);
			this.dispatcher.RemoveListener(GameEvents.BUILD_GRID, this.HandleBuildGrid);
            this.dispatcher.RemoveListener(CommandEvents.START_LOADED_MULTIPLAYER_GAME_COMMAND, this.HandleShowMultiplayerUI);
            this.dispatcher.RemoveListener(GameEvents.UPDATE_MULTIPLAYER_SCORE, this.HandleUpdateScore);
			this.dispatcher.RemoveListener(GameEvents.SHOW_MULTIPLAYER_RESULT, this.HandleShowGameResult);
			this.dispatcher.RemoveListener(GameEvents.KILL_MULTIPLAYER_GAME, this.HandleKillGame);

            this.dispatcher.RemoveListener(GameEvents.SHOW_MAIN_MENU, this.HandleInit);

			this.dispatcher.RemoveListener(InputEvents.HANDLE_OS_BACK, this.HandleOSBack);
			this.dispatcher.RemoveListener(GameEvents.QUIT_CHALLENGE, this.HandleQuitChallenge);

            this.dispatcher.RemoveListener(GameEvents.SHOW_MULTIPLAYER_RESULT_GROWL, this.HandleMultiplayerResultGrowl);

            this.dispatcher.RemoveListener(TransitionEvents.SHOW_MAIN_MENU_FROM_PRELOADER, this.HandleShowGrowl);
            this.dispatcher.RemoveListener(TransitionEvents.SHOW_MAIN_MENU_FROM_PACK_MENU, this.HandleShowGrowl);
            this.dispatcher.RemoveListener(TransitionEvents.SHOW_MAIN_MENU_FROM_GAME, this.HandleShowGrowl);
            this.dispatcher.RemoveListener(TransitionEvents.GO_BACK_TO_MAIN_MENU_FROM_MULTIPLAYER, this.HandleShowGrowl);

            view.sigLoadedMultiplayerData.RemoveListener(HandleNewMultiplayerData); 
            view.sigMultiplayerTimerComplete.RemoveListener(HandleMultiplayerRoundTimeOut);
			view.sigOnlineStatusChange.RemoveListener(HandleOnlineStatusChange);

            view.createGameScreen.actionButton.sigPressed.RemoveListener(HandleCreateMultiplayer);
            view.createGameScreen.backButton.sigPressed.RemoveListener(HandleQuitChallenge);
            view.loadedGameScreen.actionButton.sigPressed.RemoveListener(HandlePlayLoadedMultiplayer);
            view.loadedGameScreen.backButton.sigPressed.RemoveListener(HandleQuitChallenge);
			view.finalResultScreen.actionButton.sigPressed.RemoveListener (HandleShareAgain);
			view.finalResultScreen.backButton.sigPressed.RemoveListener (HandleQuitFinalResultScreen);
            view.growlButton.sigPressed.RemoveListener(HandleResultGrowlAction);
		}
	}
}
