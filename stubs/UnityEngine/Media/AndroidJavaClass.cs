// Stand-in for Unity's UnityEngine.AndroidJavaClass (no device here): each static call prints one line with its arguments.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            Console.WriteLine("AndroidJavaClass.CallStatic " + className + "." + methodName + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");
        }

        public void Dispose() { }
    }
}
