// Stand-in for Rewired: a player, its actions by id and the controllers it holds
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        // value was set in frame `frame` over old, and is seen from the frame after; since: the first
        // frame of the current run of non-zero values.
        class ActionState
        {
            public float value, old;
            public int frame, since;

            public float At(int f) { return f > frame ? value : old; }
        }

        readonly Dictionary<int, ActionState> actions = new Dictionary<int, ActionState>();

        internal Player(int id, string name)
        {
            this.id = id;
            descriptiveName = name;
            controllers = new ControllerHelper(this);
        }

        public int id { get; }
        public string descriptiveName { get; }
        public bool isPlaying { get; set; }
        public ControllerHelper controllers { get; }

        public bool GetButton(int actionId) { return GetAxis(actionId) != 0f; }
        public bool GetButtonDown(int actionId) { ActionState a = Action(actionId); return a.At(Time.frameCount) != 0f && a.At(Time.frameCount - 1) == 0f; }
        public float GetAxis(int actionId) { return Action(actionId).At(Time.frameCount); }
        public Vector2 GetAxis2D(int xAxisActionId, int yAxisActionId) { return new Vector2(GetAxis(xAxisActionId), GetAxis(yAxisActionId)); }
        public Vector2 GetAxis2DPrev(int xAxisActionId, int yAxisActionId) { return new Vector2(Action(xAxisActionId).At(Time.frameCount - 1), Action(yAxisActionId).At(Time.frameCount - 1)); }

        public float GetAxisTimeActive(int actionId)
        {
            ActionState a = Action(actionId);
            // Counts whole frames since the run began, times Time.FrameTime, rather than measured
            // time. For example, a value first set in frame 10 is seen from frame 11, so in frame
            // 14 this gives 3 × Time.FrameTime.
            return a.At(Time.frameCount) != 0f ? (float)((Time.frameCount - a.since) * Time.FrameTime) : 0f;
        }

        // No rumble hardware: vibration requests are accepted and have no effect.
        public void SetVibration(int motorIndex, float motorLevel, float duration) { }
        public void StopVibration() { }

        internal void SetValue(int actionId, float value)
        {
            ActionState a = Action(actionId);
            int f = Time.frameCount;
            if (a.frame != f)
                a.old = a.value;
            if (a.old == 0f)
                a.since = f + 1;
            a.value = value;
            a.frame = f;
        }

        ActionState Action(int actionId)
        {
            ActionState a;
            if (!actions.TryGetValue(actionId, out a))
                actions[actionId] = a = new ActionState();
            return a;
        }

        public sealed class ControllerHelper
        {
            readonly Player player;
            readonly List<Controller> list = new List<Controller>();
            readonly List<PlayerActiveControllerChangedDelegate> delegates = new List<PlayerActiveControllerChangedDelegate>();
            Controller lastActive;

            internal ControllerHelper(Player player)
            {
                this.player = player;
            }

            public IEnumerable<Controller> Controllers { get { return list.ToArray(); } }

            public int joystickCount { get { return list.FindAll(c => c.type == ControllerType.Joystick).Count; } }

            public void AddController(ControllerType controllerType, int controllerId, bool removeFromOtherPlayers)
            {
                Controller controller = ReInput.Find(controllerType, controllerId);
                if (controller != null)
                    AddController(controller, removeFromOtherPlayers);
            }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (removeFromOtherPlayers)
                {
                    foreach (Player other in ReInput.players.AllPlayers)
                        other.controllers.list.Remove(controller);
                }
                if (!list.Contains(controller))
                    list.Add(controller);
            }

            public void ClearAllControllers()
            {
                list.Clear();
            }

            public Controller GetLastActiveController() { return lastActive; }

            public void AddLastActiveControllerChangedDelegate(PlayerActiveControllerChangedDelegate callback) { delegates.Add(callback); }

            public void RemoveLastActiveControllerChangedDelegate(PlayerActiveControllerChangedDelegate callback) { delegates.Remove(callback); }

            internal bool Has(Controller controller) { return list.Contains(controller); }

            internal void Remove(Controller controller) { list.Remove(controller); }

            internal void SetActive(Controller controller)
            {
                if (lastActive == controller)
                    return;
                lastActive = controller;
                foreach (PlayerActiveControllerChangedDelegate callback in delegates.ToArray())
                    callback(player, controller);
            }
        }
    }
}
