// Stand-in for DOTween's Tween and Tweener (no engine here): delay, loops, ease and callbacks on simulated time.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// Only two eases exist here, OutQuad (the default, as in DOTween) and InBack, while DOTween's
    /// Ease has many more.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        InBack
    }

    public abstract class Tween
    {
        internal float duration, delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onComplete;
        bool started;

        internal abstract Object Target { get; }
        internal abstract void Begin();
        internal abstract void Apply(float t);

        internal void Start()
        {
            started = true;
            Begin();
            if (onStart != null)
                onStart();
        }

        internal bool Play(float played)
        {
            bool done = loops >= 0 && played >= duration * loops - 1e-4f;
            int loop = done ? loops - 1 : (int)(played / duration);
            float position = done ? 1f : (played - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                position = 1f - position;
            Apply(Eased(position));
            if (done && onComplete != null)
                onComplete();
            return done;
        }

        internal void Complete()
        {
            if (!started)
                Start();
            Play(duration * loops);
        }

        float Eased(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                default: return -t * (t - 2);
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }
}
