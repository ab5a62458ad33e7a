// Stand-in for DOTween's extension hosts (TweenSettingsExtensions, TweenExtensions, ShortcutExtensions, DOTweenModuleUI).
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // Unlike DOTween, which returns a null or killed tween unchanged, this stub has no
            // such check in SetEase or the other setters here, so a null tween throws a
            // NullReferenceException.
            t.easeType = ease;
            return t;
        }

        // loops -1 is infinite.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            // SetLoops and SetDelay here change the tween even after it has started, whereas
            // DOTween ignores both once a tween has started.
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            t.delayLeft = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            // Nothing is checked before inserting, so a killed tween or one already in a sequence
            // is added again; DOTween instead logs a warning and leaves the sequence as it was.
            s.Insert(s.duration, t);
            return s;
        }

        // Starts together with the tween added last.
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s.lastInsert, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            // Like DOTween, a null or killed tween is ignored.
            if (t != null && t.active && !t.isSequenced) t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.isPlaying = false;
            return t;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete && t.loops >= 0 && !t.isComplete) t.Goto(t.duration * t.loops);
            t.DoKill();
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }
    }

    public static class ShortcutExtensions
    {
        internal static Tweener FloatTo(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return DOTween.To(ValuePlugins.Floats, getter, setter, endValue, duration).SetTarget(target);
        }

        static Tweener VectorTo(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return DOTween.To(ValuePlugins.Vectors, getter, setter, endValue, duration).SetTarget(target);
        }

        internal static Tweener ColorTo(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return DOTween.To(ValuePlugins.Colors, getter, setter, endValue, duration).SetTarget(target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTo(target, () => target.position, x => target.position = x, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTo(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return FloatTo(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(ValuePlugins.Angles, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(ValuePlugins.Angles, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTo(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return FloatTo(target, () => target.localScale.z, z =>
            {
                Vector3 s = target.localScale;
                s.z = z;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return ColorTo(target, () => target.color, x => target.color = x, endValue, duration);
        }
    }

    public static class DOTweenModuleUI
    {
        static Tweener Fade(Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTo(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return ShortcutExtensions.ColorTo(target, () => target.color, x => target.color = x, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTo(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }
    }
}
