// Stand-in for Unity's UnityEngine.Coroutine (no engine here): an enumerator stack stepped by Engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float resumeAt;
        int steppedFrame = -1;
        List<Coroutine> waiters;

        internal readonly MonoBehaviour Owner;
        internal readonly string MethodName;
        internal bool Done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            MethodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            Owner.coroutines.Remove(this);
        }

        internal void Resume()
        {
            if (Done || steppedFrame == Time.frameCount)
                return;
            switch (waitingFor)
            {
                case WaitForSeconds w when Time.time + 1e-4f < resumeAt:
                case Coroutine c when !c.Done:
                case CustomYieldInstruction y when y.keepWaiting:
                case AsyncOperation a when !a.isDone:
                    return;
            }
            Step();
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            while (!Done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        foreach (var waiter in waiters ?? new List<Coroutine>())
                            if (!waiter.Done && waiter.waitingFor == this)
                                waiter.Step();
                    }
                    continue;
                }
                waitingFor = top.Current;
                if (waitingFor is IEnumerator nested && !(waitingFor is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                if (waitingFor is WaitForSeconds w)
                    resumeAt = Time.time + w.seconds;
                if (waitingFor is Coroutine c && !c.Done)
                    (c.waiters ??= new List<Coroutine>()).Add(this);
                return;
            }
        }
    }
}
