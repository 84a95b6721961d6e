// Stand-in for StrangeIoC's strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher.
using System;

namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public interface IEventDispatcher
    {
        void Dispatch(object eventType);
        void Dispatch(object eventType, object data);
        /// <summary>
        /// StrangeIoC types these callbacks as its own EmptyCallback and EventCallback delegates,
        /// where this stub uses Action and Action&lt;IEvent&gt;.
        /// </summary>
        void AddListener(object eventType, Action callback);
        void AddListener(object eventType, Action<IEvent> callback);
        void RemoveListener(object eventType, Action callback);
        void RemoveListener(object eventType, Action<IEvent> callback);
    }
}
