/*
 * Sends the finished multiplayer score to the server and reacts to the reply. When a current game
 * state exists, Execute submits the current player's score and the count of words found, tagged
 * with this device's identifier. OnResult or OnError then releases the retained command. Each
 * callback hides the times-up overlay. A successful reply records analytics for this device's
 * role, owner or challenger.
 */
namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using UnityEngine;
    public class EndMultiplayerGameCommand : EventCommand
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
        public GridData gridData { get; set; }

        [Inject]
        public MultiplayerService service { get; set; }

        public override void Execute()
        {
            Retain();
            
            MultiplayerGameState state = multiplayerData.multiplayerGameState;
            
            if (state != null)
            {
                // The score is taken from the player whose turn it is, not from a fixed index.
                int score = gameData.players[gameData.currentPlayer].score;
                
                // The device's unique identifier stands for the player in the request, and
                // OnResult compares the same value with the owner id.
                service.SendScore(SystemInfo.deviceUniqueIdentifier,state.game.id, score, state.WordsFound().Count,OnResult,OnError);
            }
            
        }
        public void OnResult(MultiplayerGame data)
        {
            if (data != null)
            {
                // The server's returned copy of the game replaces the stored one.
                multiplayerData.multiplayerGameState.game = data;

                // If this device created the game, the owner's result is reported; otherwise the
                // challenger's result is reported.
                if (data.owner.id == SystemInfo.deviceUniqueIdentifier)
                {
                    if (data.owner != null && data.owner.result != null)
                    {
                        var eventData = new TrackEventDictionaryVO();
                        eventData.event_name = GameTrackEvents.EVENT_MULTI_PLAYER_OWNER_CHALLENGE_COMPLETE;
                        eventData.event_params =
                            new Firebase.Analytics.Parameter[3]{
                                new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_GAME_ID, data.id ),
                                new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_SCORE, data.owner.result.score ),
                                new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_WORDS_MADE, data.owner.result.wordsMade )
                            };
                        dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, eventData);
                    }
                }
                else
                {
                    if (data.challenger != null && data.challenger.result != null)
                    {
                        var eventData = new TrackEventDictionaryVO();
                        eventData.event_name = GameTrackEvents.EVENT_MULTI_PLAYER_CHALLENGER_CHALLENGE_COMPLETE;
                        eventData.event_params =
                            new Firebase.Analytics.Parameter[3]{
                                new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_GAME_ID, data.id ),
                                new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_SCORE, data.challenger.result.score ),
                                new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_WORDS_MADE, data.challenger.result.wordsMade )
                            };
                        dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, eventData);
                    }
                }
                
                // The times-up overlay is hidden on success, on a null reply and in OnError, so
                // each callback path removes it.
                dispatcher.Dispatch(OverlayEvents.HIDE_TIMES_UP);
            }
            else {
                dispatcher.Dispatch(OverlayEvents.HIDE_TIMES_UP);
                // A null reply is treated as a failed send and carries an empty error.
                dispatcher.Dispatch(ErrorEvents.MULTIPLAYER_FAILED_TO_SEND_SCORE, new MultiplayerError());
            }
            Release();
        }
        public void OnError(MultiplayerError error)
        {
            if (error == null)
            {
                // A null error is replaced, so the failure event always has an object.
                error = new MultiplayerError();
            }
            dispatcher.Dispatch(OverlayEvents.HIDE_TIMES_UP);
            dispatcher.Dispatch(ErrorEvents.MULTIPLAYER_FAILED_TO_SEND_SCORE, error);
            Release();
        }
    }
}
