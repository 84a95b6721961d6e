/*
 * Starts a two-player online game as its owner and turns the server's reply into local puzzle
 * state. Execute resets both players and calls MultiplayerService.CreateGame. Retain keeps the
 * command alive until OnResult or OnError calls Release. OnResult reorders the grid from column
 * order into row order. It then stores a new MultiplayerGameState in MultiplayerData, points
 * PuzzleData at its puzzle, and notifies the UI and analytics.
 */
namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using UnityEngine;

    public class CreateMultiplayerGameCommand : EventCommand
    {
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public PuzzleData puzzleData { get; set; }

        [Inject]
        public MultiplayerData multiplayerData { get; set; }

        [Inject]
        public MultiplayerService service { get; set; }

        public override void Execute()
        {
            Retain();

            // Both players start with the same clue cost, rounded down from the shared start
            // value, and player 0 moves first.
            gameData.players = new Player[2];
            gameData.players[0] = new Player(0,Mathf.FloorToInt(puzzleData.gamePuzzleState.startClueCost));
            gameData.players[1] = new Player(1,Mathf.FloorToInt(puzzleData.gamePuzzleState.startClueCost));
            gameData.currentPlayer = 0;
            
            service.CreateGame(OnResult, OnError);
        }

        public void OnResult(MultiplayerGame data)
        {
            if (data != null)
            {
                Debug.Log("GAME ID: "+ data.id);
                
                gameData.gameMode = GameMode.GAME_MODE_MULTIPLAYER;
                
                GameData.MULTIPLAYER_GAME_MODE = MultiplayerGameMode.GAME_MODE_OWNER;
                
                LevelPuzzleData levelPuzzleData = new LevelPuzzleData();
                
                // The server grid is comma-separated and listed column by column, and it is
                // regrouped here for a fixed 4 by 4 board.
                string[] letters = data.grid.Split(new char[] { ','}); 
                //COLUMN ARRANGEMENT CONVERT TO GRID
                string[] fixedLetters = new string[letters.Length];
                int increment = 0;
                int incrementMain = 0;
                
                // Each step reads every fourth entry, and it moves to the next column start once
                // the stride passes the end. For 16 letters a..p this takes indices 0,4,8,12, then
                // 1,5,9,13 and so on, giving a,e,i,m,b,f,j,n.
                for (int i = 0; i < letters.Length; i++)
                {
                    fixedLetters[i] = letters[incrementMain+increment];
                    increment += 4;
                    if (increment >= letters.Length)
                    {
                        increment = 0;
                        incrementMain++;
                    }
                }
                
                // The entries are joined with no separator, so each one becomes one position of
                // the grid string.
                levelPuzzleData.grid = string.Join(string.Empty, fixedLetters); 
                
                levelPuzzleData.columns = 4;
                levelPuzzleData.rows = 4;
                
                levelPuzzleData.targetWords = new System.Collections.Generic.List<string>(data.commonWords);
                levelPuzzleData.extraWordsToFind = new System.Collections.Generic.List<string>(data.otherWords);
                
                // The new state is both the current game and an entry in the list of multiplayer
                // levels. Clearing levelState keeps single-player level state from being read for
                // this game.
                multiplayerData.multiplayerGameState = new MultiplayerGameState(data, levelPuzzleData, gameData);
                multiplayerData.multiplayerLevels.Add(multiplayerData.multiplayerGameState);
                
                puzzleData.levelPuzzle = multiplayerData.multiplayerGameState.puzzle;
                puzzleData.levelState = null;
                
                gameData.players[0].score = data.owner.result.score;
                gameData.players[1].score = data.challenger.result.score;
                
                dispatcher.Dispatch(GameEvents.SHOW_MULTIPLAYER_GAME_CREATED);
                
                var eventData = new TrackEventDictionaryVO();
                eventData.event_name = GameTrackEvents.EVENT_MULTI_PLAYER_OWNER_CHALLENGE_START;
                eventData.event_params =
                    new Firebase.Analytics.Parameter[1]{
                        new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_GAME_ID, data.id )
                    };
                dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, eventData);
            }
            else  {
                // A null reply counts as a failed creation, and an empty MultiplayerError is sent
                // so listeners always get an object.
                dispatcher.Dispatch(ErrorEvents.MULTIPLAYER_FAILED_TO_CREATE_GAME, new MultiplayerError());
            }
            // Release runs on both branches, so the retained command finishes either way.
            Release();
        }
        public void OnError(MultiplayerError error)
        {
            // A null error is replaced, so the failure event never carries null.
            if (error == null)
            {
                error = new MultiplayerError();
            }
            dispatcher.Dispatch(ErrorEvents.MULTIPLAYER_FAILED_TO_CREATE_GAME, error);
            Release();
        }
    }
}
