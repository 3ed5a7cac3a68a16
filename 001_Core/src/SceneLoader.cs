using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static helper that loads scenes through a coroutine. It loads an optional single scene first,
/// then any additive scenes, and can then unload the scene that was active at the start.
/// </summary>
public class SceneLoader
{
    public class SceneLoaderSettings
    {
        public string          singleScene = string.Empty;
        public List<string>    additives = new List<string>();
        public System.Action   loadingFinish;
        public IEnumerator beforeUnloading;
        public bool unloadCurrentActiveScene;
    }

    /// <summary>
    /// The returned Coroutine comes from GameEngine.CoroutineRunner, so the load can run outside
    /// any MonoBehaviour.
    /// </summary>
    public static Coroutine LoadScene(SceneLoaderSettings settings)
    {
        return GameEngine.CoroutineRunner.Invoke(LoadScenesAsync(settings));
    }

    public static IEnumerator LoadScenesAsync(SceneLoaderSettings settings)
    {
        // The name is read before any loading, because loading a single scene replaces the active
        // scene.
        string currentScene = SceneManager.GetActiveScene().name;

        if (!string.IsNullOrEmpty(settings.singleScene))
        {
            AsyncOperation sceneLoad = SceneManager.LoadSceneAsync(settings.singleScene, LoadSceneMode.Single);
            // With activation blocked, Unity stops progress at 0.9 until activation is allowed, so
            // the loop below can wait for that value.
            sceneLoad.allowSceneActivation = false;

            while (sceneLoad.progress < 0.9f)
            {
                yield return null;
            }

            // Holds the loaded scene back for one extra second before it is activated.
            yield return new WaitForSeconds(1f);

            sceneLoad.allowSceneActivation = true;

            while (!sceneLoad.isDone)
            {
                yield return null;
            }
        }

        // The first additive scene reaches 0.9 before the rest are requested. None of them
        // activates until all are requested. A load held with activation blocked also holds the
        // loads queued after it, so only the first is waited for; each later one loads once the
        // one before it is activated below.
        List<AsyncOperation> sceneLoads = new List<AsyncOperation>();

        foreach (string scene in settings.additives)
        {
            AsyncOperation sceneLoading = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
            sceneLoading.allowSceneActivation = false;
            sceneLoads.Add(sceneLoading);

            while (sceneLoads.Count == 1 && sceneLoading.progress < 0.9f)
            {
                yield return null;
            }
        }

        // Scenes are activated one at a time, in the order they were requested.
        foreach (AsyncOperation scene in sceneLoads)
        {
            scene.allowSceneActivation = true;

            while (!scene.isDone)
            {
                yield return null;
            }
        }

        // Runs while the old scene is still loaded, so it can read or hand off state before the
        // unload.
        if (settings.beforeUnloading != null)
        {
            yield return settings.beforeUnloading;
        }

        // Uses the name captured at the start. The active scene at this point may be a different
        // one. A single scene load has already unloaded it, and then there is nothing to wait for.
        if (settings.unloadCurrentActiveScene)
        {
            AsyncOperation sceneUnloading = SceneManager.UnloadSceneAsync(currentScene);

            while (sceneUnloading != null && !sceneUnloading.isDone)
            {
                yield return null;
            }
        }

        if (settings.loadingFinish != null)
        {
            settings.loadingFinish.Invoke();
        }

        // The returned operation is not awaited, so loadingFinish has already run when the unload
        // begins.
        Resources.UnloadUnusedAssets();
    }
}
