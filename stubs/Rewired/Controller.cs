// Stand-in for Rewired: controllers (keyboard, joysticks) and their connection events
using System;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public delegate void ActiveControllerChangedDelegate(Controller controller);

    public delegate void PlayerActiveControllerChangedDelegate(Player player, Controller controller);

    public class Controller
    {
        // The frame of the last non-zero input; reads see it in the frame after.
        internal int pressFrame = -2;

        internal Controller(int id, string name, ControllerType type)
        {
            this.id = id;
            this.name = name;
            this.type = type;
        }

        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }
        public bool enabled { get; set; } = true;

        /// <summary>
        /// Reads only pressFrame, which is set from outside this class, so no device is polled,
        /// unlike Rewired, which reads the hardware.
        /// </summary>
        public bool GetAnyButtonDown() { return pressFrame == Time.frameCount - 1; }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(0, "Keyboard", ControllerType.Keyboard)
        {
        }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id, string name, Guid hardwareTypeGuid) : base(id, name, ControllerType.Joystick)
        {
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        public Guid hardwareTypeGuid { get; }
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            name = controller.name;
            controllerType = controller.type;
            controllerId = controller.id;
        }

        public string name { get; }
        public ControllerType controllerType { get; }
        public int controllerId { get; }
    }
}
