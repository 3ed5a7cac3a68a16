using System;
using System.Collections;
using Torrotor.Unity.AssetBundle.Updater;
using UnityEngine;

namespace Torrotor.Unity.AssetBundle
{
    /// <summary>
    /// Runs the content update at launch and then makes the module that loads from its bundles.
    /// </summary>
    public sealed class AssetBundlePlugin
    {
        private readonly Func<IEnumerator, Coroutine> startCoroutine;
        private readonly IDownloader downloader;

        private AssetBundlePlugin(Func<IEnumerator, Coroutine> startCoroutine, IDownloader downloader)
        {
            this.startCoroutine = startCoroutine;
            this.downloader = downloader;
        }

        public static AssetBundlePlugin Instance { get; private set; }

        public static void Init(Func<IEnumerator, Coroutine> startCoroutine, IDownloader downloader, ILogger logger)
        {
            Instance = new AssetBundlePlugin(startCoroutine, downloader);
        }

        public IUpdateProcess StartUpdating(string baseUrl, string environment, string gameVersion, bool validateIntegrity)
        {
            // "dev" fetches the manifest and bundles from baseUrl through the downloader into
            // persistentDataPath/AssetBundles, the folder that the launcher wipes in dev so that
            // every launch fetches them again. Every other environment reads the manifest and
            // bundles in place at baseUrl (GameUpdater_StreamingAssets).
            GameUpdater updater = environment == "dev"
                ? new GameUpdater(downloader, startCoroutine, baseUrl, gameVersion)
                : new GameUpdater_StreamingAssets(startCoroutine, baseUrl, gameVersion);
            return updater.Start(validateIntegrity);
        }

        public IAssetBundleModule CreateAssetBundleModule(IUpdateProcess updateProcess)
        {
            return new AssetBundleLoader((UpdateProcess)updateProcess, new CoroutineRunner(startCoroutine));
        }
    }
}
