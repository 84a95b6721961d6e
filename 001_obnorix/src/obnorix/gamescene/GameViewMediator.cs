/*
 * Connects the game scene's view to the event bus, so the main menu, preloader, back button and
 * touch input all drive and react to game flow through dispatched events. OnRegister subscribes
 * handlers to bus events and view button signals, then starts preloading; OnRemove undoes the same
 * subscriptions. The static GameData.GAME_BLOCKED flag is shared state that gates play and back
 * navigation: the challenge preload and the return from the pack menu set it, and the preloader's
 * main-menu transition clears it. Navigation handlers clear the current level's secret word and
 * the multiplayer state before asking for a menu transition.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using obnorix.core.game;
using strange.extensions.dispatcher.eventdispatcher.api;
using DG.Tweening;
using strange.extensions.dispatcher.api;
using strange.extensions.command.api;
using Firebase.Analytics;

namespace obnorix.gamescene
{
    /// <summary>
    /// A StrangeIoC mediator that also receives raw input through InputHandler and converts screen
    /// coordinates to world positions before re-dispatching them.
    /// </summary>
    public class GameViewMediator : EventMediator,InputHandler
    {
        [Inject]
        public GameView view { get; set; }

        [Inject]
        public PuzzleData puzzleData { get; set; }

        [Inject]
        public MultiplayerData multiplayerData { get; set; }

        [Inject]
        public GridData gridData { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public ShopService shopService { get; set; }


        /// <summary>
        /// Set for two seconds after a daily puzzle tap, so repeated taps inside that window are
        /// ignored.
        /// </summary>
        bool loadingDaily = false;
        /// <summary>
        /// Zero-based day offset into the daily pack, worked out by both HandleShowPlay and
        /// HandleLoadDailyPuzzle; -1 until either one computes it.
        /// </summary>
        int xmasLevelIndex = -1;

        public GameViewMediator() : base()
        {
        }

        /// <summary>
        /// Everything subscribed here must be removed in OnRemove with the same handler, or the
        /// dispatcher and button signals keep calling a removed mediator.
        /// </summary>
        public override void OnRegister()
        {
            Debug.Log("Creating Game View Mediator");
            // Adds the ABCInput component to this mediator's game object.
            this.gameObject.AddComponent<ABCInput>();

            dispatcher.AddListener(CommandEvents.START_LEVEL_COMMAND, HandleLoadLevel);
            dispatcher.AddListener(PreloadEvents.INIT_PRELOAD, HandleInitPreload);
            dispatcher.AddListener(PreloadEvents.UPDATE_PRELOAD_PROGRESS, HandleUpdatePreloadProgress);
            dispatcher.AddListener(GameEvents.BUILD_GRID, HandleNewLevel);
            dispatcher.AddListener(GameEvents.SHOW_MAIN_MENU, HandleShowPlay);
            dispatcher.AddListener(TransitionEvents.ANIMATE_CLUE_METER_IN, HandleAnimateGameIn);
            dispatcher.AddListener(CommandEvents.START_LOADED_MULTIPLAYER_GAME_COMMAND, HandleStartLoadedMultiplayerGame);
            dispatcher.AddListener(GameEvents.MOTD_ACTION_CHALLENGE, HandleCreateChallenge);

            dispatcher.AddListener(TransitionEvents.SHOW_MAIN_MENU_FROM_PRELOADER, HandleShowMainMenu);
            dispatcher.AddListener(TransitionEvents.SHOW_MAIN_MENU_FROM_PACK_MENU, HandleShowBackToMainMenu);

            // HandleGoBack is reached both from this bus event and from the back button's signal
            // below, so any change to it affects both paths.
            dispatcher.AddListener(TransitionEvents.GO_BACK_TO_MAIN_MENU, HandleGoBack);
            dispatcher.AddListener(TransitionEvents.GO_BACK_TO_MAIN_MENU_FROM_MULTIPLAYER, HandleGoBackFromMultiplayer);
            dispatcher.AddListener(TransitionEvents.SHOW_MAIN_MENU_FROM_GAME, HandleGoBackFromGame);

            dispatcher.AddListener(GameEvents.SHOW_MULTIPLAYER_RESULT, HandleMultiplayerResult);
            dispatcher.AddListener(GameEvents.SHOW_MULTIPLAYER_GAME_LOADED, HandleShowMultiplayerGame);
            dispatcher.AddListener(ErrorEvents.MULTIPLAYER_FAILED_TO_CREATE_GAME, HandleCreateChallengeError);
            dispatcher.AddListener(ErrorEvents.MULTIPLAYER_FAILED_TO_LOAD_GAME, HandleLoadChallengeError);
            dispatcher.AddListener(ErrorEvents.MULTIPLAYER_FAILED_TO_SEND_SCORE, HandleSubmitScoreError);

            view.mainMenuView.playButton.sigPressed.AddListener(HandlePlaySingle);
            view.mainMenuView.settingsButton.sigPressed.AddListener(HandleShowSettings);
            view.backButton.sigPressed.AddListener(HandleGoBack);
            view.mainMenuView.shareButton.sigPressed.AddListener(HandleShareGame);
            view.mainMenuView.dailyPuzzleButton.sigPressed.AddListener(HandleLoadDailyPuzzle);
            view.mainMenuView.challengeButton.sigPressed.AddListener(HandleCreateChallenge);

            // Dispatched only after every listener is in place, so preload events raised in
            // response reach HandleInitPreload and HandleUpdatePreloadProgress.
            dispatcher.Dispatch(CommandEvents.PRELOAD_GAME_COMMAND, view);

            Application.targetFrameRate = 45;
        }

        /// <summary>
        /// Reached from the challenge button and from the message-of-the-day action. Recording the
        /// tap also stops the delayed call-to-action in HandleShowPlay from showing again.
        /// </summary>
        void HandleCreateChallenge()
        {
            dispatcher.Dispatch(GameEvents.SHOW_MULTIPLAYER_GAME_INIT_SCREEN);
            UserData.SetValue(UserData.HAS_TAPPED_CHALLENGE, true);
            view.mainMenuView.multiplayerCTA.SetActive(false);
        }

        /// <summary>
        /// All three multiplayer error handlers show the same generic connection alert. They differ
        /// only in what the OK button does afterwards.
        /// </summary>
        void HandleCreateChallengeError(IEvent evt)
        {
            MultiplayerError err = (MultiplayerError)evt.data;

            var promptVO = new PromptVO();
            promptVO.button1Label = "OK";
            promptVO.message = GameData.GENERIC_CONNECTION_ERROR;
            promptVO.type = OverlayView.PromptType.ERROR;
            // Clears the failed challenge before returning to the main menu, so the next
            // HandleShowPlay does not try to load the challenge again.
            promptVO.button1Handler = delegate
            {
                puzzleData.multiplayerChallenge = null;
                dispatcher.Dispatch(TransitionEvents.HIDE_PACK_MENU_TO_MAIN_MENU);
                dispatcher.Dispatch(GameEvents.QUIT_CHALLENGE);
            };
            dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, promptVO);
        }

        void HandleLoadChallengeError(IEvent evt)
        {
            MultiplayerError err = (MultiplayerError)evt.data;

            var promptVO = new PromptVO();
            promptVO.button1Label = "OK";
            promptVO.message = GameData.GENERIC_CONNECTION_ERROR;
            promptVO.type = OverlayView.PromptType.ERROR;
            // Here the OK button reruns HandleShowPlay instead of hiding the pack menu, rebuilding
            // the main menu after a challenge that failed to load.
            promptVO.button1Handler = delegate
            {
                puzzleData.multiplayerChallenge = null;
                HandleShowPlay();
                dispatcher.Dispatch(GameEvents.QUIT_CHALLENGE);
            };
            dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, promptVO);
        }

        void HandleSubmitScoreError(IEvent evt)
        {
            Debug.Log("ERROR SENDING SCORE");
            MultiplayerError err = (MultiplayerError)evt.data;

            var promptVO = new PromptVO();
            promptVO.button1Label = "OK";
            promptVO.message = GameData.GENERIC_CONNECTION_ERROR;
            promptVO.type = OverlayView.PromptType.ERROR;
            // After a failed score submit, OK only drops the challenge; no screen transition is
            // requested.
            promptVO.button1Handler = delegate
            {
                puzzleData.multiplayerChallenge = null;
            };
            dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, promptVO);
        }

        void HandleShareGame()
        {
            Sharing.ShareString("I'm playing Wordface. You should try it! ", "http://playgame.example", "I'm playing Wordface", "Send to your friends", "Send to your friends");
            // Firebase analytics event with a single parameter naming the button that was touched;
            // settings and the challenge call-to-action use the same shape.
            TrackEventDictionaryVO paramTracking = new TrackEventDictionaryVO();
            paramTracking.event_name = GameTrackEvents.EVENT_HOMESCREEN_BTN_TOUCH;
            paramTracking.event_params = new Parameter[1];
            paramTracking.event_params[0] = new Parameter(GameTrackEvents.PARAMETER_NAME, GameTrackEvents.VALUE_SHARE_BTN);
            dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, paramTracking);
        }

        /// <summary>
        /// Opens today's entry of the seasonal daily pack. With start day S and N levels in the
        /// pack, the December check passes while day &lt; S + N and the index is day - S. So days S
        /// to S+N-1 map to indices 0 to N-1, and an earlier day gives a negative index and returns.
        /// </summary>
        void HandleLoadDailyPuzzle()
        {
            if (loadingDaily)
                return;

            loadingDaily = true;
            // The flag is released by a timer, not when loading ends, so the lockout lasts two
            // seconds even if the jump finishes sooner.
            GameRoot.DelayAndCall(2f, delegate
            {
                loadingDaily = false;
            });

            // The pack stored under key -1 is the daily pack. HandleShowPlay only shows this
            // button after finding that key.
            string packID = puzzleData.gamePuzzleData.packIDs[-1];
            int dailyPuzzleTotalLevels = puzzleData.gamePuzzleData.totalLevels[packID];
            int currentDay = DateTime.Now.Day;
            int currentMonth = DateTime.Now.Month;

            if (currentMonth == 12 &&
                GameData.XMAS_START_DAY + dailyPuzzleTotalLevels > currentDay)
            {
                xmasLevelIndex = currentDay - GameData.XMAS_START_DAY;
                // On an out-of-range day nothing happens: the menu stays visible and the music
                // keeps playing.
                if (xmasLevelIndex < 0 || xmasLevelIndex >= dailyPuzzleTotalLevels)
                    return;
                SoundsManagerView.Instance.StopBG();
                view.mainMenuView.HideMainMenu();
                dispatcher.Dispatch(TransitionEvents.JUMP_TO_DAILY_PUZZLE_FROM_MAIN_MENU, xmasLevelIndex);
            }
        }

        /// <summary>
        /// Ignored while the game is blocked. Otherwise it forces mystery mode and either jumps
        /// straight into the first puzzle or opens the pack menu.
        /// </summary>
        void HandlePlaySingle()
        {
            if (GameData.GAME_BLOCKED)
                return;

            GameData.GAME_MODE = GameMode.GAME_MODE_MYSTERY;
            // A brand-new player, whose last unlocked pack is 0 and who has never played a puzzle,
            // skips the pack menu and goes into puzzle 0.
            if ((puzzleData.LastUnlockedPack() == 0) && (!UserData.GetValue(UserData.PLAYED_FIRST_PUZZLE)))
            {
                SoundsManagerView.Instance.StopBG();
                view.mainMenuView.HideMainMenu();
                dispatcher.Dispatch(TransitionEvents.JUMP_TO_FIRST_PUZZLE_FROM_MAIN_MENU, 0);
            }
            else
            {
                HandleShowPackMenu();
            }
        }

        void HandleShowSettings()
        {
            // -1 marks that no level should be treated as last loaded when a level menu appears
            // after settings.
            gameData.lastLoadedLevel = -1;
            dispatcher.Dispatch(TransitionEvents.SHOW_SETTINGS);
            TrackEventDictionaryVO paramTracking = new TrackEventDictionaryVO();
            paramTracking.event_name = GameTrackEvents.EVENT_HOMESCREEN_BTN_TOUCH;
            paramTracking.event_params = new Parameter[1];
            paramTracking.event_params[0] = new Parameter(GameTrackEvents.PARAMETER_NAME, GameTrackEvents.VALUE_SETTINGS_BTN);
            dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, paramTracking);
        }

        /// <summary>
        /// Hides the main menu as soon as a loaded multiplayer game starts.
        /// </summary>
        void HandleStartLoadedMultiplayerGame()
        {
            view.mainMenuView.gameObject.SetActive(false);
        }

        void HandleMultiplayerResult()
        {

        }

        /// <summary>
        /// The back button stays hidden for pack 0 in mystery mode and is shown for every other
        /// pack or mode.
        /// </summary>
        void HandleAnimateGameIn()
        {
            if (puzzleData.packNumber != 0 || GameData.GAME_MODE != GameMode.GAME_MODE_MYSTERY)
                view.backButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Each new grid hides the back button until ANIMATE_CLUE_METER_IN brings it back through
        /// HandleAnimateGameIn.
        /// </summary>
        void HandleNewLevel()
        {
            view.backButton.gameObject.SetActive(false);
            if (puzzleData.pack != null)
            {
                view.packTitle.text = puzzleData.gamePuzzleData.packTitles[puzzleData.GetPackId()].ToUpper();
                // levelNumber is zero-based; level 0 shows as "Puzzle 1".
                view.levelNumber.text = "Puzzle " + (puzzleData.levelNumber + 1);
            }
        }

        /// <summary>
        /// Starts a preload stage at zero progress, except for one specific stage message, which
        /// shows the bar as full.
        /// </summary>
        void HandleInitPreload(IEvent evt)
        {
            string message = ((string)evt.data);
            float progress = 0f;

            if (message == "Packing Magnifying Glass")
                progress = 1;

            view.mainMenuView.preloaderMessage.text = message.ToUpper();
            view.ShowPreloadValue(progress);
        }

        void HandleUpdatePreloadProgress(IEvent evt)
        {
            // Clamps progress into 0..1 before drawing, so 1.3 shows as 1 and -0.2 as 0.
            float progress = (float)evt.data;
            if (progress < 0)
                progress = 0;
            if (progress > 1)
                progress = 1;
            view.ShowPreloadValue(progress);
        }

        /// <summary>
        /// Starting a level hides the background panel. HandleGoBack relies on this: an inactive
        /// panel means a level is on screen.
        /// </summary>
        void HandleLoadLevel()
        {
            view.backgroundPanel.SetActive(false);
        }

        /// <summary>
        /// Returns from the current screen. Multiplayer goes to the main menu; in other modes it
        /// only acts while a level is showing. The daily puzzle and negative pack numbers go to the
        /// main menu, and any other pack goes to its level menu.
        /// </summary>
        void HandleGoBack()
        {
            // If purchase is in progress, back button is blocked
            if (shopService.purchaseInProgress)
                return;

            // These three dispatches come before the blocked and locked checks, so the tutorial,
            // word list and multiplayer game are dismissed even when the navigation below is
            // refused.
            dispatcher.Dispatch(TutorialEvents.KILL_TUTORIAL);
            dispatcher.Dispatch(GameEvents.HIDE_WORD_LIST);
            dispatcher.Dispatch(GameEvents.KILL_MULTIPLAYER_GAME);

            if (GameData.GAME_BLOCKED)
            {
                return;
            }

            if (GameData.GAME_LOCKED)
            {
                return;
            }

            // From here on the screen is cleared, and every branch ends with
            // UPDATE_PLAYER_STATE_COMMAND.
            dispatcher.Dispatch(GameEvents.CLEAR_GAME_SCREEN);

            // This reads the injected gameData.gameMode, whereas the handlers in this class that
            // switch modes write the static GameData.GAME_MODE.
            if (gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
            {
                StopAllCoroutines();

                view.mainMenuView.gameObject.SetActive(true);

                puzzleData.level.secretWord = null;
                multiplayerData.multiplayerGameState = null;
                dispatcher.Dispatch(TransitionEvents.SHOW_MAIN_MENU_FROM_PACK_MENU);
            }
            else if (!view.backgroundPanel.activeSelf && !GameData.GAME_BLOCKED)
            {
                view.backgroundPanel.SetActive(true);
                if (GameData.PLAYING_DAILY_PUZZLE || puzzleData.packNumber < 0)
                {
                    GameData.PLAYING_DAILY_PUZZLE = false;
                    dispatcher.Dispatch(TransitionEvents.SHOW_MAIN_MENU_FROM_GAME);
                }
                else
                {
                    // Stores the level being left so the level menu can tell which level was last
                    // played.
                    gameData.lastLoadedLevel = puzzleData.levelNumber;
                    dispatcher.Dispatch(TransitionEvents.SHOW_LEVEL_MENU_FROM_GAME);
                }
            }
            
            dispatcher.Dispatch(CommandEvents.UPDATE_PLAYER_STATE_COMMAND);
        }

        /// <summary>
        /// Unlike HandleGoBack, this runs without any blocked or locked check and always ends on
        /// the main menu.
        /// </summary>
        void HandleGoBackFromGame()
        {
            dispatcher.Dispatch(TutorialEvents.KILL_TUTORIAL);
            dispatcher.Dispatch(GameEvents.HIDE_WORD_LIST);
            dispatcher.Dispatch(GameEvents.KILL_MULTIPLAYER_GAME);

            StopAllCoroutines();

            view.mainMenuView.gameObject.SetActive(true);

            puzzleData.level.secretWord = null;
            multiplayerData.multiplayerGameState = null;
            dispatcher.Dispatch(GameEvents.CLEAR_GAME_SCREEN);
            dispatcher.Dispatch(TransitionEvents.SHOW_MAIN_MENU_FROM_PACK_MENU);
        }

        /// <summary>
        /// Leaving multiplayer switches back to mystery mode, so the next play tap starts the
        /// single-player flow.
        /// </summary>
        void HandleGoBackFromMultiplayer()
        {
            dispatcher.Dispatch(TutorialEvents.KILL_TUTORIAL);
            dispatcher.Dispatch(GameEvents.HIDE_WORD_LIST);
            dispatcher.Dispatch(GameEvents.KILL_MULTIPLAYER_GAME);

            if (GameData.GAME_BLOCKED)
            {
                return;
            }

            StopAllCoroutines();

            // Go back to mystery mode
            GameData.GAME_MODE = GameMode.GAME_MODE_MYSTERY;

            view.mainMenuView.gameObject.SetActive(true);

            puzzleData.level.secretWord = null;
            multiplayerData.multiplayerGameState = null;

            dispatcher.Dispatch(GameEvents.CLEAR_GAME_SCREEN);

            dispatcher.Dispatch(TransitionEvents.SHOW_MAIN_MENU_FROM_PACK_MENU);

            // The one-shot flag is cleared before dispatching, so the push-notification request is
            // made at most once per time the flag is set.
            if (MultiplayerView.REQUEST_PUSH_NOTIFICATION)
            {
                MultiplayerView.REQUEST_PUSH_NOTIFICATION = false;
                 dispatcher.Dispatch(GameEvents.REQUEST_MULTIPLAYER_PUSH_NOTIFICATION);
            }
        }

        /// <summary>
        /// Runs when the main menu is first shown. It records the session start time, applies the
        /// seasonal menu look when a daily pack exists, marks the game loaded, and schedules the
        /// hiding of the preloader and the challenge call-to-action.
        /// </summary>
        void HandleShowPlay()
        {
            GameData.SESSION_TIME = Time.time;
            // Seasonal decorations are switched off first and only turned on again when the daily
            // pack key is present.
            view.mainMenuView.santaHat.SetActive(false);
            view.mainMenuView.snowBG.SetActive(false);
            if (puzzleData.gamePuzzleData.packIDs.ContainsKey(-1))
            {
                view.mainMenuView.santaHat.SetActive(true);
                view.mainMenuView.snowBG.SetActive(true);
                string packID = puzzleData.gamePuzzleData.packIDs[-1];
                int dailyPuzzleTotalLevels = puzzleData.gamePuzzleData.totalLevels[packID];
                int currentDay = DateTime.Now.Day;
                int currentMonth = DateTime.Now.Month;

                if (currentMonth == 12 &&
                    GameData.XMAS_START_DAY + dailyPuzzleTotalLevels > currentDay)
                {
                    xmasLevelIndex = currentDay - GameData.XMAS_START_DAY;

                    // Unlike HandleLoadDailyPuzzle, only a negative index is rejected here. Inside
                    // the December window the share button is swapped for the daily puzzle button.
                    if (xmasLevelIndex >= 0)
                    {
                        view.mainMenuView.shareButton.gameObject.SetActive(false);
                        view.mainMenuView.dailyPuzzleButton.gameObject.SetActive(true);
                    }
                }
            }

            // Resets the preloader bar to its full 512 by 8 size before the preloader is hidden or
            // reused for a challenge.
            view.mainMenuView.preloaderBar.sizeDelta = new Vector2(512, 8);
            view.InitPool();
            // From now on HandleOSBackButton forwards the OS back key.
            GameData.GAME_LOADED = true;

            // After 0.4 seconds a pending friend's challenge takes over the preloader; without
            // one, the preloader is hidden and the menu is shown.
            GameRoot.DelayAndCall(0.4f, delegate {
                if (puzzleData.multiplayerChallenge != null)
                {
                    ShowChallengePreload();
                }
                else
                {
                    view.mainMenuView.preloaderContainer.SetActive(false);
                    view.mainMenuView.HidePreloader();
                }
            }); 

            // Three seconds after the menu appears, players who have never tapped challenge see
            // the call-to-action once they have finished at least three levels of the pack stored
            // under key 1.
            GameRoot.DelayAndCall(3f, delegate
            {
                if (!UserData.GetValue(UserData.HAS_TAPPED_CHALLENGE))
                {
                    string packID = puzzleData.gamePuzzleData.packIDs[1];
                    int completed = puzzleData.gamePuzzleState.completedLevelsById[packID];
                    if (completed >= 3)
                    {
                        view.mainMenuView.multiplayerCTA.SetActive(true);
                        TrackEventDictionaryVO paramTracking = new TrackEventDictionaryVO();
                        paramTracking.event_name = GameTrackEvents.EVENT_NOTIFICATION;
                        paramTracking.event_params = new Parameter[1];
                        paramTracking.event_params[0] = new Parameter(GameTrackEvents.PARAMETER_NAME, GameTrackEvents.VALUE_CHALLENGE_CTA);
                        dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, paramTracking);
                    }
                }
            });
        }

        /// <summary>
        /// Blocks the game and shows an arbitrary 20 to 80 percent bar as a placeholder, because
        /// the load reports no progress. The block stays until something clears GAME_BLOCKED, such
        /// as HandleShowMainMenu.
        /// </summary>
        void ShowChallengePreload()
        {
            GameData.GAME_BLOCKED = true;
            view.mainMenuView.preloaderMessage.text = "Loading Friend's Challenge...".ToUpper();
            view.ShowPreloadValue(UnityEngine.Random.Range(0.2f, 0.8f));
            dispatcher.Dispatch(CommandEvents.LOAD_MULTIPLAYER_GAME_COMMAND, true);
        }

        void HandleShowMultiplayerGame()
        {
            view.mainMenuView.preloaderContainer.SetActive(false);
        }

        /// <summary>
        /// The preloader-to-menu transition is the path that clears GAME_BLOCKED and re-enables
        /// play and back navigation.
        /// </summary>
        void HandleShowMainMenu()
        {
            GameData.GAME_BLOCKED = false;
            view.mainMenuView.viewGameObject.SetActive(true);
        }

        /// <summary>
        /// Coming back from the pack menu sets GAME_BLOCKED, so the play button and back navigation
        /// stay ignored until it is cleared again.
        /// </summary>
        void HandleShowBackToMainMenu()
        {
            GameData.GAME_BLOCKED = true;
            view.mainMenuView.viewGameObject.SetActive(true);
            view.mainMenuView.ShowMainMenu();
        }

        void HandleShowPackMenu()
        {
            view.mainMenuView.HideMainMenu();
            dispatcher.Dispatch(TransitionEvents.SHOW_PACK_MENU_FROM_MAIN_MENU);
        }

        /// <summary>
        /// Touch handlers convert screen pixels to world space through the main camera before
        /// dispatching, so listeners always receive world coordinates.
        /// </summary>
        public void HandleTouchDown(Vector2 touch)
        {
            var touchPosition = (Vector2)Camera.main.ScreenToWorldPoint(touch);
            dispatcher.Dispatch(InputEvents.HANDLE_TOUCH_DOWN, touchPosition);
        }

        public void HandleTouchMove(Vector2 touch)
        {
            var touchPosition = (Vector2)Camera.main.ScreenToWorldPoint(touch);
            // The thumb marker follows the finger on move and up, but not on touch down.
            view.thumb.transform.position = touchPosition;
            dispatcher.Dispatch(InputEvents.HANDLE_TOUCH_MOVE, touchPosition);
        }

        public void HandleTouchUp(Vector2 touch)
        {
            var touchPosition = (Vector2)Camera.main.ScreenToWorldPoint(touch);
            view.thumb.transform.position = touchPosition;
            dispatcher.Dispatch(InputEvents.HANDLE_TOUCH_UP, touchPosition);

            // A release within 0.3 world units of the visible back button counts as a press, in
            // addition to the button's own input.
            if (view.backButton.gameObject.activeSelf)
            {
                if (Vector2.Distance(touchPosition, view.backButton.transform.position) < 0.3f)
                {
                    view.backButton.Press();
                }
            }
        }

        /// <summary>
        /// The swipe direction is forwarded as a Vector2 built from the two integers, without
        /// conversion to world space.
        /// </summary>
        public void HandleSwipe(int x, int y)
        {
            dispatcher.Dispatch(InputEvents.HANDLE_SWIPE, new Vector2(x, y));
        }

        /// <summary>
        /// The OS back key is ignored until HandleShowPlay has marked the game loaded.
        /// </summary>
        public void HandleOSBackButton()
        {
            if (GameData.GAME_LOADED)
            {
                dispatcher.Dispatch(InputEvents.HANDLE_OS_BACK);
            }
        }

        /// <summary>
        /// Removes exactly the listeners added in OnRegister. Any subscription added there needs a
        /// matching removal here.
        /// </summary>
        public override void OnRemove()
        {
            Debug.Log("Game View Mediator OnRemove");
            dispatcher.RemoveListener(CommandEvents.START_LEVEL_COMMAND, HandleLoadLevel);
            dispatcher.RemoveListener(PreloadEvents.INIT_PRELOAD, HandleInitPreload);
            dispatcher.RemoveListener(PreloadEvents.UPDATE_PRELOAD_PROGRESS, HandleUpdatePreloadProgress);
            dispatcher.RemoveListener(GameEvents.BUILD_GRID, HandleNewLevel);
            dispatcher.RemoveListener(GameEvents.SHOW_MAIN_MENU, HandleShowPlay);
            dispatcher.RemoveListener(TransitionEvents.ANIMATE_CLUE_METER_IN, HandleAnimateGameIn);
            dispatcher.RemoveListener(CommandEvents.START_LOADED_MULTIPLAYER_GAME_COMMAND, HandleStartLoadedMultiplayerGame);
            dispatcher.RemoveListener(GameEvents.MOTD_ACTION_CHALLENGE, HandleCreateChallenge);

            dispatcher.RemoveListener(TransitionEvents.SHOW_MAIN_MENU_FROM_PRELOADER, HandleShowMainMenu);
            dispatcher.RemoveListener(TransitionEvents.SHOW_MAIN_MENU_FROM_PACK_MENU, HandleShowBackToMainMenu);

            dispatcher.RemoveListener(TransitionEvents.GO_BACK_TO_MAIN_MENU, HandleGoBack);
            dispatcher.RemoveListener(TransitionEvents.GO_BACK_TO_MAIN_MENU_FROM_MULTIPLAYER, HandleGoBackFromMultiplayer);
            dispatcher.RemoveListener(TransitionEvents.SHOW_MAIN_MENU_FROM_GAME, HandleGoBackFromGame);

            dispatcher.RemoveListener(GameEvents.SHOW_MULTIPLAYER_RESULT, HandleMultiplayerResult);
            dispatcher.RemoveListener(GameEvents.SHOW_MULTIPLAYER_GAME_LOADED, HandleShowMultiplayerGame);
            dispatcher.RemoveListener(ErrorEvents.MULTIPLAYER_FAILED_TO_CREATE_GAME, HandleCreateChallengeError);
            dispatcher.RemoveListener(ErrorEvents.MULTIPLAYER_FAILED_TO_LOAD_GAME, HandleLoadChallengeError);
            dispatcher.RemoveListener(ErrorEvents.MULTIPLAYER_FAILED_TO_SEND_SCORE, HandleSubmitScoreError);

            view.mainMenuView.playButton.sigPressed.RemoveListener(HandlePlaySingle);
            view.mainMenuView.settingsButton.sigPressed.RemoveListener(HandleShowSettings);
            view.backButton.sigPressed.RemoveListener(HandleGoBack);
            view.mainMenuView.shareButton.sigPressed.RemoveListener(HandleShareGame);
            view.mainMenuView.dailyPuzzleButton.sigPressed.RemoveListener(HandleLoadDailyPuzzle);
            view.mainMenuView.challengeButton.sigPressed.RemoveListener(HandleCreateChallenge);
        }
    }
}
