// Stand-in for DOTween (DG.Tweening): the tweens the game calls, animated over their duration in
// scaled time on the frame loop.
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        Object target;
        Action<float> apply;
        float duration, elapsed;
        TweenCallback onComplete;

        internal static Tweener Start(Object target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            Host.tweens.Add(tween);
            if (duration <= 0) tween.Step(0);
            return tween;
        }

        internal void Step(float deltaTime)
        {
            elapsed += deltaTime;
            if (!target) { Host.tweens.Remove(this); return; }
            // Progress here is linear; DOTween itself eases with OutQuad by default unless another
            // ease is set.
            apply(duration <= 0 ? 1 : Math.Min(elapsed / duration, 1));
            if (elapsed < duration) return;
            Host.tweens.Remove(this);
            onComplete?.Invoke();
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = target.color.a;
            return Tweener.Start(target, duration, t => { var c = target.color; c.a = start + (endValue - start) * t; target.color = c; });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localScale;
            return Tweener.Start(target, duration, t => target.localScale = start + (endValue - start) * t);
        }
    }
}
