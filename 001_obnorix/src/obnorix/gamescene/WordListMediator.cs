/*
 * Opens and closes the panel listing found words in answer to the show and hide events, and keeps
 * the game blocked while it is open. The view's own hide signal is routed through the hide event,
 * so every close takes the same path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace obnorix.gamescene
{
	public class WordListMediator : EventMediator
	{
		[Inject]
		public WordListView view {get; set;}
		
		[Inject]
		public PuzzleData puzzleData {get; set;}

		[Inject]
		public GameData gameData {get;set;}


		public override void OnRegister()
		{
			Debug.Log("Creating Word List Mediator");

			dispatcher.AddListener(GameEvents.SHOW_WORD_LIST, HandleShowList);

			dispatcher.AddListener(GameEvents.HIDE_WORD_LIST, HandleHideList);

			view.sigHide.AddListener(HideList);
			// Starting inactive makes the first show event open the panel rather than close it.
			view.viewGameObject.SetActive(false);

		}

		/// <summary>
		/// Acts only while the panel is active. It starts the hide animation when the animator is
		/// initialised; this handler itself never deactivates the panel.
		/// </summary>
		private void HandleHideList() {
			if(view.viewGameObject.activeSelf == false) {
				return;
			}
			GameData.GAME_BLOCKED = false;
			view.viewGameObject.SetActive(true);
			
			view.overlayBg.Hide();
			
			Animator anim = view.GetComponent<Animator>();
			if(anim.isInitialized) {
				anim.SetTrigger("AnimateHide");
			}
		}

		private void HandleShowList() {
			// A show event while the panel is open closes it at once, with no animation.
			if(view.viewGameObject.activeSelf) {
				view.viewGameObject.SetActive(false);
				GameData.GAME_BLOCKED = false;
				return;
			}

			GameData.GAME_BLOCKED = true;
			// The words are copied into a new list, so sorting does not reorder the level's
			// wordsFound.
			List<string> words = new List<string>();
			words.AddRange(puzzleData.level.wordsFound);
			words.Sort();

			view.ShowList(words, puzzleData.levelPuzzle.targetWords);

			view.viewGameObject.SetActive(true);
			view.overlayBg.gameObject.SetActive(true);
			Animator anim = view.GetComponent<Animator>();
			if(anim.isInitialized) {
				anim.SetTrigger("AnimateShow");
			}
		}

		void HideList() {
			dispatcher.Dispatch(GameEvents.HIDE_WORD_LIST);
		}

		public override void OnRemove()
		{
			dispatcher.RemoveListener(GameEvents.SHOW_WORD_LIST, HandleShowList);
			dispatcher.RemoveListener(GameEvents.HIDE_WORD_LIST, HandleHideList);

			view.sigHide.RemoveListener(HideList);

			Debug.Log("Word List Mediator OnRemove");
		}

	}

}
