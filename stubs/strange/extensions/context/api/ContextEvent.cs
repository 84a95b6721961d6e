// Stand-in for StrangeIoC's strange.extensions.context.api.ContextEvent.
namespace strange.extensions.context.api
{
    public enum ContextEvent
    {
        /// <summary>Sent by a context once its bindings are mapped and its waiting views registered.</summary>
        START
    }
}
