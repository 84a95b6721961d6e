// Stand-in for StrangeIoC's strange.extensions.mediation.impl.MediationBinding: a view type bound to mediator types.
using System;
using strange.extensions.mediation.api;
using strange.framework.api;
using strange.framework.impl;

namespace strange.extensions.mediation.impl
{
    public class MediationBinding : Binding, IMediationBinding
    {
        public MediationBinding(Type viewType) : base(viewType, BindingConstraintType.MANY)
        {
        }

        public IMediationBinding To<T>()
        {
            return To(typeof(T));
        }

        public IMediationBinding To(Type mediatorType)
        {
            if (!typeof(Mediator).IsAssignableFrom(mediatorType) || mediatorType.IsAbstract)
            {
                throw new BinderException(mediatorType.FullName + " is not a Mediator", BinderExceptionType.WRONG_VALUE_TYPE);
            }
            AddValue(mediatorType);
            return this;
        }
    }
}
