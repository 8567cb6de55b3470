// Stand-in for DOTween (DG.Tweening): the linear local move the scripts make, run each frame in scaled time.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear }

    public abstract class Tween
    {
        internal Ease ease = Ease.Linear;

        internal abstract bool Step(float deltaTime);
    }

    public class Tweener : Tween
    {
        readonly Transform target;
        readonly Vector3 end;
        readonly float duration;
        Vector3 start;
        float elapsed;
        bool started;

        internal Tweener(Transform target, Vector3 end, float duration)
        {
            this.target = target;
            this.end = end;
            this.duration = duration;
        }

        internal override bool Step(float deltaTime)
        {
            if (target == null) return true;
            if (!started)
            {
                start = target.localPosition;
                started = true;
            }
            elapsed += deltaTime;
            if (elapsed >= duration)
            {
                target.localPosition = end;
                return true;
            }
            // The move is always linear, whatever ease SetEase stored. DOTween applies the tween's
            // ease, and its default ease is OutQuad.
            target.localPosition = Vector3.Lerp(start, end, elapsed / duration);
            return false;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Tweener tween = new Tweener(target, endValue, duration);
            TweenRunner.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner inst;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (inst == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                inst = go.AddComponent<TweenRunner>();
            }
            inst.tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
            }
        }
    }
}
