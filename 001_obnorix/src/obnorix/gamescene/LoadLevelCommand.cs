/*
 * Opens one level of the current pack from the LoadPackVO in the event and sets up the state the
 * game scene reads. It stops running tweens, selects the level, clears the static block and lock
 * flags and starts in mystery mode. Then it logs a first-start analytics event, adds any pending
 * notification clues and picks the mode from whether the level is done. BUILD_CLUE_GRID is sent
 * only after gameMode is final, so the grid is built for the chosen mode.
 */
using strange.extensions.command.impl;
using obnorix.core;

namespace obnorix.gamescene {
	public class LoadLevelCommand : EventCommand {
		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public PuzzleData puzzleData { get; set; }
		[Inject]
		public MultiplayerData multiplayerData { get; set; }

		public LoadLevelCommand() {
		}

		public override void Execute() {
			Retain();
			DG.Tweening.DOTween.KillAll();
			LoadPackVO loadPackVO = (LoadPackVO)evt.data;
			int index = loadPackVO.levelIndex;
			puzzleData.SelectLevel(index);
			GameData.GAME_BLOCKED = false;
			GameData.GAME_LOCKED = false;
			gameData.gameMode = GameMode.GAME_MODE_MYSTERY;
			string uniqueLevelId = puzzleData.GetPuzzleHash(puzzleData.packNumber, index);
			if(uniqueLevelId != null) {
				// The puzzle hash works as a per-level flag in UserData: the first load finds it
				// false and sets it, and only that first load in single-player sends the start
				// event.
				bool completed = UserData.GetValue(uniqueLevelId);
				if(!completed) {
					UserData.SetValue(uniqueLevelId, true);
					if(GameData.GAME_MODE == GameModes.GAME_MODE_SINGLEPLAYER) {
						TrackEventDictionaryVO eventDictionaryVO = new TrackEventDictionaryVO();
						eventDictionaryVO.event_name = GameTrackEvents.EVENT_SINGLE_PLAYER_PUZZLE_START;
						eventDictionaryVO.event_params = new Firebase.Analytics.Parameter[5];
						eventDictionaryVO.event_params[0] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_BOOK_ID, puzzleData.GetPackIdForAnalytics(puzzleData.packNumber));
						// Pack and level indices are sent 1-based, so pack 0 and level 4 go out as
						// 1 and 5.
						eventDictionaryVO.event_params[1] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_BOOK_INDEX, (puzzleData.packNumber +1));
						eventDictionaryVO.event_params[2] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_ID, puzzleData.GetLevelId(puzzleData.packNumber,index));
						eventDictionaryVO.event_params[3] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_HASH, uniqueLevelId);
						eventDictionaryVO.event_params[4] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_INDEX, (index+1));
						dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, eventDictionaryVO);
					}
				}
			}

			// Clues earned from a notification are added to this level once and the pack is marked
			// for saving. Both static values are then cleared, so a later load adds nothing.
			if(GameData.HAS_NOTIFICATION_CLUES) {					
				puzzleData.level.clues = puzzleData.level.clues + GameData.CLUES_FROM_NOTIFICATION;
				puzzleData.PackIsDirty(puzzleData.packNumber);
				dispatcher.Dispatch(TrackEvents.TRACK_BONUS_CLUES);
				if(!string.IsNullOrEmpty(GameData.NOTIFICATION_ACTION)) {
					TrackEventDictionaryVO eventDictionaryVO = new TrackEventDictionaryVO();
					eventDictionaryVO.event_name = GameTrackEvents.EVENT_NOTIFICATION;
					eventDictionaryVO.event_params = new Firebase.Analytics.Parameter[1];
					eventDictionaryVO.event_params[0] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_LOCAL_NOTIFICATION, GameData.NOTIFICATION_ACTION);
					dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, eventDictionaryVO);
				}
				GameData.HAS_NOTIFICATION_CLUES = false;
				GameData.NOTIFICATION_ACTION = null;
			}

			// A finished level goes to word hunt when secret words remain, and to hunt complete
			// otherwise. An unfinished level records itself as the last level and signals
			// START_PACK when it is the pack's first.
			if(puzzleData.level.IsLevelCompleted()) {
				System.Collections.Generic.List<string> secretWords = puzzleData.GetListOfSecretWord(this.multiplayerData);
				if(secretWords.Count > 0) {
					gameData.gameMode = GameMode.GAME_MODE_WORD_HUNT;
				} else {
					gameData.gameMode = GameMode.GAME_MODE_WORD_HUNT_COMPLETE;
				}
			} else {
				if(index == 0) {
					dispatcher.Dispatch(GameEvents.START_PACK);
				}
				UserData.SetInt(UserData.LAST_LEVEL, index);
				UserData.Flush();
			}
			
			dispatcher.Dispatch(GameEvents.BUILD_CLUE_GRID);
			// The last pack is saved only when the level stayed in mystery mode, which happens
			// only when the level is unfinished.
			if(gameData.gameMode == GameMode.GAME_MODE_MYSTERY) {
				UserData.SetInt(UserData.LAST_PACK, puzzleData.packNumber);
			}
			Release();
		}
	}
}
