// Stand-in for StrangeIoC's strange.extensions.mediation.api.IMediationBinder.
using System;

namespace strange.extensions.mediation.api
{
    public interface IMediationBinder
    {
        IMediationBinding Bind<T>();
        IMediationBinding Bind(Type viewType);
    }
}
