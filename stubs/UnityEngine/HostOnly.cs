// Stand-in for Unity's engine: Members Unity doesn't have, for the host alone; nothing in src/ calls them
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class HostOnly
    {
        public static void Reset()
        {
            Loop.Reset();
            Time.Reset();
            Physics.Reset();
            Input.Reset();
            Resources.s_Registered.Clear();
            Random.InitState(0);
            PlayerPrefs.Forget();
            LayerMask.ResetNames();
            EventSystems.EventSystem.ResetAll();
            QualitySettings.Reset();
            Application.s_QuitRequested = false;
            // Reset puts the screen back at a fixed 1920 by 1080, whereas in Unity Screen.width
            // and Screen.height report the real window or display size.
            Screen.s_Width = 1920;
            Screen.s_Height = 1080;
        }

        public static void Frame() { Loop.Frame(); }

        public static void Run(float seconds)
        {
            double end = Time.s_UnscaledTime + seconds - 1e-4;
            while (Time.s_UnscaledTime < end) Loop.Frame();
        }

        public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }
        public static void SetMouseButton(int button, bool down) { Input.Set(KeyCode.Mouse0 + button, down); }
        public static void RegisterAsset(string path, Object asset) { Resources.Register(path, asset); }
        public static void AddLayer(string name, int index) { LayerMask.names[index] = name; }

        public static void SendApplicationPause(bool paused) { Loop.SendToAll("OnApplicationPause", paused); }
        public static void SendApplicationFocus(bool focused) { Loop.SendToAll("OnApplicationFocus", focused); }

        public static void Quit()
        {
            Loop.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public static bool QuitRequested { get { return Application.s_QuitRequested; } }

        public static bool Press(Selectable selectable)
        {
            var button = selectable as Button;
            if (button != null) return button.Press();
            var toggle = selectable as Toggle;
            return toggle != null && toggle.Press();
        }

        public static IEnumerable<GameObject> AllObjects { get { return Loop.Objects.ToArray(); } }
    }
}
