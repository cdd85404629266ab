// Stand-in for Unity's player loop: frames, lifecycle calls, coroutines, Invoke, deferred Destroy, scene loading and prefabs (host API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int loading, prefab, cloning;
        internal static bool Suspended => loading > 0 || cloning > 0;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static bool inFrame;
        internal static bool sceneLoadPending;
        internal static event Action Resetting;

        public static Action SceneBuilder;

        public static void Frame(float deltaTime)
        {
            if (inFrame) throw new InvalidOperationException("Engine.Frame is not re-entrant.");
            inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                Input.BeginFrame();
                // Each frame here calls only Start, Update and LateUpdate on scripts; Unity's
                // player loop also runs FixedUpdate with physics, and OnGUI.
                foreach (var b in Behaviours())
                    if (b.running && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
                foreach (var b in Behaviours()) if (b.running && b.started) Call(b, "Update");
                RunCoroutines(false);
                RunInvokes();
                foreach (var b in Behaviours()) if (b.running && b.started) Call(b, "LateUpdate");
                RunCoroutines(true);
                ProcessDestroys();
                Input.EndFrame();
            }
            finally { inFrame = false; }
            if (sceneLoadPending)
            {
                sceneLoadPending = false;
                LoadScene(SceneBuilder ?? (() => { }));
            }
        }

        public static void LoadScene(Action build)
        {
            foreach (var go in RootObjects()) if (!go.dontDestroy) DestroyNow(go);
            loading++;
            try { build(); }
            finally { loading--; }
            foreach (var go in objects.ToArray()) RefreshOne(go);
        }

        public static GameObject CreatePrefab(string name, Action<GameObject> build)
        {
            prefab++;
            try
            {
                var root = new GameObject(name);
                build?.Invoke(root);
                return root;
            }
            finally { prefab--; }
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parentT == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            sceneLoadPending = false;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Screen.width = 1080;
            Screen.height = 1920;
            AndroidJavaClass.Calls.Clear();
            Advertisements.Advertisement.NextResult = Advertisements.ShowResult.Finished;
            Resetting?.Invoke();
        }

        public static IEnumerable<GameObject> RootObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in objects) if (!go.isPrefab && !go.destroyed && go.transform.parentT == null) list.Add(go);
            return list;
        }

        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.ShouldBeLive) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in objects.ToArray())
                if (go.live) foreach (var c in go.components.ToArray()) if (c is Behaviour b) list.Add(b);
            return list;
        }

        // Brings lifecycle state of go and its subtree in line with its activation.
        internal static void Refresh(GameObject go)
        {
            if (Suspended) return;
            RefreshOne(go);
            foreach (var ch in go.transform.children.ToArray()) Refresh(ch.gameObject);
        }

        static void RefreshOne(GameObject go)
        {
            if (go.destroyed) return;
            bool want = go.ShouldBeLive, was = go.live;
            go.live = want;
            if (want)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (!go.live) break;
                    if (c is Behaviour b && !b.destroyed) b.Activate();
                }
            }
            else if (was)
            {
                foreach (var c in go.components.ToArray()) if (c is Behaviour b) b.Deactivate();
                StopCoroutines(c => c.owner.gameObject == go);
            }
        }

        // ---- script calls ----
        static MethodInfo Find(Type type, string name, bool allowArg)
        {
            if (methods.TryGetValue((type, name, allowArg), out var mi)) return mi;
            for (var t = type; t != null && t != typeof(Object) && mi == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= (allowArg ? 1 : 0)) { mi = m; break; }
            return methods[(type, name, allowArg)] = mi;
        }

        internal static void Call(Component target, string method) => Invoke(target, Find(target.GetType(), method, false), null);

        internal static void Message(Component target, string method, object value)
        {
            var mi = Find(target.GetType(), method, true);
            if (mi != null) Invoke(target, mi, mi.GetParameters().Length == 1 ? new[] { value } : null);
        }

        static void Invoke(Component target, MethodInfo mi, object[] args)
        {
            if (mi == null) return;
            try
            {
                var r = mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                // Here any script method the engine calls, Awake, Update, LateUpdate and OnEnable
                // included, is started as a coroutine when it returns an IEnumerator; Unity does
                // this only for Start and some event messages, and reports an error for Awake,
                // Update or LateUpdate written as coroutines.
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception ex) { Debug.LogException(ex, target); }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var c in coroutines) if (match(c)) c.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready(endOfFrame)) c.Step();
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));
        internal static void CancelInvokes(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.time > Time.time || !invokes.Remove(inv)) continue;
                if (!inv.owner.destroyed) Call(inv.owner, inv.method);
            }
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add((obj, delay > 0 ? Time.time + delay : float.NegativeInfinity));

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = destroyQueue.FindAll(d => d.time <= Time.time);
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(d => d.time <= Time.time);
                foreach (var d in due) if (!d.obj.destroyed) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Flatten(go, tree);
                foreach (var g in tree)
                {
                    if (!g.live) continue;
                    g.live = false;
                    foreach (var c in g.components.ToArray()) if (c is Behaviour b) b.Deactivate();
                }
                foreach (var g in tree) foreach (var c in g.components.ToArray()) DestroyComponent(c);
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.Attach(null);
            }
            else if (obj is Component comp)
            {
                if (comp is Behaviour b) b.Deactivate();
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void Flatten(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var ch in go.transform.children) Flatten(ch.gameObject, list);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(co => co.owner == mb);
                CancelInvokes(mb, null);
            }
            if (c is Behaviour b && b.awoken && !c.destroyed) Call(b, "OnDestroy");
            c.destroyed = true;
        }
    }
}
