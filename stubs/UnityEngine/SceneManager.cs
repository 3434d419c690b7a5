// Stands in for UnityEngine.SceneManagement: scenes are built by code that the start registers; loading one destroys the old scene's objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string sceneName;
        public string name => sceneName;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active;
        static string pendingName;
        static AsyncOperation pendingOp;
        internal static Action afterFirstLoad;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Scenes exist only once registered here; Unity takes them from the build settings.
        /// </summary>
        public static void Register(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene { sceneName = active };

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName)) { Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings."); return; }
            pendingName = sceneName;
            pendingOp = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!builders.ContainsKey(sceneName)) { Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings."); return null; }
            pendingName = sceneName;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        internal static void Clear()
        {
            active = null; pendingName = null; pendingOp = null; afterFirstLoad = null;
            sceneLoaded = null;
        }

        // Called at the start of a frame.
        internal static void ApplyPending()
        {
            if (pendingName == null) return;
            if (pendingOp != null)
            {
                if (pendingOp.progressValue < 0.9f) { pendingOp.progressValue = 0.9f; return; }
                if (!pendingOp.allowSceneActivation) return;
            }
            string name = pendingName;
            var op = pendingOp;
            pendingName = null; pendingOp = null;
            foreach (var go in EngineLoop.objects.ToArray())
                if (!go.destroyed && go.transform.parent is null && !go.dontDestroy) EngineLoop.DestroyNow(go);
            active = name;
            try { builders[name](); } catch (Exception ex) { EngineLoop.LogException(ex); }
            try { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); } catch (Exception ex) { EngineLoop.LogException(ex); }
            var after = afterFirstLoad;
            afterFirstLoad = null;
            after?.Invoke();
            op?.Finish();
        }
    }
}
