/*
 * Tests the asset-bundle updater, the module that loads assets from fetched bundles and the file
 * downloader, by stepping the test host frame by frame. The constructor resets the host, deletes
 * bundles fetched by an earlier test and initializes FileDownloaderPlugin and then
 * AssetBundlePlugin, so every test starts with nothing fetched. Update starts an update and steps
 * until the process reports a code. Each test then checks that code, the process errors and the
 * files written under Destination. FileDownloaderTests drives a download process without frames,
 * against a file URL, a local HTTP server and a path that does not exist.
 */
using System;
using System.IO;
using Modules.AssetBundle;
using Torrotor.Unity.AssetBundle;
using Torrotor.Unity.AssetBundle.Updater;
using Torrotor.Unity.FileDownloader;
using UnityEngine;
using Xunit;

public class AssetBundleTests
{
    const string GameVersion = "1.0";
    /// <summary>
    /// Folder the updater writes fetched bundles into; the tests compare and inspect files here.
    /// </summary>
    static string Destination => Application.persistentDataPath + "/AssetBundles";

    /// <summary>A fresh world with the plugins set up as the launcher sets them, and no fetched bundles.</summary>
    public AssetBundleTests()
    {
        Host.Reset();
        if (Directory.Exists(Destination)) Directory.Delete(Destination, true);
        FileDownloaderPlugin.Init(Debug.unityLogger, 4);
        AssetBundlePlugin.Init(CoroutineComponent.Instance.StartCoroutine, new AssetBundleDownloader(), Debug.unityLogger);
    }

    static IUpdateProcess Update(string baseUrl, string environment)
    {
        var process = AssetBundlePlugin.Instance.StartUpdating(baseUrl, environment, GameVersion, true);
        // At most 100 steps; the loop stops as soon as Code leaves none, so an update that never
        // finishes comes back with Code still none and fails the caller's assertion instead of
        // hanging the run.
        for (var i = 0; i < 100 && process.Code == GameUpdateCode.none; i++) Host.Step();
        return process;
    }

    static string TempFolder()
    {
        // A new GUID per call gives each test an empty folder that no earlier run has written
        // into.
        var folder = Path.Combine(Path.GetTempPath(), "bundles-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void DevUpdateFetchesTheManifestsBundlesAndChecksThem()
    {
        // The streaming-assets folder serves as the base URL, so the update reads the manifests
        // and bundles shipped there.
        var process = Update(Application.streamingAssetsPath, "dev");

        Assert.Equal(GameUpdateCode.success, process.Code);
        Assert.Empty(process.Errors);
        var fetched = Path.Combine(Destination, "sounds");
        Assert.Equal(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "sounds")), File.ReadAllBytes(fetched));

        // A second update keeps the whole bundle instead of fetching it again.
        var written = File.GetLastWriteTimeUtc(fetched);
        Assert.Equal(GameUpdateCode.success, Update(Application.streamingAssetsPath, "dev").Code);
        // An unchanged last-write time shows the second update did not rewrite the bundle.
        Assert.Equal(written, File.GetLastWriteTimeUtc(fetched));
    }

    [Fact]
    public void AMissingManifestOrACorruptBundleFailsTheUpdate()
    {
        var source = TempFolder();
        // An empty folder has no manifests, so both the dev and the prod update end with
        // versionDataMissing.
        var fetched = Update(source, "dev");
        Assert.Equal(GameUpdateCode.versionDataMissing, fetched.Code);
        Assert.NotEmpty(fetched.Errors);
        Assert.Equal(GameUpdateCode.versionDataMissing, Update(source, "prod").Code);

        // Copies every shipped file so the manifests exist, then overwrites the sounds bundle with
        // short JSON text whose content no longer passes the check, giving integrityCheckFailed
        // with an error naming sounds and no file at Destination.
        foreach (var file in Directory.GetFiles(Application.streamingAssetsPath))
            File.Copy(file, Path.Combine(source, Path.GetFileName(file)));
        File.WriteAllText(Path.Combine(source, "sounds"), "{\"$type\":\"AssetBundle\",\"assets\":{}}");
        var corrupt = Update(source, "dev");
        Assert.Equal(GameUpdateCode.integrityCheckFailed, corrupt.Code);
        Assert.Contains(corrupt.Errors, e => e.Message.Contains("sounds"));
        Assert.False(File.Exists(Path.Combine(Destination, "sounds")));

        // With the manifests present but the bundle file gone, the update reports downloadFailed
        // rather than versionDataMissing.
        File.Delete(Path.Combine(source, "sounds"));
        Assert.Equal(GameUpdateCode.downloadFailed, Update(source, "dev").Code);
        Directory.Delete(source, true);
    }

    [Fact]
    public void AnAssetComesBackThroughTheModuleAndUnloadReleasesIt()
    {
        var process = Update(Application.streamingAssetsPath, "prod");
        Assert.Equal(GameUpdateCode.success, process.Code);
        var module = new AssetBundleModule(process);
        // Initialize and one step come before the first asset request.
        module.Initialize();
        Host.Step();

        var request = module.GetAsset<AudioClip>(new AssetPath("Music", "sounds"));
        // The request loads over frames; up to 10 steps are allowed before its Asset is read.
        for (var i = 0; i < 10 && !request.Complete; i++) Host.Step();
        var clip = request.Asset;
        Assert.True(clip != null);
        Assert.Equal(30f, clip.length);

        // After Unload the destroyed clip compares equal to null through Unity's overloaded ==,
        // which is why the check is clip == null and not Assert.Null.
        request.Unload();
        Assert.Null(request.Asset);
        Assert.True(clip == null);
    }
}

public class FileDownloaderTests
{
    [Fact]
    public void DownloadsCopyFileUrlsAndLocalHttpWithProgressAndErrors()
    {
        var folder = Path.Combine(Path.GetTempPath(), "downloads-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        var source = Path.Combine(folder, "source");
        // 200 KiB of bytes from a fixed seed, so every run compares against the same content.
        var content = new byte[200 * 1024];
        new System.Random(1).NextBytes(content);
        File.WriteAllBytes(source, content);

        var listener = new System.Net.HttpListener();
        // Binding a TcpListener to port 0 lets the system choose a free port; it is stopped again
        // so the HttpListener can take that port.
        var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        port.Start();
        var url = $"http://localhost:{((System.Net.IPEndPoint)port.LocalEndpoint).Port}/";
        port.Stop();
        listener.Prefixes.Add(url);
        listener.Start();
        // BeginGetContext is called once, so the server answers a single request, the one for the
        // second download.
        listener.BeginGetContext(r =>
        {
            var context = listener.EndGetContext(r);
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
            context.Response.Close();
        }, null);

        FileDownloaderPlugin.Init(Debug.unityLogger, 1);
        // Three requests: a file URL, the local HTTP URL and a plain path to a file that does not
        // exist, whose c/copy destination must not be created.
        var process = FileDownloaderPlugin.Instance.Download(new IFileDownloadRequest[]
        {
            new FileDownloadRequest(new Uri(source).AbsoluteUri, Path.Combine(folder, "a/copy")),
            new FileDownloadRequest(url + "source", Path.Combine(folder, "b/copy")),
            new FileDownloadRequest(Path.Combine(folder, "missing"), Path.Combine(folder, "c/copy")),
        });
        double percent = 0;
        ulong firstTotal = 0;
        // Keeps the latest percentage, but the total only from the first progress report.
        process.OnProgressionUpdate += (p, received, total) => { percent = p; if (firstTotal == 0) firstTotal = total; };
        // MoveNext drives the whole process on this thread until every request has finished or
        // failed.
        while (process.MoveNext()) { }
        listener.Stop();

        Assert.Equal((ulong)content.Length, firstTotal); // one download at a time
        Assert.Equal(100, percent);
        Assert.Equal(content, File.ReadAllBytes(Path.Combine(folder, "a/copy")));
        Assert.Equal(content, File.ReadAllBytes(Path.Combine(folder, "b/copy")));
        Assert.True(process.HasError);
        // Exactly one download error, and its exception message names the file that does not
        // exist.
        Assert.Contains("missing", Assert.Single(process.DownloadErrors).Exception.Message);
        Assert.False(File.Exists(Path.Combine(folder, "c/copy")));
        Directory.Delete(folder, true);
    }
}
