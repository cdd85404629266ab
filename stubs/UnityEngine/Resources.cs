// Stand-in for Unity's Resources: assets the host registers by path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) => assets[path] = asset;
        public static Object Load(string path) => assets.TryGetValue(path, out var a) && a ? a : null;
        public static T Load<T>(string path) where T : Object
        {
            var a = Load(path);
            if (a is T t) return t;
            return a is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent(typeof(T)) as T : null;
        }
        /// <summary>
        /// Frees nothing here, unlike Unity, which unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(true);
        internal static void Reset() => assets.Clear();
    }
}
