// Stand-in for DOTween's DG.Tweening.DOTween (no engine here): keeps the live tweens and advances them on the engine loop.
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

        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static void KillAll() { live.Clear(); }

        /// <summary>Plays the target's live tweens to their end, their callbacks called; how many there were.</summary>
        internal static int Complete(Object target)
        {
            var done = live.FindAll(tween => tween.Target == target);
            foreach (var tween in done)
            {
                live.Remove(tween);
                tween.Complete();
            }
            return done.Count;
        }

        internal static void Add(Tween tween)
        {
            live.Add(tween);
            Engine.Tween(() => !live.Contains(tween) || tween.Target == null && live.Remove(tween), () => tween.delay, tween.Start,
                played => tween.Play(played) && live.Remove(tween));
        }
    }
}
