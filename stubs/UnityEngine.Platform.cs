// Stand-in for UnityEngine's platform services: Debug, PlayerPrefs (in memory), Input, Screen, Application
// and AndroidJavaObject (the Java side is not here: calls are logged).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        internal static void LogException(Exception exception) { LogError(exception); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal static void Reset() { values.Clear(); }
        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetInt(string key, int value) { values[key] = value; }
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) => values.ContainsKey(key);
    }

    public static class Input
    {
        /// <summary>The device tilt in g; set by the host (lying face up: 0,0,-1).</summary>
        public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is always 1280 by 720 here, while Unity reports the current screen or window
        /// size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Application
    {
        public static string identifier { get; set; } = "com.example.game";
        public static string companyName { get; set; } = "Dordevel";
        /// <summary>
        /// Only logs the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        public void CallStatic(string methodName) { Debug.Log("android: " + className + "." + methodName); }
        public void Dispose() { }
    }
}
