// Stand-in for Unity's player loop (scenes, lifecycle messages, coroutines, end-of-frame destroys) with the host API, plus Time, Input, Screen, Cursor and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameDelta = 0.02f;
        public static event Action LateFrame;
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<MonoBehaviour> behaviours = new();
        internal static readonly List<Coroutine> coroutines = new();
        static readonly List<Object> doomed = new();
        static readonly List<(string name, Action build)> scenes = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        static readonly object gate = new();
        internal static int building, inFlight, frame;
        internal static double time;
        internal static Scene active = new Scene("");
        static int? pendingScene;

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static int Pending => Volatile.Read(ref inFlight) + (pendingScene != null ? 1 : 0)
            + coroutines.Count(c => c.wait is WaitForSeconds || c.wait is AsyncOperation);

        public static void Frame()
        {
            frame++;
            time += FrameDelta;
            Input.Begin();
            foreach (var b in behaviours.ToArray())
            {
                if (b.isOn && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // Frame sends only Start and Update to behaviours; unlike Unity, no FixedUpdate or
            // LateUpdate is ever called.
            foreach (var b in behaviours.ToArray())
            {
                if (b.isOn && b.started) Call(b, "Update");
            }
            foreach (var c in coroutines.ToArray())
            {
                if (!c.done && c.last < frame && Ready(c)) Step(c);
            }
            foreach (Action a in LateFrame?.GetInvocationList() ?? Array.Empty<Delegate>()) Guard(a);
            while (doomed.Count > 0)
            {
                var d = doomed.ToArray();
                doomed.Clear();
                foreach (var o in d) DestroyNow(o);
            }
            Sweep();
            if (pendingScene is int s)
            {
                pendingScene = null;
                Load(s);
            }
            Input.End();
        }

        public static int Wait(int cap = 3000)
        {
            int n = 0, calm = 0;
            while (n < cap && calm < 10)
            {
                lock (gate)
                {
                    if (inFlight > 0) Monitor.Wait(gate, 50);
                }
                Frame();
                n++;
                calm = Pending == 0 ? calm + 1 : 0;
            }
            return n;
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parentT == null && !g.destroyed) DestroyNow(g);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            doomed.Clear();
            scenes.Clear();
            pendingScene = null;
            active = new Scene("");
            time = 0;
            frame = 0;
            Input.Reset();
            Screen.SetResolution(1920, 1080, false);
        }

        public static List<GameObject> Roots() => objects.Where(g => g.transform.parentT == null && !g.asset && !g.destroyed).ToList();

        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        internal static void QueueScene(int index, string label)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = index;
        }

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        static void Load(int index)
        {
            foreach (var g in objects.ToArray())
            {
                if (g.transform.parentT == null && !g.asset && !g.kept && !g.destroyed) DestroyNow(g);
            }
            Sweep();
            active = new Scene(scenes[index].name);
            building++;
            try
            {
                scenes[index].build();
            }
            finally
            {
                building--;
            }
            foreach (var g in objects.ToArray()) WakeObject(g);
            SceneManager.Raise(active);
        }

        internal static bool CanWake(GameObject g) => building == 0 && !g.asset && !g.destroyed && g.activeInHierarchy;

        internal static void WakeObject(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c is MonoBehaviour b && CanWake(g)) Activate(b);
            }
        }

        internal static void Activate(MonoBehaviour b)
        {
            if (!b.awake)
            {
                b.awake = true;
                Call(b, "Awake");
            }
            if (!b.destroyed && b.enabledSelf && !b.isOn && b.gameObject.activeInHierarchy)
            {
                b.isOn = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour b)
        {
            if (!b.isOn) return;
            b.isOn = false;
            Call(b, "OnDisable");
        }

        // Called when an object's activeInHierarchy changed: wakes or sends OnDisable through its subtree.
        internal static void Propagate(GameObject go, bool on)
        {
            foreach (var g in go.Subtree())
            {
                if (on)
                {
                    WakeObject(g);
                    continue;
                }
                foreach (var c in g.components.ToArray())
                {
                    if (c is MonoBehaviour b)
                    {
                        Deactivate(b);
                        StopAll(b);
                    }
                }
            }
        }

        internal static void Doom(Object o) => doomed.Add(o);

        static void DestroyNow(Object o)
        {
            if (!o) return;
            // A Transform passed here on its own falls through every branch and is silently
            // ignored, where Unity logs an error that the transform component can't be destroyed.
            if (o is GameObject go)
            {
                var all = go.Subtree();
                foreach (var g in all) foreach (var c in g.components.ToArray()) Kill(c);
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                foreach (var g in all) g.destroyed = true;
            }
            else if (o is Component c && !(c is Transform))
            {
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Deactivate(b);
                if (b.awake) Call(b, "OnDestroy");
                StopAll(b);
            }
            c.destroyed = true;
        }

        static void Sweep()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            return methods[(type, name)] = m;
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            var m = Method(b.GetType(), name);
            if (m == null) return;
            try
            {
                if (m.Invoke(b, null) is IEnumerator e) b.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static bool Ready(Coroutine c) => c.wait switch
        {
            WaitForSeconds => time >= c.until - 1e-6,
            Coroutine o => o.done,
            AsyncOperation op => op.isDone,
            _ => true
        };

        // Runs a coroutine until its next yield; a yielded IEnumerator runs inline as a sub-coroutine.
        internal static void Step(Coroutine c)
        {
            c.last = frame;
            while (true)
            {
                if (c.stack.Count == 0)
                {
                    Stop(c);
                    return;
                }
                var top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(c);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator sub)
                {
                    c.stack.Push(sub);
                    continue;
                }
                c.wait = top.Current;
                if (c.wait is WaitForSeconds w) c.until = time + w.seconds;
                return;
            }
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopAll(MonoBehaviour b)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)b).ToList()) Stop(c);
        }

        internal static void RequestDone()
        {
            Interlocked.Decrement(ref inFlight);
            lock (gate) Monitor.PulseAll(gate);
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is always the fixed Engine.FrameDelta, 0.02 by default, unlike Unity's deltaTime,
        /// which follows each frame's real duration.
        /// </summary>
        public static float deltaTime => Engine.FrameDelta;
    }

    public static class Input
    {
        static readonly HashSet<string> queued = new(), keys = new();
        static readonly bool[] want = new bool[3], held = new bool[3], down = new bool[3], up = new bool[3];
        public static Vector3 mousePosition;

        public static void Press(string key) => queued.Add(key);
        public static void SetMouse(int button, bool isHeld) => want[button] = isHeld;
        /// <summary>
        /// A key given to Press is seen only during the next Frame, because End clears keys;
        /// Unity's GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(string name) => keys.Contains(name);
        public static bool GetKeyDown(string name) => keys.Contains(name);
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];

        internal static void Begin()
        {
            keys.UnionWith(queued);
            queued.Clear();
            for (int i = 0; i < 3; i++)
            {
                down[i] = want[i] && !held[i];
                up[i] = !want[i] && held[i];
                held[i] = want[i];
            }
        }

        internal static void End()
        {
            keys.Clear();
            Array.Clear(down);
            Array.Clear(up);
        }

        internal static void Reset()
        {
            queued.Clear();
            End();
            Array.Clear(want);
            Array.Clear(held);
            mousePosition = default;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// The fullscreen argument is ignored here, whereas Unity also switches the fullscreen
        /// mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Debug
    {
        public static bool quiet;
        static string Text(object m) => m?.ToString() ?? "Null";
        public static void Log(object message) { if (!quiet) Console.WriteLine(Text(message)); }
        public static void LogWarning(object message) { if (!quiet) Console.WriteLine("Warning: " + Text(message)); }
        public static void LogError(object message) { if (!quiet) Console.WriteLine("Error: " + Text(message)); }
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
