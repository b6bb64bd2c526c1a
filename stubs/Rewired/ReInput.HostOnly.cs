// Stand-in for Rewired: the hardware side of ReInput, for the host alone; nothing in src/ calls it
using System;
using UnityEngine;

namespace Rewired
{
    public static partial class ReInput
    {
        // Back to the start: four players (only player 0 playing), the keyboard, no joysticks, no listeners.
        public static void Reset()
        {
            playerHelper = new PlayerHelper();
            controllerHelper = new ControllerHelper();
            configHelper = new ConfigHelper();
            nextJoystickId = 0;
            ControllerConnectedEvent = ControllerDisconnectedEvent = ControllerPreDisconnectEvent = null;
        }

        public static Joystick ConnectJoystick(string name, Guid hardwareTypeGuid = default)
        {
            Joystick joystick = new Joystick(nextJoystickId++, name, hardwareTypeGuid);
            controllerHelper.joysticks.Add(joystick);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
            return joystick;
        }

        public static void DisconnectJoystick(Joystick joystick)
        {
            ControllerPreDisconnectEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
            foreach (Player player in playerHelper.all)
                player.controllers.Remove(joystick);
            controllerHelper.joysticks.Remove(joystick);
            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
        }

        // The value holds until set again; reads see it from the next frame on.
        public static void SetAction(int playerId, int actionId, float value)
        {
            playerHelper.GetPlayer(playerId).SetValue(actionId, value);
        }

        // Input on a controller: reaches every player holding it, and a non-zero value makes it the
        // last active controller (of the players holding it and overall) and a button press.
        public static void SetAction(Controller controller, int actionId, float value)
        {
            if (!controller.enabled)
                return;
            foreach (Player player in playerHelper.all)
            {
                if (player.controllers.Has(controller))
                    player.SetValue(actionId, value);
            }
            if (value == 0f)
                return;
            controller.pressFrame = Time.frameCount;
            foreach (Player player in playerHelper.all)
            {
                if (player.controllers.Has(controller))
                    player.controllers.SetActive(controller);
            }
            if (controllerHelper.lastActive != controller)
            {
                controllerHelper.lastActive = controller;
                foreach (ActiveControllerChangedDelegate callback in controllerHelper.delegates.ToArray())
                    callback(controller);
            }
        }
    }
}
