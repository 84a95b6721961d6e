/*
 * Brings up the preload screen with a thanks message at 0.9 progress, then dispatches
 * SHOW_MAIN_MENU after a 0.5 delay through GameRoot.DelayAndCall.
 */
using UnityEngine;
using strange.extensions.command.impl;
using obnorix.gamescene;

namespace obnorix.gamescene
{
    public class ShowMainMenuCommand : EventCommand
    {
        [Inject]
        public PuzzleData puzzleData { get; set; }

        public override void Execute()
		{
			dispatcher.Dispatch(PreloadEvents.INIT_PRELOAD, "Thanks for playing");
			dispatcher.Dispatch(PreloadEvents.UPDATE_PRELOAD_PROGRESS, 0.9f);
			GameRoot.DelayAndCall(0.5f, () =>
			{
				dispatcher.Dispatch(GameEvents.SHOW_MAIN_MENU);
			});
        }
    }
}
