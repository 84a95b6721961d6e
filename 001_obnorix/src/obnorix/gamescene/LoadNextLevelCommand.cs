/*
 * Advances from the current level to the next one, and after a pack's last level moves to the next
 * visible pack, or wraps back to the first pack.
 */
using strange.extensions.command.impl;
using obnorix.core;

namespace obnorix.gamescene {
	public class LoadNextLevelCommand : EventCommand {
		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public PuzzleData puzzleData { get; set; }

		public override void Execute () {
			int index = puzzleData.levelNumber;
			int page = puzzleData.packNumber;
			index++;

			// The saved count is at least the next level index, the number of completed levels;
			// an earlier level never lowers it.
			puzzleData.gamePuzzleState.completedLevelsById[puzzleData.GetPackId()] = System.Math.Max(puzzleData.gamePuzzleState.completedLevelsById[puzzleData.GetPackId()], index);
			// Past the last level, for example index 10 in a 10-level pack, the command hands the
			// next page to LOAD_NEXT_PACK_COMMAND and returns without sending its own done event.
			if(puzzleData.pack != null && puzzleData.pack.levels.Count == index) {
				index = 0;
				page++;

				if(puzzleData.GetVisiblePacks() == page) {
					page = 0;
				}	

				dispatcher.Dispatch(CommandEvents.LOAD_NEXT_PACK_COMMAND, page);
				return;
				
			} else {
				puzzleData.SelectPack(page);				
				puzzleData.SelectLevel(index);
				dispatcher.Dispatch(evt.type + DONE);
				LoadPackVO output = new LoadPackVO(page, puzzleData.gamePuzzleData.packIDs[page], index);
				dispatcher.Dispatch(CommandEvents.LOAD_LEVEL_COMMAND, output);
			}
		}
	}
}
