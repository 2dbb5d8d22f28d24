// Stand-in for the engine's player loop (callbacks, coroutines, destroys, scene loads) and UnityEngine.Time, yield instructions, SceneManagement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    sealed class Callbacks
    {
        static readonly Dictionary<Type, Callbacks> cache = new Dictionary<Type, Callbacks>();
        static readonly Dictionary<(Type, string), MethodInfo[]> messages = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal MethodInfo awake, onEnable, start, fixedUpdate, update, lateUpdate, onDisable, onDestroy;

        internal static Callbacks Of(Type t)
        {
            if (!cache.TryGetValue(t, out Callbacks c))
            {
                c = new Callbacks
                {
                    awake = Find(t, "Awake"),
                    onEnable = Find(t, "OnEnable"),
                    start = Find(t, "Start"),
                    fixedUpdate = Find(t, "FixedUpdate"),
                    update = Find(t, "Update"),
                    lateUpdate = Find(t, "LateUpdate"),
                    onDisable = Find(t, "OnDisable"),
                    onDestroy = Find(t, "OnDestroy"),
                };
                cache[t] = c;
            }
            return c;
        }

        static MethodInfo Find(Type t, string name)
        {
            for (Type k = t; k != null && k != typeof(Object); k = k.BaseType)
            {
                MethodInfo m = k.GetMethod(name, Flags, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        internal static MethodInfo FindMessage(Type t, string name, object arg)
        {
            if (!messages.TryGetValue((t, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type k = t; k != null && k != typeof(Object); k = k.BaseType)
                {
                    foreach (MethodInfo m in k.GetMethods(Flags))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                messages[(t, name)] = found;
            }
            foreach (MethodInfo m in found)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 || (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                {
                    return m;
                }
            }
            return null;
        }
    }

    static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this amount whatever the wall clock does, so
        /// deltaTime, time and realtimeSinceStartup follow the frame count; in the engine they
        /// follow real elapsed time.
        /// </summary>
        internal const float FrameLength = 1f / 60f;
        internal const float FixedStep = 0.02f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> prefabs = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(double time, Object obj)> delayedDestroy = new List<(double, Object)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;
        internal static bool inFixed;
        internal static string activeScene = "";
        internal static string pendingScene;
        internal static int frameCount;
        internal static double time, unscaledTime, fixedAccumulator;
        internal static float timeScale = 1f;

        /// <summary>
        /// Has no engine counterpart: it ends every coroutine, runs OnDestroy for scene roots and
        /// their children but not for prefabs, and empties every registry, so scenes, resources and
        /// axes must be registered again afterwards.
        /// </summary>
        internal static void Reset()
        {
            foreach (GameObject go in roots.ToArray())
            {
                CallOnDestroy(go);
                MarkDestroyed(go);
            }
            foreach (GameObject go in prefabs.ToArray())
            {
                MarkDestroyed(go);
            }
            foreach (Coroutine co in coroutines)
            {
                co.done = true;
            }
            roots.Clear();
            prefabs.Clear();
            components.Clear();
            scenes.Clear();
            resources.Clear();
            axes.Clear();
            pendingDestroy.Clear();
            delayedDestroy.Clear();
            coroutines.Clear();
            building = false;
            inFixed = false;
            activeScene = "";
            pendingScene = null;
            frameCount = 0;
            time = unscaledTime = fixedAccumulator = 0;
            timeScale = 1f;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.comps)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.go);
            }
        }

        internal static bool IsLive(GameObject go) => !go.destroyed && !go.transform.root.go.isAsset;

        static bool IsEnabled(Component c) => !(c is Behaviour b) || b.enabled;

        internal static void Invoke(Component c, MethodInfo m, object[] args = null)
        {
            try
            {
                // In the engine only Start and certain messages may be coroutines; here any
                // invoked callback that returns an IEnumerator, Awake or Update included, is
                // started as one.
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Awaken(Component c)
        {
            Callbacks cb = Callbacks.Of(c.GetType());
            if (!c.awoken)
            {
                c.awoken = true;
                if (cb.awake != null)
                {
                    Invoke(c, cb.awake);
                }
            }
            if (!c.enableCalled && !c.destroyed && IsEnabled(c) && c.go.activeInHierarchy)
            {
                c.enableCalled = true;
                if (cb.onEnable != null)
                {
                    Invoke(c, cb.onEnable);
                }
            }
        }

        internal static void SetEnabledState(Component c, bool on)
        {
            if (on == c.enableCalled)
            {
                return;
            }
            c.enableCalled = on;
            MethodInfo m = on ? Callbacks.Of(c.GetType()).onEnable : Callbacks.Of(c.GetType()).onDisable;
            if (m != null)
            {
                Invoke(c, m);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.comps.ToArray())
            {
                if (!c.destroyed && go.activeInHierarchy)
                {
                    Awaken(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Activate(child.go);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.comps.ToArray())
            {
                if (c.enableCalled)
                {
                    SetEnabledState(c, false);
                }
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.go.activeSelf)
                {
                    Deactivate(child.go);
                }
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            if (delay > 0f)
            {
                delayedDestroy.Add((time + delay, obj));
            }
            else if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
            components.RemoveAll(c => c.destroyed);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (IsLive(go) && go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                CallOnDestroy(go);
                Transform t = go.transform;
                if (t.parentT != null)
                {
                    t.parentT.children.Remove(t);
                    t.parentT = null;
                }
                roots.Remove(go);
                prefabs.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c.enableCalled)
                {
                    SetEnabledState(c, false);
                }
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                }
                if (c.awoken && Callbacks.Of(c.GetType()).onDestroy != null)
                {
                    Invoke(c, Callbacks.Of(c.GetType()).onDestroy);
                }
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.comps.ToArray())
            {
                MethodInfo m = Callbacks.Of(c.GetType()).onDestroy;
                if (c.awoken && !c.destroyed && m != null)
                {
                    Invoke(c, m);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                CallOnDestroy(child.go);
            }
        }

        internal static void RunFrame()
        {
            frameCount++;
            unscaledTime += FrameLength;
            time += FrameLength * timeScale;
            RunStarts();
            fixedAccumulator += FrameLength * timeScale;
            while (fixedAccumulator >= FixedStep - 1e-7)
            {
                fixedAccumulator -= FixedStep;
                inFixed = true;
                try
                {
                    CallAll(cb => cb.fixedUpdate);
                }
                finally
                {
                    inFixed = false;
                }
            }
            RunStarts();
            CallAll(cb => cb.update);
            ResumeCoroutines(false);
            CallAll(cb => cb.lateUpdate);
            Camera.PreRenderAll();
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            ResumeCoroutines(true);
            foreach ((double when, Object obj) in delayedDestroy.ToArray())
            {
                if (when <= time + 1e-6)
                {
                    delayedDestroy.Remove((when, obj));
                    Destroy(obj, 0f);
                }
            }
            FlushDestroys();
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadNow(next);
            }
        }

        static void LoadNow(string sceneName)
        {
            foreach (GameObject go in roots.ToArray())
            {
                if (!go.dontDestroy)
                {
                    Destroy(go, 0f);
                }
            }
            FlushDestroys();
            activeScene = sceneName;
            building = true;
            try
            {
                // A scene here is whatever the delegate registered under its name creates; nothing
                // is read from scene assets.
                scenes[sceneName]();
            }
            finally
            {
                building = false;
            }
            for (int i = 0; i < components.Count; i++)
            {
                Component c = components[i];
                if (!c.awoken && !c.destroyed && IsLive(c.go) && c.go.activeInHierarchy)
                {
                    Awaken(c);
                }
            }
            FlushDestroys();
        }

        static void RunStarts()
        {
            for (int i = 0; i < components.Count; i++)
            {
                Component c = components[i];
                if (c.awoken && !c.started && !c.destroyed && IsEnabled(c) && c.go.activeInHierarchy && IsLive(c.go))
                {
                    c.started = true;
                    MethodInfo m = Callbacks.Of(c.GetType()).start;
                    if (m != null)
                    {
                        Invoke(c, m);
                    }
                }
            }
        }

        static void CallAll(Func<Callbacks, MethodInfo> pick)
        {
            int count = components.Count;
            for (int i = 0; i < count; i++)
            {
                Component c = components[i];
                if (!c.started || c.destroyed)
                {
                    continue;
                }
                MethodInfo m = pick(Callbacks.Of(c.GetType()));
                if (m != null && IsEnabled(c) && c.go.activeInHierarchy)
                {
                    Invoke(c, m);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner)
                {
                    co.done = true;
                }
            }
        }

        static void Step(Coroutine co)
        {
            if (co.done)
            {
                return;
            }
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more || co.done)
            {
                co.done = true;
                foreach (Coroutine waiter in co.waiters)
                {
                    Step(waiter);
                }
                co.waiters.Clear();
                return;
            }
            object y = co.routine.Current;
            co.wait = Coroutine.Wait.Frame;
            co.wakeFrame = frameCount + 1;
            switch (y)
            {
                case WaitForSeconds w:
                    co.wait = Coroutine.Wait.Scaled;
                    co.wakeTime = time + w.seconds;
                    break;
                case WaitForSecondsRealtime w:
                    co.wait = Coroutine.Wait.Realtime;
                    co.wakeTime = unscaledTime + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.wait = Coroutine.Wait.EndOfFrame;
                    break;
                case Coroutine child when !child.done:
                    co.wait = Coroutine.Wait.Child;
                    child.waiters.Add(co);
                    break;
                case IEnumerator nested:
                    Coroutine inner = StartCoroutine(co.owner, nested);
                    if (!inner.done && !co.done)
                    {
                        co.wait = Coroutine.Wait.Child;
                        inner.waiters.Add(co);
                    }
                    break;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                bool due = co.wait switch
                {
                    Coroutine.Wait.EndOfFrame => endOfFrame,
                    Coroutine.Wait.Frame => !endOfFrame && frameCount >= co.wakeFrame,
                    Coroutine.Wait.Scaled => !endOfFrame && frameCount >= co.wakeFrame && time + 1e-6 >= co.wakeTime,
                    Coroutine.Wait.Realtime => !endOfFrame && frameCount >= co.wakeFrame && unscaledTime + 1e-6 >= co.wakeTime,
                    _ => false,
                };
                if (due)
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void LoadSceneLater(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName))
            {
                // The engine logs an error and loads nothing for an unknown scene; this throws at
                // the call instead.
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
            }
            pendingScene = sceneName;
        }
    }

    public static class Time
    {
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : Engine.FrameLength * Engine.timeScale;
        /// <summary>
        /// Fixed at 0.02 with no setter, while the engine's fixedDeltaTime can be assigned.
        /// </summary>
        public static float fixedDeltaTime => Engine.FixedStep;
        public static float unscaledDeltaTime => Engine.FrameLength;
        /// <summary>
        /// Always the frame's scaled time, also inside FixedUpdate, where the engine returns
        /// fixedTime instead.
        /// </summary>
        public static float time => (float)Engine.time;
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;

        public static float timeScale
        {
            get => Engine.timeScale;
            set => Engine.timeScale = Math.Max(0f, value);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            Frame,
            Scaled,
            Realtime,
            EndOfFrame,
            Child,
        }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        internal Wait wait;
        internal int wakeFrame;
        internal double wakeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadSceneLater(sceneName);
    }
}
