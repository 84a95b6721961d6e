// Stand-in for StrangeIoC's strange.framework.impl.Binding: a key, its values and an optional name, each held in a SemiBinding.
using System;
using strange.framework.api;

namespace strange.framework.impl
{
    public class Binding
    {
        readonly SemiBinding keyBinding = new SemiBinding();
        readonly SemiBinding nameBinding = new SemiBinding();
        readonly SemiBinding valueBinding = new SemiBinding();

        public Binding(object key, BindingConstraintType valueConstraint)
        {
            keyBinding.Add(key);
            valueBinding.constraint = valueConstraint;
        }

        public object key { get { return keyBinding.value; } }

        public object name { get { return nameBinding.value; } }

        /// <summary>
        /// The single value under ONE, the object[] of values (or null) under MANY.
        /// </summary>
        public object value { get { return valueBinding.value; } }

        protected void AddValue(object o)
        {
            valueBinding.Add(o);
        }

        protected void SetName(object n)
        {
            nameBinding.Add(n);
        }
    }
}
