// Stand-in for Unity's UnityEngine.AsyncOperation (no engine here): a coroutine waits until isDone.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        internal void SetDone() { isDone = true; }
    }
}
