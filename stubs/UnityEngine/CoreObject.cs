// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, field attributes) and its serializer's copying rules.
//
// Hooks for built-in components (types defined in the Stubs assembly):
// - Any component type, built-in or script, gets the engine callbacks it declares (Awake, OnEnable, Start, FixedUpdate,
//   Update, LateUpdate, OnDisable, OnDestroy; private ones included), so a built-in that must act each frame declares
//   e.g. a private FixedUpdate() or Update().
// - Instantiate copies every instance field a built-in type declares, except [NonSerialized] ones: UnityEngine.Object
//   references (also delegate targets) inside the cloned hierarchy are pointed at the copies, arrays, List<T> and
//   [Serializable] classes are copied deeply, other reference types are shared (a [NonSerialized] field keeps the
//   value its initializer gives the new component).
// - AddComponent honours [RequireComponent(typeof(X))]; adding a RectTransform replaces the plain Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;

        int instanceId = ++nextId;
        internal bool destroyed;
        string objName = "";

        public string name
        {
            get => this is Component c && c.go != null ? c.go.objName : objName;
            set
            {
                if (this is Component c && c.go != null)
                {
                    c.go.objName = value;
                }
                else
                {
                    objName = value;
                }
            }
        }

        public int GetInstanceID() => instanceId;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null;
            bool bNull = (object)b == null;
            if (aNull && bNull)
            {
                return true;
            }
            if (bNull)
            {
                return a.destroyed;
            }
            if (aNull)
            {
                return b.destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => instanceId;

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                // Whatever object is passed, this stub marks the root of its hierarchy; Unity acts
                // only on root GameObjects, or components on them, and warns for anything else.
                go.transform.root.gameObject.dontDestroy = true;
            }
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null);

        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);

        internal Object CloneAsset()
        {
            // Non-GameObject objects are copied with MemberwiseClone, so their reference-type
            // fields stay shared with the original; Unity copies an asset's serialized data into
            // the new object.
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextId;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool dontDestroy;
        internal bool isAsset;
        Transform tr;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            SetTransform(new Transform());
            if (register)
            {
                Engine.roots.Add(this);
            }
        }

        internal void SetTransform(Transform t)
        {
            t.go = this;
            if (tr == null)
            {
                comps.Add(t);
            }
            else
            {
                comps[comps.IndexOf(tr)] = t;
            }
            tr = t;
        }

        public Transform transform => tr;
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted here; Unity's layer setter requires a value from 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentT)
                {
                    if (!t.go.activeSelf)
                    {
                        return false;
                    }
                }
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelf = value;
            bool now = activeInHierarchy;
            if (Engine.building || !Engine.IsLive(this) || was == now)
            {
                return;
            }
            if (now)
            {
                Engine.Activate(this);
            }
            else
            {
                Engine.Deactivate(this);
            }
        }

        /// <summary>
        /// Any string is compared as it is; Unity reports an error for a tag that is not defined in
        /// the project.
        /// </summary>
        public bool CompareTag(string value) => tag == value;

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in comps)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(tr, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in t.go.comps)
            {
                if (c is T found)
                {
                    list.Add(found);
                }
            }
            foreach (Transform child in t.children)
            {
                Collect(child, includeInactive, list);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return tr is RectTransform rt ? rt : tr.ReplaceWithRect();
            }
            if (type == typeof(Transform) || type.IsAbstract)
            {
                Debug.LogError("Cannot add a component of type " + type.Name + " to " + name);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.type) == null)
                {
                    AddComponent(req.type);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Engine.components.Add(c);
            Serializer.FillDefaults(c);
            if (!Engine.building && Engine.IsLive(this) && activeInHierarchy)
            {
                Engine.Awaken(c);
            }
            return c;
        }

        /// <summary>
        /// When no component has a matching method, this stub logs nothing; Unity's SendMessage
        /// requires a receiver by default and logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in comps.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    MethodInfo m = Callbacks.FindMessage(c.GetType(), methodName, value);
                    if (m != null)
                    {
                        Engine.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
                    }
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (awoken && !destroyed && Engine.IsLive(go) && go.activeInHierarchy)
                {
                    Engine.SetEnabledState(this, value);
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is discarded here; Unity keeps it in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Both bounds are discarded here; Unity stores them in the attribute's min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        /// <summary>
        /// This stub takes only one type; Unity's RequireComponent also has constructors that take
        /// two or three types.
        /// </summary>
        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    static class Serializer
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static bool IsBuiltIn(Type t) => t.Assembly == stubs;

        // The fields the engine's serializer keeps for one level of a component's or [Serializable] class's type.
        static FieldInfo[] Fields(Type level)
        {
            if (!fieldCache.TryGetValue(level, out FieldInfo[] kept))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                bool builtIn = IsBuiltIn(level);
                kept = Array.FindAll(level.GetFields(flags), f => !f.IsDefined(typeof(NonSerializedAttribute))
                    && (builtIn || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType))));
                fieldCache[level] = kept;
            }
            return kept;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(t.GetGenericArguments()[0]);
            }
            return IsSerializableElement(t);
        }

        static bool IsSerializableElement(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && IsBuiltIn(t)) || IsSerializableClass(t);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum
                && t != typeof(string) && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }

        static IEnumerable<Type> Levels(Type t)
        {
            for (Type k = t; k != null && k != typeof(Component) && k != typeof(object); k = k.BaseType)
            {
                yield return k;
            }
        }

        internal static void FillDefaults(object target, int depth = 0)
        {
            // Nesting is cut off past depth 7 here, as it also is in Copy, which is below the
            // depth limit of 10 used by Unity's serializer.
            if (depth > 7)
            {
                return;
            }
            foreach (Type level in Levels(target.GetType()))
            {
                if (IsBuiltIn(level))
                {
                    continue;
                }
                foreach (FieldInfo f in Fields(level))
                {
                    if (f.GetValue(target) == null)
                    {
                        object empty = Empty(f.FieldType, depth);
                        if (empty != null)
                        {
                            f.SetValue(target, empty);
                        }
                    }
                }
            }
        }

        static object Empty(Type t, int depth)
        {
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (t == typeof(string))
            {
                return "";
            }
            if ((t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || IsSerializableClass(t))
            {
                object o = New(t);
                if (!t.IsGenericType)
                {
                    FillDefaults(o, depth + 1);
                }
                return o;
            }
            return null;
        }

        static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (Type level in Levels(from.GetType()))
            {
                foreach (FieldInfo f in Fields(level))
                {
                    f.SetValue(to, Copy(f.GetValue(from), map, depth));
                }
            }
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Delegate d:
                    return CopyDelegate(d, map);
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        na.SetValue(Copy(a.GetValue(i), map, depth), i);
                    }
                    return na;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && IsBuiltIn(t)))
            {
                return value;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    nl.Add(Copy(item, map, depth));
                }
                return nl;
            }
            if (IsSerializableClass(t) || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false)))
            {
                if (depth > 7)
                {
                    return null;
                }
                object copy = New(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        static Delegate CopyDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate next = part;
                if (part.Target is Object target && map.TryGetValue(target, out Object mapped))
                {
                    next = Delegate.CreateDelegate(part.GetType(), mapped, part.Method);
                }
                result = Delegate.Combine(result, next);
            }
            return result;
        }
    }

    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if ((object)original == null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null)
            {
                return original.CloneAsset();
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = Build(source, map, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                Serializer.CopyFields(from, to, map, 0);
                if (!(to is Transform) && to.GetType().Assembly != typeof(Object).Assembly)
                {
                    Serializer.FillDefaults(to);
                }
            }
            Transform rt = root.transform;
            if (parent != null)
            {
                rt.parentT = parent;
                parent.children.Add(rt);
            }
            else
            {
                rt.localPosition = source.transform.position;
                rt.localRotation = source.transform.rotation;
                Engine.roots.Add(root);
            }
            if (!Engine.building && Engine.IsLive(root) && root.activeInHierarchy)
            {
                Engine.Activate(root);
            }
            return map[original];
        }

        static GameObject Build(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            // In this stub every copied object, the root included, keeps the source's name; Unity
            // adds " (Clone)" to the name of the instantiated root.
            var copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            map[source] = copy;
            foreach (Component c in source.comps)
            {
                Component n;
                if (c is Transform)
                {
                    if (c is RectTransform)
                    {
                        copy.transform.ReplaceWithRect();
                    }
                    n = copy.transform;
                }
                else
                {
                    n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.go = copy;
                    copy.comps.Add(n);
                    Engine.components.Add(n);
                }
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = Build(child.go, map, pairs);
                cc.transform.parentT = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }
    }
}
