// Stand-in for StrangeIoC's strange.extensions.dispatcher.api.ITriggerable: a client a dispatcher tells of each event
// before its listeners (the command binder).
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.api
{
    public interface ITriggerable
    {
        void Trigger(object key, IEvent evt);
    }
}
