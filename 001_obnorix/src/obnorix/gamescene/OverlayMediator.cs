/*
 * Drives the game scene's overlay layer: the rate prompt, a two-button prompt, a one-button
 * notification, an error alert, and the multiplayer get-ready and times-up sequences. Handlers
 * listen both on the shared event dispatcher and on view signals. They are attached in OnRegister
 * and removed pairwise in OnRemove. The rate and times-up overlays are shown by activating them
 * with the shared overlayBg and firing an "AnimateShow" trigger, and each close hides overlayBg
 * and fires "AnimateHide". The timed sequences run as coroutines that end by dispatching
 * START_MULTIPLAYER_CHALLENGE or SHOW_MULTIPLAYER_RESULT, and HandleKillTimesUp can stop them
 * early. Rate-prompt choices persist as UserData flags that HandleNewLevel reads on each new
 * level.
 */
using System.Collections;
using SerializedData;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using obnorix.common;
using UnityEngine;

namespace obnorix.gamescene
{
	public class OverlayMediator : EventMediator 
	{
		private GameObject bookCover;
		private bool showingTimesUp;


		public OverlayMediator ()	{
		}

		[Inject]
		public OverlayView view { get; set;}

		[Inject]
		public PuzzleData puzzleData { get; set; }

		[Inject]
		public MultiplayerData multiplayerData { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		/// <summary>
		/// Each subscription here has a matching removal in OnRemove. HIDE_OVERLAYS and
		/// GO_BACK_TO_MAIN_MENU share HandleHideOverlays, so both events clear the overlays the
		/// same way.
		/// </summary>
		public override void OnRegister()
		{
			Debug.Log ("Creating PopUp Mediator");
			dispatcher.AddListener(GameEvents.BUILD_GRID, HandleReset);
			dispatcher.AddListener(CommandEvents.SHOW_DETECTIVE_COMMAND, HandleNewLevel);
			dispatcher.AddListener(GameEvents.SHOW_MAIN_MENU, HandleGameLoaded);
			dispatcher.AddListener(GameEvents.END_PACK, HandlePackEnded);
			dispatcher.AddListener(OverlayEvents.HIDE_OVERLAYS, HandleHideOverlays);
			dispatcher.AddListener(OverlayEvents.SHOW_RATE_US, HandleShowRateUs);
			dispatcher.AddListener(OverlayEvents.SHOW_PROMPT, HandleShowPrompt);
			dispatcher.AddListener(OverlayEvents.SHOW_ALERT, HandleShowAlert);
			dispatcher.AddListener(TransitionEvents.GO_BACK_TO_MAIN_MENU, HandleHideOverlays);
			dispatcher.AddListener(OverlayEvents.SHOW_GET_READY, HandleShowGetReady);
			dispatcher.AddListener(OverlayEvents.SHOW_TIMES_UP, HandleTimesUp);
			dispatcher.AddListener(OverlayEvents.HIDE_TIMES_UP, HandleHideTimesUp);
			dispatcher.AddListener(OverlayEvents.KILL_TIMES_UP, HandleKillTimesUp);

			view.sigClosePopup.AddListener(HandleClosePopup);

			view.rateView.rateButton.sigPressed.AddListener(HandleRateUs);
			view.rateView.laterButton.sigPressed.AddListener(HandleRateUsLater);
			view.rateView.neverButton.sigPressed.AddListener(HandleRateUsNever);

			view.warnView.sigCloseOverlay.AddListener(CloseAlert);
			view.promptView.sigCloseOverlay.AddListener(ClosePrompt);
			view.notificationView.sigCloseOverlay.AddListener(CloseNotification);
		}

		private void HandleHideOverlays () {
			view.HideOverlays();
		}

		/// <summary>
		/// Records RATE_US so HandleNewLevel won't offer the prompt again, closes the panel, then
		/// opens the store page.
		/// </summary>
		private void HandleRateUs () {
			CloseRateUs();
			UserData.SetValue(UserData.RATE_US, true);
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.dravotix.wordface");
		}
		private void HandleRateUsLater () {
			UserData.SetValue(UserData.RATE_US_LATER, true);
			CloseRateUs();
		}

		/// <summary>
		/// Differs from HandleRateUs only in not opening the store, since both set RATE_US.
		/// HandleRateUsLater sets only RATE_US_LATER, which HandleNewLevel clears again once pack 1
		/// passes level 17.
		/// </summary>
		private void HandleRateUsNever () {
			UserData.SetValue(UserData.RATE_US, true);
			CloseRateUs();
		}

		/// <summary>
		/// This close pattern is shared with the three methods below: the panel object stays
		/// active, the shared background is hidden, and "AnimateHide" fires only when the panel's
		/// Animator reports isInitialized; otherwise the trigger is skipped.
		/// </summary>
		private void CloseRateUs () {
			view.rateView.viewGameObject.SetActive(true);
			view.overlayBg.Hide();

			Animator anim = view.rateView.GetComponent<Animator>();
			if ( anim.isInitialized ) {
				anim.SetTrigger("AnimateHide");
			}
		}
		private void ClosePrompt () {
			view.promptView.viewGameObject.SetActive(true);
			view.overlayBg.Hide();

			Animator anim = view.promptView.GetComponent<Animator>();
			if ( anim.isInitialized ) {
				anim.SetTrigger("AnimateHide");
			}
		}
		private void CloseNotification () {
			view.notificationView.viewGameObject.SetActive(true);
			view.overlayBg.Hide();

			Animator anim = view.notificationView.GetComponent<Animator>();
			if ( anim.isInitialized ) {
				anim.SetTrigger("AnimateHide");
			}
		}
		private void CloseAlert () {
			view.warnView.viewGameObject.SetActive(true);
			view.overlayBg.Hide();

			Animator anim = view.warnView.GetComponent<Animator>();
			if ( anim.isInitialized ) {
				anim.SetTrigger("AnimateHide");
			}
		}

		/// <summary>
		/// Runs on each SHOW_DETECTIVE_COMMAND and offers the rate prompt at two fixed points, pack
		/// 1 level 9 and pack 2 level 0, and only while neither RATE_US nor RATE_US_LATER is set.
		/// Example: a player who chose Later at pack 1 level 9 has that flag cleared on reaching
		/// any pack 1 level above 17, so the prompt can appear again at pack 2 level 0.
		/// </summary>
		private void HandleNewLevel () {
			if ( puzzleData.packNumber == 1 && puzzleData.levelNumber == 9 ) {
				if ( !UserData.GetValue(UserData.RATE_US) && !UserData.GetValue(UserData.RATE_US_LATER) ) {
					HandleShowRateUs();
				}
			}
		
			// hack for now cause I saw issue where this display when player made it to level 18+
			if ( puzzleData.packNumber == 1 && puzzleData.levelNumber > 17 ) { 
				UserData.SetValue(UserData.RATE_US_LATER, false);
			}
				
			if ( puzzleData.packNumber == 2 && puzzleData.levelNumber == 0 ) {
				if ( !UserData.GetValue(UserData.RATE_US) && !UserData.GetValue(UserData.RATE_US_LATER) ) {
					HandleShowRateUs();
				}
			}
		}

		private void HandleShowRateUs () {
			view.rateView.viewGameObject.SetActive(true);
			view.overlayBg.gameObject.SetActive(true);

			Animator anim = view.rateView.GetComponent<Animator>();
			if ( anim.isInitialized ) {
				anim.SetTrigger("AnimateShow");
			}
		}

		/// <summary>
		/// Branches on the global multiplayer mode. Real-time games skip the animated times-up
		/// banner and show the share overlay, filled from players[0]. Other modes show the banner.
		/// For the word label, a count of 1 gives "1 Word" and any other count, including 0, gives
		/// a label such as "0 Words" or "7 Words".
		/// </summary>
		private void HandleTimesUp () {
			if ( GameData.MULTIPLAYER_GAME_MODE == MultiplayerGameMode.REAL_TIME ) {
				view.overlayBg.gameObject.SetActive(true);
				view.timesUpOverlay.SetActive(false);
				view.multiplayerScore.text = string.Empty + gameData.players[0].score;

				if ( gameData.players[0].wordsFound.Count == 1 ) {
					view.multiplayerWords.text = "1 Word";
				} else {
					view.multiplayerWords.text = gameData.players[0].wordsFound.Count + " Words";
				}

				view.shareGameOverlay.SetActive(true);

			} else {
				view.shareGameOverlay.SetActive(false);
				view.timesUpOverlay.SetActive(true);
				view.overlayBg.gameObject.SetActive(true);
				Animator anim = view.timesUpOverlayAnimator;
				if ( anim.isInitialized ) {
					anim.SetTrigger("AnimateShow");
				}
			}
		}

		/// <summary>
		/// Only starts the closing sequence. Each coroutine ends by hiding the background and
		/// dispatching SHOW_MULTIPLAYER_RESULT.
		/// </summary>
		private void HandleHideTimesUp () {
			if ( GameData.MULTIPLAYER_GAME_MODE == MultiplayerGameMode.REAL_TIME ) {
				StartCoroutine(PlayTimesUpAndShare());
			} else {
				StartCoroutine(PlayHideTimesUp());
			}
		}

		/// <summary>
		/// Ends the times-up phase at once. StopAllCoroutines halts any pending PlayHideTimesUp,
		/// PlayTimesUpAndShare or PlayGetReady, so that coroutine's own closing dispatch doesn't
		/// follow, and the same result event is sent here directly.
		/// </summary>
		private void HandleKillTimesUp () {
			StopAllCoroutines();
			if ( GameData.MULTIPLAYER_GAME_MODE == MultiplayerGameMode.REAL_TIME ) {
				view.shareGameOverlay.SetActive(false);
			} else {
				view.timesUpOverlay.SetActive(false);
			}
			view.overlayBg.Hide();
			dispatcher.Dispatch(GameEvents.SHOW_MULTIPLAYER_RESULT);
		}

		private void HandleShowGetReady () {
			StartCoroutine(PlayGetReady());
		}

		private void HandleReset () {
		}

		/// <summary>
		/// Shows the get-ready banner for 1.8 s, then the go banner for 1.2 s, so the challenge
		/// starts about 3 s after SHOW_GET_READY. Both overlays are activated up front, before
		/// either Animator is checked.
		/// </summary>
		private IEnumerator PlayGetReady () {
			view.getReadyOverlay.SetActive(true);
			view.goOverlay.SetActive(true);
			
			view.overlayBg.gameObject.SetActive(true);
			Animator anim = view.getReadyOverlayAnimator;
			if ( anim.isInitialized ) {
				anim.SetTrigger("AnimateShow");
			}
			yield return new WaitForSeconds(1.8f);
			if ( anim.isInitialized ) {
				anim.SetTrigger("AnimateHide");
			}

			// anim is reused for the go banner, so the later isInitialized checks test that
			// Animator.
			anim = view.goOverlayAnimator;
			if ( anim.isInitialized ) {
				anim.SetTrigger("AnimateShow");
			}
			yield return new WaitForSeconds(1.2f);
			if ( anim.isInitialized ) {
				anim.SetTrigger("AnimateHide");
			}
			view.overlayBg.Hide();
			dispatcher.Dispatch(GameEvents.START_MULTIPLAYER_CHALLENGE);
		}

		/// <summary>
		/// Holds the banner for 2 s, triggers its hide and waits 0.5 s more, so the result arrives
		/// 2.5 s after HIDE_TIMES_UP.
		/// </summary>
		private IEnumerator PlayHideTimesUp () {
			yield return new WaitForSeconds(2.0f);
			Animator anim = view.timesUpOverlayAnimator;
			if ( anim.isInitialized ) {
				anim.SetTrigger("AnimateHide");
			}
			yield return new WaitForSeconds(0.5f);
			view.overlayBg.Hide();
			dispatcher.Dispatch(GameEvents.SHOW_MULTIPLAYER_RESULT);
		}
		/// <summary>
		/// After a fixed 6 s, polls every 0.5 s for at most 10 rounds until the game record shows
		/// that this device's side has played, matching either owner or challenger by
		/// SystemInfo.deviceUniqueIdentifier. The result is dispatched whether or not a match is
		/// found, so the worst case is 6 + 10 × 0.5 = 11 s.
		/// </summary>
		private IEnumerator PlayTimesUpAndShare () {
			yield return new WaitForSeconds(6.0f);
			for ( int i = 0; i < 10; i++ ) {
				if ( multiplayerData.multiplayerGameState.game.owner.played && multiplayerData.multiplayerGameState.game.owner.id == SystemInfo.deviceUniqueIdentifier ) {
					break;
				}
				if ( multiplayerData.multiplayerGameState.game.challenger.played && multiplayerData.multiplayerGameState.game.challenger.id == SystemInfo.deviceUniqueIdentifier ) {
					break;
				}
				yield return new WaitForSeconds(0.5f);
			}
			view.shareGameOverlay.SetActive(false);
			view.overlayBg.Hide();
			dispatcher.Dispatch(GameEvents.SHOW_MULTIPLAYER_RESULT);
		}

		/// <summary>
		/// Expects a PromptVO in evt.data. Only the ERROR type reaches the warn view, and any other
		/// type shows nothing.
		/// </summary>
		private void HandleShowAlert (IEvent evt) {
			PromptVO promptVO = (PromptVO)evt.data;
			OverlayView.PromptType type = promptVO.type;
			switch ( type ) {
				case OverlayView.PromptType.ERROR:
					view.warnView.ShowAlert(promptVO.message, promptVO.button1Label, promptVO.button1Handler, string.Empty);
					break;
			}
			
		}

		/// <summary>
		/// The second button label picks the view. A null or empty label sends the call to the
		/// single-button notification, and any other label to the two-button prompt. Both get the
		/// same arguments.
		/// </summary>
		private void HandleShowPrompt (IEvent evt) {
			PromptVO promptVO = (PromptVO)evt.data;
			if ( string.IsNullOrEmpty(promptVO.button2Label) ) {
				view.notificationView.ShowPrompt(promptVO.message, promptVO.button1Label, promptVO.button2Label, promptVO.button1Handler, promptVO.button2Handler, promptVO.title);
			} else {
				view.promptView.ShowPrompt(promptVO.message, promptVO.button1Label, promptVO.button2Label, promptVO.button1Handler, promptVO.button2Handler, promptVO.title);
			}
		}

		private void HidePrompt () {
			view.promptView.viewGameObject.SetActive(true);
			view.overlayBg.Hide();

			Animator anim = view.promptView.GetComponent<Animator>();
			if ( anim.isInitialized ) {
				anim.SetTrigger("AnimateHide");
			}
		}

		/// <summary>
		/// SHOW_MAIN_MENU serves as the per-session hook, so each arrival at the main menu goes
		/// through UserData.SetCount for SESSIONS_PLAYED.
		/// </summary>
		private void HandleGameLoaded () {
			UserData.SetCount(UserData.SESSIONS_PLAYED);
		}

		private void HandlePackEnded () {
		}

		/// <summary>
		/// Lifts the global input block when the view signals that a popup closed.
		/// </summary>
		private void HandleClosePopup () {
			GameData.GAME_BLOCKED = false;
		}

		/// <summary>
		/// Mirrors OnRegister one for one, so any listener added there must also be removed here.
		/// </summary>
		public override void OnRemove() {
			dispatcher.RemoveListener(GameEvents.BUILD_GRID, HandleReset);
			dispatcher.RemoveListener(CommandEvents.SHOW_DETECTIVE_COMMAND, HandleNewLevel);
			dispatcher.RemoveListener(GameEvents.SHOW_MAIN_MENU, HandleGameLoaded);
			dispatcher.RemoveListener(GameEvents.END_PACK, HandlePackEnded);
			dispatcher.RemoveListener(OverlayEvents.HIDE_OVERLAYS, HandleHideOverlays);
			dispatcher.RemoveListener(OverlayEvents.SHOW_RATE_US, HandleShowRateUs);
			dispatcher.RemoveListener(OverlayEvents.SHOW_PROMPT, HandleShowPrompt);
			dispatcher.RemoveListener(OverlayEvents.SHOW_ALERT, HandleShowAlert);
			dispatcher.RemoveListener(TransitionEvents.GO_BACK_TO_MAIN_MENU, HandleHideOverlays);
			dispatcher.RemoveListener(OverlayEvents.SHOW_GET_READY, HandleShowGetReady);
			dispatcher.RemoveListener(OverlayEvents.SHOW_TIMES_UP, HandleTimesUp);
			dispatcher.RemoveListener(OverlayEvents.HIDE_TIMES_UP, HandleHideTimesUp);
			dispatcher.RemoveListener(OverlayEvents.KILL_TIMES_UP, HandleKillTimesUp);
			view.sigClosePopup.RemoveListener(HandleClosePopup);
			view.rateView.rateButton.sigPressed.RemoveListener(HandleRateUs);
			view.rateView.laterButton.sigPressed.RemoveListener(HandleRateUsLater);
			view.rateView.neverButton.sigPressed.RemoveListener(HandleRateUsNever);
			view.warnView.sigCloseOverlay.RemoveListener(CloseAlert);
			view.promptView.sigCloseOverlay.RemoveListener(ClosePrompt);
			view.notificationView.sigCloseOverlay.RemoveListener(CloseNotification);
			Debug.Log("PopUp Mediator OnRemove");
		}
	}
}
