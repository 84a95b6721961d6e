/*
 * Shows the start-of-level and end-of-level overlays between puzzles. Each Show call tints the
 * backgrounds with the pack colour, sets GameData.GAME_BLOCKED and fires an animator trigger.
 * After a fixed delay it calls the matching Hide method and then the caller's callback. Input
 * stays blocked after the end overlay, but the start overlay's Hide clears the block before its
 * callback runs.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using DG.Tweening;

namespace obnorix.gamescene {
	public class PuzzleOverlay : EventView	{
		public Animator animator;
		public Text bookTitle;
		public Text levelNumber;
		public Text detectiveMessage;
		public GameObject viewGameObject;
		public Image[] backgrounds;
		public Text wordHuntMode;
		public GameObject menuBg;
		public Animator detectiveAnimator;

		public void ShowEndLevel(Action callback) {
			foreach(var background in backgrounds)background.color = PuzzleData.PACK_COLOR;
			GameData.GAME_BLOCKED = true;
			// One random index selects both the message text and its sound, so
			// detectiveMessageSound must be at least as long as detectiveMessages. The chosen clip
			// is kept for PlayEndLevelDetective.
			var random = UnityEngine.Random.Range(0, SoundsManagerView.Instance.detectiveMessages.Length);
			detectiveMessage.text = SoundsManagerView.Instance.detectiveMessages[random];
			SoundsManagerView.Instance.detectiveMessageClip = SoundsManagerView.Instance.detectiveMessageSound[random];
			viewGameObject.SetActive(true);
			SoundsManagerView.Instance.PlayEndLevel();
			if(animator.isInitialized) {
				animator.SetTrigger ("ShowEndLevel");
			}

			if(detectiveAnimator.isInitialized) {
				detectiveAnimator.SetTrigger ("ShowTalk");
			}
			
			// After two seconds the overlay hides, and the game stays blocked.
			GameRoot.DelayAndCall(2.0f, () => {
				GameData.GAME_BLOCKED = true;
		    	HideEndLevel();
				if(callback != null)callback();
			});
		}

		public void HideEndLevel() {
			foreach(var background in backgrounds)background.color = PuzzleData.PACK_COLOR;
			if(animator.isInitialized) {
				animator.SetTrigger ("HideEndLevel");
			}
		}

		public void ShowStartLevel(string bookTitle, int levelNumber, Action callback) {
			foreach(var background in backgrounds)background.color = PuzzleData.PACK_COLOR;
			GameData.GAME_BLOCKED = true;
			viewGameObject.SetActive(true);
			this.bookTitle.text = bookTitle.ToUpper();
			this.levelNumber.text = "Puzzle " + levelNumber;
			wordHuntMode.gameObject.SetActive(GameData.GAME_MODE == GameMode.GAME_MODE_WORD_HUNT);
			if(animator.isInitialized) {
				animator.SetTrigger ("ShowStartLevel");
			}
			// The block set inside this callback is cleared by HideStartLevel right after, so play
			// resumes before the callback runs.
			GameRoot.DelayAndCall(1.5f, () => { 
				menuBg.SetActive(false);
				GameData.GAME_BLOCKED = true;
				HideStartLevel();
				if(callback != null)callback();
			} );
		}

		public void HideStartLevel() {
			foreach(var background in backgrounds)background.color = PuzzleData.PACK_COLOR;
			GameData.GAME_BLOCKED = false;
			if(animator.isInitialized) {
				animator.SetTrigger ("HideStartLevel");
			}
		}
	}
}
