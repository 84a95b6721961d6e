/*
 * Saves single-player progress to disk, flushes UserData and then signals DONE. The whole pack
 * state goes to one encrypted file. Each pack marked dirty also gets its own encrypted pack_state
 * file, and the dirty set is then emptied so the next save writes only packs changed since this
 * one.
 */
using System.IO;

namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using UnityEngine;
    using ProtoBuf;

    public class UpdatePlayerStateCommand : EventCommand
    {
        [Inject] public GameData gameData { get; set; }
        [Inject] public PuzzleData puzzleData { get; set; }

        public override void Execute()
        {
            UpdateLocalData();
            UserData.Flush();
            dispatcher.Dispatch(evt.type + EventCommand.DONE);
        }

        private void UpdateLocalData()
        {
            // When pack states are not loaded yet, or the game is in multiplayer mode, nothing is
            // written, but UserData is still flushed and DONE is still dispatched.
            if (gameData == null || puzzleData == null || puzzleData.packsState.Count == 0)
                return;

            if (gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER)
                return;

            string filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, GameData.GAME_PACKS_STATE_FILE_NAME);
            byte[] rawData = ProtoLoader.serializeProtoObject<GamePacksState>(puzzleData.gamePuzzleState);
            byte[] dataToSave = Encryption.Encrypt(rawData);
            File.WriteAllBytes(filePath, dataToSave);

            if (puzzleData.dirtyPacks.Count > 0)
            {
                foreach (int pack in puzzleData.dirtyPacks)
                {
                    // dirtyPacks holds pack numbers. packIDs turns each number into the id used
                    // both in the file name and as the packsState key.
                    filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, "pack_state_" + puzzleData.gamePuzzleData.packIDs[pack] + ".bytes");
                    rawData = ProtoLoader.serializeProtoObject<PackStateData>(puzzleData.packsState[puzzleData.gamePuzzleData.packIDs[pack]]);
                    dataToSave = Encryption.Encrypt(rawData);
                    File.WriteAllBytes(filePath, dataToSave);
                }

                puzzleData.dirtyPacks.Clear();
            }
        }
    }
}
