/*
 * Registers each bundle file listed in the update's manifest by name and hands out requests that
 * load from those bundles. Files named "name.variant" are grouped under one variant instance per
 * name. Each request retains its bundle when it is made and releases it on Unload, so a bundle
 * stays loaded while any request holds it. Request loads run as coroutines through the shared
 * runner. The Get methods look bundles up with the dictionary indexer, so a name that was never
 * registered throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torrotor.Unity.AssetBundle.Updater;
using UnityEngine;

namespace Torrotor.Unity.AssetBundle
{
    /// <summary>
    /// The bundles that an update left, by name, from its manifest. A bundle file named
    /// "name.variant" is one variant of the bundle "name"; the first listed is used until
    /// SetVariant picks another.
    /// </summary>
    internal sealed class AssetBundleLoader : IAssetBundleModule
    {
        private readonly UpdateProcess updateProcess;
        private readonly CoroutineRunner coroutineRunner;
        /// <summary>
        /// Keyed by bundle name. All variant files of one bundle share the entry under the part
        /// before the dot.
        /// </summary>
        private readonly Dictionary<string, AssetBundleInstance> bundles = new Dictionary<string, AssetBundleInstance>();
        /// <summary>
        /// Every variant suffix seen across all files, with each one kept once.
        /// </summary>
        private readonly HashSet<string> variantNames = new HashSet<string>();

        public AssetBundleLoader(UpdateProcess updateProcess, CoroutineRunner coroutineRunner)
        {
            this.updateProcess = updateProcess;
            this.coroutineRunner = coroutineRunner;
        }

        public IEnumerable<string> VariantNames => variantNames;

        public Coroutine Initialize()
        {
            return coroutineRunner(RegisterBundles());
        }

        public IAssetRequest<T> GetAsset<T>(IAssetPath assetPath) where T : Object
        {
            return Start(new AssetRequest<T>(bundles[assetPath.AssetBundle], assetPath.AssetName));
        }

        public IAssetWithSubAssetRequest<T> GetAssetWithSubAssets<T>(IAssetPath assetPath) where T : Object
        {
            return Start(new AssetRequest<T>(bundles[assetPath.AssetBundle], assetPath.AssetName));
        }

        public ISceneRequest GetScene(IScenePath scenePath)
        {
            return Start(new BundleRequest(bundles[scenePath.AssetBundle]));
        }

        public void SetVariant(string variantName)
        {
            foreach (IAssetBundleVariantInstance bundle in bundles.Values.OfType<IAssetBundleVariantInstance>())
            {
                bundle.SetVariant(variantName);
            }
        }

        public void Dispose()
        {
            // Calls Unload directly rather than Release, so reference counts are bypassed and
            // assets held by live requests are unloaded too.
            foreach (AssetBundleInstance bundle in bundles.Values.Where(a => a.IsLoaded))
            {
                bundle.Unload();
            }
            bundles.Clear();
        }

        private IEnumerator RegisterBundles()
        {
            foreach (AssetBundleFileInfo fileInfo in updateProcess.VersionData.FilesInfo)
            {
                string url = Path.Combine(updateProcess.AssetBundleFolder, fileInfo.AssetBundleName);
                // For example, "ui.hd" splits into "ui" and "hd". A name without a dot gives one
                // part and is registered as a plain bundle.
                string[] nameAndVariant = fileInfo.AssetBundleName.Split('.');
                if (nameAndVariant.Length == 1)
                {
                    // Dictionary.Add throws if the same name is listed twice.
                    bundles.Add(fileInfo.AssetBundleName, new AssetBundleInstance(url, NoDependencies, coroutineRunner));
                    continue;
                }

                AssetBundleInstance bundle;
                // The first variant of a name creates the shared instance, and later variants of
                // that name are added to it.
                if (!bundles.TryGetValue(nameAndVariant[0], out bundle))
                {
                    bundle = new AssetBundleVariantInstance(NoDependencies, coroutineRunner);
                    bundles.Add(nameAndVariant[0], bundle);
                }
                ((AssetBundleVariantInstance)bundle).AddVariant(new VariantInfo(nameAndVariant[1], url, Hash128.Parse(fileInfo.Checksum)));
                variantNames.Add(nameAndVariant[1]);
            }
            yield break;
        }

        /// <summary>
        /// The version manifest lists no dependencies between bundles, so each loads on its own.
        /// </summary>
        private static AssetBundleInstance[] NoDependencies()
        {
            return new AssetBundleInstance[0];
        }

        private TRequest Start<TRequest>(TRequest request) where TRequest : BundleRequest
        {
            // The load starts at once. The caller can also yield the returned request, since
            // MoveNext stays true until Complete.
            coroutineRunner(request.Load());
            return request;
        }
    }

    /// <summary>
    /// Holds its bundle from the moment it is made until Unload.
    /// </summary>
    internal class BundleRequest : ISceneRequest
    {
        protected readonly AssetBundleInstance bundle;
        protected bool unloaded;

        public BundleRequest(AssetBundleInstance bundle)
        {
            this.bundle = bundle;
            // Retaining here starts the bundle loading, or keeps it loaded, before Load runs. A
            // request that is never unloaded keeps its bundle loaded.
            bundle.Retain();
        }

        public bool Complete { get; protected set; }

        public object Current => null;

        public virtual IEnumerator Load()
        {
            while (bundle.IsLoading)
            {
                yield return null;
            }
            Complete = true;
        }

        public virtual void Unload()
        {
            if (!unloaded)
            {
                // The flag makes repeated Unload calls release the bundle only once.
                unloaded = true;
                bundle.Release();
            }
        }

        public bool MoveNext()
        {
            // Yielded in a coroutine, the request waits one frame per true result until Complete
            // is set.
            return !Complete;
        }

        public void Reset()
        {
        }
    }

    internal sealed class AssetRequest<T> : BundleRequest, IAssetWithSubAssetRequest<T> where T : Object
    {
        private readonly string assetName;

        public AssetRequest(AssetBundleInstance bundle, string assetName) : base(bundle)
        {
            this.assetName = assetName;
        }

        public T Asset { get; private set; }

        public override IEnumerator Load()
        {
            while (bundle.IsLoading)
            {
                yield return null;
            }

            // If the bundle failed to load, or the request was unloaded while waiting, no asset is
            // loaded. The request still completes with a null Asset.
            if (bundle.IsLoaded && !unloaded)
            {
                AssetBundleRequest request = bundle.Bundle.LoadAssetAsync<T>(assetName);
                yield return request;
                // An Unload during the asset load discards the result.
                Asset = unloaded ? null : request.asset as T;
            }
            Complete = true;
        }

        public override void Unload()
        {
            // Asset is cleared before the base class releases the bundle.
            Asset = null;
            base.Unload();
        }
    }
}
