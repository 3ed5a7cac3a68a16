using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Torrotor.Unity.AssetBundle
{
    /// <summary>
    /// Loads assets and scenes from the bundles that an update left. Each request holds its bundle
    /// loaded until it is unloaded.
    /// </summary>
    public interface IAssetBundleModule
    {
        IEnumerable<string> VariantNames { get; }

        Coroutine Initialize();

        IAssetRequest<T> GetAsset<T>(IAssetPath assetPath) where T : Object;

        IAssetWithSubAssetRequest<T> GetAssetWithSubAssets<T>(IAssetPath assetPath) where T : Object;

        ISceneRequest GetScene(IScenePath scenePath);

        void SetVariant(string variantName);

        void Dispose();
    }

    /// <summary>
    /// Yield it in a coroutine to wait until it is complete.
    /// </summary>
    public interface IRequest : IEnumerator
    {
        bool Complete { get; }

        void Unload();
    }

    public interface IAssetRequest<T> : IRequest where T : Object
    {
        /// <summary>
        /// Null until the request is complete, and again once it is unloaded.
        /// </summary>
        T Asset { get; }
    }

    public interface IAssetWithSubAssetRequest<T> : IAssetRequest<T> where T : Object
    {
    }

    /// <summary>
    /// Complete once the scene's bundle is loaded; the scene then loads by name.
    /// </summary>
    public interface ISceneRequest : IRequest
    {
    }

    public interface IAssetPath
    {
        string AssetBundle { get; }
        string AssetName { get; }
    }

    public interface IScenePath
    {
        string AssetBundle { get; }
        string SceneName { get; }
    }

    public interface IAssetBundleVersion
    {
        string VersionName { get; }
    }

    public interface IAssetBundleVariantInstance
    {
        void SetVariant(string variantName);
    }
}
