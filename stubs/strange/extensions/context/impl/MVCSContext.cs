// Stand-in for StrangeIoC's strange.extensions.context.impl.MVCSContext. Made with a view, it binds the view's
// GameObject (named ContextKeys.CONTEXT_VIEW) and its dispatcher (as IEventDispatcher, plain and named
// ContextKeys.CONTEXT_DISPATCHER); then, unless flags say otherwise, it maps the subclass's bindings, registers the
// views waiting for it and every view below its view (active or not, as StrangeIoC does), and sends
// ContextEvent.START. A context whose view stands below another context's view is that context's child: bindings
// it lacks come from the parents' CrossContext bindings (same instances).
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class MVCSContext : IContext
    {
        readonly ContextStartupFlags flags;
        readonly InjectionBinder injector;
        readonly MediationBinder mediation;
        readonly List<View> viewCache = new List<View>();
        bool mapped;

        public MVCSContext(MonoBehaviour view) : this(view, ContextStartupFlags.AUTOMATIC)
        {
        }

        public MVCSContext(MonoBehaviour view, ContextStartupFlags flags)
        {
            this.flags = flags;
            contextView = view.gameObject;
            parent = FindParent(view.transform.parent);
            injector = new InjectionBinder(parent == null ? null : parent.injector);
            mediation = new MediationBinder(injector);
            EventDispatcher eventDispatcher = new EventDispatcher();
            CommandBinder commands = new CommandBinder(injector);
            eventDispatcher.AddTriggerable(commands);
            dispatcher = eventDispatcher;
            commandBinder = commands;

            // Only these three core bindings are made here. StrangeIoC's MVCSContext also binds
            // the context itself and its IInjectionBinder, ICommandBinder and IMediationBinder, so
            // an [Inject] of those finds no binding in this stub.
            injector.Bind<GameObject>().ToValue(contextView).ToName(ContextKeys.CONTEXT_VIEW);
            injector.Bind<IEventDispatcher>().ToValue(dispatcher);
            injector.Bind<IEventDispatcher>().ToValue(dispatcher).ToName(ContextKeys.CONTEXT_DISPATCHER);

            ContextView holder = view as ContextView;
            if (holder != null)
            {
                holder.context = this;
                foreach (View waiting in holder.waitingViews.ToArray())
                {
                    waiting.JoinContext(this);
                }
                holder.waitingViews.Clear();
            }
            if ((flags & ContextStartupFlags.MANUAL_MAPPING) == 0)
            {
                Start();
            }
        }

        public GameObject contextView { get; private set; }

        public MVCSContext parent { get; private set; }

        public IInjectionBinder injectionBinder { get { return injector; } }

        public ICommandBinder commandBinder { get; private set; }

        public IMediationBinder mediationBinder { get { return mediation; } }

        public IEventDispatcher dispatcher { get; private set; }

        public virtual IContext Start()
        {
            mapBindings();
            mapped = true;
            foreach (View view in viewCache.ToArray())
            {
                viewCache.Remove(view);
                if (view != null)
                {
                    Register(view);
                }
            }
            RegisterViewsBelow(contextView);
            if ((flags & ContextStartupFlags.MANUAL_LAUNCH) == 0)
            {
                Launch();
            }
            return this;
        }

        public virtual void Launch()
        {
            dispatcher.Dispatch(ContextEvent.START);
        }

        protected virtual void mapBindings()
        {
        }

        public void AddView(object view)
        {
            if (mapped)
            {
                Register((View)view);
            }
            else
            {
                viewCache.Add((View)view);
            }
        }

        public void RemoveView(object view)
        {
            if (!viewCache.Remove((View)view))
            {
                mediation.Unregister((View)view);
            }
        }

        void Register(View view)
        {
            mediation.Register(view);
            RegisterViewsBelow(view.gameObject);
        }

        void RegisterViewsBelow(GameObject top)
        {
            foreach (View view in top.GetComponentsInChildren<View>(true))
            {
                view.JoinIfNearest(this);
            }
        }

        static MVCSContext FindParent(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                ContextView holder = t.GetComponent<ContextView>();
                if (holder != null && holder.context is MVCSContext)
                {
                    return (MVCSContext)holder.context;
                }
            }
            return null;
        }
    }
}
