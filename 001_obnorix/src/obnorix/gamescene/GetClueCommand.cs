/*
 * Grants clues to the current level. The event's int is a count of clues already earned. When it
 * is 0, clues are bought from the counter of words found, at the level's clue cost, and the clue
 * meter is refreshed. Otherwise the video count is updated. The total is then added to the level,
 * reported to analytics outside multiplayer and shown, and DONE is dispatched.
 */
namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using UnityEngine;

    public class GetClueCommand : EventCommand
    {
        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public GridData gridData { get; set; }

        [Inject]
        public PuzzleData puzzleData { get; set; }

        public override void Execute()
        {
            int busted = (int)evt.data;
            if (busted == 0) //if not earning it from video 
            {
                // A cost of 0 would keep the loop below from ever ending, so it is set to the
                // start cost or, if that is also 0, to 3.
                if (puzzleData.level.clueCost == 0)
                {
                    if (puzzleData.gamePuzzleState.startClueCost != 0)
                    {
                        puzzleData.level.clueCost = puzzleData.gamePuzzleState.startClueCost;
                    }
                    else
                    {
                        puzzleData.level.clueCost = 3;
                    }
                }
                // Each full cost in the counter buys one clue. A cost of 3 and a count of 7 give
                // two clues and leave 1.
                while (puzzleData.level.wordsForClueFoundCount >= puzzleData.level.clueCost)
                {
                    puzzleData.level.wordsForClueFoundCount -= puzzleData.level.clueCost;
                    busted++;
                }

                // A counter that came in negative skips the loop and is reset to 0 here.
                if (puzzleData.level.wordsForClueFoundCount < 0)
                {
                    puzzleData.level.wordsForClueFoundCount = 0;
                }
                // Outside the first pack and outside multiplayer, the cost is recalculated after
                // clues are taken, so the new cost applies to the remaining count.
                if (puzzleData.packNumber != 0 && gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER)
                {
                    puzzleData.UpdateClueCostForLevel();
                }

                
                // The meter first gets the new maximum. With a remainder, it wraps if clues were
                // just earned and otherwise just updates. With no remainder, the maximum is sent
                // again with the flag set to true.
                dispatcher.Dispatch(GameEvents.UPDATE_CLUE_METER_MAX, new ClueMeterMaxVO(puzzleData.level.clueCost, false));
                if (puzzleData.level.wordsForClueFoundCount != 0)
                {
                    if (busted != 0)
                    {
                        dispatcher.Dispatch(GameEvents.WRAP_CLUE_METER);
                    }
                    else
                    {
                        dispatcher.Dispatch(GameEvents.UPDATE_CLUE_METER);
                    }
                }
                else
                {
                    dispatcher.Dispatch(GameEvents.UPDATE_CLUE_METER_MAX, new ClueMeterMaxVO(puzzleData.level.clueCost, true));
                }


            }
            else
            {
                dispatcher.Dispatch(CommandEvents.UPDATE_VIDEO_COUNT_COMMAND);
            }

            // Video-earned clues skip the meter and go straight into the total here.
            puzzleData.level.clues += busted;
            
            // PUZZLE_SOLVED reads the static GameData.GAME_MODE, giving 0 in play mode and 1
            // otherwise.
            if (busted > 0 && gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER)
            {
                var eventData = new TrackEventDictionaryVO();
                eventData.event_name = GameTrackEvents.EVENT_SINGLE_PLAYER_PUZZLE_EVENT;
                eventData.event_params =
                    new Firebase.Analytics.Parameter[8] {
                        new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_BOOK_ID, puzzleData.GetPackIdForAnalytics(puzzleData.packNumber)),
                        new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_BOOK_INDEX, puzzleData.packNumber + 1 ),
                        new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_ID, puzzleData.GetLevelId(puzzleData.packNumber,puzzleData.levelNumber)),
                        new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_HASH, puzzleData.GetPuzzleHash(puzzleData.packNumber,puzzleData.levelNumber)),
                        new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_INDEX, puzzleData.levelNumber + 1 ),
                        new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_NAME, GameTrackEvents.VALUE_CLUE_EARNED),
                        new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUZZLE_SOLVED, GameData.GAME_MODE == GameMode.GAME_MODE_PLAY ? 0  : 1 ),
                        new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_CLUE_COUNT, puzzleData.level.clues)
                };
            
                dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY,eventData);
            }
            
            // The count and particles are dispatched even when no clue was earned.
            dispatcher.Dispatch(GameEvents.UPDATE_CLUES_COUNT, puzzleData.level.clues);
        
            dispatcher.Dispatch(GameEvents.PLAY_CLUE_INCREMENT_PARTICLES, puzzleData.level.clues);

            dispatcher.Dispatch(evt.type + EventCommand.DONE);
            
            // After DONE, the clue tutorial is raised on level 4 of the first pack, and only while
            // words remain to be solved.
            if (gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER && puzzleData.HasWordsToBeSolved(puzzleData.packNumber, puzzleData.levelNumber) && puzzleData.packNumber == 0 && puzzleData.levelNumber == 4)
            {
                    dispatcher.Dispatch(TutorialEvents.GET_CLUE_TUTORIAL);
            }

        }
    }
}
