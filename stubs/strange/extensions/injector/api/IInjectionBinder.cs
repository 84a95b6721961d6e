// Stand-in for StrangeIoC's strange.extensions.injector.api.IInjectionBinder.
using System;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinder
    {
        IInjectionBinding Bind<T>();
        IInjectionBinding Bind(Type type);
        T GetInstance<T>();
        T GetInstance<T>(object name);
        object GetInstance(Type type, object name);
        void Inject(object target);
    }
}
