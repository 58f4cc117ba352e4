// Stand-in for UnityEngine's runtime services (Unity is not available here): time, application, prefs, log, resources, input, yields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>
    /// Only four of Unity's key codes exist here, with the same numbers Unity gives them.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, Space = 32, F = 102 }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Time
    {
        static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { if (value < 0f) throw new ArgumentException("timeScale can't be negative"); scale = value; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            realtimeSinceStartup += step;
            deltaTime = step * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        static string dataPath;

        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }
        public static bool isLoadingLevel { get { return Engine.IsLoading; } }

        /// <summary>Where the game keeps its files: $UNITY_PERSISTENT_DATA_PATH, else ~/.config/unity3d/Jalrinor/EliteKiller.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                        dataPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config/unity3d/Jalrinor"), "EliteKiller");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            // Unity's persistentDataPath is read-only. This setter creates the folder and clears
            // the prefs it has already loaded, so they are next read from the new folder.
            set { dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }

        public static void LoadLevel(string name) { Engine.RequestLoad(name); }

        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name); }

        public static void LoadLevelAdditive(string name)
        {
            Action build;
            if (Engine.Scenes.TryGetValue(name, out build)) Engine.Defer(build);
            else Debug.LogWarning("Scene '" + name + "' is not in the player's table: its content is placeholders");
        }

        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.LogHandler(message == null ? "Null" : message.ToString(), LogType.Log); }

        public static void LogWarning(object message) { Engine.LogHandler(message == null ? "Null" : message.ToString(), LogType.Warning); }

        public static void LogError(object message) { Engine.LogHandler(message == null ? "Null" : message.ToString(), LogType.Error); }

        /// <summary>
        /// Does nothing, while Unity draws the line in the scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void LogException(Exception exception) { Engine.LogHandler(exception.ToString(), LogType.Exception); }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }

        public static bool GetKey(KeyCode key) { return Engine.keysHeld.Contains(key); }
    }

    /// <summary>Prefs kept in PlayerPrefs.txt under Application.persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static readonly object gate = new object();

        internal static void Reload() { lock (gate) values = null; }

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!System.IO.File.Exists(File)) return values;
                foreach (string line in System.IO.File.ReadAllLines(File, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]), text = Unescape(parts[2]);
                    values[key] = parts[0] == "i" ? int.Parse(text) : parts[0] == "f" ? float.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : (object)text;
                }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        static void Set(string key, object value)
        {
            lock (gate) { Values[key] = value; Save(); }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
        }

        public static void Save()
        {
            lock (gate)
            {
                StringBuilder b = new StringBuilder();
                foreach (KeyValuePair<string, object> pair in Values)
                {
                    string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                    string text = pair.Value is float ? ((float)pair.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : pair.Value.ToString();
                    b.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
                }
                System.IO.File.WriteAllText(File, b.ToString(), Encoding.UTF8);
            }
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { lock (gate) { if (Values.Remove(key)) Save(); } }

        public static void DeleteAll() { lock (gate) { Values.Clear(); Save(); } }
    }

    /// <summary>Resources.Load gives blank placeholder assets named by their path, one per path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void ClearCache() { cache.Clear(); }

        internal static Object Blank(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { Object so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                Engine.creatingAsset = true;
                GameObject prefab;
                try { prefab = new GameObject(name); }
                finally { Engine.creatingAsset = false; }
                prefab.isPlaceholder = true;
                return prefab;
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            Object asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>
        /// Unity returns null for a path with no asset. Here any path yields a blank placeholder,
        /// except a type that is abstract or has no parameterless constructor.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type kind = typeof(Component).IsAssignableFrom(systemTypeInstance) ? typeof(GameObject) : systemTypeInstance;
            string key = kind.FullName + ":" + path;
            Object asset;
            if (!cache.TryGetValue(key, out asset) || asset == null)
            {
                if (kind == typeof(Object) && cache.TryGetValue(typeof(GameObject).FullName + ":" + path, out asset) && asset != null) return asset;
                asset = Blank(path, kind == typeof(Object) ? typeof(GameObject) : kind);
                cache[key] = asset;
            }
            GameObject prefab = asset as GameObject;
            if (prefab != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
            return asset;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>Every object of the type: the scene's, inactive ones too, then the loaded assets'.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = Engine.FindAll(type, true);
            foreach (Object asset in cache.Values)
            {
                GameObject prefab = asset as GameObject;
                if (prefab == null) { if (type.IsInstanceOfType(asset)) found.Add(asset); continue; }
                foreach (Transform t in prefab.transform.SelfAndDescendants())
                {
                    if (type.IsInstanceOfType(t.gameObject)) found.Add(t.gameObject);
                    foreach (Component c in t.gameObject.components) if (type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static void UnloadUnusedAssets() { }

        /// <summary>
        /// Nothing is freed, unlike in Unity. The cache keeps the asset, so a later Load of the
        /// same path returns the same object.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    /// <summary>An asset bundle whose assets are blank placeholders named as asked.</summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Unity 4: opens a bundle file; null if there is no such file.</summary>
        public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? new AssetBundle() : null; }

        public Object LoadAsset(string name)
        {
            Object asset;
            // Unity returns null for a name the bundle lacks. Here any name yields a GameObject
            // placeholder, cached per name.
            if (!assets.TryGetValue(name, out asset)) assets[name] = asset = Resources.Blank(name, typeof(GameObject));
            return asset;
        }

        /// <summary>
        /// Only this bundle's name table is cleared, whatever the flag. Placeholders already handed
        /// out stay alive, whereas Unity destroys them when the flag is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { assets.Clear(); }
    }
}
