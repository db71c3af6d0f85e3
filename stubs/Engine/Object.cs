// Stand-in for UnityEngine's object model: Object (with Unity's "destroyed equals null"),
// GameObject, Component, Behaviour, Transform and RectTransform. Objects live in one scene that
// EngineHost plays; assets loaded by Resources are kept outside it until they are instantiated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects compare equal to null once destroyed, and each GameObject owns its Transform and
    /// component list. Transform keeps a parent and a child list, from which world position,
    /// rotation and scale are composed. Creation, cloning, destruction and activation changes are
    /// handed to EngineHost, and objects built while EngineHost.sLoadingAsset is set stay out of
    /// its root list.
    /// </summary>
    [Flags] public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        static int sNextId;
        readonly int mId = ++sNextId;
        string mName;
        internal bool mDestroyed;

        public virtual string name { get => mName ?? ""; set => mName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => mId;

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.mDestroyed, bn = ReferenceEquals(b, null) || b.mDestroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.mDestroyed;
        public override bool Equals(object o) => o is Object u ? this == u : (o == null && mDestroyed);
        public override int GetHashCode() => mId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)EngineHost.Clone(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = (T)EngineHost.Clone(original, null, false);
            var t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var clone = (T)EngineHost.Clone(original, parent, false);
            var t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static Object Instantiate(Object original) => EngineHost.Clone(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => EngineHost.Clone(original, parent, false);

        public static void Destroy(Object obj) => EngineHost.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => EngineHost.Destroy(obj, t);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so assets are destroyed too, whereas
        /// Unity refuses to destroy an asset unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => EngineHost.DestroyNow(obj);
        /// <summary>
        /// Empty in this stub, so the call has no effect, whereas Unity keeps the object alive
        /// across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }
        public static T FindObjectOfType<T>() where T : Object => EngineHost.AllComponents().OfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.AllComponents().OfType<T>().ToArray();

        internal Object CloneShallow() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mIsAsset;
        public Transform transform { get; internal set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, whereas Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            mIsAsset = EngineHost.sLoadingAsset;
            transform = new Transform();
            transform.gameObject = this;
            mComponents.Add(transform);
            if (!mIsAsset) EngineHost.sRoots.Add(this);
            foreach (var c in components) AddComponent(c);
        }

        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => !mIsAsset && !mDestroyed && mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool isStatic { get; set; }
        /// <summary>
        /// Always the default Scene in this stub, unlike Unity, which returns the scene the object
        /// belongs to.
        /// </summary>
        public SceneManagement.Scene scene => default;

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => EngineHost.AddComponent(this, type);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => mComponents.FirstOrDefault(c => !c.mDestroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => mComponents.Where(c => !c.mDestroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => mComponents.Where(c => !c.mDestroyed && type.IsInstanceOfType(c)).ToArray();
        public Component GetComponent(string type) => mComponents.FirstOrDefault(c => !c.mDestroyed && c.GetType().Name == type);
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public bool CompareTag(string t) => tag == t;

        public static GameObject Find(string path)
        {
            foreach (var g in EngineHost.AllObjects())
                if (g.activeInHierarchy && EngineHost.PathMatches(g, path)) return g;
            return null;
        }
        public static GameObject FindWithTag(string tag) => EngineHost.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }



    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject?.name ?? base.name; set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public Component[] GetComponents(Type t) => gameObject.GetComponents(t);
        public Component GetComponent(string t) => gameObject.GetComponent(t);
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public bool CompareTag(string t) => gameObject.tag == t;
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        public bool enabled
        {
            get => mEnabled;
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                EngineHost.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => mEnabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => mParent; set => SetParent(value, true); }
        public Transform root => mParent == null ? this : mParent.root;
        public int childCount => mChildren.Count;
        public Transform GetChild(int i) => mChildren[i];
        public IEnumerator GetEnumerator() => mChildren.ToList().GetEnumerator();
        public int GetSiblingIndex() => mParent?.mChildren.IndexOf(this) ?? 0;
        public void SetSiblingIndex(int i) { if (mParent == null) return; mParent.mChildren.Remove(this); mParent.mChildren.Insert(Mathf.Clamp(i, 0, mParent.mChildren.Count), this); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public Vector3 position
        {
            get => mParent == null ? localPosition : mParent.TransformPoint(localPosition);
            set => localPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => mParent == null ? localRotation : mParent.rotation * localRotation;
            set => localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return mParent == null ? v : mParent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var v = mParent == null ? w : mParent.InverseTransformPoint(w);
            return Vector3.Scale(Inv(localScale), Quaternion.Inverse(localRotation) * (v - localPosition));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        static Vector3 Inv(Vector3 s) => new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);

        public void Translate(Vector3 d) => position += rotation * d;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
        public void Rotate(Vector3 e) => Rotate(e.x, e.y, e.z);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == mParent) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            mParent?.mChildren.Remove(this);
            if (mParent == null) EngineHost.sRoots.Remove(gameObject);
            mParent = p;
            if (p != null) p.mChildren.Add(this);
            else if (!gameObject.mIsAsset) EngineHost.sRoots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                localScale = p == null ? scale : Vector3.Scale(scale, Inv(p.lossyScale));
            }
            EngineHost.ActiveChanged(gameObject, was);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.mChildren.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public new T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, List<T> list, bool inactive)
        {
            if (!inactive && !t.gameObject.activeSelf) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (var c in t.mChildren) Collect(c, list, inactive);
        }
        public new T GetComponentInParent<T>()
        {
            for (var t = this; t != null; t = t.mParent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// offsetMin and offsetMax are stored on their own in this stub, whereas in Unity they are
        /// derived from, and write back to, anchoredPosition, sizeDelta and the anchors.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        /// <summary>
        /// Built from sizeDelta and pivot only, so a 100 by 100 sizeDelta with a centered pivot
        /// gives (-50, -50, 100, 100) whatever the anchors. This matches Unity only when anchorMin
        /// equals anchorMax; with spread anchors Unity also adds the parent's size times the anchor
        /// span.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
