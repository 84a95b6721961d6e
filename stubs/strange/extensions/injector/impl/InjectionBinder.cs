// Stand-in for StrangeIoC's strange.extensions.injector.impl.InjectionBinder (and its injector): fills the [Inject]
// properties of an object from this context's bindings, then from its parent contexts' CrossContext bindings.
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.injector.api;
using strange.framework.api;
using strange.framework.impl;

namespace strange.extensions.injector.impl
{
    public class InjectionBinder : IInjectionBinder
    {
        readonly List<InjectionBinding> bindings = new List<InjectionBinding>();
        readonly InjectionBinder parent;

        public InjectionBinder(InjectionBinder parent)
        {
            this.parent = parent;
        }

        public IInjectionBinding Bind<T>()
        {
            return Bind(typeof(T));
        }

        public IInjectionBinding Bind(Type type)
        {
            InjectionBinding binding = new InjectionBinding(this, type);
            bindings.Add(binding);
            return binding;
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T), null);
        }

        public T GetInstance<T>(object name)
        {
            return (T)GetInstance(typeof(T), name);
        }

        public object GetInstance(Type type, object name)
        {
            InjectionBinding binding = FindBinding(type, name, false);
            if (binding == null)
            {
                throw new InjectionException("No binding for " + Describe(type, name));
            }
            return binding.GetValue();
        }

        public void Inject(object target)
        {
            Inject(target, null, null);
        }

        /// <summary>
        /// extraType/extraValue answer an unnamed [Inject] of exactly that type before the bindings
        /// (a mediator's view).
        /// </summary>
        internal void Inject(object target, Type extraType, object extraValue)
        {
            Type targetType = target.GetType();
            // Only [Inject] properties are filled. StrangeIoC's injector also runs [PostConstruct]
            // methods after injection, which this stub never calls.
            foreach (PropertyInfo property in targetType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                Inject attribute = property.GetCustomAttribute<Inject>(true);
                if (attribute == null)
                {
                    continue;
                }
                if (!property.CanWrite)
                {
                    throw new InjectionException("Cannot inject " + targetType.Name + "." + property.Name + ": it has no setter");
                }
                object value;
                if (extraType != null && attribute.name == null && property.PropertyType == extraType)
                {
                    value = extraValue;
                }
                else
                {
                    InjectionBinding binding = FindBinding(property.PropertyType, attribute.name, false);
                    if (binding == null)
                    {
                        throw new InjectionException("Cannot inject " + targetType.Name + "." + property.Name + ": no binding for " + Describe(property.PropertyType, attribute.name));
                    }
                    value = binding.GetValue();
                }
                property.SetValue(target, value);
            }
        }

        InjectionBinding FindBinding(Type type, object name, bool crossContextOnly)
        {
            InjectionBinding found = null;
            foreach (InjectionBinding binding in bindings)
            {
                if (Matches(binding, type, name) && (!crossContextOnly || binding.isCrossContext))
                {
                    if (found != null)
                    {
                        throw new BinderException("Two bindings for " + Describe(type, name), BinderExceptionType.CONFLICT_IN_BINDER);
                    }
                    found = binding;
                }
            }
            if (found == null && parent != null)
            {
                found = parent.FindBinding(type, name, true);
            }
            return found;
        }

        static bool Matches(InjectionBinding binding, Type type, object name)
        {
            return (Type)binding.key == type && Equals(binding.name, name);
        }

        static string Describe(Type type, object name)
        {
            return type.FullName + (name == null ? "" : " named " + name);
        }
    }
}
