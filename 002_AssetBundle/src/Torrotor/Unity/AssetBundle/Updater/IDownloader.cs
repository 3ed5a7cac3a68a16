using System;

namespace Torrotor.Unity.AssetBundle.Updater
{
    public delegate void GameUpdateProgressionUpdate(double percent, ulong byteReceived, ulong totalByteToReceive);

    /// <summary>
    /// Fetches the updater's files, each from its source to its destination.
    /// </summary>
    public interface IDownloader
    {
        IDownloadProcess Download(DownloadFileInfo[] downloadFileInfos);
        IDownloadProcess Download(DownloadFileInfo downloadFileInfo);
    }

    /// <summary>
    /// A running download. The updater yields it in its coroutine, so an implementation that is
    /// also an IEnumerator is stepped once a frame until it is complete.
    /// </summary>
    public interface IDownloadProcess
    {
        bool Complete { get; }
        bool HasError { get; }
        Exception[] Errors { get; }
        event GameUpdateProgressionUpdate ProgressionUpdate;
    }
}
