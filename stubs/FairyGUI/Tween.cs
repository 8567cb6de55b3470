// Stand-in for FairyGUI: tweens that move a value over unscaled frame time and land on the end value.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void GTweenCallback();
    public delegate void GTweenCallback1(GTweener tweener);

    /// <summary>
    /// Only four ease types exist here; FairyGUI's EaseType has many more, so the numeric values of
    /// these members differ from it.
    /// </summary>
    public enum EaseType { Linear, QuadIn, QuadOut, BackIn }

    public static class GTween
    {
        static readonly List<GTweener> _active = new List<GTweener>();

        internal static GTweener Start(object target, float duration, Action<float> apply)
        {
            Stage.EnsureClock();
            var t = new GTweener(target, duration, apply);
            _active.Add(t);
            return t;
        }

        internal static void Update(float dt)
        {
            foreach (var t in _active.ToArray())
                t.Update(dt);
            _active.RemoveAll(t => t.done);
        }

        internal static void Clear()
        {
            foreach (var t in _active)
                t.done = true;
            _active.Clear();
        }

        internal static float Lerp(float a, float b, float t)
        {
            return t >= 1 ? b : a + (b - a) * t;
        }
    }

    public class GTweener
    {
        readonly Action<float> _apply;
        double _elapsed;
        EaseType _ease = EaseType.QuadOut;
        GTweenCallback _onComplete0;
        GTweenCallback1 _onComplete1;
        internal bool done;

        public object target { get; private set; }
        public float duration { get; private set; }
        public bool completed { get; private set; }

        internal GTweener(object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            _apply = apply;
        }

        public GTweener SetEase(EaseType value) { _ease = value; return this; }
        public GTweener OnComplete(GTweenCallback callback) { _onComplete0 = callback; return this; }
        public GTweener OnComplete(GTweenCallback1 callback) { _onComplete1 = callback; return this; }

        // Kill(true) jumps to the end value and runs the completion callbacks.
        public void Kill(bool complete = false)
        {
            if (done || Stage.OffMain)
                return;
            if (complete)
                Finish();
            else
                done = true;
        }

        internal void Update(float dt)
        {
            if (done)
                return;
            if (target is GObject g && g.isDisposed)
            {
                done = true;
                return;
            }
            _elapsed += dt;
            if (duration <= 0 || _elapsed + 1e-4 >= duration)
            {
                Finish();
                return;
            }
            Apply(Ease((float)(_elapsed / duration)));
        }

        void Finish()
        {
            done = true;
            completed = true;
            Apply(1);
            try { _onComplete0?.Invoke(); }
            catch (Exception e) { Stage.Log(e); }
            try { _onComplete1?.Invoke(this); }
            catch (Exception e) { Stage.Log(e); }
        }

        void Apply(float t)
        {
            try { _apply(t); }
            catch (Exception e) { Stage.Log(e); }
        }

        float Ease(float t)
        {
            switch (_ease)
            {
                case EaseType.QuadIn: return t * t;
                case EaseType.QuadOut: return t * (2 - t);
                case EaseType.BackIn: return t * t * (2.70158f * t - 1.70158f);
                default: return t;
            }
        }
    }
}
