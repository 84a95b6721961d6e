// Stand-in for StrangeIoC's strange.extensions.mediation.api.IMediationBinding.
using System;

namespace strange.extensions.mediation.api
{
    public interface IMediationBinding
    {
        IMediationBinding To<T>();
        IMediationBinding To(Type mediatorType);
    }
}
