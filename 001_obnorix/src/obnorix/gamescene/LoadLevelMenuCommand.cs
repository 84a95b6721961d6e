/*
 * Opens the level menu for the pack in the event's LoadPackVO when that pack may be played, by
 * sending the two transition events; for a locked pack it does nothing.
 */
using strange.extensions.command.impl;
using obnorix.core;

namespace obnorix.gamescene {
	public class LoadLevelMenuCommand : EventCommand {
		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public PuzzleData puzzleData { get; set; }

		public override void Execute () {
			LoadPackVO loadPackVO = (LoadPackVO) evt.data;
			int index = loadPackVO.packIndex;
			if(IsPurchased(index)) {
				dispatcher.Dispatch(TransitionEvents.SHOW_LEVEL_MENU_FROM_PACK_MENU);
				dispatcher.Dispatch(TransitionEvents.HIDE_PACK_MENU_TO_LEVEL_MENU);
			}
		}

		/// <summary>
		/// Pack 0 and every pack below ShopService.FREE_PACKS are open; any other pack needs a true
		/// entry under its pack id in purchasedPacks.
		/// </summary>
		private bool IsPurchased(int index) {
			if(index == 0) {
				return true;
			}
			if(index < ShopService.FREE_PACKS) {
				return true;
			}
			if(puzzleData.gamePuzzleState.purchasedPacks != null && puzzleData.gamePuzzleState.purchasedPacks.ContainsKey(puzzleData.gamePuzzleData.packIDs[index]) && puzzleData.gamePuzzleState.purchasedPacks[puzzleData.gamePuzzleData.packIDs[index]]) {
				return true;
			}
			return false;
		}
	}
}
