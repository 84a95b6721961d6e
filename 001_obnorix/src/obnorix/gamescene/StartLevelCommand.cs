namespace obnorix.gamescene
{
    using System.Collections.Generic;
    using strange.extensions.command.impl;

    /// <summary>
    /// Ends LOAD_LEVEL_COMMAND (the next level, played on from the game screen) and
    /// START_LOADED_MULTIPLAYER_GAME_COMMAND. The level's grids are built by then; this starts it
    /// on screen: ANIMATE_GRID_IN brings the grid in (GridMediator then sends START_LEVEL_COMMAND,
    /// animates the clue grid and meter in and shows the first detective). A challenge round
    /// starts with the get-ready overlay instead, whose end starts the timer and shows its
    /// detective.
    /// </summary>
    public class StartLevelCommand : EventCommand
    {
        [Inject] public GameData gameData { get; set; }
        [Inject] public GridData gridData { get; set; }

        public override void Execute()
        {
            ShowRevealedTiles(gridData);

            if (gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT)
            {
                dispatcher.Dispatch(GameEvents.START_WORD_HUNT);
            }
            dispatcher.Dispatch(TransitionEvents.ANIMATE_GRID_IN);

            if (gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
            {
                dispatcher.Dispatch(OverlayEvents.SHOW_GET_READY);
            }
        }

        /// <summary>
        /// Shows the clue letters that GetRevealedTilesCommand listed: letters revealed by clues in
        /// words not yet found. Building the clue grid leaves a revealed detective letter of a
        /// later word hidden; this shows it too.
        /// </summary>
        public static void ShowRevealedTiles(GridData gridData)
        {
            if (gridData.revealedTiles == null)
            {
                return;
            }
            foreach (ShowClueVO revealed in gridData.revealedTiles)
            {
                List<ClueTileView> tiles;
                if (revealed.word != null && gridData.clueWordMap.TryGetValue(revealed.word, out tiles) &&
                    revealed.charIndex >= 0 && revealed.charIndex < tiles.Count && !tiles[revealed.charIndex].showing)
                {
                    tiles[revealed.charIndex].ShowHint();
                }
            }
        }
    }
}
