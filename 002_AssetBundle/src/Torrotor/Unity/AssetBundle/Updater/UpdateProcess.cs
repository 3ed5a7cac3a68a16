using System;
using System.Collections.Generic;
using UnityEngine;

namespace Torrotor.Unity.AssetBundle.Updater
{
    public enum GameUpdateCode
    {
        /// <summary>The update is still running.</summary>
        none,
        success,
        versionDataMissing,
        downloadFailed,
        integrityCheckFailed,
    }

    public enum EUpdateStep
    {
        VersionData,
        DownloadingFiles,
    }

    public interface IUpdateProcess
    {
        /// <summary>
        /// Yield it to wait for the end of the update; Code then tells how it ended.
        /// </summary>
        Coroutine Coroutine { get; }
        GameUpdateCode Code { get; }
        IEnumerable<Exception> Errors { get; }
    }

    public sealed class UpdateProcess : IUpdateProcess
    {
        private readonly List<Exception> errors = new List<Exception>();

        public Coroutine Coroutine { get; internal set; }
        public GameUpdateCode Code { get; set; }
        public IEnumerable<Exception> Errors => errors;
        public EUpdateStep EUpdateStep { get; set; }
        public VersionData VersionData { get; set; }

        /// <summary>
        /// Where the bundles of a successful update sit.
        /// </summary>
        internal string AssetBundleFolder { get; set; }

        internal void AddErrors(IEnumerable<Exception> exceptions)
        {
            errors.AddRange(exceptions);
        }
    }
}
