// Stand-in for Unity's engine: Input, KeyCode
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only a few keys are defined here, with the same numbers as in Unity's KeyCode, which defines
    /// many more.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Escape = 27, F = 102, G = 103, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Prev = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        internal static void Set(KeyCode key, bool down)
        {
            if (down) s_Held.Add(key); else s_Held.Remove(key);
        }

        internal static void BeginFrame()
        {
            s_Down.Clear();
            foreach (var k in s_Held) if (!s_Prev.Contains(k)) s_Down.Add(k);
        }

        internal static void EndFrame()
        {
            s_Prev.Clear();
            s_Prev.UnionWith(s_Held);
        }

        internal static void Reset()
        {
            s_Held.Clear(); s_Prev.Clear(); s_Down.Clear();
        }
    }
}
