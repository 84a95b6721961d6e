// Stand-in for StrangeIoC's strange.extensions.mediation.impl.View: registers with the context of the nearest
// ContextView up its parents when it wakes or starts, or when that context starts (which, as in StrangeIoC, registers
// every view below its view, active or not, awake or not); leaves it when destroyed.
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class View : MonoBehaviour
    {
        IContext context;
        ContextView waitingOn;

        protected virtual void Awake()
        {
            RegisterWithContext();
        }

        protected virtual void Start()
        {
            RegisterWithContext();
        }

        protected virtual void OnDestroy()
        {
            if (waitingOn != null)
            {
                waitingOn.waitingViews.Remove(this);
                waitingOn = null;
            }
            if (context != null)
            {
                context.RemoveView(this);
                context = null;
            }
        }

        void RegisterWithContext()
        {
            if (context != null || waitingOn != null)
            {
                return;
            }
            ContextView contextView = NearestContextView();
            if (contextView == null)
            {
                return;
            }
            if (contextView.context == null)
            {
                waitingOn = contextView;
                contextView.waitingViews.Add(this);
            }
            else
            {
                JoinContext(contextView.context);
            }
        }

        ContextView NearestContextView()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                ContextView contextView = t.GetComponent<ContextView>();
                if (contextView != null)
                {
                    return contextView;
                }
            }
            return null;
        }

        /// <summary>
        /// As StrangeIoC does, a context registers every view below its context view (active or not,
        /// awake or not) when it starts, and every view below a view that registers.
        /// </summary>
        internal void JoinIfNearest(IContext c)
        {
            if (context != null || waitingOn != null)
            {
                return;
            }
            ContextView contextView = NearestContextView();
            if (contextView != null && contextView.context == c)
            {
                JoinContext(c);
            }
        }

        internal void JoinContext(IContext c)
        {
            waitingOn = null;
            context = c;
            context.AddView(this);
        }
    }
}
