// Stand-in for the Unity player's core: the scene, the message calls found by reflection, the
// frame loop (Start, FixedUpdate and physics, Update, Invoke, coroutines, tweens, LateUpdate,
// end-of-frame destruction) and the settings that the host program gives (Resources folder,
// PlayerPrefs file). A host calls Frame(dt) once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static bool sLoadingAsset;
        internal static readonly List<GameObject> sRoots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> sInvokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> sPendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
        static float sFixedAccumulator;
        static readonly System.Collections.Concurrent.ConcurrentQueue<Action> sPosted = new System.Collections.Concurrent.ConcurrentQueue<Action>();

        /// <summary>Runs an action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) => sPosted.Enqueue(action);

        /// <summary>The Resources folder that Resources.Load reads.</summary>
        public static string ResourcesPath { get; set; } = "Resources";
        /// <summary>The file that keeps PlayerPrefs.</summary>
        public static string PrefsPath { get; set; } = "PlayerPrefs.prefs";
        /// <summary>Every Debug line and every sound or animation that plays, as the host shows it.</summary>
        public static event Action<string> OnLog;
        public static bool EchoLog { get; set; } = true;

        internal class Invocation { public MonoBehaviour target; public string method; public float at; public float repeat; }

        public static void Log(string line)
        {
            if (EchoLog) Console.WriteLine(line);
            OnLog?.Invoke(line);
        }

        public static IEnumerable<GameObject> Roots => sRoots.ToList();
        public static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>();
            for (int i = sRoots.Count - 1; i >= 0; i--) stack.Push(sRoots[i].transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.mChildren.Count - 1; i >= 0; i--) stack.Push(t.mChildren[i]);
            }
        }
        public static IEnumerable<Component> AllComponents() => AllObjects().ToList().SelectMany(g => g.mComponents.Where(c => !c.mDestroyed).ToList());

        public static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;
        public static bool PathMatches(GameObject g, string path)
        {
            if (path.StartsWith("/")) return PathOf(g) == path.Substring(1);
            var full = PathOf(g);
            return full == path || full.EndsWith("/" + path);
        }

        // ---- messages ----
        static MethodInfo Find(Type type, string method)
        {
            if (sMethods.TryGetValue((type, method), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                if (m != null) break;
            }
            return sMethods[(type, method)] = m;
        }

        public static object Send(MonoBehaviour target, string method, object arg = null)
        {
            var m = Find(target.GetType(), method);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static void Awake(MonoBehaviour b) { if (b.mAwoken) return; b.mAwoken = true; Send(b, "Awake"); }
        static void Enable(MonoBehaviour b) { if (b.mOnEnableCalled || !b.mEnabled || b.mDestroyed) return; b.mOnEnableCalled = true; Send(b, "OnEnable"); }
        static void Disable(MonoBehaviour b) { if (!b.mOnEnableCalled) return; b.mOnEnableCalled = false; Send(b, "OnDisable"); }

        // ---- components and activation ----
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform)) return go.transform;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(go.transform)) return go.transform;
                var old = go.transform;
                var rt = (Transform)Activator.CreateInstance(type, true);
                rt.gameObject = go;
                rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
                rt.mParent = old.mParent;
                if (old.mParent != null) old.mParent.mChildren[old.mParent.mChildren.IndexOf(old)] = rt;
                foreach (var c in old.mChildren) { c.mParent = rt; rt.mChildren.Add(c); }
                go.mComponents[go.mComponents.IndexOf(old)] = rt;
                go.transform = rt;
                return rt;
            }
            // What Unity's RequireComponent adds along: a graphic's RectTransform, a particle system's renderer.
            if (typeof(UI.Graphic).IsAssignableFrom(type)) AddComponent(go, typeof(RectTransform));
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.gameObject = go;
            go.mComponents.Add(comp);
            if (comp is ParticleSystem && go.GetComponent<Renderer>() == null) AddComponent(go, typeof(ParticleSystemRenderer));
            if (comp is MonoBehaviour mb)
            {
                sBehaviours.Add(mb);
                if (go.activeInHierarchy) { Awake(mb); Enable(mb); }
            }
            return comp;
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            Walk(go.transform, now, true);
        }

        /// <summary>Wakes or puts to sleep an object whose activity changed, and its active children.</summary>
        static void Walk(Transform t, bool active, bool root = false)
        {
            var go = t.gameObject;
            if (!root && !go.mActiveSelf) return;
            foreach (var b in go.mComponents.OfType<MonoBehaviour>().ToList())
            {
                if (b.mDestroyed) continue;
                if (active) { Awake(b); Enable(b); }
                else { Disable(b); b.StopAllCoroutines(); }
            }
            // A body leaves the simulation with its object, and comes back at rest.
            if (!active) foreach (var body in go.GetComponents<Rigidbody2D>()) body.velocity = Vector2.zero;
            foreach (var c in t.mChildren.ToList()) Walk(c, active);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.mEnabled) { Awake(mb); Enable(mb); } else Disable(mb);
        }

        // ---- instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                var go = (GameObject)Clone(comp.gameObject, parent, worldStays);
                return go.mComponents[comp.gameObject.mComponents.IndexOf(comp)];
            }
            if (!(original is GameObject src)) return original.CloneShallow();

            var map = new Dictionary<Object, Object>();
            sLoadingAsset = true;
            GameObject root;
            try { root = CloneTree(src, map); }
            finally { sLoadingAsset = false; }
            root.name = src.name + "(Clone)";
            foreach (var pair in map) if (pair.Value is Component c) Remap(c, map);
            foreach (var g in map.Values.OfType<GameObject>()) g.mIsAsset = false;
            sRoots.Add(root);
            if (parent != null)
            {
                root.mActiveSelf = false;   // attach quietly, then wake the whole tree once
                root.transform.SetParent(parent, worldStays);
                root.mActiveSelf = src.mActiveSelf;
            }
            if (root.activeInHierarchy) Walk(root.transform, true, true);
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.mActiveSelf = src.mActiveSelf;
            map[src] = go;
            go.mComponents.Clear();
            foreach (var c in src.mComponents)
            {
                if (c.mDestroyed) continue;
                Component copy;
                if (c is Transform t)
                {
                    copy = (Component)c.CloneShallow();
                    var ct = (Transform)copy;
                    typeof(Transform).GetField("mChildren", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ct, new List<Transform>());
                    ct.mParent = null;
                    go.transform = ct;
                }
                else copy = (Component)c.CloneShallow();
                copy.gameObject = go;
                copy.mDestroyed = false;
                if (copy is MonoBehaviour mb)
                {
                    mb.mAwoken = mb.mStarted = mb.mOnEnableCalled = false;
                    mb.mCoroutines = new List<Coroutine>();
                    sBehaviours.Add(mb);
                }
                (copy as IClonedComponent)?.OnCloned();
                go.mComponents.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.mChildren)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.mParent = go.transform;
                go.transform.mChildren.Add(cc.transform);
            }
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    // Every UnityEvent field of a copy becomes a new, empty event here, so
                    // listeners set up in the original are lost; Unity's Instantiate keeps the
                    // persistent listeners and drops only those added at runtime.
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object o && map.TryGetValue(o, out var n))
                        f.SetValue(c, n);
                    else if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) != null)
                        f.SetValue(c, Activator.CreateInstance(f.FieldType, true));
                }
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            sPendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                bool was = go.activeInHierarchy;
                if (go.transform.mParent != null) go.transform.mParent.mChildren.Remove(go.transform);
                else sRoots.Remove(go);
                DestroyTree(go.transform, was);
                go.transform.mParent = null;
            }
            else if (obj is Component c)
            {
                // A Transform takes its whole GameObject down with it here, unlike Unity, which
                // refuses to destroy a Transform and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.mComponents.Remove(c);
            }
            else obj.mDestroyed = true;
        }

        static void DestroyTree(Transform t, bool active)
        {
            active = active && t.gameObject.mActiveSelf;
            foreach (var c in t.mChildren.ToList()) DestroyTree(c, active);
            foreach (var c in t.gameObject.mComponents.ToList()) DestroyComponent(c, active);
            t.gameObject.mDestroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.mDestroyed) return;
            if (c is MonoBehaviour b)
            {
                if (active) Disable(b);
                b.StopAllCoroutines();
                if (b.mAwoken) Send(b, "OnDestroy");
                sBehaviours.Remove(b);
                sInvokes.RemoveAll(i => i.target == (object)b);
            }
            c.mDestroyed = true;
        }

        // ---- the frame ----
        static List<MonoBehaviour> Live() => sBehaviours.Where(b => !b.mDestroyed && b.mStarted && b.isActiveAndEnabled).ToList();
        static void Call(string method) { foreach (var b in Live()) if (!b.mDestroyed && b.isActiveAndEnabled) Send(b, method); }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                var todo = sBehaviours.Where(b => !b.mDestroyed && b.mAwoken && !b.mStarted && b.isActiveAndEnabled).ToList();
                if (todo.Count == 0) return;
                foreach (var b in todo) { if (b.mStarted || b.mDestroyed) continue; b.mStarted = true; Send(b, "Start"); }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var b in sBehaviours.Where(b => b.mCoroutines.Count > 0).ToList())
                foreach (var c in b.mCoroutines.ToList())
                    if (!b.mDestroyed && c.Ready(endOfFrame)) c.Step();
        }

        static void RunInvokes()
        {
            var due = sInvokes.Where(i => Time.time >= i.at).OrderBy(i => i.at).ToList();
            foreach (var i in due)
            {
                if (!sInvokes.Remove(i)) continue;
                if (i.target.mDestroyed) continue;
                if (i.repeat > 0) { i.at += i.repeat; sInvokes.Add(i); }
                if (Find(i.target.GetType(), i.method) == null)
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else Send(i.target, i.method);
            }
        }

        static void RunDestroys()
        {
            var due = sPendingDestroy.Where(p => Time.time >= p.Value).ToList();
            foreach (var p in due) { sPendingDestroy.Remove(p); DestroyNow(p.Key); }
        }

        /// <summary>Plays one frame of dt seconds.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            while (sPosted.TryDequeue(out var posted))
                try { posted(); } catch (Exception e) { Debug.LogException(e); }
            RunStarts();
            sFixedAccumulator += dt;
            // Every fixed step that the accumulated time holds runs, with no cap, so one long
            // frame can run many FixedUpdate calls; Unity limits this catch-up with
            // Time.maximumDeltaTime.
            while (sFixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                sFixedAccumulator -= Time.fixedDeltaTime;
                Time.sInFixed = true;
                try
                {
                    Call("FixedUpdate");
                    Physics2D.Simulate(Time.fixedDeltaTime);
                }
                finally { Time.sInFixed = false; }
            }
            Call("Update");
            RunInvokes();
            RunCoroutines(false);
            DG.Tweening.DOTween.Step(dt);
            Call("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationQuit to every behaviour, as the player does when it closes.</summary>
        public static void Quit() { foreach (var b in sBehaviours.ToList()) if (!b.mDestroyed) Send(b, "OnApplicationQuit"); }

        /// <summary>Clears the whole scene, as loading a new empty scene would.</summary>
        public static void Reset()
        {
            foreach (var g in sRoots.ToList()) DestroyNow(g);
            sInvokes.Clear();
            sPendingDestroy.Clear();
            DG.Tweening.DOTween.KillAll();
            Input.Reset();
        }
    }

    /// <summary>An engine component that must not share state with the one it was copied from.</summary>
    internal interface IClonedComponent { void OnCloned(); }
}
