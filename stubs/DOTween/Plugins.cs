// Stand-in for DOTween's plugin layer (ABSTweenPlugin, value plugins) and DOTween Pro's SpiralPlugin/SpiralOptions/SpiralMode.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public enum SpiralMode { Expand, ExpandThenContract }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions
    {
    }
}

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        // Reads the start value when the tween starts (and may adjust the end value).
        public abstract void SetStartValue(TweenerCore<T1, T2, TPlugOptions> t);

        // Sets the value at eased progress p (0..1, past 1 for incremental loops).
        public abstract void EvaluateAndApply(TPlugOptions options, TweenerCore<T1, T2, TPlugOptions> t, float p);
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // Placeholder: the namespace is imported by DOTweenProShortcuts.cs, nothing in it is used.
    public struct ControlPoint
    {
    }
}

namespace DG.Tweening.Plugins
{
    // Interpolates start -> end unclamped; fixEnd may adjust the end value against the start value.
    internal class LerpPlugin<T> : ABSTweenPlugin<T, T, NoOptions>
    {
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> fixEnd;

        internal LerpPlugin(Func<T, T, float, T> lerp, Func<T, T, T> fixEnd = null)
        {
            this.lerp = lerp;
            this.fixEnd = fixEnd;
        }

        public override void SetStartValue(TweenerCore<T, T, NoOptions> t)
        {
            t.startValue = t.getter();
            if (fixEnd != null) t.endValue = fixEnd(t.startValue, t.endValue);
        }

        public override void EvaluateAndApply(NoOptions options, TweenerCore<T, T, NoOptions> t, float p)
        {
            t.setter(lerp(t.startValue, t.endValue, p));
        }
    }

    internal static class ValuePlugins
    {
        internal static readonly LerpPlugin<float> Floats = new LerpPlugin<float>((a, b, p) => a + (b - a) * p);
        internal static readonly LerpPlugin<Vector3> Vectors = new LerpPlugin<Vector3>((a, b, p) => a + (b - a) * p);
        internal static readonly LerpPlugin<Color> Colors = new LerpPlugin<Color>((a, b, p) =>
            new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p));
        // Euler angles taking the shortest way round on each axis.
        internal static readonly LerpPlugin<Vector3> Angles = new LerpPlugin<Vector3>((a, b, p) => a + (b - a) * p,
            (a, b) => new Vector3(a.x + DeltaAngle(a.x, b.x), a.y + DeltaAngle(a.y, b.y), a.z + DeltaAngle(a.z, b.z)));

        static float DeltaAngle(float from, float to)
        {
            return ((to - from) % 360 + 540) % 360 - 180;
        }
    }

    public struct SpiralOptions
    {
        public SpiralMode mode;
        public float speed, frequency, depth;
        public bool snapping;
    }

    // Moves from the start position along a spiral around the axis given as end value: the radius grows
    // with speed (and shrinks again in ExpandThenContract), frequency turns over the tween, depth along the axis.
    public class SpiralPlugin : ABSTweenPlugin<Vector3, Vector3, SpiralOptions>
    {
        static SpiralPlugin instance;

        public SpiralPlugin()
        {
            if (instance == null) instance = this;
        }

        public static SpiralPlugin Get()
        {
            return instance ?? new SpiralPlugin();
        }

        public override void SetStartValue(TweenerCore<Vector3, Vector3, SpiralOptions> t)
        {
            t.startValue = t.getter();
        }

        public override void EvaluateAndApply(SpiralOptions o, TweenerCore<Vector3, Vector3, SpiralOptions> t, float p)
        {
            Vector3 axis = t.endValue.normalized;
            Vector3 other = Math.Abs(axis.y) < 0.99f ? new Vector3(0, 1, 0) : new Vector3(1, 0, 0);
            Vector3 u = Cross(axis, other).normalized;
            Vector3 v = Cross(axis, u);
            float grow = o.mode == SpiralMode.Expand ? p : (p < 0.5f ? p : 1 - p);
            float radius = o.speed * t.duration * grow;
            float angle = p * o.frequency * 2 * MathF.PI;
            Vector3 pos = t.startValue + (u * MathF.Cos(angle) + v * MathF.Sin(angle)) * radius + axis * (o.depth * p);
            if (o.snapping) pos = new Vector3(MathF.Round(pos.x), MathF.Round(pos.y), MathF.Round(pos.z));
            t.setter(pos);
        }

        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }
}
