// Stand-in for UnityEngine's static services: Time, Debug, Application, Screen, Input, PlayerPrefs, Social, AndroidJavaClass.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        private static double _time;
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Equals the frame's deltaTime here, while in Unity fixedDeltaTime is its own fixed
        /// physics step, 0.02 seconds by default, and does not follow the frame.
        /// </summary>
        public static float fixedDeltaTime { get { return deltaTime; } }
        public static float time { get { return (float)_time; } }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            _time = 0;
            timeScale = 1;
            frameCount = 0;
            deltaTime = 0;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            _time += deltaTime;
        }
    }

    public enum LogType
    {
        Error,
        Warning,
        Log
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        private static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Logged(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static string loadedLevelName { get; internal set; }
        public static bool isPlaying { get { return true; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        internal static void Logged(string text, LogType type)
        {
            if (logMessageReceived != null)
            {
                // Listeners always get an empty stack trace here, while Unity passes the trace of
                // the logging call.
                logMessageReceived(text, string.Empty, type);
            }
        }

        public static void LoadLevel(string name) { Player.LoadLevel(name); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Player.QuitRequested = true;
        }
    }

    public enum ScreenOrientation
    {
        LandscapeLeft,
        LandscapeRight,
        AutoRotation
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, while Unity reports the real window or device size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait;
        public static bool autorotateToPortraitUpsideDown;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;
    }

    public static class Input
    {
        public static Vector3 acceleration { get { return Player.Tilt; } }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _file;

        internal static void Open(string file)
        {
            _file = file;
            _values = File.Exists(file) && new FileInfo(file).Length > 0
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        public static int GetInt(string key, int defaultValue) { return HasKey(key) ? int.Parse(_values[key]) : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static string GetString(string key, string defaultValue) { return HasKey(key) ? _values[key] : defaultValue; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static bool HasKey(string key) { return _values.ContainsKey(key); }

        /// <summary>
        /// Each SetString, SetInt and DeleteKey rewrites the whole JSON file at once, while Unity
        /// keeps changes in memory until Save or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            _values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            _values.Remove(key);
            Save();
        }

        public static void Save() { File.WriteAllText(_file, JsonSerializer.Serialize(_values)); }
    }

    public static class Social
    {
        public class LocalUser
        {
            public bool authenticated { get; internal set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = !SignInRefused;
                Debug.Log("Social: sign-in " + (authenticated ? "succeeded" : "refused"));
                callback(authenticated);
            }
        }

        public static bool SignInRefused;
        public static LocalUser localUser { get; internal set; }

        public static void ShowAchievementsUI() { Debug.Log("Social: achievements UI shown"); }

        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            Debug.Log("Social: progress " + id + " " + progress);
            callback(localUser.authenticated);
        }
    }

    public class AndroidJavaClass : IDisposable
    {
        private readonly Type _type;

        public AndroidJavaClass(string className)
        {
            _type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null);
        }

        public void CallStatic(string method, params object[] args) { Invoke(method, args); }
        public T CallStatic<T>(string method, params object[] args) { return (T)Invoke(method, args); }

        private object Invoke(string method, object[] args)
        {
            // Matches the first public method by name and argument count only, so overloads with
            // the same count cannot be told apart, while Unity picks the Java method by a
            // signature built from the argument types.
            return _type.GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(null, args);
        }

        public void Dispose()
        {
        }
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
