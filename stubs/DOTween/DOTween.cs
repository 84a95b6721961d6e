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

        internal static void Add(Tween tween)
        {
            live.Add(tween);
            Engine.Tween(() => !live.Contains(tween) || tween.Target == null && live.Remove(tween), () => tween.delay, tween.Start,
                played => tween.Play(played) && live.Remove(tween));
        }
    }
}
