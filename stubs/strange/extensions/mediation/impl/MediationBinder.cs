// Stand-in for StrangeIoC's strange.extensions.mediation.impl.MediationBinder: on a view's registration it injects
// the view, adds each mediator bound to the view's concrete type to the view's GameObject, injects it (the view by
// its own type) and calls OnRegister; on the view's removal it calls each mediator's OnRemove.
using System;
using System.Collections.Generic;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.framework.api;
using strange.framework.impl;

namespace strange.extensions.mediation.impl
{
    public class MediationBinder : IMediationBinder
    {
        readonly Dictionary<Type, MediationBinding> bindings = new Dictionary<Type, MediationBinding>();
        readonly Dictionary<View, List<Mediator>> mediators = new Dictionary<View, List<Mediator>>(ReferenceEqualityComparer.Instance);
        readonly InjectionBinder injectionBinder;

        public MediationBinder(InjectionBinder injectionBinder)
        {
            this.injectionBinder = injectionBinder;
        }

        public IMediationBinding Bind<T>()
        {
            return Bind(typeof(T));
        }

        public IMediationBinding Bind(Type viewType)
        {
            if (!typeof(View).IsAssignableFrom(viewType))
            {
                throw new BinderException(viewType.FullName + " is not a View", BinderExceptionType.WRONG_VALUE_TYPE);
            }
            if (bindings.ContainsKey(viewType))
            {
                throw new BinderException("Mediators are already bound to " + viewType.FullName, BinderExceptionType.CONFLICT_IN_BINDER);
            }
            MediationBinding binding = new MediationBinding(viewType);
            bindings[viewType] = binding;
            return binding;
        }

        public void Register(View view)
        {
            injectionBinder.Inject(view);
            Type viewType = view.GetType();
            MediationBinding binding;
            if (!bindings.TryGetValue(viewType, out binding) || binding.value == null)
            {
                return;
            }
            List<Mediator> made = new List<Mediator>();
            mediators[view] = made;
            foreach (Type mediatorType in (object[])binding.value)
            {
                Mediator mediator = (Mediator)view.gameObject.AddComponent(mediatorType);
                made.Add(mediator);
                injectionBinder.Inject(mediator, viewType, view);
                mediator.OnRegister();
            }
        }

        public void Unregister(View view)
        {
            List<Mediator> made;
            if (!mediators.TryGetValue(view, out made))
            {
                return;
            }
            mediators.Remove(view);
            foreach (Mediator mediator in made)
            {
                mediator.OnRemove();
            }
        }
    }
}
