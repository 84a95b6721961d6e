// Stand-in for Unity's UnityEngine.AsyncOperation (no engine here): a coroutine waits until isDone.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool done;

        public virtual bool isDone { get { return done; } }
        public virtual float progress { get { return isDone ? 1f : 0f; } }
        public event Action<AsyncOperation> completed;

        protected internal void SetDone()
        {
            done = true;
            completed?.Invoke(this);
        }
    }
}
