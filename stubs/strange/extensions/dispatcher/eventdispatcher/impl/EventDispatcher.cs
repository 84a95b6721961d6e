// Stand-in for StrangeIoC's strange.extensions.dispatcher.eventdispatcher.impl.EventDispatcher. Keys are any objects
// compared by Equals; triggerables (the command binder) hear an event before its listeners. Listeners are called
// from the list as it stood when the event was sent, each delegate once however often it was added.
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.framework.api;
using strange.framework.impl;

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    public class EventDispatcher : IEventDispatcher
    {
        readonly Dictionary<object, SemiBinding> listeners = new Dictionary<object, SemiBinding>();
        readonly List<ITriggerable> triggerables = new List<ITriggerable>();

        public void AddTriggerable(ITriggerable triggerable)
        {
            triggerables.Add(triggerable);
        }

        public void Dispatch(object eventType)
        {
            Dispatch(eventType, null);
        }

        public void Dispatch(object eventType, object data)
        {
            if (eventType == null)
            {
                // A null key throws ArgumentNullException here, where StrangeIoC throws its
                // EventDispatcherException.
                throw new ArgumentNullException(nameof(eventType), "Dispatch needs an event key");
            }
            IEvent evt = new TmEvent(eventType, this, data);
            foreach (ITriggerable triggerable in triggerables.ToArray())
            {
                triggerable.Trigger(eventType, evt);
            }
            SemiBinding binding;
            if (!listeners.TryGetValue(eventType, out binding) || binding.value == null)
            {
                return;
            }
            foreach (object callback in (object[])binding.value)
            {
                Action<IEvent> withEvent = callback as Action<IEvent>;
                if (withEvent != null)
                {
                    withEvent(evt);
                }
                else
                {
                    ((Action)callback)();
                }
            }
        }

        public void AddListener(object eventType, Action callback)
        {
            Add(eventType, callback);
        }

        public void AddListener(object eventType, Action<IEvent> callback)
        {
            Add(eventType, callback);
        }

        public void RemoveListener(object eventType, Action callback)
        {
            Remove(eventType, callback);
        }

        public void RemoveListener(object eventType, Action<IEvent> callback)
        {
            Remove(eventType, callback);
        }

        void Add(object eventType, Delegate callback)
        {
            SemiBinding binding;
            if (!listeners.TryGetValue(eventType, out binding))
            {
                binding = new SemiBinding();
                binding.constraint = BindingConstraintType.MANY;
                listeners[eventType] = binding;
            }
            binding.Add(callback);
        }

        void Remove(object eventType, Delegate callback)
        {
            SemiBinding binding;
            if (listeners.TryGetValue(eventType, out binding))
            {
                binding.Remove(callback);
            }
        }
    }
}
