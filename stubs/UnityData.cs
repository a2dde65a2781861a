// Stand-in for Unity's data and service APIs: PlayerPrefs, JsonUtility, Resources, ScriptableObject,
// SceneManager and Social (the sign-in and leaderboard service). It is not Unity: small working
// replacements with only what the game's scripts and the example call. Preferences live in a file
// under persistentDataPath; the leaderboard keeps its scores in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new Dictionary<string, int>(); public Dictionary<string, string> strings = new Dictionary<string, string>(); }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static Store store;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
                }
                return store;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));
        }

        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        /// <summary>
        /// Every set here writes the whole file at once, and DeleteAll does the same. Unity keeps
        /// changes in memory and writes them on PlayerPrefs.Save or when the application quits.
        /// This stub offers no public Save.
        /// </summary>
        public static void SetInt(string key, int value) { Data.strings.Remove(key); Data.ints[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Data.ints.Remove(key); Data.strings[key] = value; Save(); }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key); }
        public static void DeleteAll() { store = new Store(); loadedFrom = FilePath; Save(); }
    }

    /// <summary>Fields to JSON and back: public and [SerializeField] fields, arrays, lists, [Serializable] types.</summary>
    public static class JsonUtility
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        public static string ToJson(object obj) { return obj == null ? "" : Write(obj, obj.GetType()).ToJsonString(); }

        /// <summary>Null for a null or empty text, as the engine documents.</summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            JsonNode node;
            try { node = JsonNode.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            return (T)Read(node, typeof(T));
        }

        internal static void Overwrite(JsonNode node, object target)
        {
            JsonObject obj = node.AsObject();
            foreach (FieldInfo f in EngineHost.Fields(target.GetType()).Where(IsSerialized))
                if (obj.TryGetPropertyValue(f.Name, out JsonNode value) && value != null && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(target, Read(value, f.FieldType));
        }

        static bool IsPlain(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string); }

        static JsonNode Write(object value, Type t)
        {
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt32(value));
            if (IsPlain(t)) return JsonSerializer.SerializeToNode(value ?? "", t);
            if (value == null) value = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t);
            if (value is IList list)
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return new JsonArray(list.Cast<object>().Select(v => Write(v, item)).ToArray());
            }
            JsonObject obj = new JsonObject();
            foreach (FieldInfo f in EngineHost.Fields(t).Where(IsSerialized))
                if (!typeof(Object).IsAssignableFrom(f.FieldType)) obj[f.Name] = Write(f.GetValue(value), f.FieldType);
            return obj;
        }

        static object Read(JsonNode node, Type t)
        {
            if (IsPlain(t)) return node.Deserialize(t);
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                JsonArray items = node.AsArray();
                IList list = t.IsArray ? (IList)Array.CreateInstance(item, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    object v = Read(items[i], item);
                    if (t.IsArray) list[i] = v; else list.Add(v);
                }
                return list;
            }
            object target = Activator.CreateInstance(t, true);
            Overwrite(node, target);
            return target;
        }
    }

    public class ScriptableObject : Object { }

    public static class Resources
    {
        /// <summary>Reads the asset "name.json" from the Resources folder shipped beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            EngineHost.FillSerializedDefaults(asset);
            JsonUtility.Overwrite(JsonNode.Parse(File.ReadAllText(file)), asset);
            return asset;
        }
    }

    /// <summary>The sign-in and leaderboard service: a local user, and the best score per board kept in memory.</summary>
    public static class Social
    {
        static readonly Dictionary<string, long> best = new Dictionary<string, long>();
        public static ILocalUser localUser = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!best.TryGetValue(board, out long old) || score > old) best[board] = score;
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            // Prints each board's best score to the console, where Unity's service would open the
            // platform's leaderboard screen.
            if (best.Count == 0) Console.WriteLine("[leaderboard] no scores");
            foreach (KeyValuePair<string, long> entry in best) Console.WriteLine("[leaderboard] " + entry.Key + ": " + entry.Value);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement { string id { get; } }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public string userName { get; private set; } = "";
        public void Authenticate(Action<bool> callback) { userName = "Player"; callback(true); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active = "";
        static string pending;

        /// <summary>Host side: the builder that makes a scene's objects, as its scene file would.</summary>
        public static void AddScene(string name, Action builder) { builders[name] = builder; }

        public static void LoadScene(string sceneName) { pending = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = active }; }

        internal static void Clear() { pending = null; active = ""; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            EngineHost.UnloadScene();
            active = name;
            // A scene name never passed to AddScene throws KeyNotFoundException here, at the end
            // of the frame. Unity instead logs an error that the scene is not in the build and
            // loads nothing.
            EngineHost.Build(builders[name]);
        }
    }
}
