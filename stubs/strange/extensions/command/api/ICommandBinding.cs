// Stand-in for StrangeIoC's strange.extensions.command.api.ICommandBinding.
using System;

namespace strange.extensions.command.api
{
    public interface ICommandBinding
    {
        ICommandBinding To<T>();
        ICommandBinding To(Type commandType);
        ICommandBinding InSequence();
        ICommandBinding Once();
        bool isSequence { get; }
        bool isOneOff { get; }
    }
}
