// Stand-in for DOTween's DG.Tweening.Core.TweenerCore (no engine here): tweens one value from its start to its end.
using System;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly UnityEngine.Object target;
        readonly Func<T1> getter;
        readonly Action<T1> setter;
        readonly Func<T1, T2, float, T1> lerp;
        readonly T2 endValue;
        /// <summary>
        /// Unlike DOTween's TweenerCore, which exposes its getter, setter and start and end values
        /// as public fields, these stay private.
        /// </summary>
        T1 startValue;

        internal TweenerCore(UnityEngine.Object target, Func<T1> getter, Action<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            DOTween.Add(this);
        }

        internal override UnityEngine.Object Target { get { return target; } }
        internal override void Begin() { startValue = getter(); }
        internal override void Apply(float t) { setter(lerp(startValue, endValue, t)); }
    }
}
