using System.Collections.Generic;
using System.IO;

namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using UnityEngine;

    /// <summary>
    /// Marks the packs the store has granted as purchased and writes the saved game state at once.
    /// The event data is the list of store ids (ShopService passes product root ids).
    /// </summary>
    public class RestorePurchasesCommand : EventCommand
    {
        [Inject] public PuzzleData puzzleData { get; set; }

        public override void Execute()
        {
            List<string> shopIds = evt.data as List<string>;
            if (shopIds == null || puzzleData.gamePuzzleState == null)
            {
                return;
            }

            foreach (string shopId in shopIds)
            {
                string packId = puzzleData.GetPackIdForIAPId(shopId);
                if (packId != string.Empty)
                {
                    puzzleData.gamePuzzleState.purchasedPacks[packId] = true;
                    Debug.Log("RESTORED PACK: " + packId);
                }
            }

            // Written here rather than through UPDATE_PLAYER_STATE_COMMAND, which skips saving in
            // multiplayer mode.
            string filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, GameData.GAME_PACKS_STATE_FILE_NAME);
            byte[] rawData = ProtoLoader.serializeProtoObject<GamePacksState>(puzzleData.gamePuzzleState);
            File.WriteAllBytes(filePath, Encryption.Encrypt(rawData));

            dispatcher.Dispatch(evt.type + EventCommand.DONE);
        }
    }
}
