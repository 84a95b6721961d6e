// Stand-in for StrangeIoC's strange.extensions.mediation.impl.Mediator: the component that the mediation binder adds
// beside a view; OnRegister runs once it is injected, OnRemove when its view is destroyed.
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class Mediator : MonoBehaviour
    {
        public virtual void OnRegister()
        {
        }

        public virtual void OnRemove()
        {
        }
    }
}
