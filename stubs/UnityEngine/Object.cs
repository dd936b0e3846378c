// Stands in for the Unity engine's object model: Object, GameObject, components, MonoBehaviour, coroutines and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private int id = ++nextId;
        private string objectName;

        /// <summary>Set once the object is destroyed; it then compares equal to null.</summary>
        internal bool destroyed;

        /// <summary>Set by Destroy without delay until the end of the frame removes it.</summary>
        internal bool destroyPending;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => id;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.dontDestroy = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, position, rotation);

        /// <summary>Finds the first component of type T on an active object of the loaded scenes.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Engine.SceneComponents())
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in Engine.SceneComponents())
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Copies a GameObject with its whole hierarchy (or the GameObject of a component) and every
        /// component's serialized fields; references inside the copy point at the copies. Clones get
        /// Awake and OnEnable at once when active.
        /// </summary>
        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Objects outside a hierarchy get a shallow memberwise copy here, so their
                // reference fields stay shared with the original, whereas Unity copies their
                // serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.id = ++nextId;
                copy.destroyed = false;
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            Engine.deferDepth++;
            try
            {
                clone = Serialization.CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        Serialization.CopyFields(from, pair.Value, map, 0);
                    }
                }
                Transform t = clone.transform, st = source.transform;
                if (position == null && (parent == null || worldStays))
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                }
                if (parent != null)
                {
                    t.SetParent(parent, worldStays);
                }
                if (position != null)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
            }
            finally
            {
                Engine.deferDepth--;
            }
            Engine.Activate(clone);
            return (Object)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true;
        internal bool isAsset;
        internal bool dontDestroy;

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Transform t = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            transform = t;
            Engine.Register(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Transform transform { get; private set; }

        public bool activeSelf => activeField;

        public bool activeInHierarchy => activeField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeField == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeField = value;
            Engine.ActiveChanged(this, before);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || (type == typeof(RectTransform) && transform is RectTransform))
            {
                return transform;
            }
            if (type == typeof(RectTransform))
            {
                transform = transform.ReplaceWithRect();
                components[0] = transform;
                return transform;
            }
            Component c = AddComponentCore(type);
            Engine.Activate(this, c);
            return c;
        }

        internal Component AddComponentCore(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            c.OnAdded();
            return c;
        }

        /// <summary>Finds an active object by name, or by a path of names from a root.</summary>
        public static GameObject Find(string name)
        {
            string first = name.Split('/')[0];
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (name.Contains('/'))
                {
                    Transform t = go.transform.parent == null && go.name == first ? go.transform.Find(name.Substring(first.Length + 1)) : null;
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
                else if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject?.name;
            set => gameObject.name = value;
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Called once the component is attached to its GameObject.</summary>
        internal virtual void OnAdded()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool awoken, started, enabledState;

        /// <summary>
        /// Only the hierarchy's activity is checked here and enabledState is not consulted, unlike
        /// Unity, which also requires the behaviour itself to be enabled.
        /// </summary>
        public bool isActiveAndEnabled => gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what the
    /// top one waits for.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeTime;
        internal int yieldFrame;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    /// <summary>
    /// What Unity serializes: public and [SerializeField] fields of scripts (all data fields of the
    /// engine's own components), the copy of a hierarchy that Instantiate makes, and the field
    /// rules JsonUtility shares.
    /// </summary>
    internal static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                {
                    return cached;
                }
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                    && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                List<FieldInfo> fields = new List<FieldInfo>();
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool engine = f.DeclaringType.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(type);
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType, 0))
                        {
                            fields.Add(f);
                        }
                    }
                }
                return fieldCache[type] = fields.ToArray();
            }
        }

        internal static bool IsSerializable(Type t, int depth)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            if (depth > 2)
            {
                return false;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), depth + 1);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0], depth + 1);
            }
            return t.IsClass && !t.IsAbstract && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object NewInstance(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
            }
        }

        private static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v.GetType().IsValueType || v is string)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out object copy) ? copy : o;
            }
            if (v is Events.UnityEventBase e)
            {
                return e.Clone(map);
            }
            if (v is Array array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(CloneValue(array.GetValue(i), map, depth), i);
                }
                return result;
            }
            if (v is IList list)
            {
                IList result = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list)
                {
                    result.Add(CloneValue(item, map, depth));
                }
                return result;
            }
            if (depth > 10)
            {
                return null;
            }
            object instance = NewInstance(v.GetType());
            CopyFields(v, instance, map, depth + 1);
            return instance;
        }

        /// <summary>New objects and components mirroring the source hierarchy, recorded in map.</summary>
        internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.activeField = source.activeField;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = go.AddComponentCore(c.GetType());
                }
            }
            go.transform.CopyLocal(source.transform);
            foreach (Transform child in source.transform.children)
            {
                GameObject copy = CloneTree(child.gameObject, map);
                copy.transform.SetParent(go.transform, false);
            }
            return go;
        }
    }
}
