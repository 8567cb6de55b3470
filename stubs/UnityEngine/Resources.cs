// Stand-in for the Unity engine (UnityEngine): Resources from a folder, assets, PlayerPrefs, JsonUtility and scene loading.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Always 0 in this stub, unlike Unity, where length gives the clip's duration in seconds.
        /// </summary>
        public float length => 0;
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // Resources.Load reads EngineLoop.resourcesRoot: <path>.json/.xml/.txt/.bytes give a TextAsset, <path>.prefab a GameObject
    // (not in the scene) whose children are the file's lines, <path>.wav/.ogg/.mp3 a blank AudioClip. A prefab line's last part
    // "+Type" adds the UnityEngine component Type to the object named before it ("+Collider" to the root, "1/+Collider" to child 1).
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExt = { ".json", ".xml", ".txt", ".bytes", ".csv" }, audioExt = { ".wav", ".ogg", ".mp3" };

        internal static void ClearCache() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        static Object Load(string path, Type type)
        {
            foreach (string file in Candidates(path))
            {
                Object o = LoadFile(file);
                if (o != null && type.IsInstanceOfType(o)) return o;
            }
            return null;
        }
        /// <summary>
        /// The asset is loaded synchronously inside this call, and only completion is put off to
        /// the next frame, whereas Unity loads it in the background.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) =>
            new ResourceRequest { asset = Load(path), doneFrame = EngineLoop.frameCount + 1 };

        static IEnumerable<string> Candidates(string path)
        {
            string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
            string dir = EngineLoop.resourcesRoot;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return Array.Empty<string>();
                dir = Directory.EnumerateDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return Array.Empty<string>();
            }
            if (!Directory.Exists(dir)) return Array.Empty<string>();
            string name = parts[parts.Length - 1];
            return Directory.EnumerateFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        static Object LoadFile(string file)
        {
            if (cache.TryGetValue(file, out Object cached) && cached != null) return cached;
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            Object o = null;
            if (textExt.Contains(ext)) o = new TextAsset(File.ReadAllBytes(file));
            else if (audioExt.Contains(ext)) o = new AudioClip();
            else if (ext == ".prefab") o = Prefab(name, File.ReadAllLines(file));
            if (o == null) return null;
            o.name = name;
            cache[file] = o;
            return o;
        }

        static GameObject Prefab(string name, string[] lines)
        {
            var root = new GameObject(name, false);
            foreach (string line in lines)
            {
                Transform t = root.transform;
                foreach (string part in line.Trim().Split('/', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (part.StartsWith("+"))
                    {
                        t.go.AddComponent(typeof(Object).Assembly.GetType("UnityEngine." + part.Substring(1), true));
                        break;
                    }
                    Transform next = t.Find(part);
                    if (next == null)
                    {
                        next = new GameObject(part, false).transform;
                        next.parentT = t;
                        t.kids.Add(next);
                    }
                    t = next;
                }
            }
            return root;
        }
    }

    // Kept in memory, read lazily from playerprefs.json under Application.persistentDataPath, written by Save().
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };
        static readonly object gate = new object();
        static Store store;
        static bool dirty;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Store S
        {
            get
            {
                if (store != null) return store;
                store = new Store();
                try
                {
                    if (File.Exists(FilePath)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) ?? new Store();
                }
                catch (Exception ex) { Debug.LogException(ex); }
                return store;
            }
        }
        internal static void Unload() { lock (gate) { store = null; dirty = false; } }

        static void Set<T>(Dictionary<string, T> map, string key, T value)
        {
            lock (gate)
            {
                Store s = S;
                s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key);
                map[key] = value;
                dirty = true;
            }
        }
        public static void SetInt(string key, int value) { lock (gate) Set(S.ints, key, value); }
        public static void SetFloat(string key, float value) { lock (gate) Set(S.floats, key, value); }
        public static void SetString(string key, string value) { lock (gate) Set(S.strings, key, value); }
        public static int GetInt(string key, int defaultValue = 0) { lock (gate) return S.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { lock (gate) return S.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { lock (gate) return S.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void DeleteKey(string key)
        {
            lock (gate) { Store s = S; dirty |= s.ints.Remove(key) | s.floats.Remove(key) | s.strings.Remove(key); }
        }
        public static void DeleteAll() { lock (gate) { store = new Store(); dirty = true; } }
        public static void Save()
        {
            lock (gate)
            {
                if (!dirty || store == null) return;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                string tmp = FilePath + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(store, options));
                File.Move(tmp, FilePath, true);
                dirty = false;
            }
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    // Unity's serialization rules for plain objects: public or [SerializeField] fields (inherited ones included, whether or
    // not the base class is [Serializable]), arrays, List<T>, nested [Serializable] classes and structs, enums as numbers.
    public static class JsonUtility
    {
        static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException ex) { throw new ArgumentException("JSON parse error: " + ex.Message, ex); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                // There is no type check before Create, so a UnityEngine.Object type such as a
                // MonoBehaviour is built here like any other class, unlike Unity, which throws an
                // ArgumentException when asked to create such an instance from JSON.
                return ReadObject(type, doc.RootElement, Create(type));
            }
        }

        static object Create(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static FieldInfo[] Fields(Type type) => fieldCache.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType) chain.Insert(0, c);
            var list = new List<FieldInfo>();
            foreach (Type c in chain)
                foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && CanSerialize(f.FieldType, true))
                        list.Add(f);
            return list.ToArray();
        });

        static bool IsPlain(Type t) => t.IsPrimitive || t == typeof(string) || t.IsEnum;
        static Type ElementType(Type t) =>
            t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        static bool CanSerialize(Type t, bool allowList)
        {
            if (IsPlain(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            Type e = ElementType(t);
            if (e != null) return allowList && CanSerialize(e, false);
            return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            w.WriteStartObject();
            if (depth <= 10)
                foreach (FieldInfo f in Fields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.FieldType, f.GetValue(obj), depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v);
                if (double.IsFinite(d)) { if (t == typeof(float)) w.WriteNumberValue((float)v); else w.WriteNumberValue(d); }
                else w.WriteRawValue(double.IsNaN(d) ? "NaN" : d > 0 ? "Infinity" : "-Infinity", true);
            }
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (ElementType(t) is Type e)
            {
                w.WriteStartArray();
                if (v != null) foreach (object item in (IEnumerable)v) WriteValue(w, e, item, depth + 1);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Create(t), depth + 1);
        }

        static object ReadObject(Type t, JsonElement e, object target)
        {
            foreach (FieldInfo f in Fields(t))
            {
                if (!e.TryGetProperty(f.Name, out JsonElement v) || v.ValueKind == JsonValueKind.Null) continue;
                try { f.SetValue(target, ReadValue(f.FieldType, v, f.GetValue(target))); }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidOperationException || ex is InvalidCastException) { }
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return target;
        }

        static object ReadValue(Type t, JsonElement v, object existing)
        {
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0
                || v.ValueKind == JsonValueKind.String && bool.TryParse(v.GetString(), out bool b) && b;
            if (IsPlain(t))
            {
                Type nt = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
                string raw = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
                object n;
                if (nt == typeof(float) || nt == typeof(double)) n = Convert.ChangeType(double.Parse(raw, System.Globalization.CultureInfo.InvariantCulture), nt);
                else if (decimal.TryParse(raw, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decimal dec))
                    n = Convert.ChangeType(decimal.Truncate(dec), nt);
                else n = Convert.ChangeType(raw, nt, System.Globalization.CultureInfo.InvariantCulture);
                return t.IsEnum ? Enum.ToObject(t, n) : n;
            }
            if (ElementType(t) is Type et)
            {
                if (v.ValueKind != JsonValueKind.Array) return existing;
                var items = v.EnumerateArray().Select(x => x.ValueKind == JsonValueKind.Null ? null : ReadValue(et, x, null)).ToList();
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) if (items[i] != null) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item ?? (et.IsValueType ? Activator.CreateInstance(et) : null));
                return list;
            }
            if (v.ValueKind != JsonValueKind.Object) return existing;
            return ReadObject(t, v, existing ?? Create(t));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // Scenes are not written: loading one ends on the next frame, destroying every object not kept by DontDestroyOnLoad.
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            // Any name is queued, even one that matches no scene, unlike Unity, which logs an
            // error for a scene that is not in the build settings.
            EngineLoop.pendingScenes.Add((op, sceneName));
            return op;
        }
    }
}
