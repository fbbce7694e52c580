// Stand-in for Unity's static services: time, input, logging, application, saves, resources, web requests, leaderboards.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float realtimeSinceStartup { get { return (float)Engine.time; } }
    }

    // Mouse button 0 and the pointer for the current frame, set by the host.
    public static class Input
    {
        static bool down;
        static bool held;
        static bool up;

        public static Vector3 mousePosition = new Vector3(540, 960);

        public static void SetMouse(bool buttonDown, bool buttonHeld, bool buttonUp)
        {
            down = buttonDown;
            held = buttonHeld;
            up = buttonUp;
        }

        /// <summary>
        /// Any button other than 0 always gives false in this stub, unlike Unity, which also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always Desktop in this stub, whereas Unity reports the actual device's type.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// Always LinuxPlayer in this stub, whereas Unity gives the platform the player runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>
        /// Always reachable over a local network in this stub, whereas Unity reports the device's
        /// current connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        // The version set in src/Game.csproj.
        public static string version
        {
            get { return typeof(Application).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion; }
        }

        // Opening a URL leaves the app.
        public static void OpenURL(string url)
        {
            // Nothing is opened in this stub, unlike Unity, which hands the URL to the system. The
            // URL is only printed and the app is left.
            Debug.Log("OpenURL: " + url);
            Engine.LeaveApp();
        }
    }

    // Saved values kept in PlayerPrefs.json in the working folder: read at first use, written by Save.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            /// <summary>
            /// Each value type has its own dictionary in this stub, so one key can hold an int and
            /// a float at once. In Unity all types share one set of keys.
            /// </summary>
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        const string FileName = "PlayerPrefs.json";
        static Store store;

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FileName) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FileName)) : new Store();
                }
                return store;
            }
        }

        internal static void Reload()
        {
            store = null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Data.ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data.ints[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Data.floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Data.floats[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Data.strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Data.strings[key] = value;
        }

        public static void DeleteAll()
        {
            store = new Store();
        }

        public static void Save()
        {
            File.WriteAllText(FileName, JsonSerializer.Serialize(Data));
        }
    }

    // Prefabs are JSON files and sounds WAV files under Resources beside the program; an asset is loaded once.
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (!assets.TryGetValue(path, out Object asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                if (path.StartsWith("Prefabs/") && File.Exists(file + ".json"))
                {
                    asset = ReadPrefab(JsonDocument.Parse(File.ReadAllText(file + ".json")).RootElement, null);
                }
                else if (path.StartsWith("Sounds/") && File.Exists(file + ".wav"))
                {
                    asset = ReadClip(Path.GetFileName(path), File.ReadAllBytes(file + ".wav"));
                }
                assets[path] = asset;
            }
            return asset;
        }

        // A prefab asset stays outside the scene until it is instantiated.
        static GameObject ReadPrefab(JsonElement json, Transform parent)
        {
            GameObject go = new GameObject(json.GetProperty("name").GetString(), false);
            go.transform.SetParent(parent, false);
            if (json.TryGetProperty("tag", out JsonElement tag))
            {
                go.tag = tag.GetString();
            }
            if (json.TryGetProperty("active", out JsonElement active))
            {
                go.active = active.GetBoolean();
            }
            if (json.TryGetProperty("position", out JsonElement position))
            {
                go.transform.localPosition = (Vector3)Value(position, typeof(Vector3));
            }
            if (json.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonProperty component in components.EnumerateObject())
                {
                    Component c = go.Attach(ComponentType(component.Name));
                    foreach (JsonProperty field in component.Value.EnumerateObject())
                    {
                        FieldInfo info = c.GetType().GetField(field.Name);
                        info.SetValue(c, Value(field.Value, info.FieldType));
                    }
                }
            }
            if (json.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    ReadPrefab(child, go.transform);
                }
            }
            return go;
        }

        static Type ComponentType(string name)
        {
            foreach (Type type in typeof(Resources).Assembly.GetTypes())
            {
                if (type.Name == name && typeof(Component).IsAssignableFrom(type))
                {
                    return type;
                }
            }
            throw new ArgumentException("No component type " + name);
        }

        // Numbers, strings (enums by name), booleans, and [x, y] or [x, y, z] for vectors.
        static object Value(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Array)
            {
                float[] v = new float[3];
                int i = 0;
                foreach (JsonElement n in json.EnumerateArray())
                {
                    v[i++] = n.GetSingle();
                }
                return type == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]);
            }
            if (json.ValueKind == JsonValueKind.String)
            {
                return type.IsEnum ? Enum.Parse(type, json.GetString()) : json.GetString();
            }
            if (json.ValueKind == JsonValueKind.Number)
            {
                return Convert.ChangeType(json.GetDouble(), type);
            }
            return json.GetBoolean();
        }

        // The clip's length comes from the WAV header: the data chunk's size over the bytes per second.
        static AudioClip ReadClip(string name, byte[] wav)
        {
            int bytesPerSecond = BitConverter.ToInt32(wav, 28);
            int offset = 12;
            while (offset + 8 <= wav.Length && Encoding.ASCII.GetString(wav, offset, 4) != "data")
            {
                offset += 8 + BitConverter.ToInt32(wav, offset + 4);
            }
            int dataSize = offset + 8 <= wav.Length ? BitConverter.ToInt32(wav, offset + 4) : 0;
            return new AudioClip { name = name, length = (float)dataSize / bytesPerSecond };
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class AsyncOperation
    {
        public float progress { get; internal set; }

        public bool isDone { get; internal set; }
    }

    // A real HTTP GET in the background. WWW_REDIRECT="FROM TO" makes a URL that starts with FROM start with TO.
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<(string text, string error)> request;

        public WWW(string url)
        {
            string[] redirect = (Environment.GetEnvironmentVariable("WWW_REDIRECT") ?? "").Split(' ');
            if (redirect.Length == 2 && url.StartsWith(redirect[0]))
            {
                url = redirect[1] + url.Substring(redirect[0].Length);
            }
            request = Get(url);
        }

        static async Task<(string, string)> Get(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return response.IsSuccessStatusCode ? (body, null) : (body, (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return ("", e.Message);
            }
        }

        public bool isDone { get { return request.IsCompleted; } }

        public string text { get { return isDone ? request.Result.text : ""; } }

        public string error { get { return isDone ? request.Result.error : null; } }

        internal void Wait()
        {
            request.Wait();
        }
    }

    // Leaderboards kept in memory: each board keeps its best score.
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                // Always succeeds at once in this stub, without the sign-in Unity's social
                // platform would do.
                callback(true);
            }
        }

        static readonly SortedDictionary<string, long> boards = new SortedDictionary<string, long>();

        public static ILocalUser localUser { get; } = new LocalUser();

        internal static void Clear()
        {
            boards.Clear();
        }

        /// <summary>
        /// The score is kept in memory, not sent to a social platform as in Unity. A board keeps
        /// only its highest score.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!boards.TryGetValue(board, out long best) || score > best)
            {
                boards[board] = score;
            }
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards: " + boards.Count);
            foreach (KeyValuePair<string, long> board in boards)
            {
                Debug.Log(board.Key + ": " + board.Value);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
    }
}
