using System.Collections;
using UnityEngine;

namespace Torrotor.Unity.AssetBundle
{
    /// <summary>
    /// Gives the bundles that a bundle needs loaded before it.
    /// </summary>
    public delegate AssetBundleInstance[] DependenciesResolver();

    /// <summary>
    /// One bundle file, loaded while at least one request holds it and unloaded, with the assets
    /// taken from it, when the last one lets go. Its dependencies are held for as long as it is.
    /// </summary>
    public class AssetBundleInstance
    {
        private readonly string assetBundleUrl;
        private readonly DependenciesResolver getDependencies;
        private readonly CoroutineRunner coroutineRunner;
        private AssetBundleInstance[] dependencies;
        private int references;

        public AssetBundleInstance(string assetBundleUrl, DependenciesResolver getDependencies, CoroutineRunner coroutineRunner)
        {
            this.assetBundleUrl = assetBundleUrl;
            this.getDependencies = getDependencies;
            this.coroutineRunner = coroutineRunner;
        }

        protected virtual string AssetBundleUrl => assetBundleUrl;

        protected virtual Hash128 Hash => default(Hash128);

        public bool IsLoading { get; private set; }

        public bool IsLoaded => Bundle != null;

        internal UnityEngine.AssetBundle Bundle { get; private set; }

        /// <summary>
        /// The first holder starts the load, after its dependencies.
        /// </summary>
        public void Retain()
        {
            references++;
            if (references == 1 && !IsLoading)
            {
                IsLoading = true;
                dependencies = getDependencies();
                foreach (AssetBundleInstance dependency in dependencies)
                {
                    dependency.Retain();
                }
                coroutineRunner(Load());
            }
        }

        /// <summary>
        /// A load in flight finishes first and unloads then, unless it is held again meanwhile.
        /// </summary>
        public void Release()
        {
            references--;
            if (references == 0 && !IsLoading)
            {
                Unload();
            }
        }

        internal void Unload()
        {
            if (Bundle != null)
            {
                Bundle.Unload(true);
                Bundle = null;
            }
            foreach (AssetBundleInstance dependency in dependencies)
            {
                dependency.Release();
            }
        }

        private IEnumerator Load()
        {
            foreach (AssetBundleInstance dependency in dependencies)
            {
                while (dependency.IsLoading)
                {
                    yield return null;
                }
            }

            AssetBundleCreateRequest request = UnityEngine.AssetBundle.LoadFromFileAsync(AssetBundleUrl);
            yield return request;
            Bundle = request.assetBundle;
            IsLoading = false;
            if (Bundle == null)
            {
                Debug.LogErrorFormat("Asset bundle {0} ({1}) could not be loaded", AssetBundleUrl, Hash);
            }

            if (references == 0)
            {
                Unload();
            }
        }
    }
}
