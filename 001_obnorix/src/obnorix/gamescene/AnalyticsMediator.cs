/*
 * Forwards analytics requests raised on the StrangeIoC event dispatcher to Firebase Analytics.
 * OnRegister subscribes one handler per payload shape: bare event name, name with a parameter
 * array, or a single int, float or string parameter. Each handler casts the event data, skips a
 * null payload and calls the matching FirebaseAnalytics.LogEvent overload. The bonus-clue handler
 * does not call Firebase itself; it builds a parameter array from the injected PuzzleData and
 * re-dispatches it so the dictionary handler logs it. Start handlers store Time.time snapshots in
 * shared fields, and the matching end handlers measure against them.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using Firebase.Analytics;

namespace obnorix.gamescene
{
    public class AnalyticsMediator : EventMediator
    {
        [Inject] public AnalyticsManagerView view { get; set; }
        [Inject] public PuzzleData puzzleData { get; set; }
        [Inject] public GridData gridData { get; set; }
        [Inject] public GameData gameData { get; set; }

        public AnalyticsMediator()
        {
        }

        /// <summary>
        /// Each listener added here has a matching RemoveListener in OnRemove, so both lists must
        /// change together or a handler would keep firing after the mediator is removed.
        /// sessionTime is taken here so OnApplicationQuit measures the whole time since
        /// registration.
        /// </summary>
        public override void OnRegister()                     
        {
            UnityEngine.Debug.Log("Create Analytics Manager Mediator");

            dispatcher.AddListener(TrackEvents.TRACK_EVENT, HandleTrackEventNoParams);
            dispatcher.AddListener(TrackEvents.TRACK_EVENT_DICTIONARY, HandleTrackEventWithDictionary);
            dispatcher.AddListener(TrackEvents.TRACK_EVENT_INT, HandleTrackEventInt);
            dispatcher.AddListener(TrackEvents.TRACK_EVENT_FLOAT, HandleTrackEventFloat);
            dispatcher.AddListener(TrackEvents.TRACK_EVENT_STRING, HandleTrackEventString);
            dispatcher.AddListener(TrackEvents.TRACK_BONUS_CLUES, HandleBonusClue);

            sessionTime = UnityEngine.Time.time;
        }

        /// <summary>
        /// All four timers hold Time.time in seconds. For example, levelTime 30.0 and an end at
        /// 95.6 give 65 after the int cast in HandleEndLevel.
        /// </summary>
        float levelTime;
        float sessionTime;
        float packTime;
        float wordHuntTime;
        bool detailedTutorialFlag;

        private void HandleTrackEventNoParams(IEvent evt)
        {
            // The payload must be a string: null passes the cast and is skipped, while any other
            // type makes the cast throw.
            string eventName = (string)evt.data;
            if (eventName != null)
            {
                 FirebaseAnalytics.LogEvent(eventName);
            }
        }

        private void HandleTrackEventWithDictionary(IEvent evt)
        {
            TrackEventDictionaryVO eventVO = (TrackEventDictionaryVO)evt.data;
            if (eventVO != null)
            {
                // A missing parameter array falls back to the name-only overload rather than
                // passing null to Firebase.
                if (eventVO.event_params != null)
                    FirebaseAnalytics.LogEvent(eventVO.event_name, eventVO.event_params);
                else
                    FirebaseAnalytics.LogEvent(eventVO.event_name);
            }
        }

        private void HandleTrackEventInt(IEvent evt)
        {
            // The int, float and string handlers share TrackEventVO and each reads only its own
            // typed field, so the sender must fill the field that matches the event it dispatches.
            TrackEventVO eventVO = (TrackEventVO)evt.data;
            if (eventVO != null)
            {
                FirebaseAnalytics.LogEvent(
                  eventVO.event_name,
                  eventVO.param_name,
                  eventVO.param_int
                );
            }
        }

        private void HandleTrackEventFloat(IEvent evt)
        {
            TrackEventVO eventVO = (TrackEventVO)evt.data;
            if (eventVO != null)
            {
                FirebaseAnalytics.LogEvent(
                  eventVO.event_name,
                  eventVO.param_name,
                  eventVO.param_float
                );
            }
        }

        private void HandleTrackEventString(IEvent evt)
        {
            TrackEventVO eventVO = (TrackEventVO)evt.data;
            if (eventVO != null)
            {
                FirebaseAnalytics.LogEvent(
                  eventVO.event_name,
                  eventVO.param_name,
                  eventVO.param_string
                );
            }
        }

        /// <summary>
        /// Takes no event argument, using the dispatcher's parameterless callback form. Multiplayer
        /// games log nothing here.
        /// </summary>
        private void HandleBonusClue()
        {
            if(GameData.GAME_MODE != GameMode.GAME_MODE_MULTIPLAYER)
            {
                TrackEventDictionaryVO vo = new TrackEventDictionaryVO();
                vo.event_name = GameTrackEvents.EVENT_SINGLE_PLAYER_PUZZLE_EVENT;
                // The array length must equal the number of slots filled below, because an
                // unfilled slot would stay null.
                vo.event_params = new Parameter[8];
                vo.event_params[0] = new Parameter(GameTrackEvents.PARAMETER_BOOK_ID, puzzleData.GetPackIdForAnalytics(puzzleData.packNumber));
                // Pack and level numbers are zero-based and reported one-based: packNumber 0 and
                // levelNumber 4 report book index 1 and puzzle index 5.
                vo.event_params[1] = new Parameter(GameTrackEvents.PARAMETER_BOOK_INDEX, puzzleData.packNumber + 1);
                vo.event_params[2] = new Parameter(GameTrackEvents.PARAMETER_PUZZLE_ID, (puzzleData.GetLevelId(puzzleData.packNumber, puzzleData.levelNumber)));
                vo.event_params[3] = new Parameter(GameTrackEvents.PARAMETER_PUZZLE_HASH, (puzzleData.GetPuzzleHash(puzzleData.packNumber, puzzleData.levelNumber)));
                vo.event_params[4] = new Parameter(GameTrackEvents.PARAMETER_PUZZLE_INDEX, puzzleData.levelNumber + 1);
                vo.event_params[5] = new Parameter(GameTrackEvents.PARAMETER_NAME, GameTrackEvents.VALUE_CLUE_EARNED);
                // Because multiplayer is filtered out above, this is 0 in single-player mode and 1
                // in any other mode that reaches here.
                vo.event_params[6] = new Parameter(GameTrackEvents.PARAMETER_PUZZLE_SOLVED, GameData.GAME_MODE == GameMode.GAME_MODE_SINGLE_PLAYER ? 0 : 1);
                vo.event_params[7] = new Parameter(GameTrackEvents.PARAMETER_CLUE_COUNT, puzzleData.level.clues);

                // Routed back through the dispatcher so HandleTrackEventWithDictionary performs
                // the actual Firebase call.
                dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, vo);
            }
        }

        private void HandleVideoCompleted()
        {
            if (puzzleData.pack != null)
            {
                int levelNumber = puzzleData.levelNumber + 1;
            }
        }

        private void HandleVideoFailed()
        {
            if (puzzleData.pack != null)
            {
                int levelNumber = puzzleData.levelNumber + 1;
            }
        }

        private void HandleVideoSkipped()
        {
            if (puzzleData.pack != null)
            {
                int levelNumber = puzzleData.levelNumber + 1;
            }
        }

        private void HandleStartWordHunt()
        {
            // HandleEndWordHunt subtracts this timestamp from Time.time.
            wordHuntTime = UnityEngine.Time.time;
        }

        private void HandleEndWordHunt()
        {
            if (puzzleData.pack != null)
            {
                float playDuration = UnityEngine.Time.time - wordHuntTime;
                int levelNumber = puzzleData.levelNumber + 1;
            }
        }

        private void HandleStartPack()
        {            
            // HandleEndPack measures from this timestamp.
            packTime = UnityEngine.Time.time;
        }

        private void HandleEndPack()
        {
            if (puzzleData.pack != null)
            {
                float sessionDuration = UnityEngine.Time.time - packTime;
            }
        }

        private void HandleNewGrid()
        {
            // HandleNewGrid sets levelTime, and HandleEndLevel measures elapsed whole seconds from
            // it.
            levelTime = UnityEngine.Time.time;
        }

        private void HandleEndLevel()
        {
            if (puzzleData.pack != null)
            {
                int playDuration = (int)(UnityEngine.Time.time - levelTime);
                int levelNumber = puzzleData.levelNumber + 1;
            }
        }

        private void OnApplicationPause()
        {
            // Requests a player-state update whether or not a pack is loaded, unlike the quit path
            // below.
            dispatcher.Dispatch(CommandEvents.UPDATE_PLAYER_STATE_COMMAND);
        }

        private void OnApplicationQuit()
        {
            // On quit, the state update is dispatched only while a pack is loaded.
            if (puzzleData.pack != null)
            {
                int sessionDuration = (int)(UnityEngine.Time.time - sessionTime);
                int levelNumber = puzzleData.levelNumber + 1;

                dispatcher.Dispatch(CommandEvents.UPDATE_PLAYER_STATE_COMMAND);
            }
        }

        /// <summary>
        /// Unsubscribes the handlers before the mediator goes away; removing a handler that was
        /// never added is tolerated by the dispatcher.
        /// </summary>
        public override void OnRemove()
        {
            dispatcher.RemoveListener(TrackEvents.TRACK_EVENT, HandleTrackEventNoParams);
            dispatcher.RemoveListener(TrackEvents.TRACK_EVENT_DICTIONARY, HandleTrackEventWithDictionary);
            dispatcher.RemoveListener(TrackEvents.TRACK_EVENT_INT, HandleTrackEventInt);
            dispatcher.RemoveListener(TrackEvents.TRACK_EVENT_FLOAT, HandleTrackEventFloat);
            dispatcher.RemoveListener(TrackEvents.TRACK_EVENT_STRING, HandleTrackEventString);
            dispatcher.RemoveListener(TrackEvents.TRACK_BONUS_CLUES, HandleBonusClue);

            dispatcher.RemoveListener(CommandEvents.END_LEVEL_COMMAND + strange.extensions.command.impl.EventCommand.DONE, HandleEndLevel);
            dispatcher.RemoveListener(CommandEvents.START_LEVEL_COMMAND, HandleNewGrid);

            dispatcher.RemoveListener(GameEvents.START_PACK, HandleStartPack);
            dispatcher.RemoveListener(GameEvents.END_PACK, HandleEndPack);
            dispatcher.RemoveListener(GameEvents.START_WORD_HUNT, HandleStartWordHunt);
            dispatcher.RemoveListener(GameEvents.END_WORD_HUNT, HandleEndWordHunt);


            dispatcher.RemoveListener(GameEvents.VIDEO_AD_COMPLETED, HandleVideoCompleted);
            dispatcher.RemoveListener(GameEvents.VIDEO_AD_FAILED, HandleVideoFailed);
            dispatcher.RemoveListener(GameEvents.VIDEO_AD_SKIPPED, HandleVideoSkipped);

            UnityEngine.Debug.Log("Analytics Manager Mediator OnRemove");
        }
    }
}
