/*
 * Shows tutorial speech bubbles and popups on the game screen, and builds the list of Tutorial
 * definitions for a pack. One dialogue bubble and one popup are tracked as current. Showing a
 * bubble removes the popup, and showing a popup hides the bubble. Both use a delay run by a
 * coroutine, and RemovePopup and RemoveDialogue stop the matching coroutine. CreateTutorials
 * rebuilds the list each time: pack 0 gets level-bound Mystery steps, and every pack gets
 * mode-wide tutorials keyed by UserData constants.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using obnorix.utils;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;

namespace obnorix.gamescene
{
	public class TutorialView : EventView
    {
		public static string repeated_word;
		public Canvas ui;
		public GameObject dialogueGO;
		public GameObject bubbleContainer;
		public GameObject[] tutorialPopups;
		public List<Tutorial> tutorials;
		public float lastActionTime;
		public Signal sigShowClueHint = new Signal();

		/// <summary>
		/// REPEATED_WORD_REMINDER is also the key of the two reminder tutorials built in
		/// CreateTutorials.
		/// </summary>
		public static List<string> repeatableUntracked = new List<string>{
			UserData.REPEATED_WORD_REMINDER,
			UserData.CLUE_REMINDER,
		};

		/// <summary>
		/// Each event here is the trigger notification of at least one tutorial built in
		/// CreateTutorials; the reminder events are not listed.
		/// </summary>
		public static List<TutorialEvents> nonRepeats = new List<TutorialEvents>{
			TutorialEvents.SHOW_WORD_HUNT_BONUS_TUTORIAL,
			TutorialEvents.SHOW_VIDEO_TUTORIAL,
			TutorialEvents.SHOW_REPEAT_WORD_TUTORIAL,
			TutorialEvents.GET_CLUE_TUTORIAL,
			TutorialEvents.SHOW_CLUE_REVEALED_TUTORIAL
		};

		DialogueView currentDialogue;
		TutorialPopupAction currentPopup;
		/// <summary>
		/// Handles of the running delay coroutines, kept so the Remove methods can stop them.
		/// </summary>
		Coroutine showBubble, setPopupActive;

		public void KillTutorial()
		{
			// The game is unblocked only when a bubble was open; the popups are hidden in every
			// case.
			if (currentDialogue != null)
			{
				Destroy(currentDialogue.gameObject);
				currentDialogue = null;
				GameData.GAME_BLOCKED = false;
			}

			foreach (var element in tutorialPopups)
			{
				element.SetActive(false);
			}
        }

		public void ShowDialogue(TutorialBubbleAction bubble, Vector2 position, DialogueView.POINTER pointerPosition = DialogueView.POINTER.BOTTOM)
		{
			// Removing the popup first keeps this view from showing a bubble and a popup together.
			RemovePopup();
			var go = Instantiate(dialogueGO);
			// Passing false keeps the prefab's local layout under the container.
			go.transform.SetParent(bubbleContainer.transform, false);
			var dgView = go.GetComponent<DialogueView>();
			dgView.SetData(bubble, position, pointerPosition);
			// 0.5 s for a first bubble, 0.3 s when a bubble is already up and is being hidden.
			var waitTime = 0.5f;

			if (currentDialogue != null)
			{
				currentDialogue.Hide();
				waitTime = 0.3f;
			}

			currentDialogue = dgView;

			// On an inactive object no coroutine starts, so the bubble becomes current without
			// Show being called.
			if (gameObject.activeSelf) showBubble = StartCoroutine(DelayAndShowBubble(waitTime));
		}

		public void ShowPopup(TutorialPopupAction popup)
		{
			if (currentDialogue != null)
			{
				currentDialogue.Hide();
			}

			RemovePopup();
			// The popup object becomes active at once but stays flagged not visible for the 2.5 s
			// wait in DelayAndSetPopupActive.
			popup.visible = false;
			// RemovePopup stops the delay coroutine if the popup is removed or replaced first.
			setPopupActive = StartCoroutine(DelayAndSetPopupActive(popup));
			currentPopup = popup;
			currentPopup.popup.SetActive(true);
		}

		/// <summary>
		/// Hides the bubble and stops its pending show, but keeps it as current, so a later
		/// ShowDialogue hides it again with the shorter delay.
		/// </summary>
		public void RemoveDialogue()
		{
			if (currentDialogue != null)
			{
				if (showBubble != null) StopCoroutine(showBubble);
				currentDialogue.Hide();
			}
		}

		public void RemovePopup()
		{
			if (currentPopup != null)
			{
				// Stopping the timer first keeps it from marking a removed popup visible.
				if (setPopupActive != null) StopCoroutine(setPopupActive);
				currentPopup.visible = false;
				currentPopup.popup.SetActive(false);
				currentPopup = null;
			}
			
		}

		IEnumerator DelayAndSetPopupActive(TutorialPopupAction popup)
		{
			yield return new WaitForSeconds(2.5f);
			popup.visible = true;
		}

		IEnumerator DelayAndShowBubble(float delay)
		{
			yield return new WaitForSeconds(delay);
			// Null if KillTutorial cleared the bubble during the wait.
			if (currentDialogue != null)
			{
				currentDialogue.Show();
			}
		}
		
		public void CreateTutorials(int packNumber, int levelNumber)
		{
			// Replaced on every call, so tutorials from an earlier pack do not carry over.
			tutorials = new List<Tutorial>();
			Tutorial t = null;

			// Pack 0 adds Mystery tutorials bound to levels 0 to 6; the entries after this block
			// are added for any pack.
			if (packNumber == 0)
			{
				// Mystery Tutorial - Pack 0, Level 0
				t = new Tutorial(GameMode.GAME_MODE_MYSTERY, 0, 0);
				// Each level intro is triggered by the new-detective event.
				t.notifications.Add(GameEvents.SHOWING_NEW_DETECTIVE);
				t.AddAction(new TutorialBubbleAction("Hello! Let's start\nwith the basics", 0.3f, GameTrackEvents.EVENT_TUTORIAL_START), packNumber, levelNumber);
				t.AddAction(new TutorialBubbleAction("You can swipe in any\ndirection to make words", 0.5f, GameTrackEvents.EVENT_TUTORIAL_STAGE_1_STEP_1), packNumber, levelNumber);
				t.AddAction(new TutorialBubbleAction("We're looking for the\nword shown above F _ _", 0.35f, GameTrackEvents.EVENT_TUTORIAL_STAGE_1_STEP_2), packNumber, levelNumber);
				t.AddAction(new TutorialPopupAction(tutorialPopups[0], GameTrackEvents.EVENT_TUTORIAL_STAGE_1_STEP_3, GameTrackEvents.EVENT_TUTORIAL_STAGE_1_STEP_4), packNumber, levelNumber);
				tutorials.Add(t);

				// Level 1
				t = new Tutorial(GameMode.GAME_MODE_MYSTERY, 0, 1);
				t.notifications.Add(GameEvents.SHOWING_NEW_DETECTIVE);
				// Levels 1 and 2 have a single bubble each.
				t.AddAction(new TutorialBubbleAction("Let's try another one", 0.2f, GameTrackEvents.EVENT_TUTORIAL_STAGE_2_STEP_1, GameTrackEvents.EVENT_TUTORIAL_STAGE_2_STEP_2), packNumber, levelNumber);
				tutorials.Add(t);

				// Level 2
				t = new Tutorial(GameMode.GAME_MODE_MYSTERY, 0, 2);
				t.notifications.Add(GameEvents.SHOWING_NEW_DETECTIVE);
				t.AddAction(new TutorialBubbleAction("I think you've got it", 0.6f, GameTrackEvents.EVENT_TUTORIAL_STAGE_3_STEP_1), packNumber, levelNumber);
				tutorials.Add(t);
				
				// Level 3
				t = new Tutorial(GameMode.GAME_MODE_MYSTERY, 0, 3);
				t.notifications.Add(GameEvents.SHOWING_NEW_DETECTIVE);
				t.AddAction(new TutorialBubbleAction("I'm always in the word", 0.5f, GameTrackEvents.EVENT_TUTORIAL_STAGE_4_STEP_1), packNumber, levelNumber);
				t.AddAction(new TutorialBubbleAction("Use my position to help\nsolve this puzzle", 0.5f, GameTrackEvents.EVENT_TUTORIAL_STAGE_4_STEP_2, GameTrackEvents.EVENT_TUTORIAL_STAGE_4_STEP_3), packNumber, levelNumber);
				tutorials.Add(t);
				
				// Level 4
				t = new Tutorial(GameMode.GAME_MODE_MYSTERY, 0, 4);
				t.notifications.Add(GameEvents.SHOWING_NEW_DETECTIVE);
				t.AddAction(new TutorialBubbleAction("This puzzle is bigger", 0.2f, GameTrackEvents.EVENT_TUTORIAL_STAGE_5_STEP_1), packNumber, levelNumber);
				t.AddAction(new TutorialBubbleAction("Let's use the\nclue button below\nto help solve it", 0.3f, GameTrackEvents.EVENT_TUTORIAL_STAGE_5_STEP_2), packNumber, levelNumber);
				t.AddAction(new TutorialBubbleAction("Get clues by\nfinding words of\nat least 3 letters", 0.3f, GameTrackEvents.EVENT_TUTORIAL_STAGE_5_STEP_3), packNumber, levelNumber);
				t.AddAction(new TutorialBubbleAction("Try T-R-Y", 0.3f, GameTrackEvents.EVENT_TUTORIAL_STAGE_5_STEP_4, GameTrackEvents.EVENT_TUTORIAL_STAGE_5_STEP_5), packNumber, levelNumber);
				tutorials.Add(t);

				// Level 4 has three entries, each with its own trigger: the intro above, this
				// clue-button prompt on GET_CLUE_TUTORIAL, and the reveal message on
				// SHOW_CLUE_REVEALED_TUTORIAL.
				t = new Tutorial(GameMode.GAME_MODE_MYSTERY, 0, 4);
				t.notifications.Add(TutorialEvents.GET_CLUE_TUTORIAL);
				t.AddAction(new TutorialBubbleAction("Now tap the\nclue button", 0.35f, GameTrackEvents.EVENT_TUTORIAL_STAGE_5_STEP_6), packNumber, levelNumber);
				tutorials.Add(t);

				t = new Tutorial(GameMode.GAME_MODE_MYSTERY, 0, 4);
				t.notifications.Add(TutorialEvents.SHOW_CLUE_REVEALED_TUTORIAL);
				t.AddAction(new TutorialBubbleAction("Bravo! Clues reveal\nletters in the\nhidden word", 0.35f, GameTrackEvents.EVENT_TUTORIAL_STAGE_5_STEP_7, GameTrackEvents.EVENT_TUTORIAL_STAGE_5_STEP_8), packNumber, levelNumber);
				tutorials.Add(t);
				
				// Level 5
				t = new Tutorial(GameMode.GAME_MODE_MYSTERY, 0, 5);
				t.notifications.Add(GameEvents.SHOWING_NEW_DETECTIVE);
				t.AddAction(new TutorialBubbleAction("Your training is\nalmost done", 0.4f, GameTrackEvents.EVENT_TUTORIAL_STAGE_7_STEP_1), packNumber, levelNumber);
				t.AddAction(new TutorialBubbleAction("There are 2 separate\nwords to find this time", 0.35f, GameTrackEvents.EVENT_TUTORIAL_STAGE_7_STEP_2), packNumber, levelNumber);
				tutorials.Add(t);
				
				// Level 5 reminder
				t = new Tutorial(GameMode.GAME_MODE_MYSTERY, 0, 5);
				t.notifications.Add(TutorialEvents.WORDFACE_TUTORIAL);
				// This action, like the mode-wide ones below, is added without the pack and level
				// arguments.
				t.AddAction(new TutorialBubbleAction("Remember there are two\nseparate words this time", 0.5f));
				tutorials.Add(t);

				// Level 6
				t = new Tutorial(GameMode.GAME_MODE_MYSTERY, 0, 6);
				t.notifications.Add(GameEvents.SHOWING_NEW_DETECTIVE);
				t.AddAction(new TutorialBubbleAction("Use clues and\nyou'll solve this\nin no time", 0.4f, GameTrackEvents.EVENT_TUTORIAL_STAGE_9_STEP_1), packNumber, levelNumber);
				tutorials.Add(t);
			}

            // Word Hunt Mode 
            t = new Tutorial(GameMode.GAME_MODE_WORD_HUNT, UserData.SHOW_WORD_HUNT_TUTORIAL);
            t.notifications.Add(GameEvents.SHOWING_NEW_SECRET_DETECTIVE);
            t.AddAction(new TutorialBubbleAction("Welcome to\nWord Hunt Mode", 0.5f));
            t.AddAction(new TutorialBubbleAction("Remaining words will\nbe shown one\nat a time above", 0.5f));
            t.AddAction(new TutorialBubbleAction("Clues saved from\nthe original puzzle\ncan be used here", 0.5f));
            t.AddAction(new TutorialBubbleAction("Tap your Words Needed\ncount above to see\na list of words\nyou already found", 0.5f));
            tutorials.Add(t);

			// Mystery Repeat Word
			t = new Tutorial(GameMode.GAME_MODE_MYSTERY, UserData.REPEATED_WORD_TUTORIAL);
			t.notifications.Add(TutorialEvents.SHOW_REPEAT_WORD_TUTORIAL);
			t.AddAction(new TutorialBubbleAction("You already\nmade [WORD]", 0.5f));
			t.AddAction(new TutorialBubbleAction("Repeated words\nturn YELLOW in\nthe text area above", 0.5f));
			tutorials.Add(t);

			// Word Hunt Repeat Word
			t = new Tutorial(GameMode.GAME_MODE_WORD_HUNT, UserData.REPEATED_WORD_TUTORIAL);
			t.notifications.Add(TutorialEvents.SHOW_REPEAT_WORD_TUTORIAL);
			t.AddAction(new TutorialBubbleAction("You already\nmade [WORD]", 0.5f));
			t.AddAction(new TutorialBubbleAction("Repeated words\nturn YELLOW in\nthe text area above\nas you make them", 0.5f));
			tutorials.Add(t);

			// Mystery Repeat Word Untracked
			t = new Tutorial(GameMode.GAME_MODE_MYSTERY, UserData.REPEATED_WORD_REMINDER);
			t.notifications.Add(TutorialEvents.SHOW_REPEAT_WORD_REMINDER);
			t.AddAction(new TutorialBubbleAction("You already\nmade [WORD]", 0.5f));
			tutorials.Add(t);

			// Word Hunt Repeat Word Untracked
			t = new Tutorial(GameMode.GAME_MODE_WORD_HUNT, UserData.REPEATED_WORD_REMINDER);
			t.notifications.Add(TutorialEvents.SHOW_REPEAT_WORD_REMINDER);
			t.AddAction(new TutorialBubbleAction("You already\nmade [WORD]", 0.5f));
			tutorials.Add(t);

			// Video Tutorial
			t = new Tutorial(GameMode.GAME_MODE_MYSTERY, UserData.SHOW_VIDEO_TUTORIAL);
			t.notifications.Add(TutorialEvents.SHOW_VIDEO_TUTORIAL);
			t.AddAction(new TutorialBubbleAction("You can watch\na movie to\nearn a clue", 0.5f));
			tutorials.Add(t);

			// Word Hunt Video Tutorial
			t = new Tutorial(GameMode.GAME_MODE_WORD_HUNT, UserData.SHOW_VIDEO_TUTORIAL);
			t.notifications.Add(TutorialEvents.SHOW_VIDEO_TUTORIAL);
			t.AddAction(new TutorialBubbleAction("You can watch\na movie to\nearn a clue", 0.5f));
			tutorials.Add(t);

			// Word Hunt Bonus Tutorial
			t = new Tutorial(GameMode.GAME_MODE_WORD_HUNT, UserData.WORD_HUNT_BONUS_TUTORIAL);
			t.notifications.Add(TutorialEvents.SHOW_WORD_HUNT_BONUS_TUTORIAL);
			t.AddAction(new TutorialBubbleAction("Excellent detective work", 0.5f));
			t.AddAction(new TutorialBubbleAction("Your Clue Meter fills if\nyou get the right word\non your first go", 0.5f));
			tutorials.Add(t);
			
		}
		
	}

}
