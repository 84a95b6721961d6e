/*
 * Marks the pack before the given 1-based pack number as fully completed by setting its completed
 * count to its total levels. It then asks for that pack to be opened and signals the event as
 * done; pack number 3 updates and opens pack index 2.
 */
using strange.extensions.command.impl;
using obnorix.core;
using obnorix.gamescene;
using ABCCommon.vo;
namespace obnorix.gamescene {
	public class LoadNewPackLevelCommand : EventCommand {
		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public PuzzleData puzzleData { get; set; }

		public override void Execute() {
		Retain();
		int packIndex = (int)evt.data;
		string pId = puzzleData.gamePuzzleData.packIDs[packIndex-1];
		if(puzzleData.gamePuzzleState.completedLevelsById.ContainsKey(pId)) {
			puzzleData.gamePuzzleState.completedLevelsById[pId] = puzzleData.gamePuzzleData.totalLevels[pId];
		} else {
			puzzleData.gamePuzzleState.completedLevelsById.Add(pId,puzzleData.gamePuzzleData.totalLevels[pId]);
		}
		dispatcher.Dispatch (GameEvents.OPEN_NEW_PACK,packIndex-1);
		Release();
		dispatcher.Dispatch(evt.type + DONE);
	}
	}
}
