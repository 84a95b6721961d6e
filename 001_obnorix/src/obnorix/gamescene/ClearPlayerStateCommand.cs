using System.Collections.Generic;
using System.IO;

namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using UnityEngine;

    /// <summary>
    /// Clears the player's progress: empties the saved state files, resets every pack's completed
    /// count and cached level state, and forgets the last pack and level played. LoadPuzzleDataCommand
    /// sends it when it starts a fresh state, so no file or stored value from older progress is
    /// merged into the new state. Purchases and settings are kept.
    /// </summary>
    public class ClearPlayerStateCommand : EventCommand
    {
        [Inject] public PuzzleData puzzleData { get; set; }
        [Inject] public GameData gameData { get; set; }

        public override void Execute()
        {
            string filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, GameData.GAME_PACKS_STATE_FILE_NAME);
            if (File.Exists(filePath))
            {
                File.WriteAllBytes(filePath, new byte[0]);
            }

            if (puzzleData.gamePuzzleData != null)
            {
                foreach (string packId in puzzleData.gamePuzzleData.packIDs.Values)
                {
                    // An empty pack state file is read as no progress.
                    filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, "pack_state_" + packId + ".bytes");
                    if (File.Exists(filePath))
                    {
                        File.WriteAllBytes(filePath, new byte[0]);
                    }

                    if (puzzleData.gamePuzzleState != null)
                    {
                        puzzleData.gamePuzzleState.completedLevelsById[packId] = 0;
                    }
                }
            }

            // A pack state with no levels is read again from its (now empty) file when the pack
            // is next selected.
            foreach (string packId in new List<string>(puzzleData.packsState.Keys))
            {
                puzzleData.packsState[packId] = new PackStateData();
            }
            puzzleData.dirtyPacks.Clear();
            gameData.lastLoadedLevel = -1;

            // LoadSelectedPackCommand counts levels before LAST_LEVEL of LAST_PACK as complete.
            UserData.SetInt(UserData.LAST_PACK, 0);
            UserData.SetInt(UserData.LAST_LEVEL, 0);
            UserData.SetValue(UserData.PLAYED_FIRST_PUZZLE, false);
            UserData.Flush();

            Debug.Log("Player state cleared");
            dispatcher.Dispatch(evt.type + EventCommand.DONE);
        }
    }
}
