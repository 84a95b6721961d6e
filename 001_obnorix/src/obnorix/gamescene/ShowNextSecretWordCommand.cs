namespace obnorix.gamescene
{
    using strange.extensions.command.impl;

    /// <summary>
    /// Ends the GET_NEXT_SECRET_WORD_COMMAND sequence. The clue grid for the new word is already
    /// built from HUNT_SECRET_WORD, so this shows its detective; when no secret word is left the
    /// mode is hunt complete and the finished level is shown instead.
    /// </summary>
    public class ShowNextSecretWordCommand : EventCommand
    {
        [Inject] public GameData gameData { get; set; }

        public override void Execute()
        {
            if (gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT_COMPLETE)
            {
                // The grid is rebuilt with every word shown; BUILD_GRID hides the back button, so
                // the game is animated in again as at a level start.
                dispatcher.Dispatch(GameEvents.WORD_HUNT_MODE_DONE);
                dispatcher.Dispatch(TransitionEvents.ANIMATE_CLUE_METER_IN);
            }
            else if (gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT || gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
            {
                dispatcher.Dispatch(CommandEvents.SHOW_DETECTIVE_COMMAND, 1);
            }
        }
    }
}
