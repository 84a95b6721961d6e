// Stand-in for StrangeIoC's strange.extensions.mediation.impl.EventView: a view given its context's dispatcher.
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.mediation.impl
{
    public class EventView : View
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }
    }
}
