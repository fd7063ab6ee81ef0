// Stand-in for UnityEngine's device side (Screen, Application, SystemInfo, Input, TouchScreenKeyboard, AndroidJavaObject/Class):
// values a driver can set, records of what the game asks for; a fresh world (Engine.OnReset) restores the defaults.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English, Korean }
    public enum KeyCode { None = 0, Escape = 27, Q = 113 }
    public enum TouchScreenKeyboardType { Default }

    public static class Screen
    {
        static Screen() { Reset(); Engine.OnReset += Reset; }
        /// <summary>
        /// Unity's width and height are read-only reports of the real display; here both are
        /// settable and reset to 720 by 1280.
        /// </summary>
        static void Reset() { width = 720; height = 1280; sleepTimeout = -2; }
        public static int width { get; set; }
        public static int height { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public static class Application
    {
        static Application() { Reset(); Engine.OnReset += Reset; }
        static void Reset()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1; HasQuit = false; LastURL = null; OpenedURLs.Clear();
        }
        public static NetworkReachability internetReachability { get; set; }
        public static SystemLanguage systemLanguage { get; set; }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Unity gives a per-app folder on the device; this creates a temp folder named after the
        /// process.
        /// </summary>
        public static string persistentDataPath { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "persistent-" + Environment.ProcessId)).FullName;
        public static bool HasQuit;
        public static string LastURL;
        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>
        /// Unity closes the player; here Quit only sets HasQuit.
        /// </summary>
        public static void Quit() => HasQuit = true;
        /// <summary>
        /// Unity opens the URL in the system browser; this only records it.
        /// </summary>
        public static void OpenURL(string url) => OpenedURLs.Add(LastURL = url);
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stub Model";
        public static string deviceName => "stub-device";
    }

    // The driver moves the finger with SetMouse and taps a key with PressKey; a press or a tap shows only in the next frame.
    public static class Input
    {
        static Input() => Engine.OnReset += () => { held = false; mousePosition = Vector3.zero; downFrame = -1; keys.Clear(); };
        static bool held;
        static int downFrame = -1;
        static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static void SetMouse(bool down, Vector3 position)
        {
            if (down && !held) downFrame = Engine.FrameCount + 1;
            held = down; mousePosition = position;
        }
        public static void PressKey(KeyCode key) => keys[key] = Engine.FrameCount + 1;
        /// <summary>
        /// Only button 0 is tracked here, while Unity reports each mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && downFrame == Engine.FrameCount;
        public static bool GetKeyUp(KeyCode key) => keys.TryGetValue(key, out var f) && f == Engine.FrameCount;
    }

    public class TouchScreenKeyboard
    {
        public bool active { get; set; } = true;
        /// <summary>
        /// Unity shows the on-screen keyboard; this ignores both arguments and returns a keyboard
        /// that stays active.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) => new TouchScreenKeyboard();
    }

    // Native Android calls: each is recorded in Calls (class, method or field, arguments) and answers the default, or what a test
    // put in Answers for that member (the device's state); an AndroidJavaObject answer is a new recording object named "<class>.<member>".
    public class AndroidJavaObject : IDisposable
    {
        static AndroidJavaObject() => Engine.OnReset += () => { Calls.Clear(); Answers.Clear(); };
        public static readonly List<(string Class, string Member, object[] Args)> Calls = new List<(string, string, object[])>();
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();
        public readonly string className;
        internal AndroidJavaObject(string className) => this.className = className;
        T Answer<T>(string member, object[] args)
        {
            Calls.Add((className, member, args ?? new object[0]));
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member) : Answers.TryGetValue(member, out var a) ? (T)a : default;
        }
        public void Call(string methodName, params object[] args) => Answer<object>(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public void CallStatic(string methodName, params object[] args) => Answer<object>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, null);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
