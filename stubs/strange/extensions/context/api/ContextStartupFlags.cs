// Stand-in for StrangeIoC's strange.extensions.context.api.ContextStartupFlags.
using System;

namespace strange.extensions.context.api
{
    [Flags]
    public enum ContextStartupFlags
    {
        /// <summary>The constructor maps the bindings and sends START.</summary>
        AUTOMATIC = 0,
        /// <summary>Nothing is mapped until Start() is called.</summary>
        MANUAL_MAPPING = 1,
        /// <summary>START is not sent until Launch() is called.</summary>
        MANUAL_LAUNCH = 2
    }
}
