// Stands in for the Unity player: the frame loop, script lifecycle, coroutines, scenes and prefab assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Host side of the engine: what the Unity player does around the scripts.
    public static class Engine
    {
        /// <summary>
        /// Each Frame advances time by this fixed step times timeScale. In Unity, deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public static float FrameTime = 1f / 60f;

        public static event Action AfterUpdate;
        public static event Action Resetting;

        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public float repeat;
            public int frame;
        }

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilds = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Transform> roots = new List<Transform>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<(Object target, double time)> destroys = new List<(Object, double)>();

        internal static int deferDepth, assetDepth, frameCount;
        internal static double time;
        internal static float deltaTime, timeScale = 1f;
        internal static Scene activeScene;
        internal static string pendingScene;
        internal static AsyncOperation pendingAsync;
        private static bool inFrame, inEndPhase;
        private static string dataPath;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterPrefab(string resourcePath, Func<GameObject> build)
        {
            prefabBuilds[resourcePath] = build;
            prefabs.Remove(resourcePath);
        }

        public static GameObject BuildAsset(Func<GameObject> build)
        {
            assetDepth++;
            try
            {
                return build();
            }
            finally
            {
                assetDepth--;
            }
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (!prefabs.TryGetValue(path, out GameObject asset) && prefabBuilds.TryGetValue(path, out Func<GameObject> build))
            {
                asset = prefabs[path] = BuildAsset(build);
            }
            return asset;
        }

        /// <summary>
        /// Unlike Unity's read-only Application.persistentDataPath, this path can be set, and
        /// setting it calls PlayerPrefs.Reload so stored preferences follow the new folder.
        /// </summary>
        public static string PersistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                    {
                        dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TapPopPuzzle");
                    }
                }
                return dataPath;
            }
            set
            {
                dataPath = value;
                PlayerPrefs.Reload();
            }
        }

        public static void PressPointer(Vector3 screenPosition) => Input.pendingPointer = screenPosition;

        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);

        /// <summary>
        /// A component waiting for its Start, a coroutine waiting on time or the frame's end, a
        /// delayed Destroy, a scene load that will happen, or a tween running.
        /// </summary>
        public static bool HasPendingWork
        {
            get
            {
                if (pendingScene != null || (pendingAsync != null && pendingAsync.allowSceneActivation))
                {
                    return true;
                }
                if (unstarted.Exists(b => !b.destroyed && !b.destroyPending && b.awoken && b.isActiveAndEnabled))
                {
                    return true;
                }
                if (destroys.Exists(d => !d.target.destroyed))
                {
                    return true;
                }
                if (coroutines.Exists(c => !c.done && !c.owner.destroyed && !(c.wait is Coroutine) && !(c.wait is AsyncOperation)))
                {
                    return true;
                }
                return LeanTween.isTweening();
            }
        }

        public static void Frame()
        {
            inFrame = true;
            try
            {
                frameCount++;
                deltaTime = FrameTime * timeScale;
                time += deltaTime;
                Input.BeginFrame();

                foreach (MonoBehaviour b in unstarted.ToArray())
                {
                    if (b.destroyed || b.started)
                    {
                        unstarted.Remove(b);
                    }
                    else if (b.awoken && b.isActiveAndEnabled && !b.destroyPending)
                    {
                        unstarted.Remove(b);
                        b.started = true;
                        Send(b, "Start");
                    }
                }
                // Only Start and Update are sent in a frame. Unity also calls FixedUpdate and
                // LateUpdate, which scripts here never receive.
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (b.started && !b.destroyed && b.isActiveAndEnabled)
                    {
                        Send(b, "Update");
                    }
                }
                RunCoroutines();
                RunInvokes();
                // Trigger detection runs here, after Update, coroutines and invokes. In Unity the
                // physics step and its trigger callbacks come before Update in the frame.
                Physics2D.DetectTriggers();
                Guard(AfterUpdate);

                inEndPhase = true;
                RunCoroutines();
                for (int i = 0; i < destroys.Count; i++)
                {
                    if (destroys[i].time <= time + 1e-6)
                    {
                        Object target = destroys[i].target;
                        destroys.RemoveAt(i--);
                        DestroyNow(target);
                    }
                }
                if (pendingScene != null)
                {
                    string name = pendingScene;
                    pendingScene = null;
                    LoadNow(name);
                }
                else if (pendingAsync != null && pendingAsync.allowSceneActivation)
                {
                    AsyncOperation op = pendingAsync;
                    pendingAsync = null;
                    LoadNow(op.sceneName);
                    op.Finish();
                }
                Input.EndFrame();
                Compact();
            }
            finally
            {
                inFrame = inEndPhase = false;
            }
        }

        public static void Reset()
        {
            foreach (Transform root in roots.ToArray())
            {
                DestroyNow(root.gameObject);
            }
            objects.Clear();
            roots.Clear();
            behaviours.Clear();
            unstarted.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingScene = null;
            pendingAsync = null;
            activeScene = default;
            time = 0;
            deltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
            deferDepth = assetDepth = 0;
            Input.Clear();
            Physics2D.contacts.Clear();
            SceneManager.ClearHandlers();
            Guard(Resetting);
        }

        private static void Guard(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- scenes -------------------------------------------------------------------------

        internal static void RequestLoad(string name)
        {
            // Outside Frame the scene is built and woken before this returns. Unity does not load
            // a scene at the moment it is asked, but in the next frame.
            if (inFrame)
            {
                pendingScene = name;
            }
            else
            {
                LoadNow(name);
            }
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, builds the scene with lifecycle
        /// deferred, then wakes every active object.
        /// </summary>
        private static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (Transform root in roots.ToArray())
            {
                if (!root.gameObject.dontDestroy)
                {
                    DestroyNow(root.gameObject);
                }
            }
            Compact();
            Scene previous = activeScene;
            activeScene = new Scene(name);
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            foreach (Transform root in roots.ToArray())
            {
                Activate(root.gameObject);
            }
            SceneManager.RaiseActiveSceneChanged(previous, activeScene);
        }

        // ---- objects and lifecycle ----------------------------------------------------------

        internal static void Register(GameObject go)
        {
            if (assetDepth > 0)
            {
                go.isAsset = true;
                return;
            }
            objects.Add(go);
            roots.Add(go.transform);
        }

        internal static void Register(Component c)
        {
            if (!c.gameObject.isAsset && c is MonoBehaviour b)
            {
                behaviours.Add(b);
                unstarted.Add(b);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (!objects[i].destroyed)
                {
                    yield return objects[i];
                }
            }
        }

        /// <summary>Components of active scene objects, in creation order.</summary>
        internal static IEnumerable<Component> SceneComponents()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (!go.destroyed && go.activeInHierarchy)
                {
                    for (int j = 0; j < go.components.Count; j++)
                    {
                        yield return go.components[j];
                    }
                }
            }
        }

        private static bool Live(GameObject go) => deferDepth == 0 && !go.isAsset && !go.destroyed && go.activeInHierarchy;

        /// <summary>Awake (once) and OnEnable for the active object and its active children, parents first.</summary>
        internal static void Activate(GameObject go)
        {
            if (!Live(go))
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Activate(go, c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Activate(GameObject go, Component c)
        {
            if (!(c is Behaviour b) || b.destroyed || !Live(go))
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (!b.enabledState && !b.destroyed && Live(go))
            {
                b.enabledState = true;
                Send(b, "OnEnable");
            }
        }

        /// <summary>OnDisable for the object and its children, whose coroutines stop.</summary>
        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enabledState)
                {
                    b.enabledState = false;
                    Send(b, "OnDisable");
                }
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool active = go.activeInHierarchy;
            if (active && !wasActive)
            {
                Activate(go);
            }
            else if (!active && wasActive)
            {
                Deactivate(go);
            }
        }

        /// <summary>
        /// Finds a message method by name on the class or any base class, private ones included
        /// (the most derived wins).
        /// </summary>
        private static MethodInfo FindMethod(Type type, string name, int arguments)
        {
            lock (methods)
            {
                if (!methods.TryGetValue((type, name + arguments), out MethodInfo found))
                {
                    for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (m.Name == name && m.GetParameters().Length == arguments && !m.IsGenericMethodDefinition)
                            {
                                found = m;
                                break;
                            }
                        }
                    }
                    methods[(type, name + arguments)] = found;
                }
                return found;
            }
        }

        /// <summary>Calls a message method if the script has it; a returned IEnumerator runs as a coroutine. Exceptions are logged.</summary>
        internal static void Send(Behaviour b, string name, object argument = null)
        {
            if (!(b is MonoBehaviour mb))
            {
                return;
            }
            MethodInfo m = FindMethod(b.GetType(), name, argument == null ? 0 : 1);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(b, argument == null ? null : new[] { argument });
                if (result is IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // ---- destroy ------------------------------------------------------------------------

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null && go.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (delay <= 0f)
            {
                obj.destroyPending = true;
            }
            destroys.Add((obj, time + Math.Max(delay, 0f)));
        }

        /// <summary>OnDisable then OnDestroy (while still alive) for the whole hierarchy, then it is gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is Behaviour b && b.awoken)
                        {
                            Send(b, "OnDestroy");
                        }
                    }
                }
                if (go.destroyed)
                {
                    return;
                }
                (go.transform.parent != null ? go.transform.parent.children : roots).Remove(go.transform);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.enabledState)
                    {
                        b.enabledState = false;
                        Send(b, "OnDisable");
                    }
                    if (b.awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, all);
            }
        }

        private static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            unstarted.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        // ---- coroutines and invokes ---------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == owner)
                {
                    c.done = true;
                }
            }
        }

        /// <summary>Runs the coroutine until its next wait, nested iterators included.</summary>
        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed)
                {
                    c.done = true;
                    break;
                }
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    break;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = y;
                c.yieldFrame = y is WaitForEndOfFrame && !(inFrame && !inEndPhase) ? frameCount + 1 : frameCount;
                if (y is WaitForSeconds w)
                {
                    c.resumeTime = time + w.seconds;
                }
                else if (y is Coroutine child)
                {
                    if (child.done)
                    {
                        continue;
                    }
                    child.waiters.Add(c);
                }
                return;
            }
            foreach (Coroutine parent in c.waiters.ToArray())
            {
                if (!parent.done && parent.wait == c)
                {
                    Step(parent);
                }
            }
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForEndOfFrame _:
                    return inEndPhase && frameCount >= c.yieldFrame;
                case WaitForSeconds _:
                    return !inEndPhase && frameCount > c.yieldFrame && time + 1e-6 >= c.resumeTime;
                case Coroutine child:
                    return child.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return !inEndPhase && frameCount > c.yieldFrame;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && Ready(c))
                {
                    Step(c);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, time = time + delay, repeat = repeat, frame = frameCount });
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed || !invokes.Contains(i) || frameCount <= i.frame || time + 1e-6 < i.time)
                {
                    continue;
                }
                if (i.repeat > 0f)
                {
                    i.time += i.repeat;
                }
                else
                {
                    invokes.Remove(i);
                }
                Send(i.owner, i.method);
            }
        }
    }
}
