// Stand-in for StrangeIoC's strange.extensions.context.impl.ContextView: the MonoBehaviour that holds a context
// (a subclass makes it in Awake: context = new SomeContext(this)). Views that wake below it before that wait here.
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class ContextView : MonoBehaviour
    {
        internal readonly List<View> waitingViews = new List<View>();

        public IContext context { get; set; }
    }
}
