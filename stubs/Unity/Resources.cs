// Stand-in for the Unity engine (not available here): assets read from a folder or a zip, and JsonUtility
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text => Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF');
        public override string ToString() => text;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
    }

    /// <summary>
    /// Resources.Load reads EngineHost.ResourcesFolder: X.asset is JSON {"type": "&lt;full type name&gt;", ...fields}
    /// giving a ScriptableObject, .csv/.txt/.json/.bytes a TextAsset, .png a Sprite; assets the host
    /// registered come first. The same path always gives the same object.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        internal static void ClearCache() => _cache.Clear();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (EngineHost.RegisteredResources.TryGetValue(path, out var registered) && systemTypeInstance.IsInstanceOfType(registered))
            {
                return registered;
            }

            var basePath = Path.Combine(EngineHost.ResourcesFolder, path);
            return AssetFiles.Extensions.Select(ext => basePath + ext).Where(File.Exists)
                .Select(LoadFile).FirstOrDefault(systemTypeInstance.IsInstanceOfType);
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var prefix = path.TrimEnd('/');
            var found = EngineHost.RegisteredResources
                .Where(r => prefix.Length == 0 || r.Key == prefix || r.Key.StartsWith(prefix + "/"))
                .OrderBy(r => r.Key, StringComparer.Ordinal).Select(r => r.Value).ToList();
            var folder = Path.Combine(EngineHost.ResourcesFolder, prefix);
            if (Directory.Exists(folder))
            {
                found.AddRange(Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                    .Where(f => AssetFiles.Extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .OrderBy(f => f, StringComparer.Ordinal).Select(LoadFile));
            }

            return found.Where(systemTypeInstance.IsInstanceOfType).ToArray();
        }

        private static Object LoadFile(string file)
        {
            file = Path.GetFullPath(file);
            if (!_cache.TryGetValue(file, out var asset))
            {
                asset = AssetFiles.Create(file, File.ReadAllBytes(file), Load);
                _cache[file] = asset;
            }

            return asset;
        }
    }

    internal static class AssetFiles
    {
        public static readonly string[] Extensions = { ".asset", ".csv", ".txt", ".json", ".bytes", ".png" };

        // Object-typed fields given as a string name an asset, found through resolve.
        public static Object Create(string fileName, byte[] bytes, Func<string, Type, Object> resolve)
        {
            Object asset;
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".asset":
                    asset = CreateScriptableObject(fileName, Encoding.UTF8.GetString(bytes), resolve);
                    break;
                case ".png":
                    // An empty Sprite with no texture or rect stands for the image here, while
                    // Unity's Sprite carries both.
                    asset = new Sprite();
                    break;
                default:
                    asset = new TextAsset(bytes);
                    break;
            }

            if (!(asset is null))
            {
                asset.name = Path.GetFileNameWithoutExtension(fileName);
            }

            return asset;
        }

        private static ScriptableObject CreateScriptableObject(string fileName, string json, Func<string, Type, Object> resolve)
        {
            var data = JObject.Parse(json);
            var typeName = (string)data["type"];
            var type = FindType(typeName);
            if (type is null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError($"{fileName}: no ScriptableObject type named '{typeName}'");
                return null;
            }

            data.Remove("type");
            var so = ScriptableObject.Construct(type);
            so.name = Path.GetFileNameWithoutExtension(fileName);
            using (var reader = data.CreateReader())
            {
                JsonSerializer.Create(JsonUtility.Settings(resolve)).Populate(reader, so);
            }

            ScriptableObject.Awaken(so);
            return so;
        }

        private static Type FindType(string fullName)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            var entry = Assembly.GetEntryAssembly();
            if (entry != null)
            {
                assemblies.AddRange(entry.GetReferencedAssemblies().Select(TryLoad).Where(a => a != null));
            }

            return assemblies.Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
        }

        private static Assembly TryLoad(AssemblyName name)
        {
            try
            {
                return Assembly.Load(name);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    /// <summary>
    /// A zip of asset files read like Resources (a name is the file name without its extension).
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) =>
            new AssetBundleCreateRequest { assetBundle = File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : Missing(path) };

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            var bundle = new AssetBundle();
            using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
            {
                foreach (var entry in zip.Entries.Where(e => AssetFiles.Extensions.Contains(Path.GetExtension(e.Name).ToLowerInvariant())))
                {
                    using (var stream = entry.Open())
                    using (var memory = new MemoryStream())
                    {
                        stream.CopyTo(memory);
                        bundle._files[entry.FullName] = memory.ToArray();
                    }
                }
            }

            return bundle;
        }

        private static AssetBundle Missing(string path)
        {
            Debug.LogError($"Unable to open archive file: {path}");
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        public Object LoadAsset(string name, Type type) =>
            _files.Keys.Where(k => string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase) ||
                                   string.Equals(k, name, StringComparison.OrdinalIgnoreCase))
                .Select(Get).FirstOrDefault(type.IsInstanceOfType);

        private Object Get(string file)
        {
            if (!_loaded.TryGetValue(file, out var asset))
            {
                asset = AssetFiles.Create(file, _files[file], (n, t) => LoadAsset(n, t) ?? Resources.Load(n, t));
                _loaded[file] = asset;
            }

            return asset;
        }
    }

    /// <summary>
    /// Unity's JsonUtility: public and [SerializeField] fields only (no properties); lists are replaced.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings _default = Settings(Resources.Load);

        /// <summary>
        /// No type check here; Unity's FromJson rejects types derived from UnityEngine.Object,
        /// which need FromJsonOverwrite instead.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, _default);

        /// <summary>
        /// Json.NET also fills dictionary fields through these settings, which Unity's JsonUtility
        /// skips.
        /// </summary>
        internal static JsonSerializerSettings Settings(Func<string, Type, Object> resolve) => new JsonSerializerSettings
        {
            ContractResolver = FieldResolver.Instance,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            Converters = { new ObjectReferenceConverter(resolve) }
        };

        private class FieldResolver : DefaultContractResolver
        {
            public static readonly FieldResolver Instance = new FieldResolver();

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
                                    (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
                }

                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        private class ObjectReferenceConverter : JsonConverter
        {
            private readonly Func<string, Type, Object> _resolve;

            public ObjectReferenceConverter(Func<string, Type, Object> resolve)
            {
                _resolve = resolve;
            }

            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                // A string names an asset to look up and any other token gives null; Unity's
                // JsonUtility stores an object reference as an instance id rather than a name.
                return token.Type == JTokenType.String ? _resolve((string)token, objectType) : null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                if (value is Object obj && obj)
                {
                    writer.WriteValue(obj.name);
                }
                else
                {
                    writer.WriteNull();
                }
            }
        }
    }
}
