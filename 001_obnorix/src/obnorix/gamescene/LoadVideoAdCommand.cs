using System;

namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using UnityEngine;
    using UnityEngine.Advertisements;

    /// <summary>
    /// Shows a rewarded video ad. A finished video earns GameData.VIDEO_CLUES clues through
    /// GET_EXTRA_CLUE_COMMAND, which also counts the day's video; a skipped or failed one earns
    /// nothing. No video is shown once the day's count reaches GameData.MAX_VIDEOS_PER_DAY. The
    /// command is held until the ad ends.
    /// </summary>
    public class LoadVideoAdCommand : EventCommand
    {
        public static string PLACEMENT_ID = "rewardedVideo";

        [Inject] public GameData gameData { get; set; }
        [Inject] public PuzzleData puzzleData { get; set; }

        public override void Execute()
        {
            gameData.videoCounts = VideosWatchedToday();
            if (gameData.videoCounts >= GameData.MAX_VIDEOS_PER_DAY)
            {
                Fail("You have watched all of today's videos. Come back tomorrow for more clues.");
                return;
            }

            if (!Advertisement.IsReady(PLACEMENT_ID))
            {
                Fail("No video is available right now. Please try again later.");
                return;
            }

            Retain();
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(PLACEMENT_ID, options);
        }

        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    dispatcher.Dispatch(GameEvents.VIDEO_AD_COMPLETED);
                    dispatcher.Dispatch(CommandEvents.GET_EXTRA_CLUE_COMMAND, GameData.VIDEO_CLUES);
                    // The earned clues are saved with the pack's progress.
                    puzzleData.PackIsDirty(puzzleData.packNumber);
                    break;
                case ShowResult.Skipped:
                    dispatcher.Dispatch(GameEvents.VIDEO_AD_SKIPPED);
                    break;
                default:
                    dispatcher.Dispatch(GameEvents.VIDEO_AD_FAILED);
                    break;
            }
            Release();
        }

        private void Fail(string message)
        {
            Debug.Log("VIDEO AD: " + message);
            dispatcher.Dispatch(GameEvents.VIDEO_AD_FAILED);

            PromptVO promptVO = new PromptVO();
            promptVO.button1Label = "OK";
            promptVO.message = message;
            promptVO.type = OverlayView.PromptType.ERROR;
            dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, promptVO);
        }

        /// <summary>
        /// Reads the "date|count" entry that UpdateVideoCountCommand stores; an entry from another
        /// day counts as none.
        /// </summary>
        private int VideosWatchedToday()
        {
            string saved = UserData.GetString(UserData.VIDEO_WATCHED_COUNT);
            if (string.IsNullOrEmpty(saved))
            {
                return 0;
            }
            string[] data = saved.Split('|');
            int count;
            if (data.Length < 2 || data[0] != DateTime.Today.ToString("d") || !int.TryParse(data[1], out count))
            {
                return 0;
            }
            return count;
        }
    }
}
