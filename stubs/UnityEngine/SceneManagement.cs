// Stands in for the Unity engine's scene management: loading the scenes the host registered.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>An asynchronous scene load; it activates at the end of a frame once allowed.</summary>
    public class AsyncOperation
    {
        internal readonly string sceneName;

        internal AsyncOperation(string sceneName)
        {
            this.sceneName = sceneName;
        }

        public bool isDone { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        internal void Finish() => isDone = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => Engine.activeScene;

        /// <summary>Loads at the end of the current frame, or at once outside a frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation(sceneName);
            Engine.pendingAsync = op;
            return op;
        }

        internal static void ClearHandlers() => activeSceneChanged = null;

        internal static void RaiseActiveSceneChanged(Scene previous, Scene next)
        {
            foreach (Delegate handler in activeSceneChanged?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try
                {
                    ((UnityAction<Scene, Scene>)handler)(previous, next);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
