// Stand-in for StrangeIoC's strange.extensions.command.impl.Command: one run of a bound command. It ends when
// Execute returns, unless it called Retain; then at Release (or Fail, which also stops the sequence it is in).
// Only the first Release or Fail counts.
using System;

namespace strange.extensions.command.impl
{
    public abstract class Command
    {
        bool finished;
        internal Action<bool> onFinish;

        public bool retain { get; private set; }

        public abstract void Execute();

        public void Retain()
        {
            retain = true;
        }

        public void Release()
        {
            retain = false;
            Finish(false);
        }

        public void Fail()
        {
            retain = false;
            Finish(true);
        }

        internal void Finish(bool failed)
        {
            if (finished)
            {
                return;
            }
            finished = true;
            if (onFinish != null)
            {
                onFinish(failed);
            }
        }
    }
}
