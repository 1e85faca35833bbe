// Stand-in for Unity's small services (UnityEngine); not the engine: Time, Input, Screen, Camera, colliders,
// PlayerPrefs (a file under persistentDataPath), Application, SystemInfo, Debug (console), GUILayout (records texts), GUISkin.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Host.now;
    }

    public static class Input
    {
        internal static bool escape;

        public static bool GetKeyUp(KeyCode key) => key == KeyCode.Escape && escape;
    }

    // Set by the host.
    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float orthographicSize { get; set; } = 1;
        // The first enabled camera on an active object (there are no tags here).
        public static Camera main => Host.all.SelectMany(g => g.comps).OfType<Camera>().FirstOrDefault(c => c.live);
        // No projection: the point as it is.
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
    }

    // Kept in PlayerPrefs.json in persistentDataPath, written on every change, read again when the path changes.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Prefs;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Prefs => s_Prefs ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        internal static void Reload() => s_Prefs = null;

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out string v) ? v : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
    }

    public static class Application
    {
        private static string s_Path;

        public static string persistentDataPath
        {
            get
            {
                s_Path ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "CoreSDK");
                Directory.CreateDirectory(s_Path);
                return s_Path;
            }
            set
            {
                s_Path = value;
                PlayerPrefs.Reload();
            }
        }

        // There is no browser: the address is printed.
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Host.QuitRequested = true;
        }
    }

    public static class SystemInfo
    {
        // Stable on one machine for one user.
        public static string deviceUniqueIdentifier =>
            Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    // Draws nothing: the texts of an OnGUI pass go to Host.GuiTexts; Host.ClickGuiButton makes a button return true once.
    public static class GUILayout
    {
        public static void Label(string text) => Host.guiNow.Add(text);

        public static bool Button(string text)
        {
            Host.guiNow.Add(text);
            Host.guiNowButtons.Add(text);
            if (Host.click != text)
            {
                return false;
            }
            Host.click = null;
            return true;
        }

        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }
    }

    public class GUISkin : Object
    {
    }
}
