// Stand-in for the Unity engine's Debug and StackTraceUtility (UnityEngine): log lines go to the host's log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool developerConsoleVisible { get; set; }

        public static void Log(object message) => EngineHost.Log(Convert.ToString(message));

        public static void LogWarning(object message) => EngineHost.Log("Warning: " + Convert.ToString(message));

        public static void LogError(object message) => EngineHost.Log("Error: " + Convert.ToString(message));

        public static void LogException(Exception exception) => EngineHost.Log("Exception: " + exception);

        /// <summary>
        /// Draws nothing, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }

        /// <summary>
        /// Only logs a line, where Unity pauses the editor.
        /// </summary>
        public static void Break() => EngineHost.Log("[Debug] Break");
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => new System.Diagnostics.StackTrace(1, false).ToString();
    }
}
