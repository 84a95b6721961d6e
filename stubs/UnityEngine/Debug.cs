// Stand-in for Unity's UnityEngine.Debug (no engine here): the console is standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Write(message); }
        public static void LogError(object message) { Write(message); }
        public static void LogException(Exception exception)
        {
            var frames = exception.StackTrace?.Split('\n');
            var at = frames == null ? null : (Array.Find(frames, f => !f.Trim().StartsWith("at System.")) ?? frames[0]).Trim();
            // Only the first stack frame outside System is printed, not the full trace Unity logs.
            Write(exception.GetType().Name + ": " + exception.Message + (string.IsNullOrEmpty(at) ? "" : "\n  " + at));
        }

        static void Write(object message)
        {
            lock (typeof(Debug))
                Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        }
    }
}
