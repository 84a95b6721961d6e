// Stand-in for Unity's UnityEngine.Behaviour (no engine here): the enabled flag.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (value == enabledSelf)
                    return;
                enabledSelf = value;
                // No OnEnable or OnDisable is sent here, unlike Unity; a first Awake may follow.
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return enabledSelf && gameObject != null && gameObject.activeInHierarchy; } }
    }
}
