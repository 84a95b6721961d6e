// Stand-in for Prime31's GoKitLite (no engine here): scale and local-position tweens advanced on the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31.GoKitLite
{
    public enum EaseType
    {
        Linear,
        BackIn,
        BackOut
    }

    public class GoKitLite
    {
        static GoKitLite singleton;

        /// <summary>
        /// The instance here is a plain object made on first use, and its tweens run through
        /// Engine.Tween; Prime31's GoKitLite is a MonoBehaviour on its own GameObject.
        /// </summary>
        public static GoKitLite instance { get { return singleton ?? (singleton = new GoKitLite()); } }

        public Tween scaleTo(Transform transform, float duration, Vector3 targetScale, bool isRelative = false)
        {
            return new Tween(transform, duration, targetScale, isRelative, () => transform.localScale, v => transform.localScale = v);
        }

        public Tween localPositionTo(Transform transform, float duration, Vector3 targetPosition, bool isRelative = false)
        {
            return new Tween(transform, duration, targetPosition, isRelative, () => transform.localPosition, v => transform.localPosition = v);
        }

        /// <summary>Stops the live tween with this id, first setting its end value and calling its handler if asked; false if none.</summary>
        public bool stopTween(int id, bool bringToCompletion)
        {
            Tween tween = Tween.live.Find(t => t.id == id);
            if (tween == null)
                return false;
            Tween.live.Remove(tween);
            if (bringToCompletion)
                tween.Complete();
            return true;
        }

        public class Tween
        {
            internal static readonly List<Tween> live = new List<Tween>();
            static int lastId;

            public readonly int id = ++lastId;
            readonly Transform transform;
            readonly float duration;
            readonly Vector3 target;
            readonly bool isRelative;
            readonly Func<Vector3> get;
            readonly Action<Vector3> set;
            EaseType easeType;
            float delay;
            Action<Transform> onComplete;
            Vector3 start, end;
            bool begun;

            internal Tween(Transform transform, float duration, Vector3 target, bool isRelative, Func<Vector3> get, Action<Vector3> set)
            {
                this.transform = transform;
                this.duration = duration;
                this.target = target;
                this.isRelative = isRelative;
                this.get = get;
                this.set = set;
                live.Add(this);
                Engine.Tween(() => !live.Contains(this) || transform == null && live.Remove(this), () => delay, Begin, Play);
            }

            public Tween setEaseType(EaseType easeType)
            {
                this.easeType = easeType;
                return this;
            }

            public Tween setDelay(float delay)
            {
                this.delay = delay;
                return this;
            }

            public Tween setCompletionHandler(Action<Transform> onComplete)
            {
                this.onComplete = onComplete;
                return this;
            }

            void Begin()
            {
                begun = true;
                start = get();
                end = isRelative ? start + target : target;
            }

            bool Play(float played)
            {
                float t = duration <= 0 ? 1f : Math.Min(1f, (played + 1e-4f) / duration);
                set(start + (end - start) * Ease(t));
                if (t < 1f)
                    return false;
                live.Remove(this);
                if (onComplete != null)
                    onComplete(transform);
                return true;
            }

            internal void Complete()
            {
                if (!begun)
                    Begin();
                Play(duration);
            }

            float Ease(float t)
            {
                const float s = 1.70158f;
                switch (easeType)
                {
                    case EaseType.BackIn: return t * t * ((s + 1) * t - s);
                    case EaseType.BackOut: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                    default: return t;
                }
            }
        }
    }
}
