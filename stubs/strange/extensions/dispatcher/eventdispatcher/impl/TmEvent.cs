// Stand-in for StrangeIoC's strange.extensions.dispatcher.eventdispatcher.impl.TmEvent: the event a dispatcher sends.
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    public class TmEvent : IEvent
    {
        public TmEvent(object type, object target, object data)
        {
            this.type = type;
            this.target = target;
            this.data = data;
        }

        public object type { get; set; }

        public object target { get; set; }

        public object data { get; set; }
    }
}
