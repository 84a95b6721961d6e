// Stand-in for StrangeIoC's strange.extensions.context.api.ContextKeys: names of a context's own bindings.
namespace strange.extensions.context.api
{
    public enum ContextKeys
    {
        /// <summary>The context view's GameObject.</summary>
        CONTEXT_VIEW,
        /// <summary>The context's IEventDispatcher (also bound without a name).</summary>
        CONTEXT_DISPATCHER
    }
}
