// Stand-in for StrangeIoC's strange.extensions.command.impl.EventCommand: a command run by an event of the context
// dispatcher, holding that event and the dispatcher.
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.command.impl
{
    public abstract class EventCommand : Command
    {
        /// <summary>
        /// Suffix of the key a command sends when it is done: dispatcher.Dispatch(evt.type + DONE).
        /// </summary>
        public const string DONE = "_DONE";

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        public IEvent evt { get; set; }
    }
}
