// Stand-in for the Unity engine's player loop, written for this project: the host (the example or
// a test) builds scenes and prefabs from GameObjects, registers them by name and runs the loop for
// a span of game time. Messages (Awake, Start, Update, ...) go by name, private methods included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<GameObject> pendingWake = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<(Object obj, double when)> destroys = new List<(Object, double)>();
        static readonly List<(MonoBehaviour mb, string method, double when)> invokes = new List<(MonoBehaviour, string, double)>();
        static List<Action> posted = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int buildDepth;
        static bool inFrame;
        static string pendingScene;
        internal static double clock;
        internal static int frame;

        /// <summary>Exceptions thrown by scripts; the loop logs them and goes on, as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static string ActiveScene { get; private set; } = "";

        public static void Reset()
        {
            foreach (GameObject go in all) go.destroyed = true;
            foreach (GameObject go in prefabs.Values) go.destroyed = true;
            all.Clear(); pendingWake.Clear(); scenes.Clear(); prefabs.Clear();
            destroys.Clear(); invokes.Clear(); posted.Clear(); Errors.Clear();
            buildDepth = 0; inFrame = false; pendingScene = null; clock = 0; frame = 0; ActiveScene = "";
            Physics.Reset();
            Input.Reset();
            CnControls.CnInputManager.Reset();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Objects made inside build wake (Awake, OnEnable) after it returns, like a loaded scene.</summary>
        public static void Build(Action build) => Build<object>(() => { build(); return null; });
        public static T Build<T>(Func<T> build)
        {
            buildDepth++;
            try { return build(); }
            finally
            {
                // Wakes wait for the outermost Build to end, so an object made by Instantiate
                // inside an outer Build gets Awake and OnEnable only then, not before Instantiate
                // returns as in Unity.
                if (--buildDepth == 0)
                {
                    List<GameObject> wake = pendingWake.ToList();
                    pendingWake.Clear();
                    foreach (GameObject go in wake)
                        if (!go.isPrefab && go.activeInHierarchy) WakeComponents(go);
                }
            }
        }

        /// <summary>Takes a GameObject made inside Build out of the scene and keeps it, by name, as a prefab.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.prefabRoot = true;
            prefabs[go.name] = go;
            return go;
        }
        public static GameObject FindPrefab(string name) => prefabs.TryGetValue(name, out GameObject p) ? p : null;

        public static GameObject Instantiate(GameObject original, Vector3 pos, Quaternion rot, Action<GameObject> beforeAwake) =>
            Cloner.CloneObject(original, pos, rot, null, beforeAwake);

        /// <summary>Runs the action at the start of the next frame.</summary>
        public static void Post(Action a) => posted.Add(a);

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            inFrame = true;
            frame++;
            clock += FrameTime;
            List<Action> now = posted;
            posted = new List<Action>();
            foreach (Action a in now) Guard(a);

            foreach (MonoBehaviour mb in Behaviours()) StartIfNeeded(mb);
            // FixedUpdate runs exactly once per frame here; Unity runs it as many times as whole
            // fixed steps fit into the elapsed time, possibly zero.
            foreach (MonoBehaviour mb in Behaviours()) if (Alive(mb)) Call(mb, "FixedUpdate");
            Physics.Step(FrameTime);
            foreach (MonoBehaviour mb in Behaviours()) { StartIfNeeded(mb); if (Alive(mb)) Call(mb, "Update"); }
            // Only enabled behaviours are listed, so a disabled component's coroutines pause until
            // it is enabled again; in Unity they keep running while just the component is
            // disabled.
            foreach (MonoBehaviour mb in Behaviours())
                foreach (Coroutine co in mb.coroutines.ToList())
                    if (Ready(co)) Advance(co);
            foreach (var inv in invokes.Where(i => i.when <= clock + 1e-4).ToList())
            {
                invokes.Remove(inv);
                if (!inv.mb.destroyed) Call(inv.mb, inv.method);
            }
            foreach (var d in destroys.Where(d => d.when <= clock + 1e-4).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            all.RemoveAll(g => g.destroyed);
            inFrame = false;
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
        }

        public static void LoadScene(string name)
        {
            if (inFrame) { pendingScene = name; return; }
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
                DestroyNow(go);
            ActiveScene = name;
            Build(build);
        }

        internal static IEnumerable<GameObject> LiveObjects() => all.Where(g => !g.destroyed && !g.isPrefab).ToList();

        static List<MonoBehaviour> Behaviours() =>
            LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(mb => mb.awoken && mb.enabled && !mb.destroyed).ToList();

        static bool Alive(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void StartIfNeeded(MonoBehaviour mb)
        {
            if (mb.started || !Alive(mb)) return;
            mb.started = true;
            Call(mb, "Start");
        }

        internal static void Register(GameObject go)
        {
            all.Add(go);
            if (buildDepth > 0) pendingWake.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (buildDepth > 0 || go.isPrefab || !go.activeInHierarchy || !(c is MonoBehaviour mb)) return;
            Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        static void WakeComponents(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (go.activeInHierarchy && !mb.destroyed) Wake(mb);
        }

        internal static void Activate(GameObject go)
        {
            if (buildDepth > 0 || go.isPrefab) return;
            WakeComponents(go);
            foreach (Transform c in go.transform.children.ToList())
                if (c.gameObject.activeSelf && go.activeInHierarchy) Activate(c.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.isPrefab) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                mb.StopAllCoroutines();
                if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
            }
            foreach (Transform c in go.transform.children.ToList())
                if (c.gameObject.activeSelf) Deactivate(c.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, double when) => destroys.Add((obj, when));

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Transform t in go.transform.SelfAndDescendants().ToList())
                    foreach (Component c in t.gameObject.components.ToList())
                    {
                        if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                        c.destroyed = true;
                    }
                foreach (Transform t in go.transform.SelfAndDescendants().ToList()) t.gameObject.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, double when) => invokes.Add((mb, method, when));
        internal static void CancelInvokes(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method));

        static bool Ready(Coroutine co)
        {
            if (co.done) return false;
            switch (co.waitingOn)
            {
                case WaitForSeconds w: return clock + 1e-4 >= w.until;
                case Coroutine other: return other.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }

        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; break; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; break; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) w.until = clock + w.seconds;
                co.waitingOn = y;
                return;
            }
            co.owner.coroutines.Remove(co);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message by name, with the arguments when the method takes them.</summary>
        public static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return;
            object[] pass = m.GetParameters().Length == 0 ? null : args;
            object result = null;
            try { result = m.Invoke(mb, pass); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            // Any message returning an IEnumerator is started as a coroutine here, Update
            // included; Unity does this only for some messages such as Start.
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("[Unity stand-in] " + e);
        }
    }
}
