// Stand-in for StrangeIoC's strange.extensions.injector.impl.InjectionException: an injection that cannot be met.
using System;

namespace strange.extensions.injector.impl
{
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message)
        {
        }
    }
}
