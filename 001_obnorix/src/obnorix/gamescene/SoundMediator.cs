/*
 * Keeps the sound view's tileSelectedIndex in step with game events and passes sound-setting
 * changes on to the view. Grid builds, clues, revealed target, secret and extra words, and wrong
 * words all reset the index to 0. A tile selection resets it only when its data list is null.
 * UPDATE_SOUND_SETTINGS, sent by SettingsMediator after a toggle, makes the view re-check its mute
 * state.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using obnorix.gamescene;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.argument.impl;
using strange.extensions.command.impl;
using System.Collections.Generic;

namespace obnorix.gamescene
{
	public class SoundMediator : EventMediator
	{
		public SoundMediator()
		{
		
		}

		[Inject] public SoundsManagerView view { get; set; }
		[Inject] public PuzzleData puzzleData { get; set; }
		[Inject] public GameData gameData { get; set; }

		public override void OnRegister()
		{
			Debug.Log("Creating Sound Manager Mediator");
			// The event name is END_LEVEL_COMMAND joined with EventCommand.DONE. OnRemove has to
			// build the same joined name to detach this listener.
			dispatcher.AddListener(CommandEvents.END_LEVEL_COMMAND+EventCommand.DONE, OnEndLevel);
			dispatcher.AddListener(GameEvents.BUILD_GRID, OnBuildGrid);
			dispatcher.AddListener(GameEvents.SHOW_CLUE, OnShowClue);
			dispatcher.AddListener(GameEvents.REVEAL_TARGET_WORD, OnRevealTargetWord);
			// REVEAL_SECRET_WORD shares the target-word handler, so both events reset the index
			// the same way.
			dispatcher.AddListener(GameEvents.REVEAL_SECRET_WORD, OnRevealTargetWord);
			dispatcher.AddListener(GameEvents.REVEAL_EXTRA_WORD, OnExtraWord);
			dispatcher.AddListener(GameEvents.SHOW_WRONG_WORD, OnWrongWord);
			dispatcher.AddListener(GameEvents.SELECT_TILES, OnTileSelected);
			dispatcher.AddListener(GameEvents.UPDATE_SOUND_SETTINGS, UpdateSoundSettings);
		}

		void OnTileSelected(IEvent evt)
		{
			// The event data is cast to List<GridTileView>. A null list resets the index, while
			// any non-null list, even an empty one, leaves it as it is.
			List<GridTileView> grids = (List<GridTileView>)(evt.data);
			if(grids==null){
				view.tileSelectedIndex = 0;
			}
		}
		
		void UpdateSoundSettings()
		{
			view.CheckMute();
		}
		
		void OnBuildGrid()
		{
			view.tileSelectedIndex = 0;
		}
		
		void OnShowClue()
		{
			view.tileSelectedIndex = 0;
		}
		
		void OnEndLevel()
		{
		}
		
		void OnRevealTargetWord()
		{
			view.tileSelectedIndex = 0;
		}
		
		void OnExtraWord()
		{
			view.tileSelectedIndex = 0;
		}


		void OnWrongWord()
		{
			view.tileSelectedIndex = 0;
		}

		/// <summary>
		/// Removes the same nine listeners in the same pairs as OnRegister, so each handler and
		/// event name here must match the one added there.
		/// </summary>
		public override void OnRemove()
		{
			dispatcher.RemoveListener(CommandEvents.END_LEVEL_COMMAND+EventCommand.DONE, OnEndLevel);
			dispatcher.RemoveListener(GameEvents.BUILD_GRID, OnBuildGrid);
			dispatcher.RemoveListener(GameEvents.SHOW_CLUE, OnShowClue);
			dispatcher.RemoveListener(GameEvents.REVEAL_TARGET_WORD, OnRevealTargetWord);
			dispatcher.RemoveListener(GameEvents.REVEAL_SECRET_WORD, OnRevealTargetWord);
			dispatcher.RemoveListener(GameEvents.REVEAL_EXTRA_WORD, OnExtraWord);
			dispatcher.RemoveListener(GameEvents.SHOW_WRONG_WORD, OnWrongWord);
			dispatcher.RemoveListener(GameEvents.SELECT_TILES, OnTileSelected);
			dispatcher.RemoveListener(GameEvents.UPDATE_SOUND_SETTINGS, UpdateSoundSettings);
			Debug.Log("Sound Manager Mediator OnRemove");
		}
	}
}
