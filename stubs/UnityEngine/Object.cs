// Stand-in for Unity's Object: fake null, Instantiate (tree clone with reference remapping), Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    /// <summary>
    /// Gives objects Unity's fake-null behaviour through destroyed, and implements Instantiate by
    /// cloning a GameObject tree, mapping each source object to its copy, then copying fields so
    /// references inside the tree point at the copies while references outside it are kept.
    /// </summary>
    public class Object
    {
        static int lastId;
        int id = System.Threading.Interlocked.Increment(ref lastId);
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public override int GetHashCode() => id;
        public override bool Equals(object other) => (other == null || other is Object) && this == (other as Object);
        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            if (a is null && b is null) return true;
            if (b is null) return !Alive(a);
            if (a is null) return !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f) { if (Alive(obj)) Engine.QueueDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the hierarchy, unlike Unity, which only accepts root GameObjects
            // and warns for a child.
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.LiveObjects(type)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Engine.LiveObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        public static Object Instantiate(Object original) => Clone(original, null, false, null, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, default);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion rot)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // A plain Object is copied shallowly with MemberwiseClone, so reference fields are
                // shared, unlike Unity, which copies serialized data into the new instance.
                var copy = (Object)original.MemberwiseClone();
                copy.id = System.Threading.Interlocked.Increment(ref lastId);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root;
            Engine.cloning++;
            try
            {
                root = CloneTree(srcGo, map, pairs);
                foreach (var (from, to) in pairs) CopyFields(from, to, map);
                root.name = srcGo.name + "(Clone)";
                Transform st = srcGo.transform, rt = root.transform;
                if (parent is null || parent.destroyed)
                {
                    rt.position = pos ?? st.position;
                    rt.rotation = pos.HasValue ? rot : st.rotation;
                }
                else
                {
                    rt.Attach(parent);
                    if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot; }
                    else if (worldStays) { rt.position = st.position; rt.rotation = st.rotation; }
                }
            }
            finally { Engine.cloning--; }
            Engine.Refresh(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var st = src.transform;
            var go = new GameObject(src.name, st is RectTransform);
            go.activeSelf0 = src.activeSelf;
            go.tag = src.tag;
            st.CopyTo(go.transform);
            map[src] = go;
            map[st] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = go.Create(c.GetType());
                go.components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).enabled0 = b.enabled0;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in st.children)
                if (!child.gameObject.destroyed) CloneTree(child.gameObject, map, pairs).transform.Attach(go.transform);
            return go;
        }

        static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject) };

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && !coreTypes.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied, private ones without SerializeField and
                    // readonly ones included, unless marked NonSerialized; Unity copies only
                    // public or SerializeField fields.
                    if (f.IsNotSerialized || !Copyable(f.FieldType)) continue;
                    var v = f.GetValue(from);
                    if (v == null || (v.GetType() != typeof(object) && Copyable(v.GetType()))) f.SetValue(to, CopyValue(v, map));
                }
        }

        static bool SerializableClass(Type t) => t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);

        static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return SerializableClass(t);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            var t = v.GetType();
            if (t.IsValueType)
            {
                if (!t.IsPrimitive && !t.IsEnum && t.Assembly != typeof(object).Assembly) CopyFields(v, v, map);
                return v;
            }
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (!SerializableClass(t)) return null;
            object n;
            try { n = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }
}
