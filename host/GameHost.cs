/*
 * Drives the built game from typed text commands. Start resets host and input state, builds the
 * scene and runs one frame. Each Command line is split on spaces and sent to a handler that sets
 * input, raises an event or reads the scene, and then lets frames run through HostOnly. Find, Path
 * and Label are shared by press and by the screen listing, so a path or label that screen prints
 * can be typed back into press. Command returns false once quit is typed or HostOnly reports a
 * quit request, which tells the caller to stop reading lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using HedgehogTeam.EasyTouch;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // Does Unity's part: builds the scene, runs the loop, and turns typed commands into input.
    public class GameHost
    {
        /// <summary>
        /// Seconds and action values are parsed in the invariant culture, so "0.5" reads the same
        /// whatever the machine's locale.
        /// </summary>
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// Printed by the help command. Its argument forms match what Command reads by position;
        /// for example, key takes its key code from the second word and optional seconds from the
        /// third.
        /// </summary>
        public const string Help = @"press PATH            press a button (the end of its object path, or its parent's path and label)
key KEYCODE [S]       hold a key for S seconds (default one frame)
mouse N [S]           hold mouse button N for S seconds
action P ID[,ID] V [S] hold Rewired actions of player P at value V for S seconds
joystick connect|disconnect
swipe left|right
cloud DICT KEY VALUE  change an entry of a cloud dictionary as another device would
pause | resume        the app loses or gets back the focus
wait S                let S seconds pass
screen                print the active states, open screens, their texts and buttons
quit";

        /// <summary>
        /// The resets come before Scene.Build so the scene is built against reset host and Rewired
        /// state. The frame after the build runs before the host is handed back.
        /// </summary>
        public static GameHost Start()
        {
            HostOnly.Reset();
            ReInput.Reset();
            Scene.Build();
            HostOnly.Frame();
            return new GameHost();
        }

        /// <summary>
        /// Returns whether the caller should keep reading lines. Blank input returns true without
        /// running a frame. Only index, format and argument errors are caught and reported; any
        /// other exception reaches the caller.
        /// </summary>
        public bool Command(string line)
        {
            string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0)
            {
                return true;
            }
            try
            {
                switch (a[0])
                {
                    // The path is everything after "press " in the trimmed line, so it may contain
                    // spaces, as a button label can. A bare "press" makes Substring throw
                    // ArgumentOutOfRangeException, which is an ArgumentException, so it is
                    // reported as a bad command.
                    case "press": string path = line.Trim().Substring(6).Trim(); Console.WriteLine(Press(path) ? "pressed " + path : "not pressable: " + path); break;
                    // Both lambdas parse the key name, so a bad name fails in down() before
                    // anything is held.
                    case "key": Hold(() => HostOnly.SetKey(Parse<KeyCode>(a[1]), true), () => HostOnly.SetKey(Parse<KeyCode>(a[1]), false), Seconds(a, 2)); break;
                    case "mouse": Hold(() => HostOnly.SetMouseButton(int.Parse(a[1]), true), () => HostOnly.SetMouseButton(int.Parse(a[1]), false), Seconds(a, 2)); break;
                    // The release sets the same actions back to 0. So "action 0 3,5 1 2" holds
                    // actions 3 and 5 of player 0 at 1 for 2 seconds, then sets both to 0.
                    case "action": Hold(() => Actions(a, float.Parse(a[3], Invariant)), () => Actions(a, 0f), Seconds(a, 4)); break;
                    case "joystick": Joystick(a[1] == "connect"); break;
                    case "swipe": Swipe(a[1]); break;
                    case "cloud": Cloud(a[1], a[2], a[3]); break;
                    // Focus is lost before the pause is sent, and resume sends the two in reverse
                    // order, so the sequences mirror each other.
                    case "pause": HostOnly.SendApplicationFocus(false); HostOnly.SendApplicationPause(true); HostOnly.Frame(); break;
                    case "resume": HostOnly.SendApplicationPause(false); HostOnly.SendApplicationFocus(true); HostOnly.Frame(); break;
                    case "wait": Wait(float.Parse(a[1], Invariant)); break;
                    case "screen": Console.Write(Screen()); break;
                    case "help": Console.WriteLine(Help); break;
                    case "quit": return false;
                    default: Console.WriteLine("unknown command; type 'help'"); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + e.Message);
            }
            // quit has already returned false above; otherwise the host's own quit request
            // decides.
            return !HostOnly.QuitRequested;
        }

        public void Quit()
        {
            HostOnly.Quit();
        }

        public void Wait(float seconds)
        {
            HostOnly.Run(seconds);
        }

        public bool Press(string path)
        {
            GameObject go = Find(path);
            Selectable selectable = go == null ? null : go.GetComponent<Selectable>();
            // Press is only tried when the found object carries a Selectable. The frame runs
            // either way, so the result of a press is visible to the next command.
            bool pressed = selectable != null && HostOnly.Press(selectable);
            HostOnly.Frame();
            return pressed;
        }

        // By the end of its path, else (for cloned buttons) by the path of its parent and its label.
        public static GameObject Find(string path)
        {
            // Only active objects count, so buttons on a hidden screen can't be found by path.
            List<GameObject> live = HostOnly.AllObjects.Where(g => g.activeInHierarchy).ToList();
            // A slash is put in front of both sides so only whole names match: "MenuUI/playButton"
            // matches ".../Canvas/MenuUI/playButton", but "layButton" matches nothing.
            List<GameObject> hits = live.Where(g => ("/" + Path(g)).EndsWith("/" + path)).ToList();
            // Order of preference: a path hit that is a Selectable; then an active Selectable
            // whose parent path plus label ends with the path, such as "levels/City" for a cloned
            // toggle labelled City; then any path hit, which press reports as not pressable.
            return hits.FirstOrDefault(g => g.GetComponent<Selectable>() != null)
                ?? live.FirstOrDefault(g => g.transform.parent != null && Label(g) != null && ("/" + Path(g.transform.parent.gameObject) + "/" + Label(g)).EndsWith("/" + path))
                ?? hits.FirstOrDefault();
        }

        private static string Label(GameObject go)
        {
            // The text comes from the object's own children first, else from a sibling named
            // label. The parent must exist, which Find checks before calling this.
            Transform sibling = go.transform.parent.Find("label");
            Text text = go.GetComponentInChildren<Text>() ?? (sibling != null ? sibling.GetComponent<Text>() : null);
            // Objects without a Selectable get null, which keeps them out of Find's label match
            // and out of the screen listing's quoted label.
            return go.GetComponent<Selectable>() != null && text != null ? text.text : null;
        }

        public static string Path(GameObject go)
        {
            Transform parent = go.transform.parent;
            // Recursive up to the root, giving for example "Scene/Canvas/MenuUI/playButton".
            return parent == null ? go.name : Path(parent.gameObject) + "/" + go.name;
        }

        private static void Hold(Action down, Action up, float seconds)
        {
            // down() is seen by at least one frame before the run. When S is absent, Seconds gives
            // 0, which matches the help's one-frame default.
            down();
            HostOnly.Frame();
            HostOnly.Run(seconds);
            // The frame after up() lets the release be read before the next command runs.
            up();
            HostOnly.Frame();
        }

        // "action P ID[,ID...] V": every listed action of player P at once (a chord).
        private static void Actions(string[] a, float value)
        {
            // Every ID gets the same player and value, each parsed as it comes. A bad ID after the
            // first leaves the earlier ones already set.
            foreach (string id in a[2].Split(','))
            {
                ReInput.SetAction(int.Parse(a[1]), int.Parse(id), value);
            }
        }

        private static float Seconds(string[] a, int index)
        {
            // A missing S means 0 seconds. An S that is present but can't be parsed throws
            // FormatException, which is reported as a bad command.
            return a.Length > index ? float.Parse(a[index], Invariant) : 0f;
        }

        private static T Parse<T>(string s) where T : struct
        {
            // Case-insensitive, so "space" and "Space" both parse. An unknown name throws
            // ArgumentException.
            return (T)Enum.Parse(typeof(T), s, true);
        }

        private static void Joystick(bool connect)
        {
            if (connect)
            {
                // The new joystick is named after the count before it is added: the first is
                // "Joystick 0", the next "Joystick 1".
                ReInput.ConnectJoystick("Joystick " + ReInput.controllers.Joysticks.Count);
            }
            else if (ReInput.controllers.Joysticks.Count > 0)
            {
                // Disconnect removes the last listed joystick. With none connected it does
                // nothing, but the frame still runs.
                ReInput.DisconnectJoystick(ReInput.controllers.Joysticks.Last());
            }
            HostOnly.Frame();
        }

        private static void Swipe(string direction)
        {
            // Only Left gives a leftward vector; any other parsed direction gives a rightward one.
            // Either way the vector is 300 units long.
            Gesture gesture = new Gesture { swipeVector = (Parse<EasyTouch.SwipeDirection>(direction) == EasyTouch.SwipeDirection.Left ? Vector2.left : Vector2.right) * 300f };
            EasyTouch.RaiseSwipe(gesture);
            // Swipe and swipe end are raised in separate frames, so code reacting to each sees
            // them apart.
            HostOnly.Frame();
            EasyTouch.RaiseSwipeEnd(gesture);
            HostOnly.Frame();
        }

        private static void Cloud(string dictionary, string key, string value)
        {
            // Raised as a change coming from another device, followed by one frame so listeners
            // react before the next command.
            VoxelBusters.NativePlugins.CloudServices.ChangeFromOtherDevice(dictionary, key, value);
            HostOnly.Frame();
        }

        public string Screen()
        {
            StringBuilder s = new StringBuilder();
            // Only machines with a current state are printed, as "state <machine> > <state>".
            foreach (StateMachine machine in UnityEngine.Object.FindObjectsOfType<StateMachine>())
            {
                if (machine.CurrentState != null)
                {
                    s.Append("state ").Append(machine.name).Append(" > ").Append(machine.CurrentState.name).AppendLine();
                }
            }
            foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
            {
                // Each direct child of a canvas is treated as one screen; deeper objects are only
                // listed inside it.
                foreach (Transform screen in canvas.transform)
                {
                    // Texts must be active, enabled and non-empty. Buttons must be active and
                    // interactable.
                    List<Text> texts = screen.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeInHierarchy && t.enabled && !string.IsNullOrEmpty(t.text)).ToList();
                    List<Selectable> buttons = screen.GetComponentsInChildren<Selectable>().Where(b => b.gameObject.activeInHierarchy && b.IsInteractable()).ToList();
                    // Inactive screens and screens with nothing to list are skipped.
                    if (!screen.gameObject.activeInHierarchy || texts.Count + buttons.Count == 0)
                    {
                        continue;
                    }
                    s.Append("screen ").Append(screen.name).AppendLine();
                    foreach (Text text in texts)
                    {
                        // Line breaks become spaces so each text stays on one output line.
                        s.Append("  text ").Append(text.name).Append(": ").Append(text.text.Replace("\n", " ")).AppendLine();
                    }
                    foreach (Selectable button in buttons)
                    {
                        string label = Label(button.gameObject);
                        // The full path is printed, and press accepts it because a path ends with
                        // itself. The label is added in quotes when there is one.
                        s.Append("  button ").Append(Path(button.gameObject)).Append(string.IsNullOrEmpty(label) ? "" : " \"" + label + "\"").AppendLine();
                    }
                }
            }
            return s.ToString();
        }
    }
}
