/*
 * Runs the update steps against files already at the download location instead of fetching
 * bundles. LoadVersionData requests the version file named for the game version through WWW and
 * parses it as JSON. It stores the result on both the updater and the update process, and sets
 * versionDataMissing on a request error or an empty parse. Bundle source and destination both
 * resolve to DownloadUrl, so DownloadAssetBundles only records the download step and transfers
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System;
using Torrotor.Unity.AssetBundle;
using Torrotor.Unity.AssetBundle.Updater;

public sealed class GameUpdater_StreamingAssets : GameUpdater
{

    public GameUpdater_StreamingAssets(
        Func<IEnumerator, Coroutine> startCoroutine,
        string baseSourceUrl,
        string gameVersion)
        : base(null, startCoroutine, baseSourceUrl, gameVersion)
    {
    }

    protected override IEnumerator LoadVersionData(UpdateProcess updateProcess)
    {
        updateProcess.EUpdateStep = EUpdateStep.VersionData;

        var versioningFileName = VersionData.GetFileName(gameVersion);
        // Cleared first so that a failed request leaves no version data from an earlier run.
        versionData = null;
        var versionDataPath = string.Format("{0}/{1}", DownloadUrl, versioningFileName);

        var www = new WWW(versionDataPath);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            updateProcess.Code = GameUpdateCode.versionDataMissing;
            yield break;
        }

        versionData = JsonUtility.FromJson<VersionData>(www.text);
        updateProcess.VersionData = versionData;

        if (versionData == null)
        {
            updateProcess.Code = GameUpdateCode.versionDataMissing;
            yield break;
        }
    }

    protected override string GetAssetBundleDestination { get { return DownloadUrl; } }

    protected override string AssetBundleSourceUrl { get { return GetAssetBundleDestination; } }

    protected override IEnumerator DownloadAssetBundles(UpdateProcess updateProcess, bool validateIntegrity)
    {
        updateProcess.EUpdateStep = EUpdateStep.DownloadingFiles;
        yield break;
    }
}
