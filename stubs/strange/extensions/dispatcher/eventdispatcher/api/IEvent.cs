// Stand-in for StrangeIoC's strange.extensions.dispatcher.eventdispatcher.api.IEvent: what a listener or command receives.
namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public interface IEvent
    {
        object type { get; set; }
        object target { get; set; }
        object data { get; set; }
    }
}
