// Stand-in for StrangeIoC's strange.extensions.injector.impl.InjectionBinding: a type (and name) bound to a type to
// make, a value, or a singleton made once on first use.
using System;
using strange.extensions.injector.api;
using strange.framework.api;
using strange.framework.impl;

namespace strange.extensions.injector.impl
{
    public class InjectionBinding : Binding, IInjectionBinding
    {
        readonly InjectionBinder binder;
        bool isSingleton;
        object instance;
        bool hasInstance;

        public InjectionBinding(InjectionBinder binder, Type key) : base(key, BindingConstraintType.ONE)
        {
            this.binder = binder;
        }

        public bool isCrossContext { get; private set; }

        public IInjectionBinding To<T>()
        {
            return To(typeof(T));
        }

        public IInjectionBinding To(object o)
        {
            if (!(o is Type))
            {
                return ToValue(o);
            }
            AddValue(o);
            return this;
        }

        public IInjectionBinding ToValue(object o)
        {
            if (o != null && !((Type)key).IsInstanceOfType(o))
            {
                throw new BinderException("Cannot bind " + ((Type)key).Name + " to a value of type " + o.GetType().Name, BinderExceptionType.WRONG_VALUE_TYPE);
            }
            AddValue(o);
            instance = o;
            hasInstance = true;
            return this;
        }

        public IInjectionBinding ToSingleton()
        {
            isSingleton = true;
            return this;
        }

        public IInjectionBinding ToName(object n)
        {
            SetName(n);
            return this;
        }

        public IInjectionBinding CrossContext()
        {
            isCrossContext = true;
            return this;
        }

        /// <summary>
        /// A singleton is stored before it is injected, so two singletons may inject each other.
        /// </summary>
        internal object GetValue()
        {
            // A ToValue value is returned as it was bound. StrangeIoC injects such a value on
            // first use unless ToInject(false) was set.
            if (hasInstance)
            {
                return instance;
            }
            Type type = (value as Type) ?? (Type)key;
            if (type.IsAbstract || type.IsInterface || !((Type)key).IsAssignableFrom(type))
            {
                throw new InjectionException("Cannot make an instance of " + type.FullName + " for a binding of " + ((Type)key).FullName);
            }
            // Only a parameterless constructor is used. StrangeIoC picks a [Construct] or shortest
            // constructor and injects its arguments.
            object made = Activator.CreateInstance(type);
            if (isSingleton)
            {
                instance = made;
                hasInstance = true;
            }
            binder.Inject(made);
            return made;
        }
    }
}
