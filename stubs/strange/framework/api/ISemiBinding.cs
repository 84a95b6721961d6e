// Stand-in for StrangeIoC's strange.framework.api.ISemiBinding: one side (key, value or name) of a binding.
using System;

namespace strange.framework.api
{
    public interface ISemiBinding : IManagedList
    {
        Enum constraint { get; set; }
        bool uniqueValues { get; set; }
    }
}
