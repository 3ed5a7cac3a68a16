/*
 * Copies a batch of files by polling, with no threads of its own. Init builds the single instance
 * with a logger and a parallel limit, and Download wraps the requests in a DownloadProcess. Each
 * MoveNext on that process starts queued Transfers up to the limit, copies one 64 KiB chunk for
 * each running transfer and raises a progress event over every transfer started so far. A Transfer
 * opens its source on its first step, over HTTP through one shared HttpClient or else from the
 * file system. A failed transfer deletes its partial destination and is kept as a DownloadError,
 * and the rest of the batch goes on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;

namespace Torrotor.Unity.FileDownloader
{
    /// <summary>
    /// Copies files from a path, a file:// URL or an http(s) URL to local destinations. A download
    /// process moves on each time it is stepped, with at most the number given to Init running at
    /// once.
    /// </summary>
    public sealed class FileDownloaderPlugin
    {
        private readonly ILogger logger;
        private readonly int maxParallelDownloads;

        private FileDownloaderPlugin(ILogger logger, int maxParallelDownloads)
        {
            this.logger = logger;
            this.maxParallelDownloads = maxParallelDownloads;
        }

        public static FileDownloaderPlugin Instance { get; private set; }

        /// <summary>
        /// Replaces any earlier instance; Instance is null until the first call.
        /// </summary>
        public static void Init(ILogger logger, int maxParallelDownloads)
        {
            Instance = new FileDownloaderPlugin(logger, maxParallelDownloads);
        }

        /// <summary>
        /// Each call makes an independent process, and the requests are enumerated into its queue
        /// at once, so later changes to the enumerable do not reach it.
        /// </summary>
        public IDownloadProcess Download(IEnumerable<IFileDownloadRequest> requests)
        {
            return new DownloadProcess(requests, maxParallelDownloads, logger);
        }
    }

    public interface IFileDownloadRequest
    {
        string Source { get; }
        string Destination { get; }
    }

    public sealed class FileDownloadRequest : IFileDownloadRequest
    {
        public FileDownloadRequest(string source, string destination)
        {
            Source = source;
            Destination = destination;
        }

        public string Source { get; private set; }
        public string Destination { get; private set; }
    }

    /// <summary>
    /// A batch of downloads. Each MoveNext starts waiting downloads up to the limit, copies one chunk
    /// of each running one and reports the progress; it returns false once every download is done.
    /// </summary>
    public interface IDownloadProcess
    {
        bool Complete { get; }
        bool HasError { get; }
        IEnumerable<DownloadError> DownloadErrors { get; }
        event Action<double, ulong, ulong> OnProgressionUpdate;
        bool MoveNext();
    }

    public sealed class DownloadError
    {
        public DownloadError(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    internal sealed class DownloadProcess : IDownloadProcess
    {
        private readonly Queue<IFileDownloadRequest> waiting;
        /// <summary>
        /// Keeps every transfer begun, finished ones included, so the progress totals cover them;
        /// running holds only those not yet done.
        /// </summary>
        private readonly List<Transfer> started = new List<Transfer>();
        private readonly List<Transfer> running = new List<Transfer>();
        private readonly List<DownloadError> errors = new List<DownloadError>();
        private readonly int maxParallelDownloads;
        private readonly ILogger logger;
        /// <summary>
        /// Shared by all transfers of this process: they are stepped one after another, each
        /// writing its chunk out before the next one reads.
        /// </summary>
        private readonly byte[] buffer = new byte[64 * 1024];

        public DownloadProcess(IEnumerable<IFileDownloadRequest> requests, int maxParallelDownloads, ILogger logger)
        {
            waiting = new Queue<IFileDownloadRequest>(requests);
            this.maxParallelDownloads = maxParallelDownloads;
            this.logger = logger;
        }

        public event Action<double, ulong, ulong> OnProgressionUpdate;

        /// <summary>
        /// A batch with no requests is complete before its first step.
        /// </summary>
        public bool Complete => waiting.Count == 0 && running.Count == 0;

        public bool HasError => errors.Count > 0;

        public IEnumerable<DownloadError> DownloadErrors => errors;

        public bool MoveNext()
        {
            // Fills free slots in request order. Example: with a limit of 2 and five requests, the
            // first call starts two; a transfer that ends in some call leaves its slot free, and
            // the next call starts the third.
            while (running.Count < maxParallelDownloads && waiting.Count > 0)
            {
                var transfer = new Transfer(waiting.Dequeue());
                started.Add(transfer);
                running.Add(transfer);
            }

            // Iterates a copy because finished and failed transfers are removed from running
            // inside the loop.
            foreach (Transfer transfer in running.ToArray())
            {
                try
                {
                    // True means data is still coming; false means the copy ended and its files
                    // are closed, so control falls through to the removal below.
                    if (transfer.Step(buffer))
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    // Closes both streams and deletes the partial file; the wrapped error keeps
                    // the original exception as its inner exception.
                    transfer.Fail();
                    var error = new IOException(string.Format("Download of {0} to {1} failed: {2}",
                        transfer.Request.Source, transfer.Request.Destination, e.Message), e);
                    errors.Add(new DownloadError(error));
                    logger.LogWarning("FileDownloader", error.Message);
                }
                running.Remove(transfer);
            }

            // Transfers still waiting are not counted, so the total can grow as more start and the
            // percentage can drop. A transfer with unknown length adds 0 to the total, so received
            // can exceed it.
            ulong received = (ulong)started.Sum(a => (long)a.Received);
            ulong total = (ulong)started.Sum(a => (long)a.Length);
            // A zero total gives 100 once complete and 0 before, with no division. Example: 250 of
            // 1000 bytes gives 25.0.
            OnProgressionUpdate?.Invoke(total == 0 ? (Complete ? 100 : 0) : 100.0 * received / total, received, total);
            return !Complete;
        }
    }

    /// <summary>
    /// One file being copied: the source opens on the first step, and the destination's folder is
    /// created. A failed copy leaves no destination file.
    /// </summary>
    internal sealed class Transfer
    {
        private static readonly HttpClient httpClient = new HttpClient();

        private Stream source;
        private Stream destination;

        public Transfer(IFileDownloadRequest request)
        {
            Request = request;
        }

        public IFileDownloadRequest Request { get; private set; }
        public ulong Length { get; private set; }
        public ulong Received { get; private set; }

        /// <summary>
        /// Copies one chunk; returns false once the whole source is copied and the files are closed.
        /// </summary>
        public bool Step(byte[] buffer)
        {
            if (source == null)
            {
                Open();
            }

            // A read of 0 bytes marks the end of the source.
            int read = source.Read(buffer, 0, buffer.Length);
            if (read == 0)
            {
                Close();
                return false;
            }

            destination.Write(buffer, 0, read);
            Received += (ulong)read;
            return true;
        }

        public void Fail()
        {
            Close();
            // A source that failed to open leaves destination null, so an existing file at that
            // path is kept.
            if (destination != null)
            {
                File.Delete(Request.Destination);
            }
        }

        private void Open()
        {
            var uri = new Uri(Request.Source, UriKind.RelativeOrAbsolute);
            if (uri.IsAbsoluteUri && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                // Blocks until the response headers arrive; the body is then read chunk by chunk
                // through Step. A non-success status throws, which MoveNext records as a failed
                // download.
                HttpResponseMessage response = httpClient.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult();
                response.EnsureSuccessStatusCode();
                // A response without Content-Length gives a length of 0.
                Length = (ulong)(response.Content.Headers.ContentLength ?? 0);
                source = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult();
            }
            else
            {
                source = File.OpenRead(uri.IsAbsoluteUri ? uri.LocalPath : Request.Source);
                Length = (ulong)source.Length;
            }

            // GetFullPath is needed for a bare file name, whose GetDirectoryName would be empty,
            // which CreateDirectory rejects.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Request.Destination)));
            // Overwrites an existing file. This runs only after the source has opened, so a source
            // that fails leaves no destination behind.
            destination = File.Create(Request.Destination);
        }

        private void Close()
        {
            // Null checks cover a Close that comes from Fail before Open finished.
            source?.Dispose();
            destination?.Dispose();
        }
    }
}
