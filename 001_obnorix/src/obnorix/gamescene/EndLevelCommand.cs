/*
 * Finishes a single-player level. It blocks input, saves progress, reports analytics and marks the
 * whole level as revealed. It then records the pack's completed count and, on the last level,
 * closes the pack before showing the end status. The command runs synchronously with no Retain and
 * dispatches DONE last.
 */
namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using UnityEngine;

    public class EndLevelCommand : EventCommand
    {

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public PuzzleData puzzleData { get; set; }

        [Inject]
        public GridData gridData { get; set; }

        public override void Execute()
        {
            // Both static flags are raised first, so no further moves are taken while the level
            // ends.
            GameData.GAME_BLOCKED = true;
            GameData.GAME_LOCKED = true;
            
            int detectiveType = (int)puzzleData.pack.detectiveType;

            // Flushed at once so the last level survives the app being closed before the next
            // save. It holds the count of levels done, as LoadSelectedPackCommand reads it.
            UserData.SetInt(UserData.LAST_LEVEL, puzzleData.levelNumber + 1);
            UserData.Flush();

            // EndLevel runs after the save and before the tutorial check and analytics, which read
            // the same pack and level numbers.
            puzzleData.EndLevel();
            
            // The tutorial counts as done on the last level of the first pack. With a first pack
            // of 10 levels, that is level number 9.
            if (puzzleData.packNumber == 0 && puzzleData.levelNumber == puzzleData.packsPuzzle[puzzleData.gamePuzzleData.packIDs[0]].levels.Count - 1) {
                dispatcher.Dispatch(TrackEvents.TRACK_EVENT,GameTrackEvents.EVENT_TUTORIAL_COMPLETE);
            }

            var eventData = new TrackEventDictionaryVO();
            eventData.event_name = GameTrackEvents.EVENT_SINGLE_PLAYER_PUZZLE_COMPLETE;
            eventData.event_params =
                new Firebase.Analytics.Parameter[6] {
                    new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_BOOK_ID, puzzleData.GetPackIdForAnalytics(puzzleData.packNumber)),
                    new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_BOOK_INDEX, puzzleData.packNumber + 1),
                    new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_ID, puzzleData.GetLevelId(puzzleData.packNumber,puzzleData.levelNumber)),
                    new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_HASH, puzzleData.GetPuzzleHash(puzzleData.packNumber,puzzleData.levelNumber)),
                    new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_INDEX, puzzleData.levelNumber + 1),
                    new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_CLUE_COUNT, puzzleData.level.clues )
                };
            
            dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY,eventData);

            // Finishing level 0 of pack 0 records that the first puzzle was played.
            if (puzzleData.packNumber == 0 && puzzleData.levelNumber == 0)
            {
                UserData.SetValue(UserData.PLAYED_FIRST_PUZZLE, true);
            }

            // Every letter and every target word is set to revealed, so the level state reads as
            // fully solved.
            for (int i = 0; i < puzzleData.level.lettersRevealed.Count; i++)
            {
                puzzleData.level.lettersRevealed[i] = true;
            }

            for (int i = 0; i < puzzleData.level.targetWordsRevealed.Count; i++)
            {
                puzzleData.level.targetWordsRevealed[i] = true;
            }
            
            
            // Stores the count of completed levels, at least the level number plus 1, keyed by
            // pack ID; finishing an earlier level never lowers it.
            puzzleData.gamePuzzleState.completedLevelsById[puzzleData.GetPackId()] = System.Math.Max(puzzleData.gamePuzzleState.completedLevelsById[puzzleData.GetPackId()], puzzleData.levelNumber+1);
            
            // On the pack's last level, the saved last level goes back to 0, overwriting the value
            // written above. It is flushed before END_PACK is dispatched.
            if (puzzleData.levelNumber == puzzleData.pack.levels.Count - 1)
            {
                UserData.SetInt(UserData.LAST_LEVEL, 0);
                UserData.Flush();
                dispatcher.Dispatch(GameEvents.END_PACK);
            }
            // The end status receives the murderer characters taken from the grid data.
            dispatcher.Dispatch(GameEvents.SHOW_LEVEL_END_STATUS, gridData.GetMurdererChars());
                
            dispatcher.Dispatch(CommandEvents.UPDATE_PLAYER_STATE_COMMAND);
            
            SoundsManagerView.Instance.PlayPuzzleSolved();

            dispatcher.Dispatch(evt.type + EventCommand.DONE);
        }
    }
}
