// Stand-in for StrangeIoC's strange.extensions.injector.api.IInjectionBinding.
using System;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinding
    {
        IInjectionBinding To<T>();
        IInjectionBinding To(object o);
        IInjectionBinding ToValue(object o);
        IInjectionBinding ToSingleton();
        IInjectionBinding ToName(object name);
        IInjectionBinding CrossContext();
        bool isCrossContext { get; }
    }
}
