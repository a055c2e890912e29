// Stand-in for Unity's runtime statics and attributes: Time, Input, Screen, Application, Debug,
// PlayerPrefs, Handheld, Gizmos (editor drawing: no-ops), yield instructions and inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        internal static int frameCount;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static Vector3 mouse;
        internal static bool mouseHeld, mouseBefore;
        internal static float scroll;

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Only button 0 is ever reported as pressed in this stub, while Unity also reports the
        /// right and middle buttons as 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseBefore; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseBefore; }
        /// <summary>
        /// Any axis other than the scroll wheel reads 0 in this stub, whereas Unity reads
        /// configured axes such as Horizontal.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scroll : 0f; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which vibrates a handheld device.
        /// </summary>
        public static void Vibrate() { }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static int targetFrameRate { get; set; } = -1;

        public static void LoadLevel(string name) { Engine.levelToLoad = name; }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            logMessageReceived?.Invoke(message, stackTrace, type);
        }

        internal static void ClearLogHandlers() { logMessageReceived = null; }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) { Application.Log(message?.ToString(), "", LogType.Log); }
        public static void LogWarning(object message, Object context = null) { Application.Log(message?.ToString(), "", LogType.Warning); }
        public static void LogError(object message, Object context = null) { Application.Log(message?.ToString(), "", LogType.Error); }

        public static void LogException(Exception exception, Object context = null)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory in this stub, whereas Unity's PlayerPrefs keep them between
        /// sessions.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int value) ? value : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal float resume;
        internal bool done;
        internal Coroutine parent;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    // AddComponent adds the required component first, as Unity's editor does.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
