/*
 * Connects tutorial notifications from the dispatcher to the TutorialView's list of tutorials. On
 * a notification it takes the first tutorial whose Run accepts it, subscribes to that tutorial's
 * signals, blocks the game and shows the first action. Each touch then steps the tutorial further,
 * and any returned start or complete names are dispatched as tracking events. Completion or a kill
 * event removes those subscriptions and unblocks the game; completion also removes the dialogue
 * and popup. Bubbles are placed by converting the detective's world position into coordinates on
 * the UI canvas.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace obnorix.gamescene
{
	public class TutorialMediator : EventMediator
	{
		[Inject]
		public TutorialView view { get; set;}

		[Inject]
		public PuzzleData puzzleData { get; set;}

		[Inject]
		public GridData gridData {get; set;}

		[Inject]
		public GameData gameData { get; set;}

		/// <summary>
		/// The tutorial whose signals this mediator is subscribed to; null when none.
		/// </summary>
		Tutorial currentTutorial;
		/// <summary>
		/// Set by any notification that passes the pack check. It is cleared on level load and on
		/// kill, and it lets a touch unblock the game when no tutorial is current outside
		/// multiplayer.
		/// </summary>
		bool runningTutorial;

		/// <summary>
		/// Number of times each notification type has passed the detective check; replaced with an
		/// empty map at each level load.
		/// </summary>
		Dictionary<object, int> tutorialCount;

		public override void OnRegister()
		{
			Debug.Log("Creating Tutorial Mediator");

			dispatcher.AddListener(InputEvents.HANDLE_TOUCH_DOWN, HandleTouchDown);
			dispatcher.AddListener(GameEvents.SHOWING_NEW_DETECTIVE, HandleTutorialNotification);
			dispatcher.AddListener(GameEvents.SHOWING_NEW_SECRET_DETECTIVE, HandleTutorialNotification);

			dispatcher.AddListener(TutorialEvents.GET_CLUE_TUTORIAL, HandleTutorialNotification);
			dispatcher.AddListener(TutorialEvents.SHOW_CLUE_REVEALED_TUTORIAL, HandleTutorialNotification);
			dispatcher.AddListener(TutorialEvents.SHOW_VIDEO_TUTORIAL, HandleTutorialNotification);

			dispatcher.AddListener(TutorialEvents.SHOW_REPEAT_WORD_TUTORIAL, HandleTutorialNotification);
			dispatcher.AddListener(TutorialEvents.SHOW_REPEAT_WORD_REMINDER, HandleTutorialNotification);
			dispatcher.AddListener(TutorialEvents.SHOW_CLUE_REMINDER, HandleTutorialNotification);

			dispatcher.AddListener(TutorialEvents.WORDFACE_TUTORIAL, HandleTutorialNotification);
			dispatcher.AddListener(TutorialEvents.SHOW_WORD_HUNT_BONUS_TUTORIAL, HandleTutorialNotification);

			dispatcher.AddListener(GameEvents.SHOW_MAIN_MENU, HandleInitTutorial);
			dispatcher.AddListener(CommandEvents.LOAD_LEVEL_COMMAND, HandleLoadLevel);
			dispatcher.AddListener(TutorialEvents.KILL_TUTORIAL, HandleKillTutorial);

			view.sigShowClueHint.AddListener(HandleShowClueHint);


		}

		/// <summary>
		/// Hides the view and overlays first, then removes the signal subscriptions, so a late
		/// signal from the old tutorial cannot reach this mediator.
		/// </summary>
		void HandleKillTutorial() {
			view.KillTutorial();
			dispatcher.Dispatch(OverlayEvents.HIDE_OVERLAYS);


			if(currentTutorial != null) {
				currentTutorial.sigTutorialComplete.RemoveListener(HandleTutorialComplete);
				currentTutorial.sigShowBubble.RemoveListener(HandleShowBubble);
				currentTutorial.sigShowPopup.RemoveListener(HandleShowPopup);
			}
			currentTutorial = null;

			if(gridData.currentDetective != null) {
				gridData.currentDetective.PlayAnimation(FACE_TYPE.Neutral);
			}
			runningTutorial = false;
		}

		void HandleLoadLevel() {
			// These listeners are added only in OnRegister, so after a pack 1 load the two clue
			// notifications are ignored for the rest of this mediator's life.
			if(puzzleData.packNumber == 1) {
				dispatcher.RemoveListener(TutorialEvents.GET_CLUE_TUTORIAL, HandleTutorialNotification);
				dispatcher.RemoveListener(TutorialEvents.SHOW_CLUE_REVEALED_TUTORIAL, HandleTutorialNotification);
			}

			tutorialCount = new Dictionary<object, int>();
			runningTutorial = false;
		}

		void HandleInitTutorial() {
			view.CreateTutorials(puzzleData.LastUnlockedPack(), puzzleData.LastUnlockedLevel(100000));
		}

		void HandleTouchDown(IEvent evt) {
			view.lastActionTime = Time.time;
			if(currentTutorial != null) {
				// The String.Empty values are replaced, because Step sets both outputs to null
				// before anything else.
				string tutorial_event = String.Empty;
				string complete_event = String.Empty;
				currentTutorial.Step(out tutorial_event, out complete_event);
				if(tutorial_event != null) {
					dispatcher.Dispatch(TrackEvents.TRACK_EVENT, tutorial_event);
				}
				if(complete_event != null) {
					dispatcher.Dispatch(TrackEvents.TRACK_EVENT, complete_event);
				}
			} else if(runningTutorial && gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER) {
				GameData.GAME_BLOCKED = false;
			}
		}

		void HandleTutorialNotification(IEvent evt) {
			if(puzzleData.packNumber < 0) {
				return;
			}

			runningTutorial = true;

			if(tutorialCount == null) {
				tutorialCount = new Dictionary<object, int>();
			}

			if(tutorialCount.ContainsKey(evt.type) == false) {
				tutorialCount.Add(evt.type, 0);
			}

			// With no detective yet, only SHOWING_NEW_DETECTIVE is retried after 0.2 s. Other
			// notifications are dropped without being counted.
			if(gridData.currentDetective == null) {
				GameEvents gameEvt = (GameEvents)evt.type;
				if(gameEvt == GameEvents.SHOWING_NEW_DETECTIVE) {
					GameRoot.DelayAndCall(0.2f, delegate {
						HandleTutorialNotification(evt);
					});
				}
				return;
			}

			// Example for a type in nonRepeats: on the first call the count is 0, becomes 1 and
			// the call proceeds. Every later call before the next level load returns here.
			int count = tutorialCount[evt.type];

			if(count > 0 && TutorialView.nonRepeats.Contains((TutorialEvents)evt.type)) {
				return;
			}

			count++;

			tutorialCount[evt.type] = count;

			if(view == null || view.tutorials == null) {
				return;
			}

			// One second later it shakes the clue button if the level has clues. The user flag is
			// set only in that case, so this repeats on later notifications until a level with
			// clues is reached.
			if((int)evt.type == (int)TutorialEvents.SHOW_CLUE_REVEALED_TUTORIAL && UserData.GetValue(UserData.CLUE_TUTORIAL) == false) {
				GameRoot.DelayAndCall(1.0f, delegate {
					if(puzzleData.level.clues > 0) {
						UserData.SetValue(UserData.CLUE_TUTORIAL, true);
						dispatcher.Dispatch(TutorialEvents.SHAKE_CLUE_BUTTON);
					}
				});
			}

			try {
				for(int i = 0; i < view.tutorials.Count; i++) {
					Tutorial tutorial = view.tutorials[i];
					if(gridData.currentDetective != null && tutorial.Run(gameData.gameMode, puzzleData.packNumber, puzzleData.levelNumber, evt.type)) {
						// A current tutorial that has actions keeps running, and the new match is
						// dropped. A current tutorial without actions is unsubscribed and
						// replaced.
						if(currentTutorial != null) {
							if(currentTutorial.HasActions() == false) {
								currentTutorial.sigTutorialComplete.RemoveListener(HandleTutorialComplete);
								currentTutorial.sigShowBubble.RemoveListener(HandleShowBubble);
								currentTutorial.sigShowPopup.RemoveListener(HandleShowPopup);

								if(gridData.currentDetective != null) {
									gridData.currentDetective.PlayAnimation(FACE_TYPE.Neutral);
								}
							} else {
								break;
							}
						}

						currentTutorial = tutorial;

						// Tutorials in the view's list are reused, so the index is rewound to
						// start at the first action.
						currentTutorial.Reset();
						currentTutorial.sigTutorialComplete.AddListener(HandleTutorialComplete);
						currentTutorial.sigShowBubble.AddListener(HandleShowBubble);
						currentTutorial.sigShowPopup.AddListener(HandleShowPopup);

						// The game stays blocked until HandleTutorialComplete or a touch with no
						// current tutorial releases it.
						GameData.GAME_BLOCKED = true;

						string tutorial_event = String.Empty;
						string complete_event = String.Empty;
						currentTutorial.Step(out tutorial_event, out complete_event);
						if(tutorial_event != null) {
							dispatcher.Dispatch(TrackEvents.TRACK_EVENT, tutorial_event);
						}
						if(complete_event != null) {
							dispatcher.Dispatch(TrackEvents.TRACK_EVENT, complete_event);
						}
						break;
					}
				}
			} catch {}

		}

		void HandleShowClueHint() {
			// Outside pack 0, the first hint kills the tutorial and unsubscribes this handler, so
			// it acts only once.
			if(puzzleData.packNumber != 0) {
				view.sigShowClueHint.RemoveListener(HandleShowClueHint);
				view.KillTutorial();		
			}
		}

		void HandleTutorialComplete() {
			currentTutorial.sigTutorialComplete.RemoveListener(HandleTutorialComplete);
			currentTutorial.sigShowBubble.RemoveListener(HandleShowBubble);
			currentTutorial.sigShowPopup.RemoveListener(HandleShowPopup);
			currentTutorial = null;
			
			GameData.GAME_BLOCKED = false;
			
			view.RemoveDialogue();
			view.RemovePopup();
		}

		/// <summary>
		/// Example: a detective at x 1.5 and y 0 lies past ±1.3, so the bubble goes below to y −0.3
		/// and x 1.5−0.3−0.2 = 1.0, with a RIGHT pointer. A detective at x 0.5 gives y 0.6 and x
		/// 0.2, with a BOTTOM pointer.
		/// </summary>
		void HandleShowBubble(TutorialBubbleAction bubble) {
			if(gridData.currentDetective == null) {
				return;
			}
			Vector3 worldPos = gridData.currentDetective.transform.position;
			
			bool bottom = false;
			DialogueView.POINTER pointer = DialogueView.POINTER.BOTTOM;
			if(worldPos.x <= -1.3f || worldPos.x >= 1.3f) {
				bottom = true;
				worldPos.y = worldPos.y - 0.3f;
			} else {
				worldPos.y = worldPos.y + 0.6f;
			}
			
			if(worldPos.x < 0) {
				worldPos.x = worldPos.x + 0.3f;
				if(bottom) {
					worldPos.x = worldPos.x + 0.2f;
					pointer = DialogueView.POINTER.LEFT;
				}
			} else {
				worldPos.x = worldPos.x - 0.3f;
				if(bottom) {
					worldPos.x = worldPos.x - 0.2f;
					pointer = DialogueView.POINTER.RIGHT;
				}
			}
			
			RectTransform uiRT = view.ui.GetComponent<RectTransform>();
			
			Vector2 screenPos = Camera.main.WorldToViewportPoint(worldPos);
			// Viewport values from 0 to 1 are mapped onto a canvas centred on 0. For example,
			// viewport x 0.75 on a width of 1080 gives 810 − 540 = 270.
			Vector2 proportionalPos = new Vector2(screenPos.x * uiRT.sizeDelta.x - uiRT.sizeDelta.x * 0.5f, screenPos.y * uiRT.sizeDelta.y - uiRT.sizeDelta.y * 0.5f);
			
			view.ShowDialogue(bubble, proportionalPos, pointer);

			if(gridData.currentDetective != null) {
				gridData.currentDetective.PlayAnimation(FACE_TYPE.Talk);
			}
		}

		void HandleShowPopup(TutorialPopupAction popup) {
			view.ShowPopup(popup);
		}

		private IEnumerator DelayAndDispatch(float delay, object dispatch) {
			yield return new WaitForSeconds(delay);
			dispatcher.Dispatch(dispatch);
		}

		/// <summary>
		/// Removes every listener added in OnRegister.
		/// </summary>
		public override void OnRemove()
		{
			Debug.Log("Tutorial Mediator OnRemove");
			dispatcher.RemoveListener(InputEvents.HANDLE_TOUCH_DOWN, HandleTouchDown);
			dispatcher.RemoveListener(GameEvents.SHOWING_NEW_DETECTIVE, HandleTutorialNotification);
			dispatcher.RemoveListener(GameEvents.SHOWING_NEW_SECRET_DETECTIVE, HandleTutorialNotification);
			dispatcher.RemoveListener(TutorialEvents.GET_CLUE_TUTORIAL, HandleTutorialNotification);
			dispatcher.RemoveListener(TutorialEvents.SHOW_CLUE_REVEALED_TUTORIAL, HandleTutorialNotification);
			dispatcher.RemoveListener(TutorialEvents.SHOW_VIDEO_TUTORIAL, HandleTutorialNotification);
			dispatcher.RemoveListener(TutorialEvents.SHOW_REPEAT_WORD_TUTORIAL, HandleTutorialNotification);
			dispatcher.RemoveListener(TutorialEvents.SHOW_REPEAT_WORD_REMINDER, HandleTutorialNotification);
			dispatcher.RemoveListener(TutorialEvents.SHOW_CLUE_REMINDER, HandleTutorialNotification);
			dispatcher.RemoveListener(TutorialEvents.WORDFACE_TUTORIAL, HandleTutorialNotification);
			dispatcher.RemoveListener(TutorialEvents.SHOW_WORD_HUNT_BONUS_TUTORIAL, HandleTutorialNotification);
			dispatcher.RemoveListener(GameEvents.SHOW_MAIN_MENU, HandleInitTutorial);
			dispatcher.RemoveListener(CommandEvents.LOAD_LEVEL_COMMAND, HandleLoadLevel);
			dispatcher.RemoveListener(TutorialEvents.KILL_TUTORIAL, HandleKillTutorial);

			view.sigShowClueHint.RemoveListener(HandleShowClueHint);

		}
	}
}
