/*
 * Counts videos watched today in a UserData string of the form date|count, where the date is
 * today's short date in the current culture.
 */
using System;

namespace obnorix.gamescene
{
    using strange.extensions.command.impl;

    public class UpdateVideoCountCommand : EventCommand
    {
        [Inject] public GameData gameData { get; set; }

        public override void Execute()
        {
            int count = 1;

            string today = DateTime.Today.ToString("d");
            string saved = UserData.GetString(UserData.VIDEO_WATCHED_COUNT);
            if (saved != String.Empty)
            {
                String[] data = saved.Split('|');
                // A saved entry from a different day is ignored, so the count restarts at 1. On
                // the same day, a saved count of 2 becomes 3.
                if (today == data[0])
                {
                    count = int.Parse(data[1]);
                    count++;
                }
            }

            UserData.SetString(UserData.VIDEO_WATCHED_COUNT, today+"|"+count);
        }
    }
}
