using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Torrotor.Unity.AssetBundle.Updater
{
    /// <summary>
    /// Fetches the version manifest from the source URL through the downloader, then the bundles it
    /// lists into persistentDataPath/AssetBundles, checking each against its MD5 when asked. Bundles
    /// that a previous update left whole are kept.
    /// </summary>
    public class GameUpdater
    {
        /// <summary>
        /// Lists, in the destination, the bundles that the last update fetched whole; it is removed
        /// while an update runs, so an interrupted download is never taken for a whole bundle.
        /// </summary>
        private const string ExistingAssetBundlesFileName = "existing_assetbundles";

        private readonly IDownloader downloader;
        private readonly Func<IEnumerator, Coroutine> startCoroutine;
        protected readonly string gameVersion;
        protected VersionData versionData;

        public GameUpdater(IDownloader downloader, Func<IEnumerator, Coroutine> startCoroutine, string baseSourceUrl, string gameVersion)
        {
            this.downloader = downloader;
            this.startCoroutine = startCoroutine;
            this.gameVersion = gameVersion;
            DownloadUrl = baseSourceUrl;
        }

        protected string DownloadUrl { get; private set; }

        protected virtual string GetAssetBundleDestination { get { return Application.persistentDataPath + "/AssetBundles"; } }

        protected virtual string AssetBundleSourceUrl { get { return DownloadUrl; } }

        public IUpdateProcess Start(bool validateIntegrity)
        {
            var updateProcess = new UpdateProcess();
            updateProcess.Coroutine = startCoroutine(Update(updateProcess, validateIntegrity));
            return updateProcess;
        }

        private IEnumerator Update(UpdateProcess updateProcess, bool validateIntegrity)
        {
            yield return LoadVersionData(updateProcess);
            if (updateProcess.Code != GameUpdateCode.none)
            {
                yield break;
            }

            yield return DownloadAssetBundles(updateProcess, validateIntegrity);
            if (updateProcess.Code != GameUpdateCode.none)
            {
                yield break;
            }

            updateProcess.AssetBundleFolder = GetAssetBundleDestination;
            updateProcess.Code = GameUpdateCode.success;
        }

        /// <summary>
        /// Downloads the manifest next to the bundles and reads it; a failed download or an
        /// unreadable manifest sets versionDataMissing.
        /// </summary>
        protected virtual IEnumerator LoadVersionData(UpdateProcess updateProcess)
        {
            updateProcess.EUpdateStep = EUpdateStep.VersionData;

            var versioningFileName = VersionData.GetFileName(gameVersion);
            versionData = null;
            var destination = Path.Combine(GetAssetBundleDestination, versioningFileName);
            IDownloadProcess download = downloader.Download(
                new DownloadFileInfo(string.Format("{0}/{1}", DownloadUrl, versioningFileName), destination, null, 0));
            yield return download;

            if (!download.HasError)
            {
                versionData = JsonUtility.FromJson<VersionData>(File.ReadAllText(destination));
                updateProcess.VersionData = versionData;
            }

            if (versionData == null)
            {
                updateProcess.AddErrors(download.Errors);
                updateProcess.Code = GameUpdateCode.versionDataMissing;
            }
        }

        /// <summary>
        /// Fetches every listed bundle that the destination does not already hold whole (with its
        /// MD5 matching, when validateIntegrity is set), then checks the fetched ones the same way.
        /// </summary>
        protected virtual IEnumerator DownloadAssetBundles(UpdateProcess updateProcess, bool validateIntegrity)
        {
            updateProcess.EUpdateStep = EUpdateStep.DownloadingFiles;

            var existingListPath = Path.Combine(GetAssetBundleDestination, ExistingAssetBundlesFileName);
            string[] existing = File.Exists(existingListPath)
                ? JsonUtility.FromJson<ExistingAssetBundleList>(File.ReadAllText(existingListPath)).Assetbundles
                : new string[0];
            File.Delete(existingListPath);

            using (var checker = new FileIntegrityChecker())
            {
                DownloadFileInfo[] files = versionData.FilesInfo
                    .Where(a => !existing.Contains(a.AssetBundleName) || !IsWhole(a, checker, validateIntegrity))
                    .Select(a => new DownloadFileInfo(string.Format("{0}/{1}", AssetBundleSourceUrl, a.AssetBundleName),
                        Path.Combine(GetAssetBundleDestination, a.AssetBundleName), a.Checksum, (uint)a.FileSize))
                    .ToArray();

                if (files.Length > 0)
                {
                    IDownloadProcess download = downloader.Download(files);
                    yield return download;
                    if (download.HasError)
                    {
                        updateProcess.AddErrors(download.Errors);
                        updateProcess.Code = GameUpdateCode.downloadFailed;
                        yield break;
                    }
                }

                if (validateIntegrity)
                {
                    foreach (DownloadFileInfo file in files.Where(a => !checker.Check(new FileInfo(a.Destination), a.Checksum)))
                    {
                        // Removed so that the next update fetches it again.
                        File.Delete(file.Destination);
                        updateProcess.AddErrors(new[] { new Exception(string.Format("{0} does not match its checksum {1}", file.Source, file.Checksum)) });
                        updateProcess.Code = GameUpdateCode.integrityCheckFailed;
                    }
                }
            }

            if (updateProcess.Code == GameUpdateCode.none)
            {
                var names = versionData.FilesInfo.Select(a => a.AssetBundleName).ToArray();
                File.WriteAllText(existingListPath, JsonUtility.ToJson(new ExistingAssetBundleList(names)));
            }
        }

        private bool IsWhole(AssetBundleFileInfo fileInfo, FileIntegrityChecker checker, bool validateIntegrity)
        {
            var file = new FileInfo(Path.Combine(GetAssetBundleDestination, fileInfo.AssetBundleName));
            return file.Exists && (validateIntegrity ? checker.Check(file, fileInfo.Checksum) : file.Length == fileInfo.FileSize);
        }
    }
}
