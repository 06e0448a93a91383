// Stand-in for UnityEngine.GameObject (engine): components, active state, tags, global Find, messages, blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset; // held by Resources: not in the scene, no life cycle
        readonly Transform tr;

        // Blank placeholder: Find of a missing child makes a blank child, GetComponent of a missing
        // engine or widget component adds it; on assets, null engine-type fields of scripts become blank children.
        public bool isPlaceholder { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here. Unity rejects tags that are not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer here. Unity only allows layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            EngineLoop.objects.Add(this);
        }

        public Transform transform => tr;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !isAsset && !destroyed && activeSelfField && (tr.parentT == null || tr.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            EngineLoop.ActivationChanged(this, was);
        }

        // Sets the active state of the object and of every object below it.
        public void SetActiveRecursively(bool state)
        {
            SetActive(state);
            foreach (Transform c in tr.children.ToArray()) c.go.SetActiveRecursively(state);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            EngineLoop.Register(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Serializer.Fill(c, this);
            if (c is MonoBehaviour mb && activeInHierarchy) EngineLoop.AwakeAndEnable(mb);
            return c;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (Alive(c) && type.IsInstanceOfType(c)) return c;
            // On a placeholder, asking for a missing engine or widget component adds one and
            // returns it. Unity's GetComponent only returns null and never adds a component.
            return isPlaceholder && !destroyed && AutoAdds(type) ? AddComponent(type) : null;
        }
        // Engine and widget components (the stand-ins' own assembly), never scripts of the game.
        static bool AutoAdds(Type t) => t.Assembly == typeof(GameObject).Assembly && typeof(Component).IsAssignableFrom(t)
            && !t.IsAbstract && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);

        public T[] GetComponents<T>() where T : Component
        {
            var r = new List<T>();
            foreach (Component c in comps) if (Alive(c) && c is T x) r.Add(x);
            return r.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var r = new List<T>();
            Collect(this, includeInactive, r);
            return r.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> r) where T : Component
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (Component c in g.comps) if (Alive(c) && c is T x) r.Add(x);
            foreach (Transform ch in g.tr.children) Collect(ch.go, inactive, r);
        }

        // Calls the named method (0 or 1 argument, any access) on every script of this object.
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Global lookup among active scene objects by name, or by path "a/b/c" ("/a/b/c": from a root).
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/', 2);
            foreach (GameObject g in EngineLoop.objects)
            {
                if (!g.activeInHierarchy || g.name != parts[0] || rooted && g.tr.parentT != null) continue;
                Transform t = parts.Length == 1 ? g.tr : g.tr.FindExisting(parts[1]);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        public Animation animation => GetComponent<Animation>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Renderer renderer => GetComponent<Renderer>();
    }

    // Message dispatch by name, with the engine's lookup: any access level, most derived declaration first.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out MethodInfo[] r)) return r;
                r = Array.Empty<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    var found = new List<MethodInfo>();
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) found.Add(m);
                    if (found.Count > 0) { r = found.ToArray(); break; }
                }
                cache[(type, name)] = r;
                return r;
            }
        }

        // Picks the overload that fits the argument (a one-parameter method gets the argument, or its default).
        internal static bool Call(object target, string name, object arg, bool hasArg, out object result)
        {
            result = null;
            MethodInfo[] ms = Find(target.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo pick = null;
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (hasArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
                if (ps.Length == 0 && (pick == null || !hasArg)) pick = m;
            }
            pick ??= ms[0];
            ParameterInfo[] pp = pick.GetParameters();
            object[] args = pp.Length == 0 ? null : new[] { hasArg && (arg == null || pp[0].ParameterType.IsInstanceOfType(arg)) ? arg : Default(pp[0].ParameterType) };
            try { result = pick.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }
        static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        internal static bool Send(GameObject g, string name, object arg, bool hasArg)
        {
            bool any = false;
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour && Object.Alive(c) && Call(c, name, arg, hasArg && arg != null, out _)) any = true;
            return any;
        }
    }

    // What the engine's serializer gives a newly added component, before Awake.
    internal static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool Serialized(FieldInfo f) => !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        internal static void Fill(Component c, GameObject go)
        {
            bool scripted = c.GetType().Assembly != typeof(Serializer).Assembly; // blank children only for the game's scripts
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!Serialized(f) || f.GetValue(c) != null) continue;
                    object v = Blank(f.FieldType, 0);
                    // On placeholder assets only, a null public engine reference becomes a blank child named after the field.
                    if (v == null && go.isPlaceholder && go.isAsset && scripted && f.IsPublic && !f.IsDefined(typeof(HideInInspector), false) && f.FieldType.Namespace == "UnityEngine"
                        && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && !f.FieldType.IsAbstract
                        && f.FieldType != typeof(Component) && f.FieldType != typeof(Behaviour) && f.FieldType != typeof(MonoBehaviour))
                    {
                        // Here an unassigned public engine reference on a placeholder asset gets a
                        // new blank child. Unity leaves such a field null.
                        Transform child = go.transform.MakeBlankChild(f.Name);
                        v = f.FieldType == typeof(GameObject) ? child.gameObject
                            : f.FieldType == typeof(Transform) ? child : (object)child.gameObject.AddComponent(f.FieldType);
                    }
                    if (v != null) f.SetValue(c, v);
                }
        }

        // Empty array, new list, new [Serializable] instance (filled likewise), "" for strings; null otherwise.
        static object Blank(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (depth < 7 && t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object o = Activator.CreateInstance(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Fields))
                        if (Serialized(f) && f.GetValue(o) == null)
                        {
                            object v = Blank(f.FieldType, depth + 1);
                            if (v != null) f.SetValue(o, v);
                        }
                return o;
            }
            return null;
        }
    }
}
