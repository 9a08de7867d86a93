// Stand-in for the Unity engine (UnityEngine): time, input, PlayerPrefs, logging, screen and application settings, GUI labels, attributes and the scene; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Always 1/30 s: the game runs at 30 frames a second.</summary>
        public static float deltaTime { get { return Engine.FrameSeconds; } }
        /// <summary>
        /// Computed as the frame count divided by 30, so it grows by exactly 1/30 s per frame.
        /// Unity's time follows the real clock.
        /// </summary>
        public static float time { get { return (float)Engine.W.time; } }
    }

    public enum KeyCode
    {
        /// <summary>
        /// These enum values start at zero. In Unity, KeyCode values follow character codes (Space
        /// is 32), and the enum holds many more keys.
        /// </summary>
        Escape,
        Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Mouse0,
    }

    /// <summary>Set by the host through Engine.SetTouch and Engine.PressKey.</summary>
    public static class Input
    {
        /// <summary>
        /// Only button 0, the touch, is modelled, so buttons 1 and 2 always read false. Unity also
        /// reports the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Engine.W.touchHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.W.touchDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.W.touchUp; }

        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 ? GetMouseButtonDown(0) : Engine.W.keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 ? GetMouseButtonUp(0) : Engine.W.keysUp.Contains(key); }

        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        /// <summary>Unity's key names ("space", "escape", "a", "1", "up", ...).</summary>
        static KeyCode KeyFromName(string name)
        {
            switch (name)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            if (name != null && name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
            if (name != null && Enum.TryParse(name, true, out KeyCode key) && !int.TryParse(name, out _)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    /// <summary>In memory (Engine.Prefs). A value of another type reads as the default, as in Unity.</summary>
    public static class PlayerPrefs
    {
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Engine.W.prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Engine.W.prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Engine.W.prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Engine.W.prefs[key] = value; }
        public static void SetFloat(string key, float value) { Engine.W.prefs[key] = value; }
        public static void SetString(string key, string value) { Engine.W.prefs[key] = value; }
        public static bool HasKey(string key) { return Engine.W.prefs.ContainsKey(key); }
        public static void DeleteAll() { Engine.W.prefs.Clear(); }
        /// <summary>
        /// Does nothing here, since the values live only in memory. Unity writes them to persistent
        /// storage.
        /// </summary>
        public static void Save() { }
    }

    /// <summary>Writes to standard output.</summary>
    public static class Debug
    {
        /// <summary>
        /// Fixed to true. Unity gives false in a release player build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + Text(message)); }

        public static void LogException(Exception exception)
        {
            if (exception == null) return;
            Console.Out.WriteLine(exception.GetType().Name + ": " + exception.Message);
            if (exception.StackTrace != null) Console.Out.WriteLine(exception.StackTrace);
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size of 1080 by 1920. Unity reports the real screen or window size in
        /// pixels.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }

        public static int sleepTimeout
        {
            get { return Engine.W.sleepTimeout; }
            set { Engine.W.sleepTimeout = value; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum NetworkReachability
    {
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static int targetFrameRate
        {
            get { return Engine.W.targetFrameRate; }
            set { Engine.W.targetFrameRate = value; }
        }

        /// <summary>
        /// Always local area network. Unity can also report that the network is not reachable, and
        /// this enum has no such value.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount
        {
            get { return Engine.W.vSyncCount; }
            set { Engine.W.vSyncCount = value; }
        }

        public static int antiAliasing
        {
            get { return Engine.W.antiAliasing; }
            set { Engine.W.antiAliasing = value; }
        }
    }

    public static class Handheld
    {
        public static void Vibrate() { Engine.W.vibrations++; }

        /// <summary>Not Unity API: how many times Vibrate was called since the last Reset.</summary>
        public static int vibrationCount { get { return Engine.W.vibrations; } }
    }

    /// <summary>Labels are kept in Engine.GuiLabels for the host to show.</summary>
    public static class GUI
    {
        /// <summary>
        /// Only the text is kept, and the position and style are ignored. Unity draws the label in
        /// the given rectangle.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Engine.W.guiLabels.Add(text); }
    }

    public enum TextAnchor
    {
        UpperLeft,
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public readonly float height;
        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    /// <summary>AddComponent adds the named components first when the object lacks them, as in Unity.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>The root objects, active or not, in the order they were made.</summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.W.objects)
            {
                if (!go.m_destroyed && go.m_transform.m_parent == null) roots.Add(go);
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(); }
    }
}
