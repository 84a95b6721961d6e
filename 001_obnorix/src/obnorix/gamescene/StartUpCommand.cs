using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;

namespace obnorix.gamescene
{
    /// <summary>
    /// Runs once when GameRootContext starts. In the game's scene GameViewMediator sends
    /// PRELOAD_GAME_COMMAND itself once its listeners are attached. A scene without the game view,
    /// as the QA tool's, gets the game's data loaded here, with the root's coroutines, and the game
    /// counts as loaded once the preload has reached the main menu.
    /// </summary>
    public class StartUpCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {
            Debug.Log("Creating Game Root View");

            dispatcher.Dispatch(CommandEvents.INIT_THIRD_PARTIES_COMMAND);

            if (contextView.GetComponentInChildren<GameView>(true) == null)
            {
                Retain();
                dispatcher.AddListener(GameEvents.SHOW_MAIN_MENU, HandlePreloaded);
                dispatcher.Dispatch(CommandEvents.PRELOAD_GAME_COMMAND, contextView.GetComponent<GameRoot>());
            }
        }

        private void HandlePreloaded()
        {
            dispatcher.RemoveListener(GameEvents.SHOW_MAIN_MENU, HandlePreloaded);
            GameData.GAME_LOADED = true;
            Release();
        }
    }
}
