// Stands in for UnityEngine.Resources: registered prefab builders, ScriptableObject data from JSON files, blank placeholders for art, fonts and sounds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static void Register(string path, Func<Object> build) { builders[path] = build; }
        internal static void ClearCache() => cache.Clear();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (cache.TryGetValue((path, type), out var hit) && hit) return hit;
            Object result = null;
            if (builders.TryGetValue(path, out var build))
            {
                Object built = null;
                if (cache.TryGetValue((path, null), out var b) && b) built = b;
                else
                {
                    EngineLoop.buildingAsset++;
                    try { built = build(); } finally { EngineLoop.buildingAsset--; }
                    if (!(built is null)) cache[(path, null)] = built;
                }
                if (type.IsInstanceOfType(built)) result = built;
                else if (built is GameObject go && typeof(Component).IsAssignableFrom(type)) result = go.GetComponent(type);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                string file = Path.Combine(Root, path + ".json");
                if (File.Exists(file))
                {
                    Type t = type;
                    if (t == typeof(Object) || t.IsAbstract) t = null;
                    if (t != null) result = ReadJson(file, t);
                }
            }
            else if (IsPlaceholder(type))
            {
                // Any concrete type that is not a GameObject, component or ScriptableObject loads
                // as a fresh blank object named after the last part of the path, even where no
                // such asset exists; Unity returns null for a missing path.
                result = (Object)Activator.CreateInstance(type, true);
                result.name = path.Substring(path.LastIndexOf('/') + 1);
            }
            if (!(result is null)) cache[(path, type)] = result;
            return result;
        }

        static bool IsPlaceholder(Type type) =>
            !type.IsAbstract && type != typeof(Object) && !typeof(GameObject).IsAssignableFrom(type)
            && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type);

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            path = path.TrimEnd('/');
            var names = new SortedSet<string>(StringComparer.Ordinal);
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir))
                    if (!f.EndsWith(".meta")) names.Add(Path.GetFileNameWithoutExtension(f));
            string prefix = path.Length == 0 ? "" : path + "/";
            foreach (var key in builders.Keys)
                if (key.StartsWith(prefix) && key.IndexOf('/', prefix.Length) < 0) names.Add(key.Substring(prefix.Length));
            var list = new List<Object>();
            foreach (var n in names)
            {
                var o = Load(prefix + n, type);
                if (!(o is null)) list.Add(o);
            }
            return list.ToArray();
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            // Always makes a new blank object of the type whatever the path, where Unity returns
            // its built-in asset.
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileNameWithoutExtension(path);
            return o;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Finishes at once and frees nothing, unlike Unity, which unloads assets no longer
            // referenced.
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        // ---- ScriptableObject data from JSON: fields by name (public ones and [SerializeField] private ones) ----

        static ScriptableObject ReadJson(string file, Type type)
        {
            var so = ScriptableObject.CreateInstance(type);
            so.name = Path.GetFileNameWithoutExtension(file);
            using (var reader = new JsonTextReader(new StreamReader(file)))
                JsonSerializer.Create(settings).Populate(reader, so);
            return so;
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new AssetRefConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                Object.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        // A reference to an asset is written as its Resources path (string); it is loaded like Resources.Load(path, fieldType).
        sealed class AssetRefConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String) return Load((string)reader.Value, t);
                reader.Skip();
                return null;
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                writer.WriteValue(value is Object o && o ? o.name : null);
        }
    }
}
