/*
 * Loads a multiplayer challenge game by its id and turns the server reply into a playable 4 by 4
 * level. Execute switches to multiplayer mode, creates two players whose clues start at the
 * floored start clue cost and asks MultiplayerService for the game. The command stays retained
 * until OnResult or OnError releases it. OnResult builds the level, stores it in MultiplayerData
 * and PuzzleData, copies both scores, shows the game and logs an analytics start event.
 */
using System;
using ABCCommon.vo;
using strange.extensions.command.impl;
using obnorix.core;
using obnorix.gamescene;
using strange.extensions.context.api;
namespace obnorix.gamescene {
	public class LoadMultiplayerGameCommand : EventCommand {
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public UnityEngine.GameObject contextView { get ; set; }
		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public PuzzleData puzzleData { get; set; }
		[Inject]
		public MultiplayerService service { get; set; }
		[Inject]
		public MultiplayerData multiplayerData { get; set; }

		public LoadMultiplayerGameCommand () {
		}

		public override void Execute () {
			Retain();
			gameData.gameMode = GameMode.GAME_MODE_MULTIPLAYER;

			MultiplayerChallengeData data = puzzleData.multiplayerChallenge;
			gameData.players = new Player[2];
			gameData.players[0] = new Player(0,UnityEngine.Mathf.FloorToInt(puzzleData.gamePuzzleState.startClueCost));
			gameData.players[1] = new Player(1,UnityEngine.Mathf.FloorToInt(puzzleData.gamePuzzleState.startClueCost));
			gameData.currentPlayer = 0;
			service.LoadGame(data.gameId,OnResult,OnError,0);
		}

		public void OnResult(MultiplayerGame data) {
			if(data != null) {
				LevelPuzzleData levelPuzzleData = new LevelPuzzleData();
				GameData.MULTIPLAYER_GAME_MODE = MultiplayerGameMode.GAME_MODE_CHALLENGER;
				
				// The grid arrives as comma-separated cells and is transposed, so output slot i
				// takes cell i/4 + (i%4)*4. With 16 cells, slots 0 to 3 take cells 0, 4, 8 and 12,
				// and slots 4 to 7 take cells 1, 5, 9 and 13.
				string[] lines = data.grid.Split(',');				
				string[] columns = new string[lines.Length];
				int factor = 0;
				int index = 0;
				for(int i = 0,j = lines.Length; i < j;i++) {
					columns[i] = lines[index+factor];
					factor += 4;
					if(factor >= lines.Length) {
						factor = 0;
						index++;
					}
				}
				levelPuzzleData.grid = string.Join("",columns);
				levelPuzzleData.columns = 4;
				levelPuzzleData.rows = 4;
				levelPuzzleData.targetWords = new System.Collections.Generic.List<string>(data.commonWords);
				levelPuzzleData.extraWordsToFind = new System.Collections.Generic.List<string>(data.otherWords);
				multiplayerData.multiplayerGameState = new MultiplayerGameState(data,levelPuzzleData,gameData);
				multiplayerData.multiplayerLevels.Add(multiplayerData.multiplayerGameState);
				puzzleData.levelPuzzle = multiplayerData.multiplayerGameState.puzzle;
				puzzleData.levelState = null;
				// Player 0 takes the challenger's score and player 1 takes the owner's.
				gameData.players[0].score = (int)data.challenger.result.score;
				gameData.players[1].score = (int)data.owner.result.score;
				dispatcher.Dispatch(GameEvents.SHOW_MULTIPLAYER_GAME_LOADED);

				TrackEventDictionaryVO eventDictionaryVO = new TrackEventDictionaryVO();
				eventDictionaryVO.event_name = GameTrackEvents.EVENT_MULTI_PLAYER_CHALLENGER_CHALLENGE_START;
				eventDictionaryVO.event_params = new Firebase.Analytics.Parameter[1];
				eventDictionaryVO.event_params[0] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_GAME_ID, data.id);
				dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, eventDictionaryVO);
			} else {
				// A null reply is reported as a load failure carrying a new, empty error object.
				dispatcher.Dispatch(ErrorEvents.MULTIPLAYER_FAILED_TO_LOAD_GAME, new MultiplayerError());
			}
			Release();
		}

		public void OnError(MultiplayerError error) {
			// A failure drops the pending challenge, and listeners never receive a null error.
			puzzleData.multiplayerChallenge = null;
			if(error == null) {
				error = new MultiplayerError();
			}
			dispatcher.Dispatch(ErrorEvents.MULTIPLAYER_FAILED_TO_LOAD_GAME, error);
			Release();
		}


	}
}
