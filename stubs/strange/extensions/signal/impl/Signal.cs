// Stand-in for StrangeIoC's strange.extensions.signal.impl.Signal and Signal<T>: a list of listeners called by
// Dispatch, each delegate once however often it was added, from the list as it stood when Dispatch began.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    public class Signal
    {
        readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action callback)
        {
            if (!listeners.Contains(callback))
            {
                listeners.Add(callback);
            }
        }

        public void RemoveListener(Action callback)
        {
            listeners.Remove(callback);
        }

        public void Dispatch()
        {
            foreach (Action listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class Signal<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();

        public void AddListener(Action<T> callback)
        {
            if (!listeners.Contains(callback))
            {
                listeners.Add(callback);
            }
        }

        public void RemoveListener(Action<T> callback)
        {
            listeners.Remove(callback);
        }

        public void Dispatch(T value)
        {
            foreach (Action<T> listener in listeners.ToArray())
            {
                listener(value);
            }
        }
    }
}
