/*
 * Command in the QA tool that resets saved progress: it truncates the packs state file and each
 * per-pack state file to zero bytes, wipes UserData, builds an in-memory GamePacksState with zero
 * progress and no purchases, re-initializes puzzle data and stores data version 0. Pack IDs are
 * read from puzzleData.gamePuzzleData before InitGamePuzzleData runs, so the pack list already
 * loaded decides which files and entries are reset.
 */
using System.IO;
using UnityEngine;
using strange.extensions.command.impl;
using obnorix.gamescene;

namespace obnorix.qatool
{
    public class ClearAllDataCommand : EventCommand
    {
        [Inject]
        public PuzzleData puzzleData { get; set; }

        public override void Execute()
        {
            string filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, GameData.GAME_PACKS_STATE_FILE_NAME);
            // Only files that exist are truncated here; CreateStateData later writes every one
            // unconditionally, creating any that are missing.
            if (File.Exists(filePath))
            {
                File.WriteAllBytes(filePath, new byte[0]);
            }

            // Pack State
            foreach (string packId in puzzleData.gamePuzzleData.packIDs.Values)
            {
                filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, "pack_state_" + packId + ".bytes");
                if (File.Exists(filePath))
                {
                    File.WriteAllBytes(filePath, new byte[0]);
                }
            }

            UserData.DeleteAll();

            CreateStateData();

            puzzleData.InitGamePuzzleData();

            // DATA_VERSION is written after DeleteAll so it outlasts the wipe, and Flush saves it.
            UserData.SetFloat(UserData.DATA_VERSION, 0);
            UserData.Flush();
        }

        /// <summary>
        /// Builds a fresh GamePacksState keyed by every pack ID with zero completed levels, writes
        /// empty state files and sets every purchase flag to false.
        /// </summary>
        private void CreateStateData()
        {
            puzzleData.gamePuzzleState = new GamePacksState();
            foreach (string packId in puzzleData.gamePuzzleData.packIDs.Values)
            {
                puzzleData.gamePuzzleState.completedLevelsById.Add(packId, 0);
            }

            string filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, GameData.GAME_PACKS_STATE_FILE_NAME);
            File.WriteAllBytes(filePath, new byte[0]);

            // Pack State
            foreach (string packId in puzzleData.gamePuzzleData.packIDs.Values)
            {
                filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, "pack_state_" + packId + ".bytes");
                File.WriteAllBytes(filePath, new byte[0]);
            }

            // When loaded pack states exist, they are discarded and the completed counts are
            // zeroed again.
            if (puzzleData.packsState != null && puzzleData.packsState.Count > 0)
            {
                puzzleData.packsState.Clear();

                puzzleData.gamePuzzleState.completedLevelsById.Clear();
                foreach (string packId in puzzleData.gamePuzzleData.packIDs.Values)
                {
                    puzzleData.gamePuzzleState.completedLevelsById.Add(packId, 0);
                }
            }

            // Emptied first so the per-pack entries added below are the only ones.
            puzzleData.gamePuzzleState.purchasedPacks.Clear();
            if (puzzleData.packsState != null && puzzleData.packsState.Count > 0)
            {
                puzzleData.packsState.Clear();

                puzzleData.gamePuzzleState.completedLevelsById.Clear();
                foreach (string packId in puzzleData.gamePuzzleData.packIDs.Values)
                {
                    puzzleData.gamePuzzleState.completedLevelsById.Add(packId, 0);
                    puzzleData.gamePuzzleState.purchasedPacks.Add(packId, false);
                }
            }

            foreach (string packId in puzzleData.gamePuzzleData.packIDs.Values)
            {
                puzzleData.gamePuzzleState.purchasedPacks.Add(packId, false);
            }
        }
    }
}
