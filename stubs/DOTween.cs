// A plain stand-in for DOTween (DG.Tweening), which no package registry serves: sequences and the
// tweens that the scripts start, with only the members they call. Engine.Step advances them each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal bool unscaled, autoKill = true, playing = true, started;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;

        internal bool complete { get { return elapsed >= duration; } }

        /// <summary>Takes the tween to the given time; the start value is read when it first runs.</summary>
        internal virtual void Goto(float time)
        {
            if (!started)
            {
                started = true;
                if (begin != null) begin();
            }
            elapsed = Math.Min(time, duration);
            // p goes straight into apply, so every tween here moves at a steady rate; DOTween
            // itself eases by default, with OutQuad, unless SetEase picks another curve.
            apply(duration > 0 ? elapsed / duration : 1);
            if (complete && onComplete != null) onComplete();
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> inserted = new List<KeyValuePair<float, Tween>>();

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            inserted.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        internal override void Goto(float time)
        {
            elapsed = Math.Min(time, duration);
            foreach (KeyValuePair<float, Tween> item in inserted)
            {
                if (elapsed >= item.Key && !item.Value.complete) item.Value.Goto(complete ? float.MaxValue : elapsed - item.Key);
            }
            if (complete && onComplete != null) onComplete();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            tweens.Add(s);
            return s;
        }

        internal static T Start<T>(T t, UnityEngine.Object target, float duration) where T : Tween
        {
            t.target = target;
            t.duration = duration;
            tweens.Add(t);
            return t;
        }

        /// <summary>Advances every playing tween; those whose target was destroyed are killed.</summary>
        internal static void Step(float scaled, float unscaled)
        {
            foreach (Tween t in tweens.ToList())
            {
                if (t.target is UnityEngine.Object o && o == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                if (!t.playing || t.complete) continue;
                t.Goto(t.elapsed + (t.unscaled ? unscaled : scaled));
                if (t.complete && t.autoKill) tweens.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0;
            Tweener t = DOTween.Start(new Tweener(), target, duration);
            t.begin = () => from = target.color.a;
            t.apply = p => target.color = new Color(target.color.r, target.color.g, target.color.b, from + (endValue - from) * p);
            return t;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            Tweener t = DOTween.Start(new Tweener(), target, duration);
            t.begin = () => from = target.localScale;
            t.apply = p => target.localScale = from + (Vector3.one * endValue - from) * p;
            return t;
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = 0;
            Tweener t = DOTween.Start(new Tweener(), target, duration);
            t.begin = () => from = target.localPosition.x;
            t.apply = p => target.localPosition = new Vector3(from + (endValue - from) * p, target.localPosition.y, target.localPosition.z);
            return t;
        }
    }
}
