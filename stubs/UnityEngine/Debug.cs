// Stand-in for Unity's engine: Debug (prints to standard output), Gizmos
using System;

namespace UnityEngine
{
    public class Debug
    {
        static void Write(string prefix, string message) { Console.WriteLine(prefix + message); }

        static string Str(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write("", Str(message)); }
        public static void LogWarning(object message) { Write("Warning: ", Str(message)); }
        public static void LogError(object message) { Write("Error: ", Str(message)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception.GetType().Name + ": " + exception.Message); Console.WriteLine(exception.StackTrace); }
        /// <summary>
        /// Draws nothing here, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
