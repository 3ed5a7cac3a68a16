/*
 * Connects two Torrotor libraries. AssetBundleDownloader turns each DownloadFileInfo's source and
 * destination into a file download request and hands the batch to the FileDownloaderPlugin
 * singleton. AssetBundleDownloadProcess wraps the resulting download so the asset bundle updater
 * can poll it or step it as an enumerator. Completion, errors and progress all come from the
 * wrapped download.
 */
using System.Collections;
using System.Linq;

using Torrotor.Unity.AssetBundle.Updater;
using Torrotor.Unity.FileDownloader;
using IDownloadProcess = Torrotor.Unity.AssetBundle.Updater.IDownloadProcess;

namespace Modules.AssetBundle
{
    /// <summary>
    /// Adapts the Torrotor file downloader to the asset bundle updater's IDownloader interface.
    /// </summary>
    public class AssetBundleDownloader : IDownloader
    {
        private readonly FileDownloaderPlugin fileDownloader;

        public AssetBundleDownloader()
        {
            // The plugin singleton is taken once, at construction.
            this.fileDownloader = FileDownloaderPlugin.Instance;
        }

        public IDownloadProcess Download(DownloadFileInfo[] downloadFileInfos)
        {
            // Select and Cast are lazy, so each request is created only as the plugin enumerates
            // the sequence.
            Torrotor.Unity.FileDownloader.IDownloadProcess download = this.fileDownloader.Download(downloadFileInfos.Select(a => new FileDownloadRequest(a.Source, a.Destination)).Cast<IFileDownloadRequest>());
            return new AssetBundleDownloadProcess(download);
        }

        public IDownloadProcess Download(DownloadFileInfo downloadFileInfo)
        {
            // A single file goes through the batch path as a one-element array.
            return this.Download(new[] { downloadFileInfo });
        }
    }

    public class AssetBundleDownloadProcess : IDownloadProcess, IEnumerator
    {
        private readonly Torrotor.Unity.FileDownloader.IDownloadProcess download;

        public AssetBundleDownloadProcess(Torrotor.Unity.FileDownloader.IDownloadProcess download)
        {
            this.download = download;
            // Re-raises the inner download's progress reports through ProgressionUpdate.
            this.download.OnProgressionUpdate += this.OnProgressionUpdate;
        }

        public bool Complete
        {
            get { return this.download.Complete; }
        }

        public object Current
        {
            // Each step yields null, so a coroutine running this enumerator advances it once per
            // frame until MoveNext returns false.
            get { return null; }
        }

        public bool HasError
        {
            get { return this.download.HasError; }
        }

        public System.Exception[] Errors
        {
            // Builds a new array from the inner download's error list on each read.
            get { return this.download.DownloadErrors.Select(a => a.Exception).ToArray(); }
        }

        public event GameUpdateProgressionUpdate ProgressionUpdate;

        public bool MoveNext()
        {
            return this.download.MoveNext();
        }

        public void Reset()
        {
        }

        private void OnProgressionUpdate(double percent, ulong byteReceived, ulong totalByteToReceive)
        {
            if (this.ProgressionUpdate != null)
            {
                this.ProgressionUpdate(percent, byteReceived, totalByteToReceive);
            }
        }
    }
}
