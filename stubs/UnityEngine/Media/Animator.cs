// Stand-in for Unity's UnityEngine.Animator (no animation here): the triggers and flags it is given, one line each.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return gameObject != null && gameObject.activeInHierarchy; } }

        public void SetTrigger(string trigger)
        {
            Console.WriteLine("Animator.SetTrigger " + name + " " + trigger);
        }

        public void SetBool(string flag, bool value)
        {
            Console.WriteLine("Animator.SetBool " + name + " " + flag + " " + value);
        }
    }
}
