// Stand-in for Unity's asset loading: reads assets from JSON/text files (skeleton).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class AssetLoader
    {
        internal class Bundle
        {
            public Dictionary<string, object> assets = new Dictionary<string, object>();
            public string[] scenes = new string[0];
            public Object Load(string name) => null;
            public Object[] LoadWithSubAssets(string name) => new Object[0];
            public void UnloadAll() { }
        }
        internal static Bundle ReadBundle(string path) => null;
        internal static Object LoadResource(string path) => null;
        internal static Object As(Object asset, Type type) => type.IsInstanceOfType(asset) ? asset : null;
    }

    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays) => null;
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => null;
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { }
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => "";
    }
}
