// Stand-in for Unity's SceneManager: scenes are empty; a Single load destroys all but DontDestroyOnLoad objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => SceneManager.loaded.Contains(name);
    }

    public static class SceneManager
    {
        internal static readonly List<string> loaded = new List<string> { "Launch" };
        /// <summary>Build indexes: the first scene is 0, others are numbered as they are first loaded.</summary>
        static readonly List<string> buildOrder = new List<string> { "Launch" };
        /// <summary>Loads not yet done, in request order: each waits for those before it, as a held load holds the rest.</summary>
        static readonly List<AsyncOperation> queue = new List<AsyncOperation>();

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene, buildIndex = buildOrder.IndexOf(Engine.activeScene) };

        /// <summary>Progress reaches 0.9 on the next frame once the loads before it are done; the scene comes in on the
        /// frame after allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            queue.Add(op);
            void Poll()
            {
                if (queue[0] == op) op.progressField = 0.9f;
                if (queue[0] == op && op.allowSceneActivation) { queue.Remove(op); Load(sceneName, mode); op.Complete(); }
                else Host.NextFrame(Poll);
            }
            Host.NextFrame(Poll);
            return op;
        }

        /// <summary>Null for a scene that is not loaded.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!loaded.Contains(sceneName)) return null;
            var op = new AsyncOperation();
            Host.NextFrame(() =>
            {
                foreach (var g in Engine.objects.Where(g => g.scene == sceneName && g.transform.parent == null && !g.dontDestroyOnLoad).ToList()) Object.Destroy(g);
                loaded.Remove(sceneName);
                if (Engine.activeScene == sceneName && loaded.Count > 0) Engine.activeScene = loaded[0];
                op.Complete();
            });
            return op;
        }

        internal static void LoadScene(int index) => LoadScene(index < buildOrder.Count ? buildOrder[index] : "Scene" + index);
        internal static void LoadScene(string sceneName) => Host.NextFrame(() => Load(sceneName, LoadSceneMode.Single));

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (!buildOrder.Contains(sceneName)) buildOrder.Add(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in Engine.objects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList()) Object.DestroyImmediate(g);
                loaded.Clear();
                Engine.activeScene = sceneName;
                Time.levelLoadTime = Time.time;
            }
            loaded.Add(sceneName);
        }

        internal static void Reset()
        {
            loaded.Clear(); loaded.Add("Launch");
            queue.Clear();
            buildOrder.Clear(); buildOrder.Add("Launch");
        }
    }
}
