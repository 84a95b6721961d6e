using UnityEngine;
using strange.extensions.command.impl;

namespace obnorix.gamescene
{
    /// <summary>
    /// Runs once when GameRootContext starts; GameViewMediator sends PRELOAD_GAME_COMMAND itself
    /// once its listeners are attached.
    /// </summary>
    public class StartUpCommand : EventCommand
    {
        public override void Execute()
        {
            Debug.Log("Creating Game Root View");

            dispatcher.Dispatch(CommandEvents.INIT_THIRD_PARTIES_COMMAND);
        }
    }
}
