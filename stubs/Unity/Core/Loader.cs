// Stand-in for Unity's asset import and serialization: AssetLoader (asset files), Serializer (field rules, Instantiate's clone), JsonUtility.
/*
 * AssetLoader reads every asset the game loads, from one plain file per asset:
 *   Resources:  <UNITY_RESOURCES_PATH, default 001_Core/Resources>/<path>.json (typed asset) or <path>.<other> (TextAsset, e.g. .txt).
 *   Bundles:    a file in StreamingAssets {"$type":"AssetBundle","assets":{"name": <asset>, ...}}.
 *
 * An asset:  {"$type": "TypeName", "name": "...", field: value, ..., "$sub": {"SubName": <asset>, ...}}
 *   TypeName is a class name (short, or full where ambiguous) of a UnityEngine.Object type in any loaded assembly.
 *   "$sub" holds named sub-assets (e.g. sprites of a texture), reached as "path#SubName".
 * A prefab:  {"$type": "GameObject", "name": "X", "active": true, "layer": "UI" | 5, "tag": "T",
 *             "components": [{"$type": "RectTransform", ...}, {"$type": "HomeScreen", field: value, ...}],
 *             "children": [ <prefab form> ... ]}
 *   The Transform/RectTransform entry is optional. A prefab loaded this way is not live: it runs no lifecycle until instantiated.
 * Fields: public and [SerializeField] instance fields (Unity's rules), else a settable property of that name
 *   (so stand-in components take "localPosition", "sprite", ...). Values: numbers, strings, bools, enums by name,
 *   arrays and lists, nested [Serializable] classes as objects, Vector2/3 as [x,y(,z)], Color as [r,g,b,a],
 *   Rect as [x,y,w,h], Quaternion as [x,y,z,w], Hash128 as a hex string.
 * References: {"$asset": "Resources/path"} or {"$asset": "Resources/path#Sub"} to another asset (inside a bundle, a bare
 *   name first means an asset of the same bundle); {"$ref": "Child/Grand"} to a GameObject of the same prefab by path
 *   from its root ("" = the root); {"$ref": "Child", "$type": "Button"} to a component on it (without "$type", the
 *   field's type picks it); {"$type": ...} inline is an embedded asset.
 * After a serialized object's fields are filled, ISerializationCallbackReceiver.OnAfterDeserialize is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class AssetLoader
    {
        static string root;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<Object, Dictionary<string, Object>> subAssets = new Dictionary<Object, Dictionary<string, Object>>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>UNITY_RESOURCES_PATH, or 001_Core/Resources above the app's folder.</summary>
        public static string ResourcesPath => root ?? (root = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") ?? Application.FindUp("001_Core/Resources"));

        class Context { public GameObject prefab; public Bundle bundle; }

        internal class Bundle
        {
            public Dictionary<string, JToken> assets;
            readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

            string Key(string name) => assets.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase))
                ?? assets.Keys.FirstOrDefault(k => string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase));

            public bool Has(string name) => Key(name.Split('#')[0]) != null;
            public Object Load(string name)
            {
                var parts = name.Split('#');
                var key = Key(parts[0]);
                if (key == null) return null;
                if (!loaded.TryGetValue(key, out var asset) || !asset)
                    loaded[key] = asset = ReadAsset(assets[key], new Context { bundle = this }, Path.GetFileNameWithoutExtension(key));
                return parts.Length > 1 ? Sub(asset, parts[1]) : asset;
            }
            public void UnloadAll()
            {
                foreach (var a in loaded.Values) a.destroyed = true;
                loaded.Clear();
            }
        }

        internal static Bundle ReadBundle(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            var j = JObject.Parse(File.ReadAllText(path));
            return new Bundle { assets = ((JObject)j["assets"] ?? new JObject()).Properties().ToDictionary(p => p.Name, p => p.Value) };
        }

        /// <summary>A Resources asset by path (optionally "path#Sub"), read once and kept; null when there is no such file.</summary>
        internal static Object LoadResource(string path)
        {
            var parts = path.Split('#');
            if (!cache.TryGetValue(parts[0], out var asset) || !asset)
            {
                var full = Path.Combine(ResourcesPath, parts[0]);
                var dir = Path.GetDirectoryName(full);
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f.EndsWith(".json") ? 0 : 1).FirstOrDefault() : null;
                if (file == null) return null;
                var name = Path.GetFileNameWithoutExtension(file);
                // A .json file becomes a typed asset built from its "$type" entry, and any other
                // extension becomes a TextAsset; Unity imports a .json file under Resources as a
                // TextAsset.
                asset = file.EndsWith(".json") ? ReadAsset(JToken.Parse(File.ReadAllText(file)), new Context(), name) : new TextAsset(File.ReadAllBytes(file)) { name = name };
                cache[parts[0]] = asset;
            }
            return parts.Length > 1 ? Sub(asset, parts[1]) : asset;
        }

        static Object Sub(Object asset, string name) => asset != null && subAssets.TryGetValue(asset, out var s) && s.TryGetValue(name, out var sub) ? sub : null;

        /// <summary>The asset as the wanted type: itself, the component of that type on a prefab, or null.</summary>
        internal static Object As(Object asset, Type type)
        {
            if (asset is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        internal static void ClearCache() { cache.Clear(); subAssets.Clear(); }

        internal static Type ResolveType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            var found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .Where(x => typeof(Object).IsAssignableFrom(x) && (x.FullName == name || x.Name == name)).ToList();
            var exact = found.Where(x => x.FullName == name).ToList();
            if (exact.Count == 1) found = exact;
            if (found.Count != 1) throw new InvalidDataException(found.Count == 0 ? $"Unknown asset type '{name}'" : $"Ambiguous asset type '{name}': {string.Join(", ", found.Select(x => x.FullName))}");
            return types[name] = found[0];
        }

        static Object ReadAsset(JToken token, Context ctx, string defaultName)
        {
            var j = (JObject)token;
            var type = ResolveType((string)j["$type"]);
            Object asset;
            if (type == typeof(GameObject)) asset = ReadPrefab(j, ctx);
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = defaultName;
                Fill(asset, j, ctx);
            }
            if (j["$sub"] is JObject subs)
                subAssets[asset] = subs.Properties().ToDictionary(p => p.Name, p => ReadAsset(p.Value, ctx, p.Name));
            return asset;
        }

        static GameObject ReadPrefab(JObject j, Context outer)
        {
            var ctx = new Context { bundle = outer.bundle };
            var fills = new List<(Component, JObject)>();
            var wasLoading = Engine.loadingAsset;
            Engine.loadingAsset = true;
            try { ctx.prefab = Build(j, null, fills); }
            finally { Engine.loadingAsset = wasLoading; }
            foreach (var (c, cj) in fills) Fill(c, cj, ctx);
            return ctx.prefab;
        }

        static GameObject Build(JObject j, Transform parent, List<(Component, JObject)> fills)
        {
            var go = new GameObject((string)j["name"] ?? "GameObject");
            go.activeSelfField = (bool?)j["active"] ?? true;
            var layer = j["layer"];
            if (layer != null) go.layer = layer.Type == JTokenType.String ? LayerMask.NameToLayer((string)layer) : (int)layer;
            go.tag = (string)j["tag"] ?? go.tag;
            go.transform.SetParent(parent, false);
            var claimed = new HashSet<Component>();
            foreach (JObject cj in (JArray)j["components"] ?? new JArray())
            {
                var type = ResolveType((string)cj["$type"]);
                var c = go.components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
                claimed.Add(c);
                fills.Add((c, cj));
            }
            foreach (JObject child in (JArray)j["children"] ?? new JArray()) Build(child, go.transform, fills);
            return go;
        }

        static void Fill(object target, JObject j, Context ctx)
        {
            var type = target.GetType();
            foreach (var p in j.Properties().Where(p => !p.Name.StartsWith("$")))
            {
                var field = Serializer.Fields(type).FirstOrDefault(f => f.Name == p.Name);
                if (field != null) { field.SetValue(target, Convert(p.Value, field.FieldType, ctx)); continue; }
                var prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (prop != null && prop.CanWrite) prop.SetValue(target, Convert(p.Value, prop.PropertyType, ctx));
                else Debug.LogWarning($"Asset: {type.Name} has no serialized field '{p.Name}'");
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static float[] Floats(JToken v) => v.ToObject<float[]>();

        static object Convert(JToken v, Type t, Context ctx)
        {
            if (v.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t)) return As(Reference((JObject)v, t, ctx), t);
            if (t == typeof(Vector2)) { var f = Floats(v); return new Vector2(f[0], f[1]); }
            if (t == typeof(Vector3)) { var f = Floats(v); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0); }
            if (t == typeof(Color)) { var f = Floats(v); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1); }
            if (t == typeof(Rect)) { var f = Floats(v); return new Rect(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Quaternion)) { var f = Floats(v); return new Quaternion(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Hash128)) return Hash128.Parse((string)v);
            if (t.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, (long)v);
            if (t.IsPrimitive || t == typeof(string) || t == typeof(decimal)) return v.ToObject(t);
            if (t.IsArray)
            {
                var items = ((JArray)v).Select(x => Convert(x, t.GetElementType(), ctx)).ToArray();
                var a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (var i = 0; i < items.Length; i++) a.SetValue(items[i], i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in (JArray)v) list.Add(Convert(x, t.GetGenericArguments()[0], ctx));
                return list;
            }
            if (v is JObject o && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t))
            {
                var obj = Serializer.New(t);
                Fill(obj, o, ctx);
                return obj;
            }
            return v.ToObject(t);
        }

        static Object Reference(JObject o, Type t, Context ctx)
        {
            if (o["$asset"] != null)
            {
                var path = (string)o["$asset"];
                if (ctx.bundle != null && ctx.bundle.Has(path)) return ctx.bundle.Load(path);
                return LoadResource(path.StartsWith("Resources/") ? path.Substring("Resources/".Length) : path);
            }
            if (o["$ref"] != null)
            {
                var path = (string)o["$ref"];
                var target = path == "" ? ctx.prefab?.transform : ctx.prefab?.transform.Find(path);
                if (target == null) throw new InvalidDataException($"Prefab '{ctx.prefab?.name}' has no object at '{path}'");
                return o["$type"] != null ? target.GetComponent(ResolveType((string)o["$type"])) : t == typeof(GameObject) || t == typeof(Object) ? target.gameObject : target.GetComponent(t);
            }
            return ReadAsset(o, ctx, (string)o["name"] ?? "");
        }
    }

    /// <summary>Unity's serialization rules, and the deep copy that Instantiate makes with them.</summary>
    static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields, not [NonSerialized] or readonly, of a serializable type, base classes included.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            // The walk starts at the type and moves up to its bases, so a derived class's fields
            // come before the inherited ones. Unity puts inherited fields first, and the
            // difference shows in the field order that JsonUtility.ToJson writes.
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType)));
            return fields[type] = list.ToArray();
        }

        /// <summary>A serialized class's instance: by its parameterless constructor, or with none run when it has none (as Unity does).</summary>
        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        static bool IsSerializable(Type t)
        {
            // Nested containers pass this check, such as int[][] or List<List<int>>. Unity does
            // not serialize an array or list whose element is itself an array or list.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t)) return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly && t.IsValueType
                || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition && t.Namespace?.StartsWith("System") != true;
        }

        /// <summary>Instantiate: a GameObject tree (or a component's tree, or an asset) copied with its serialized fields; references into the tree point at the copies.</summary>
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var src = (original as GameObject) ?? ((Component)original).gameObject;
            var wasLoading = Engine.loadingAsset;
            Engine.loadingAsset = true;
            GameObject clone;
            try { clone = Build(src, map); }
            finally { Engine.loadingAsset = wasLoading; }
            clone.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) { CopyFields(c, pair.Value, map); if (c is Behaviour b) ((Behaviour)pair.Value).enabledField = b.enabledField; }
            foreach (var g in map.Values.OfType<GameObject>()) { g.live = true; g.scene = Engine.activeScene; Engine.objects.Add(g); }
            clone.transform.SetParent(parent, worldPositionStays);
            if (clone.activeInHierarchy) Engine.HierarchyActiveChanged(clone, true);
            return (Object)map[original];
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            g.activeSelfField = src.activeSelfField;
            map[src] = g;
            foreach (var c in src.components)
            {
                if (c is Transform) { if (c is RectTransform) g.AddComponent<RectTransform>(); map[c] = g.transform; continue; }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children) Build(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            // Only the copy's OnAfterDeserialize is called. Unity also calls OnBeforeSerialize on
            // the source before copying, so state that a class packs there is not refreshed by
            // this clone.
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map));
            (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                // A null field stays null in the copy. Unity's serializer gives a null field of a
                // serializable plain class a new instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(Copy(x, map));
                    return list;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.Assembly == typeof(Object).Assembly && t.IsValueType) return v;
            var copy = t.IsValueType ? v : New(t);
            CopyFields(v, copy, map);
            return copy;
        }
    }

    public static class JsonUtility
    {
        /// <summary>Unity's field rules for Newtonsoft: serialized fields only, serialization callbacks called.</summary>
        class Contract : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) => Serializer.Fields(t).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
            {
                var p = base.CreateProperty(m, ms);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(t))
                {
                    c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Contract(), ObjectCreationHandling = ObjectCreationHandling.Replace };

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);
        }
        public static string ToJson(object obj) => ToJson(obj, false);
        /// <summary>
        /// Newtonsoft writes whatever it is given, including a top-level primitive, array or list,
        /// and writes a referenced UnityEngine.Object inline with its serialized fields. Unity's
        /// JsonUtility supports only serializable classes and structs at the top level, and writes
        /// an Object reference as its instance ID.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter();
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                JsonSerializer.Create(settings).Serialize(w, obj);
            return sw.ToString();
        }
    }
}
