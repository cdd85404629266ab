// Stand-in for Unity's GameObject: components, activation with lifecycle calls, AddComponent with RequireComponent, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps components in a list that starts with the Transform, calls Engine.Refresh on creation
    /// and activation changes, and skips destroyed components in every lookup.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal static GameObject constructing;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf0 = true, live, dontDestroy, isPrefab;
        Transform tr;

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            isPrefab = Engine.prefab > 0;
            tr = (Transform)Create(rect ? typeof(RectTransform) : typeof(Transform));
            this.components.Add(tr);
            Engine.objects.Add(this);
            Engine.Refresh(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, which throws for an undefined tag.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeSelf0;
        public bool activeInHierarchy => activeSelf0 && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy);
        internal bool ShouldBeLive => !isPrefab && !destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (activeSelf0 == value) return;
            activeSelf0 = value;
            Engine.Refresh(this);
        }

        internal Component Create(Type t)
        {
            var prev = constructing;
            constructing = this;
            try { return (Component)Activator.CreateInstance(t, true); }
            finally { constructing = prev; }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) ReplaceTransform();
                return tr;
            }
            // Only the first type of each RequireComponent (m_Type0) is added here; Unity adds
            // every type the attribute names, up to three.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = Create(type);
            components.Add(c);
            if (c is Behaviour b && live && !Engine.Suspended) b.Activate();
            return c;
        }

        void ReplaceTransform()
        {
            var old = tr;
            tr = (Transform)Create(typeof(RectTransform));
            old.CopyTo(tr);
            tr.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = tr;
            foreach (var ch in old.children) { ch.parentT = tr; tr.children.Add(ch); }
            old.children.Clear();
            components[0] = tr;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (!c.destroyed && c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (!c.destroyed && c is T t) list.Add(t);
            foreach (var ch in go.tr.children) Collect(ch.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = tr; t != null; t = t.parentT)
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.GetComponent<T>();
                    if (c != null) return c;
                }
            return default;
        }

        /// <summary>
        /// The options argument is ignored here, unlike Unity, where RequireReceiver reports an
        /// error when no component has the method.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray())
                if (!c.destroyed) Engine.Message(c, methodName, value);
        }
    }
}
