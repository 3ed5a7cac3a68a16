// Stand-in for Unity's asset side: Resources, TextAsset, AssetBundle, WWW, Hash128 (over AssetLoader).
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text => System.Text.Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static Object Load(string path) => AssetLoader.LoadResource(path);
        public static T Load<T>(string path) where T : Object => (T)AssetLoader.As(Load(path), typeof(T));
        public static Object Load(string path, Type systemTypeInstance) => AssetLoader.As(Load(path), systemTypeInstance);
        /// <summary>Nothing is kept alive by the stand-in's cache that matters; completes on the next frame.</summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); Host.NextFrame(op.Complete); return op; }
    }

    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }

    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }

    /// <summary>A bundle file: {"$type":"AssetBundle","assets":{"name": asset, ...}}.</summary>
    public class AssetBundle : Object
    {
        internal AssetLoader.Bundle data;
        public static AssetBundle LoadFromFile(string path)
        {
            var data = AssetLoader.ReadBundle(path);
            return data == null ? null : new AssetBundle { data = data, name = Path.GetFileName(path) };
        }
        /// <summary>
        /// The request is complete before it is returned. In Unity, the bundle loads over later
        /// frames, and isDone stays false until it finishes.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            r.Complete();
            return r;
        }
        public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects) data.UnloadAll(); destroyed = true; }

        /// <summary>
        /// This request is also complete at once, while Unity loads the asset on a later frame.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            var r = new AssetBundleRequest { asset = AssetLoader.As(data.Load(name), typeof(T)) };
            r.Complete();
            return r;
        }
    }

    /// <summary>Reads file paths and file:// URLs at once; other URLs fail with an error (no network here).</summary>
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            var path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
            if (url.Contains("://") && !url.StartsWith("file://")) error = "Cannot connect to destination host";
            else if (!File.Exists(path)) error = "Cannot open file: " + path;
            else bytes = File.ReadAllBytes(path);
        }
        public byte[] bytes { get; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public string error { get; }
        public override bool keepWaiting => false;
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    /// <summary>Form data for a web request; only named as a parameter type by the game.</summary>
    public class WWWForm { }

    public struct Hash128 : IEquatable<Hash128>
    {
        readonly string hex;
        Hash128(string hex) { this.hex = hex; }
        public static Hash128 Parse(string hashString) => new Hash128((hashString ?? "").ToLowerInvariant().PadRight(32, '0').Substring(0, 32));
        public override string ToString() => hex ?? new string('0', 32);
        public bool Equals(Hash128 other) => ToString() == other.ToString();
        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
        public override int GetHashCode() => ToString().GetHashCode();
        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
    }
}
