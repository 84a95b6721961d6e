namespace obnorix.gamescene
{
    using System.Collections.Generic;
    using strange.extensions.command.impl;
    using UnityEngine;

    /// <summary>
    /// Shows the detective of the word being looked for on the letter grid and makes it the
    /// current detective. The event data is 0 when a level or round starts and 1 for the next
    /// word's detective.
    /// </summary>
    public class ShowDetectiveCommand : EventCommand
    {
        [Inject] public GameData gameData { get; set; }
        [Inject] public PuzzleData puzzleData { get; set; }
        [Inject] public GridData gridData { get; set; }

        public override void Execute()
        {
            bool levelStart = evt.data == null || (int)evt.data == 0;
            bool secretWord = gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT || gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER;

            if (secretWord && string.IsNullOrEmpty(puzzleData.level.secretWord))
            {
                return;
            }

            int position = secretWord ? puzzleData.level.detectivesInSecretGrid : TargetWordDetectivePosition();
            if (position < 0 || position >= gridData.gridTiles.Count)
            {
                return;
            }

            GridTileView detective = gridData.gridTiles[position];
            GridTileView previous = gridData.currentDetective;
            // Only one detective shows at a time; a tile left over from an earlier grid is not
            // touched.
            if (previous != null && previous != detective && gridData.gridTiles.Contains(previous))
            {
                previous.HideDetective();
            }

            detective.ShowAsDetective();
            gridData.currentDetective = detective;

            // The level tutorials hang on the first detective of a level, so later detectives of
            // the same level do not start them again.
            if (secretWord)
            {
                dispatcher.Dispatch(GameEvents.SHOWING_NEW_SECRET_DETECTIVE);
            }
            else if (levelStart)
            {
                dispatcher.Dispatch(GameEvents.SHOWING_NEW_DETECTIVE);
            }
        }

        /// <summary>
        /// Grid position of the detective letter of the first target word not yet revealed, or -1
        /// when all are revealed.
        /// </summary>
        private int TargetWordDetectivePosition()
        {
            LevelData level = puzzleData.level;
            List<string> words = level.targetWords;
            List<bool> revealed = level.targetWordsRevealed;
            List<int[]> positions = level.targetWordsPositions;
            int[] detectives = level.detectivesInWords;
            for (int i = 0; i < words.Count; i++)
            {
                if (i < revealed.Count && revealed[i])
                {
                    continue;
                }
                if (i >= positions.Count || detectives == null || i >= detectives.Length)
                {
                    return -1;
                }
                return positions[i][Mathf.Clamp(detectives[i], 0, positions[i].Length - 1)];
            }
            return -1;
        }
    }
}
