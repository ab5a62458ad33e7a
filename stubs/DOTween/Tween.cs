// Stand-in for DOTween's core (DG.Tweening: Tween, Tweener, Sequence, TweenerCore, DOTween, DOVirtual); tweens advance with the frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InExpo, OutExpo, InBack, OutBack, OutElastic }

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal float duration, delay, delayLeft, position, seqStart;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal object target;
        internal TweenCallback onComplete;
        internal bool active = true, isPlaying = true, isComplete, autoKill = true, isSequenced;

        // Time this tween takes inside a sequence (infinite loops count once there).
        internal float FullDuration { get { return delay + duration * Math.Max(loops, 1); } }

        internal virtual bool TargetDead() { return target is UnityEngine.Object o && o == null; }

        internal virtual void DoKill() { active = false; isPlaying = false; }

        // Advances a root tween by dt seconds.
        internal void Update(float dt)
        {
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0) return;
                dt = -delayLeft;
                delayLeft = 0;
            }
            Goto(position + dt);
            if (isComplete)
            {
                if (autoKill) DoKill();
                else isPlaying = false;
            }
        }

        // Moves to pos seconds after the start (delay excluded), over all loops.
        internal void Goto(float pos)
        {
            bool wasComplete = isComplete;
            position = pos;
            int loop;
            float t;
            if (duration <= 0 || (loops >= 0 && pos >= duration * loops))
            {
                isComplete = true;
                loop = Math.Max(loops, 1) - 1;
                t = duration;
            }
            else
            {
                isComplete = false;
                loop = (int)(pos / duration);
                t = pos - loop * duration;
            }
            Render(loop, t);
            if (isComplete && !wasComplete && onComplete != null) onComplete();
        }

        internal bool Reversed(int loop) { return loopType == LoopType.Yoyo && (loop & 1) == 1; }

        // Eased progress (0..1) of time t within the given loop.
        internal float Eased(int loop, float t)
        {
            if (duration <= 0) return 1;
            return EaseManager.Evaluate(easeType, (Reversed(loop) ? duration - t : t) / duration);
        }

        internal abstract void Render(int loop, float t);
    }

    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        internal float lastInsert;
        float lastTime;
        int lastLoop = -1;

        internal Sequence() { easeType = Ease.Linear; }

        internal void Insert(float at, Tween t)
        {
            t.isSequenced = true;
            t.isPlaying = false;
            if (t.loops < 0) t.loops = 1;
            t.seqStart = at;
            lastInsert = at;
            items.Add(t);
            duration = Math.Max(duration, at + t.FullDuration);
        }

        internal override bool TargetDead()
        {
            if (base.TargetDead()) return true;
            foreach (Tween t in items) if (t.TargetDead()) return true;
            return false;
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Tween t in items) t.DoKill();
        }

        internal override void Render(int loop, float t)
        {
            float time = Eased(loop, t) * duration;
            if (loop != lastLoop)
            {
                if (loop > lastLoop && lastLoop >= 0)
                {
                    float end = Reversed(lastLoop) ? 0 : duration;
                    Seek(lastTime, end);
                    lastTime = end;
                }
                float start = Reversed(loop) ? duration : 0;
                Seek(lastTime, start);
                lastTime = start;
                lastLoop = loop;
            }
            Seek(lastTime, time);
            lastTime = time;
        }

        // Moves the nested tweens met between the two times, in play order (reverse order when going back).
        void Seek(float from, float to)
        {
            float lo = Math.Min(from, to), hi = Math.Max(from, to);
            for (int n = 0; n < items.Count; n++)
            {
                Tween t = items[to >= from ? n : items.Count - 1 - n];
                if (!t.active || t.seqStart > hi || t.seqStart + t.FullDuration < lo) continue;
                t.Goto(Math.Clamp(to - t.seqStart - t.delay, 0, t.FullDuration - t.delay));
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TPlugOptions : struct
        {
            return Add(new TweenerCore<T1, T2, TPlugOptions>(plugin, getter, setter, endValue, duration));
        }

        static T Add<T>(T t) where T : Tween
        {
            if (driver == null)
            {
                // First tween, or the previous driver was destroyed (a fresh game): start over.
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                driver = go.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            tweens.Add(t);
            return t;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.isSequenced || !t.isPlaying) continue;
                if (t.TargetDead())
                {
                    t.DoKill();
                    continue;
                }
                try
                {
                    t.Update(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.DoKill();
                }
            }
            tweens.RemoveAll(t => !t.active || t.isSequenced);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            // This delay runs in scaled time, since every tween in this stub advances by
            // Time.deltaTime; DOTween's DelayedCall ignores Time.timeScale by default.
            return DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
        }
    }

    // Penner's easing equations on normalized time.
    internal static class EaseManager
    {
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
                case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.InExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    return MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * 2 * MathF.PI / 0.3f) + 1;
                default: return -t * (t - 2); // OutQuad, DOTween's default
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal ABSTweenPlugin<T1, T2, TPlugOptions> tweenPlugin;
        bool startupDone;

        internal TweenerCore(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            tweenPlugin = plugin;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override void Render(int loop, float t)
        {
            if (!startupDone)
            {
                // The start value is read when the tween first plays (after its delay), as DOTween does.
                startupDone = true;
                tweenPlugin.SetStartValue(this);
            }
            float p = Eased(loop, t);
            if (loopType == LoopType.Incremental) p += loop;
            tweenPlugin.EvaluateAndApply(plugOptions, this, p);
        }
    }

    // The hidden "[DOTween]" object's component: advances every live tween each frame.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
