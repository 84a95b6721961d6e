// Stand-in for DOTween's DG.Tweening.DOTween (no engine here): keeps the live tweens and advances them on the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public static class DOTween
    {
        static readonly List<Tween> live = new List<Tween>();
        static bool pumping;

        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static void KillAll() { live.Clear(); }

        internal static void Add(Tween tween)
        {
            live.Add(tween);
            if (!pumping)
            {
                pumping = true;
                Engine.Post(Tick);
            }
        }

        static void Tick()
        {
            foreach (var tween in live.ToArray())
            {
                if (!live.Contains(tween))
                    continue;
                bool done;
                try { done = tween.Advance(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); done = true; }
                if (done)
                    live.Remove(tween);
            }
            pumping = live.Count > 0;
            if (pumping)
                Engine.Post(Tick);
        }
    }
}
