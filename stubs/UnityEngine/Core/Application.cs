// Stand-in for Unity's UnityEngine.Application, Debug, Screen, SystemInfo, Random, Input and small engine types (engine not available here).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string m_PersistentDataPath;
        [ThreadStatic] static bool raising;
        // The frame loop's thread; as in Unity, logMessageReceived fires only there.
        internal static int mainThread;

        /// <summary>
        /// These are fixed strings here, whereas Unity returns the bundle identifier and version
        /// from the player settings.
        /// </summary>
        public static string identifier => "cn.jalrorio.puzzle";
        public static string version => "1.0.0";
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        // Settable for the host (Unity's is read-only), to play the device going offline.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string lastOpenedURL { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                var path = m_PersistentDataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void SetPersistentDataPath(string path)
        {
            m_PersistentDataPath = path;
            PlayerPrefs.Unload();
        }

        /// <summary>
        /// Only records and logs the URL here; Unity hands it to the platform to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("OpenURL: " + url);
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            if (raising || (mainThread != 0 && mainThread != Environment.CurrentManagedThreadId)) return;
            raising = true;
            try
            {
                logMessageReceived?.Invoke(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in logMessageReceived handler: " + e);
            }
            finally
            {
                raising = false;
            }
        }

        internal static void ResetState() { logMessageReceived = null; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    // Writes to the console and raises Application.logMessageReceived.
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
            Application.Raise(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            // Plain logs get an empty stack trace here, whereas Unity by default passes one for
            // them as well.
            Application.Raise(text, type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, false).ToString(), type);
        }
    }

    public class Logger
    {
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size here, unlike Unity, which reports the current screen or window
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class SystemInfo
    {
        // Stable per install (machine and data folder), as 32 hex digits like Android's id: another clone is another device.
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + Application.persistentDataPath))).ToLowerInvariant();

        public static string deviceModel => Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public static class Random
    {
        /// <summary>
        /// NextDouble never reaches 1, so value and the float Range never return their upper end,
        /// while Unity's versions include it.
        /// </summary>
        public static float value => (float)System.Random.Shared.NextDouble();

        // Max exclusive.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : System.Random.Shared.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + value * (maxInclusive - minInclusive); }
    }

    // No keyboard here; the host's added PressKey makes a key read as pressed during the next frame only.
    public static class Input
    {
        static KeyCode pressed;
        static int pressedFrame = -1;

        public static void PressKey(KeyCode key) { pressed = key; pressedFrame = Time.frameCount + 1; }

        public static bool GetKeyDown(KeyCode key) { return key == pressed && Time.frameCount == pressedFrame; }
    }

    public enum KeyCode
    {
        E = 101,
        F = 102,
        Q = 113,
        S = 115,
        W = 119,
        Z = 122,
    }

    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }
}
