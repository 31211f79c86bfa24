// Stand-in for Unity's UnityEngine.Application, Debug and PlayerPrefs (the real engine cannot be had here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every message the game logs; the host prints them, tests may read them.</summary>
        public static event LogCallback logMessageReceived;

        /// <summary>Set when the game asks to quit; the host ends its loop.</summary>
        public static bool quitRequested { get; internal set; }

        public static bool isPlaying
        {
            // Fixed at true here; Unity returns false in the editor outside Play mode.
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>The game's Assets folder, beside the program.</summary>
        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets"); }
        }

        /// <summary>Where saved data goes: the DOWNHILL_DATA_PATH environment variable, else the user's local data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = System.Environment.GetEnvironmentVariable("DOWNHILL_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Pelnevia", "Downhill");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // Unlike Unity, which closes the player, this only logs the call and sets
            // quitRequested for the host to act on.
            quitRequested = true;
        }

        /// <summary>No browser here: the address is printed, not followed.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }

        /// <summary>No renderer here: the request is logged.</summary>
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            Debug.Log("Application.CaptureScreenshot " + filename);
        }

        internal static void Report(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message?.ToString() ?? "Null";
            System.Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Report(text, stackTrace, type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message, "");
        }

        /// <summary>
        /// The context object is ignored here; Unity uses it to point at that object from the
        /// editor's console.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(LogType.Log, message, "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, "");
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message, "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, "");
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message, "");
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.ToString(), exception.StackTrace ?? "");
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        /// <summary>No renderer here: debug lines are not drawn.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f)
        {
        }
    }

    /// <summary>Kept in one JSON file, PlayerPrefs.json, under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> s_values;
        private static string s_file;

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_values == null || s_file != file)
                {
                    s_file = file;
                    s_values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
                }
                return s_values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // The file is rewritten on every Set here; Unity keeps changes in memory until Save is
            // called or the application quits.
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        }
    }
}
