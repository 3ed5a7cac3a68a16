/*
 * Creates a Torrotor asset bundle module for the given update process and forwards asset, scene
 * and variant calls to it unchanged. The public Initialize runs the inner initialization only on
 * its first call and returns its coroutine; later calls return null. The explicit
 * IBaseModule.Initialize is empty, so initialization happens only through the public method.
 */
using System;
using Torrotor.Unity.AssetBundle;
using Torrotor.Unity.AssetBundle.Updater;

using UnityEngine;

namespace Modules.AssetBundle
{
    /// <summary>
    /// Wraps the Torrotor asset bundle module behind the game's own IAssetBundleModule interface.
    /// </summary>
    public class AssetBundleModule : IAssetBundleModule
    {
        private readonly Torrotor.Unity.AssetBundle.IAssetBundleModule module;
        /// <summary>
        /// Set before the inner call, so a second call never runs the inner initialization again,
        /// even if the first call threw.
        /// </summary>
        private bool isInitialized;

        public AssetBundleModule(IUpdateProcess gameUpdateProcess)
        {
            this.module = Torrotor.Unity.AssetBundle.AssetBundlePlugin.Instance.CreateAssetBundleModule(gameUpdateProcess);
        }

        public System.Collections.Generic.IEnumerable<string> VariantNames
        {
            get { return this.module.VariantNames; }
        }

        public void Dispose()
        {
            this.module.Dispose();
        }

        void IBaseModule.Initialize()
        {
        }

        public IAssetRequest<T> GetAsset<T>(IAssetPath assetPath) where T : UnityEngine.Object
        {
            return this.module.GetAsset<T>(assetPath);
        }

        public IAssetWithSubAssetRequest<T> GetAssetWithSubAssets<T>(IAssetPath assetPath) where T : UnityEngine.Object
        {
            return this.module.GetAssetWithSubAssets<T>(assetPath);
        }

        public ISceneRequest GetScene(IScenePath scenePath)
        {
            return this.module.GetScene(scenePath);
        }

        public UnityEngine.Coroutine Initialize()
        {
            if (this.isInitialized)
            {
                // A caller can still yield on the result: yielding null waits a single frame.
                return null;
            }

            this.isInitialized = true;

            return this.module.Initialize();
        }

        public void SetVariant(string variantName)
        {
            this.module.SetVariant(variantName);
        }
    }
}
