// Stand-in for Unity's frame loop (the host drives it, Unity has no such API), its life-cycle messages,
// coroutines, yield instructions, AsyncOperation and Time (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static int frameCount => Time.frameCount;

        // Runs one frame.
        public static void Tick(float deltaTime)
        {
            Application.mainThread = Environment.CurrentManagedThreadId;
            Time.Advance(deltaTime);
            SceneManager.Frame();
            foreach (var b in Live().Where(b => !b.started))
            {
                // Like Unity, no Start for an object already marked for destruction (e.g. in its Awake).
                if (!b.onState || pendingDestroy.Contains(b) || pendingDestroy.Contains(b.gameObject)) continue;
                b.started = true;
                if (Send(b, "Start") is IEnumerator e && b is MonoBehaviour mb) StartRoutine(mb, e);
            }
            // Only Update and LateUpdate run each tick, while Unity also sends FixedUpdate, OnGUI
            // and other per-frame messages, which no behaviour receives here.
            foreach (var b in Live().Where(b => b.started)) if (b.onState) Send(b, "Update");
            RunRoutines(false);
            foreach (var b in Live().Where(b => b.started)) if (b.onState) Send(b, "LateUpdate");
            RunRoutines(true);
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        // Destroys every object, DontDestroyOnLoad ones too, and clears scenes, coroutines and time.
        public static void Reset()
        {
            foreach (var go in GameObject.all.Where(g => g.transform.parent is null).ToArray()) DestroyNow(go);
            GameObject.all.Clear();
            routines.Clear();
            pendingDestroy.Clear();
            SceneManager.ResetState();
            Time.ResetState();
            Resources.ResetState();
            PlayerPrefs.Unload();
            Application.ResetState();
        }

        static List<Behaviour> Live()
        {
            return GameObject.all.SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.onState).ToList();
        }

        // Calls a parameterless life-cycle method by name (any access level, most derived first).
        internal static object Send(Behaviour b, string message)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = key.Item1; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // Brings the life-cycle state of an object and its children in line with their active/enabled state.
        internal static void Refresh(GameObject go)
        {
            if (go.held || go.destroyed) return;
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
            {
                if (b.destroyed) continue;
                if (!b.awoken && go.activeInHierarchy)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                bool on = b.awoken && !b.destroyed && b.enabled && go.activeInHierarchy;
                if (on != b.onState)
                {
                    b.onState = on;
                    Send(b, on ? "OnEnable" : "OnDisable");
                }
                if (!go.activeInHierarchy && b is MonoBehaviour mb) StopRoutines(mb);
            }
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        // Builds a filled object or scene: clears the held mark and wakes it.
        internal static void Wake(GameObject root)
        {
            foreach (var g in root.Subtree()) g.held = false;
            Refresh(root);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go)
            {
                var objects = go.Subtree().ToList();
                foreach (var b in objects.SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.onState).ToList())
                {
                    b.onState = false;
                    Send(b, "OnDisable");
                }
                foreach (var b in objects.SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.awoken).ToList()) Send(b, "OnDestroy");
                foreach (var g in objects)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                    GameObject.all.Remove(g);
                }
                go.transform.m_Parent?.children.Remove(go.transform);
                foreach (var r in routines) r.done |= r.owner.destroyed;
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.onState)
                    {
                        b.onState = false;
                        Send(b, "OnDisable");
                    }
                    if (b.awoken) Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                foreach (var r in routines) r.done |= ReferenceEquals(r.owner, c);
            }
            else o.destroyed = true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (var c in routines.Where(c => ReferenceEquals(c.owner, owner))) c.done = true;
        }

        // Resumes every routine whose wait is over; end = the end-of-frame pass.
        static void RunRoutines(bool end)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (Ready(c, end)) Step(c);
            }
            routines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c, bool end)
        {
            if (end || c.wait is WaitForEndOfFrame) return end && c.wait is WaitForEndOfFrame;
            if (Time.frameCount <= c.frame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.until;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        // Runs a routine to its next yield; nested IEnumerators (CustomYieldInstruction, WWW) run first.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    c.done = true;
                    Debug.LogException(e);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator inner)
                {
                    c.stack.Push(inner);
                    continue;
                }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Here deltaTime is the host's step times timeScale, with no upper bound, while Unity
            // caps it at Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
            // This grows by the host's step and not by wall-clock time as in Unity, so it stands
            // still between ticks.
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void ResetState()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal int frame;
        internal float until;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        float until = -1;

        public WaitForSecondsRealtime(float time) { seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + seconds;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }

        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float m_Progress;

        public bool isDone => done;
        public float progress => m_Progress;
        public bool allowSceneActivation { get; set; } = true;
    }
}
