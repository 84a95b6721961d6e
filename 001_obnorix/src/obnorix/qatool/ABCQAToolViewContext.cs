/*
 * Builds a separate, minimal StrangeIoC context for the QA tool. START runs StartUpCommand once,
 * each of the two QA tool events runs one command, and QAToolView gets QAToolViewMediator. It
 * declares no injection bindings of its own.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.promise.api;

namespace obnorix.qatool
{
    public class ABCQAToolViewContext:MVCSContext
    {
        public ABCQAToolViewContext(MonoBehaviour view) : base(view) {}
        public ABCQAToolViewContext(MonoBehaviour	view, ContextStartupFlags flags) : base(view, flags) {}

        protected override void mapBindings() {
            commandBinder.Bind(ContextEvent.START).To<StartUpCommand>().Once();
            commandBinder.Bind(CommandEvents.QA_TOOL_UPDATE_DATA_COMMAND).To<UpdateDataCommand>();
            commandBinder.Bind(CommandEvents.QA_TOOL_CLEAR_ALL_COMMAND).To<ClearAllDataCommand>();

            mediationBinder.Bind<QAToolView>().To<QAToolViewMediator>();
        }
    }
}
