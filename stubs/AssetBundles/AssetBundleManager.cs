// Stands in for the AssetBundle Manager sample (AssetBundles.AssetBundleManager): bundles come from a local folder of JSON files, not from the server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        static string[] manifest;
        static readonly Dictionary<string, UnityEngine.Object> loaded = new Dictionary<string, UnityEngine.Object>();

        // The server URL is kept but never contacted: the bundles are read from BundlesPath.
        public static string BaseDownloadingURL { get; private set; }

        // Folder with one sub-folder per bundle, holding one <asset name>.json per asset.
        // Setting UNITY_ASSET_BUNDLES_PATH; default <base>/AssetBundles/bundles.
        public static string BundlesPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_ASSET_BUNDLES_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "AssetBundles", "bundles") : path;
            }
        }

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            BaseDownloadingURL = absolutePath.EndsWith("/") ? absolutePath : absolutePath + "/";
        }

        // Fetches the list of bundles (the manifest); yield it as a coroutine.
        public static AssetBundleLoadOperation Initialize()
        {
            return new AssetBundleLoadManifestOperation();
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            return new AssetBundleLoadAssetOperation(assetBundleName, assetName, type);
        }

        internal static bool Online
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        internal static void LoadManifest()
        {
            if (!Online || !Directory.Exists(BundlesPath))
            {
                manifest = null;
                Debug.LogError("AssetBundleManager: cannot get the manifest from " + BaseDownloadingURL + " (" + BundlesPath + ")");
                return;
            }
            manifest = Directory.GetDirectories(BundlesPath).Select(Path.GetFileName).ToArray();
        }

        internal static UnityEngine.Object LoadAsset(string bundle, string asset, Type type)
        {
            if (manifest == null)
            {
                Debug.LogError("AssetBundleManager: call Initialize() before loading " + bundle);
                return null;
            }
            // Bundle names are matched here without regard to case.
            string bundleName = manifest.FirstOrDefault(b => string.Equals(b, bundle, StringComparison.OrdinalIgnoreCase));
            if (bundleName == null || !Online)
            {
                Debug.LogError("AssetBundleManager: cannot download bundle " + bundle);
                return null;
            }
            string key = bundleName.ToLowerInvariant() + "/" + asset.ToLowerInvariant();
            UnityEngine.Object cached;
            if (loaded.TryGetValue(key, out cached) && cached != null && type.IsInstanceOfType(cached))
            {
                return cached;
            }
            string file = Directory.GetFiles(Path.Combine(BundlesPath, bundleName), "*.json")
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), asset, StringComparison.OrdinalIgnoreCase));
            // Only ScriptableObject types load in this stub, read from JSON; real bundles also
            // hold textures, prefabs and other assets.
            if (file == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("AssetBundleManager: no " + type.Name + " named " + asset + " in bundle " + bundle);
                return null;
            }
            var obj = ScriptableObject.CreateInstance(type);
            JsonConvert.PopulateObject(File.ReadAllText(file), obj, new JsonSerializerSettings { Converters = { new ObjectReferenceConverter() } });
            obj.name = asset;
            loaded[key] = obj;
            return obj;
        }

        // A picture or other Unity object named in the data; bundles here carry none, so it is the
        // blank placeholder the engine gives for that name.
        class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(UnityEngine.Object).IsAssignableFrom(objectType) && !typeof(ScriptableObject).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                string name = reader.Value as string;
                return string.IsNullOrEmpty(name) ? null : Resources.Load(name, objectType);
            }

            public override bool CanWrite { get { return false; } }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }

    // A download that finishes on the frame after it is first waited on.
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        bool started;
        bool done;

        public object Current { get { return null; } }

        /// <summary>
        /// In this stub every operation finishes on its second MoveNext, one frame after it is
        /// first awaited; in the real sample, an operation stays unfinished until its download
        /// completes.
        /// </summary>
        public bool MoveNext()
        {
            if (!done)
            {
                if (started)
                {
                    Finish();
                    done = true;
                }
                started = true;
            }
            return !done;
        }

        public void Reset()
        {
        }

        protected abstract void Finish();
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        protected override void Finish()
        {
            AssetBundleManager.LoadManifest();
        }
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        readonly string bundle;
        readonly string asset;
        readonly Type type;
        UnityEngine.Object result;

        internal AssetBundleLoadAssetOperation(string bundle, string asset, Type type)
        {
            this.bundle = bundle;
            this.asset = asset;
            this.type = type;
        }

        protected override void Finish()
        {
            result = AssetBundleManager.LoadAsset(bundle, asset, type);
        }

        // The asset once loaded; null while loading or when the load failed.
        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return result as T;
        }
    }
}
