/*
 * Marks a pack as bought from a shop product id without going through a store, then shows the
 * purchase and signals DONE.
 */
namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using UnityEngine;

    public class FakePurchasePackCommand : EventCommand
    {

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public PuzzleData puzzleData { get; set; }


        public override void Execute()
        {
            Retain();
            
            string packRawId = (string)evt.data;
            
            // Everything from the first underscore on is dropped, so "pack3_sale" becomes "pack3".
            if (packRawId.IndexOf("_") != -1) {
                packRawId = packRawId.Substring(0,packRawId.IndexOf("_"));
            }
            
            string packId = string.Empty;

            // Shop ids map to pack ids, and a match sets that pack as purchased. With no match,
            // packId stays empty and no pack changes, but SHOW_PURCHASED_PACK is still sent.
            foreach (string key in puzzleData.gamePuzzleData.packShopIds.Keys)
            {
                if (key == packRawId) {
                    packId = puzzleData.gamePuzzleData.packShopIds[key];
                    puzzleData.gamePuzzleState.purchasedPacks[packId] = true;
                    break;
                }
            }
            Debug.Log("PURCHASE: " + packRawId);
            Debug.Log("PACK ID: " + packId);
            
            dispatcher.Dispatch(GameEvents.SHOW_PURCHASED_PACK, packId);
            dispatcher.Dispatch(evt.type + EventCommand.DONE);
            Release();
        }
    }
}
