// Stand-in for Rewired: ReInput, the entry point to players, controllers and settings
using System;
using System.Collections.Generic;

namespace Rewired
{
    public static partial class ReInput
    {
        /// <summary>
        /// Fixed at four players with only the first playing, whereas in Rewired the players and
        /// their playing state come from the editor setup.
        /// </summary>
        const int PlayerCount = 4;
        const int SystemPlayerId = 9999999;

        static PlayerHelper playerHelper;
        static ControllerHelper controllerHelper;
        static ConfigHelper configHelper;
        static int nextJoystickId;

        static ReInput()
        {
            Reset();
        }

        /// <summary>
        /// Always true, whereas Rewired reports false until its input manager has initialized.
        /// </summary>
        public static bool isReady { get { return true; } }
        public static PlayerHelper players { get { return playerHelper; } }
        public static ControllerHelper controllers { get { return controllerHelper; } }
        public static ConfigHelper configuration { get { return configHelper; } }

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;

        internal static Controller Find(ControllerType type, int id)
        {
            if (type == ControllerType.Keyboard)
                return controllerHelper.Keyboard;
            // Mouse lookups give null here, though Rewired has a mouse controller.
            return type == ControllerType.Joystick ? controllerHelper.GetJoystick(id) : null;
        }

        public sealed class PlayerHelper
        {
            internal readonly List<Player> players = new List<Player>();
            internal readonly List<Player> all = new List<Player>();

            internal PlayerHelper()
            {
                for (int i = 0; i < PlayerCount; i++)
                    players.Add(new Player(i, "Player" + i) { isPlaying = i == 0 });
                all.Add(new Player(SystemPlayerId, "System") { isPlaying = true });
                all.AddRange(players);
            }

            public IList<Player> Players { get { return players.AsReadOnly(); } }
            public IList<Player> AllPlayers { get { return all.AsReadOnly(); } }

            public Player GetPlayer(int playerId) { return all.Find(p => p.id == playerId); }
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            internal readonly List<ActiveControllerChangedDelegate> delegates = new List<ActiveControllerChangedDelegate>();
            internal Controller lastActive;

            internal ControllerHelper()
            {
            }

            public Keyboard Keyboard { get; } = new Keyboard();
            public IList<Joystick> Joysticks { get { return joysticks.ToArray(); } }

            public Joystick GetJoystick(int joystickId) { return joysticks.Find(j => j.id == joystickId); }

            public bool IsJoystickAssigned(Joystick joystick) { return playerHelper.all.Exists(p => p.controllers.Has(joystick)); }

            // Each free joystick goes to the first playing player with room for another.
            public int AutoAssignJoysticks()
            {
                int assigned = 0;
                foreach (Joystick joystick in joysticks.ToArray())
                {
                    if (AutoAssignJoystick(joystick))
                        assigned++;
                }
                return assigned;
            }

            public bool AutoAssignJoystick(Joystick joystick)
            {
                if (IsJoystickAssigned(joystick))
                    return false;
                Player player = playerHelper.players.Find(p => p.isPlaying && p.controllers.joystickCount < configHelper.maxJoysticksPerPlayer);
                if (player == null)
                    return false;
                player.controllers.AddController(joystick, true);
                return true;
            }

            public Controller GetLastActiveController() { return lastActive; }

            public void AddLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback) { delegates.Add(callback); }

            public void RemoveLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback) { delegates.Remove(callback); }
        }

        public sealed class ConfigHelper
        {
            internal ConfigHelper()
            {
            }

            public int maxJoysticksPerPlayer { get; set; } = 1;
        }
    }
}
