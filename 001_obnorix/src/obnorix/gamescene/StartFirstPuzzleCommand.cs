namespace obnorix.gamescene
{
    using strange.extensions.command.impl;

    /// <summary>
    /// Ends LOAD_FIRST_PUZZLE_COMMAND and LOAD_DAILY_PUZZLE_COMMAND, which open a puzzle straight
    /// from the main menu. Like a level picked from the level menu, the puzzle starts with the
    /// start overlay (book title and puzzle number); its end brings the grid in through
    /// ANIMATE_GRID_IN.
    /// </summary>
    public class StartFirstPuzzleCommand : EventCommand
    {
        [Inject] public GridData gridData { get; set; }

        public override void Execute()
        {
            StartLevelCommand.ShowRevealedTiles(gridData);

            dispatcher.Dispatch(TransitionEvents.SHOW_START_PUZZLE_OVERLAY);
        }
    }
}
