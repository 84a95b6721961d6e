using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using obnorix.gamescene;

#if UNITY_IOS || UNITY_TVOS
using UnityEngine.iOS;
#endif

namespace obnorix.qatool
{
    public class StartUpCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {
            Debug.Log("Creating QA Tool Root View");

            dispatcher.Dispatch(CommandEvents.QA_TOOL_START_COMMAND);
        }
    }
}
