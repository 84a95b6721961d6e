/*
 * Keeps one side of a binding's values in an object array. Under the default ONE constraint each
 * Add replaces the stored value; under any other, values accumulate, skipping Equals duplicates
 * while uniqueValues, also default, holds. Remove drops the first equal entry by rebuilding a
 * shorter array.
 */
using System;
using strange.framework.api;

namespace strange.framework.impl
{
    public class SemiBinding : IManagedList, ISemiBinding
    {
        protected object[] objectValue;

        public Enum constraint { get; set; }

        public bool uniqueValues { get; set; }

        public SemiBinding()
        {
            constraint = BindingConstraintType.ONE;
            uniqueValues = true;
        }

        public IManagedList Add(object o)
        {
            // A fresh one-slot array means a second Add under ONE replaces the first: Add a then b
            // leaves value as b.
            if (objectValue == null || constraint.Equals(BindingConstraintType.ONE))
            {
                objectValue = new object[1];
            }
            else
            {
                if (uniqueValues)
                {
                    int length = objectValue.Length;
                    for (int i = 0; i < length; i++)
                    {
                        object existing = objectValue[i];
                        if (existing.Equals(o))
                        {
                            return this;
                        }
                    }
                }
                object[] previous = objectValue;
                int previousLength = previous.Length;
                objectValue = new object[previousLength + 1];
                previous.CopyTo(objectValue, 0);
            }
            objectValue[objectValue.Length - 1] = o;
            return this;
        }

        public IManagedList Add(object[] list)
        {
            foreach (object item in list)
            {
                Add(item);
            }
            return this;
        }

        public IManagedList Remove(object o)
        {
            // An argument equal to the stored array clears everything, but only when typed as
            // object; an argument typed object[] binds to the list overload instead and removes
            // its items one by one.
            if (o.Equals(objectValue) || objectValue == null)
            {
                objectValue = null;
                return this;
            }
            int length = objectValue.Length;
            for (int i = 0; i < length; i++)
            {
                object existing = objectValue[i];
                if (o.Equals(existing))
                {
                    spliceValueAt(i);
                    return this;
                }
            }
            return this;
        }

        public IManagedList Remove(object[] list)
        {
            foreach (object item in list)
            {
                Remove(item);
            }
            return this;
        }

        public virtual object value
        {
            get
            {
                // ONE yields the first element or null; other constraints yield the raw array,
                // null when empty.
                if (constraint.Equals(BindingConstraintType.ONE))
                {
                    return objectValue == null ? null : objectValue[0];
                }
                return objectValue;
            }
        }

        protected void spliceValueAt(int splicePos)
        {
            // Example: splicing index 1 of [a, b, c] copies a to 0, sets offset -1 at b, then
            // copies c to 1, giving [a, c].
            object[] remaining = new object[objectValue.Length - 1];
            int offset = 0;
            int length = objectValue.Length;
            for (int i = 0; i < length; i++)
            {
                if (i == splicePos)
                {
                    offset = -1;
                }
                else
                {
                    remaining[i + offset] = objectValue[i];
                }
            }
            // An empty result becomes null, so Add starts over and value reports null.
            objectValue = remaining.Length == 0 ? null : remaining;
        }
    }
}
