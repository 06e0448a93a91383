// Stand-in for UnityEngine.Resources (engine): assets the start registered by path, else blank placeholder assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();

        // The asset's object tree leaves the scene (no life cycle) and its root counts as active, as a saved prefab:
        // Instantiate copies it into the scene, active.
        public static void Register(string path, Object asset)
        {
            registered[path] = asset;
            GameObject g = asset as GameObject ?? (asset as Component)?.gameObject;
            if (g == null) return;
            bool was = g.activeInHierarchy;
            g.transform.SetParent(null, true);
            MarkAsset(g);
            EngineLoop.ActivationChanged(g, was);
            g.activeSelfField = true;
        }
        static void MarkAsset(GameObject g)
        {
            g.isAsset = true;
            foreach (Transform c in g.transform.children.ToArray()) MarkAsset(c.gameObject);
            // Now an asset, its scripts get what a placeholder asset's serializer gives.
            foreach (Component c in g.comps.ToArray()) Serializer.Fill(c, g);
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object a)) return As(a, type, false);
            if (blanks.TryGetValue(path, out Object b)) return As(b, type, true);
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var g = new GameObject(last, true) { isPlaceholder = true };
                blanks[path] = g;
                return As(g, type, true);
            }
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = last;
            blanks[path] = o;
            return o;
        }

        // A GameObject asset answers per type: itself, or its component (a blank asset gets the component added).
        static Object As(Object a, Type type, bool blank)
        {
            GameObject g = a as GameObject ?? (a as Component)?.gameObject;
            if (g != null && (type == typeof(GameObject) || type == typeof(Object))) return g;
            if (g != null && typeof(Component).IsAssignableFrom(type))
            {
                Component c = g.GetComponent(type);
                if (c == null && blank && !type.IsAbstract) c = g.AddComponent(type);
                return c;
            }
            return type.IsInstanceOfType(a) ? a : null;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        internal static void Clear() { registered.Clear(); blanks.Clear(); }
    }
}
