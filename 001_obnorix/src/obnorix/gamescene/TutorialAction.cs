/*
 * Runs scripted tutorials, each an ordered list of bubble or popup actions. Run decides whether a
 * tutorial applies to the current game mode, pack, level and notification. Step then moves through
 * the list one action per call, announcing each action through the show signals and returning the
 * names of start and complete events for tracking. Step only moves past an action once its
 * IsActive reports true. After the last action, a tutorial built with an id is stored as done in
 * UserData, and its completion signal and callback fire.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace obnorix.gamescene
{
	public class Tutorial {
		public int packNumber;
		public int levelNumber;
		public List<object> notifications;
		public string tutorial_id;
		public System.Action tutorialDoneCallback;

		public Signal sigTutorialComplete = new Signal();
		public Signal<TutorialBubbleAction> sigShowBubble = new Signal<TutorialBubbleAction>();
		public Signal<TutorialPopupAction> sigShowPopup = new Signal<TutorialPopupAction>();

		List<ITutorialAction> actions;
		/// <summary>
		/// Index of the next action to show; after Step shows action k it holds k+1, and it equals
		/// actions.Count once every action has been shown.
		/// </summary>
		int actionIndex;
		/// <summary>
		/// Set only by the id constructor; when true, the pack and level limits in Run and
		/// AddAction are skipped.
		/// </summary>
		bool anyPack;
		bool anyLevel;

		GameMode gameMode;

		/// <summary>
		/// Tutorial bound to a pack and level. Its tutorial_id is null, so AlreadyDone is false and
		/// its completion is never stored.
		/// </summary>
		public Tutorial(GameMode gameMode, int packNumber, int levelNumber, System.Action tutorialDoneCallback = null) {
			actions = new List<ITutorialAction>();
			this.gameMode = gameMode;
			this.tutorialDoneCallback = tutorialDoneCallback;
			this.packNumber = packNumber;
			this.levelNumber = levelNumber;
			actionIndex = 0;
			notifications = new List<object>();
			tutorial_id = null;
		}

		/// <summary>
		/// Tutorial bound to an id. It applies in any pack and level, and its completion is stored
		/// under that id. packNumber and levelNumber keep their default of 0.
		/// </summary>
		public Tutorial(GameMode gameMode, string id, System.Action tutorialDoneCallback = null) {
			this.gameMode = gameMode;
			this.tutorialDoneCallback = tutorialDoneCallback;
			tutorial_id = id;
			actions = new List<ITutorialAction>();
			actionIndex = 0;
			notifications = new List<object>();
			anyPack = true;
			anyLevel = true;
		}

		/// <summary>
		/// Every check must pass. The notification is matched by Equals through IndexOf. Example
		/// with this.packNumber 2 and anyPack false: pack 3 fails and pack 1 passes. The level, by
		/// contrast, must be exactly levelNumber.
		/// </summary>
		public bool Run(GameMode gameMode, int packNumber, int levelNumber, object notification) {
			if(gameMode != this.gameMode) {
				return false;
			}
			if(actions.Count == 0) {
				return false;
			}
			if(notifications.IndexOf(notification) == -1) {
				return false;
			}
			if(packNumber > this.packNumber && anyPack == false) {
				return false;
			}
			if(levelNumber != this.levelNumber && anyLevel == false) {
				return false;
			}
			if(AlreadyDone()) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// True only for id tutorials that are not in the repeatable-untracked list and whose
		/// UserData flag is already set.
		/// </summary>
		bool AlreadyDone() {
			return tutorial_id != null && TutorialView.repeatableUntracked.IndexOf(tutorial_id) == -1 && UserData.GetValue(tutorial_id);
		}

		public void Reset() {
			actionIndex = 0;

		}


		/// <summary>
		/// Both outputs start null and are set only on the branches below. With two actions: the
		/// first call shows action 0 and returns its start event. The second, once action 0 is
		/// active, returns action 0's complete event and action 1's start event. The third, once
		/// action 1 is active, finishes the tutorial and returns action 1's complete event.
		/// </summary>
		public void Step(out string tutorial_event, out string complete_event) {
			tutorial_event = null;
			complete_event = null;
			if(actionIndex == actions.Count) {

				// Finishing waits until the last shown action reports active.
				if(actionIndex > 0 && actions[actionIndex-1].IsActive() == false) {
					return;
				}
				//Finish..
				if(tutorial_id != null) {
					// The flag is stored before the completion signal, so AlreadyDone makes later
					// Run calls reject this tutorial.
					UserData.SetValue(tutorial_id, true);
					UserData.Flush();
				}
				complete_event = actions[actionIndex-1].GetCompleteEvent();
				sigTutorialComplete.Dispatch();

				if(tutorialDoneCallback != null) {
					tutorialDoneCallback();	
				}
			} else {

				if(actionIndex > 0 && actions[actionIndex-1].IsActive() == false) {
					return;
				}

				// Stops without showing anything if an id tutorial was marked done since it
				// started.
				if(AlreadyDone()) {
					return;
				}
				if(actionIndex != 0) {

					complete_event = actions[actionIndex-1].GetCompleteEvent();
				}
				ITutorialAction action = actions[actionIndex];
				tutorial_event = actions[actionIndex].GetStartEvent();
				RunAction(action);
				actionIndex++;
			} 
		}

		public bool HasActions() {
			return actions.Count > 0;
		}

		/// <summary>
		/// Example: for a tutorial of pack 2 called with current pack 3, the action is skipped. The
		/// defaults of 0 pass both checks whenever packNumber and levelNumber are not negative.
		/// </summary>
		public void AddAction(ITutorialAction action, int currentPackNumber = 0, int currentLevelNumber = 0) {
			if(currentPackNumber > packNumber && anyPack == false) {
				return;
			}
			if(currentLevelNumber > levelNumber && anyLevel == false) {
				return;
			}
			actions.Add(action);
		}

		/// <summary>
		/// Action types other than bubble and popup are ignored.
		/// </summary>
		private void RunAction(ITutorialAction action) {
			if(action is TutorialBubbleAction) {
				TutorialBubbleAction bubbleAction = (TutorialBubbleAction)action;
				// For the repeated-word reminder, the bubble text is replaced with a fixed message
				// holding a [WORD] placeholder.
				if(tutorial_id == UserData.REPEATED_WORD_REMINDER) {
					bubbleAction.message = "You already\nmade [WORD]";
				}
				sigShowBubble.Dispatch(bubbleAction);
			} else if(action is TutorialPopupAction) {
				TutorialPopupAction popupAction = (TutorialPopupAction)action;
				sigShowPopup.Dispatch(popupAction);
			}
		}


	}

	public class TutorialBubbleAction : ITutorialAction {

		public Signal sigComplete = new Signal();

		public string message;
		public float pointerXPosition;
		/// <summary>
		/// Starts false; IsActive reports it, and Step will not move past this action while it
		/// stays false.
		/// </summary>
		public bool visible;
		public string tutorial_event;
		public string complete_event;

		public TutorialBubbleAction(string message, float pointerXPosition = 0.5f, string evt = null, string complete_evt = null) {
			this.message = message;
			this.pointerXPosition = pointerXPosition;
			visible = false;
			tutorial_event = evt;
			complete_event = complete_evt;
		}

		public bool IsActive() {
			return visible;
		}

		public Signal GetSignalComplete() {
			return sigComplete;
		}

		public string GetStartEvent() {
			return tutorial_event;
		}

		public string GetCompleteEvent() {
			return complete_event;
		}
	}

	public class TutorialPopupAction : ITutorialAction {

		public Signal sigComplete = new Signal();

		public GameObject popup;
		public bool visible;
		public string tutorial_event;
		public string complete_event;

		public TutorialPopupAction(GameObject popup, string evt = null, string complete_evt = null) {
			this.popup = popup;
			visible = false;
			tutorial_event = evt;
			complete_event = complete_evt;
		}

		public bool IsActive() {
			return visible;
		}

		public Signal GetSignalComplete() {
			return sigComplete;
		}

		public string GetStartEvent() {
			return tutorial_event;
		}

		public string GetCompleteEvent() {
			return complete_event;
		}
	}
}
