/*
 * Tracks which controller the local player is using and manages how joysticks are assigned to
 * Rewired players. Initialize sets the context to single player, gives the keyboard to player 0 in
 * the editor and standalone builds or disables it elsewhere, and subscribes to Rewired controller
 * events. In single-player context, a button press on a new last-active controller, or the
 * last-active-controller delegate firing for a non-mouse, non-keyboard device, routes through
 * ControllerChanged. That method updates the static CurrentController and UsingAppleTVRemote and
 * raises OnInputDetected. OnDestroy removes the subscriptions.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class DetectInput : MonoBehaviour
{
    public enum InputContext
    {
        Singleplayer,
        Multiplayer
    }

    public static System.Action<AxisEventData> OnAxisEventSent;
    public static System.Action<ControllerType> OnInputDetected;
    public static System.Action OnSwitchGameResumed;
    /// <summary>
    /// Log writes only while this is true; Initialize forces it false outside debug builds.
    /// </summary>
    private bool showLogs;
    private Rewired.Platforms.Switch.NintendoSwitchInputManager nintendoSwitchInputManager;
    /// <summary>
    /// Compared with a joystick's hardwareTypeGuid to pick out one specific device type.
    /// </summary>
    private string siriRemoteGuid = "bc043dba-df07-4135-929c-5b4398d29579";
    public static bool UsingAppleTVRemote { get; private set; }

    public static Controller CurrentController { get; private set; }

    /// <summary>
    /// False when there is no current controller; true only for a joystick or keyboard.
    /// </summary>
    public static bool ShowSelected
    {
        get
        {
            return CurrentController != null && (CurrentController.type == ControllerType.Joystick || CurrentController.type == ControllerType.Keyboard);
        }
    }

    public static InputContext PlayerInputContext { get; private set; }

    public void Initialize()
    {
        if (!RektBuildParameters.DEBUG_BUILD)
        {
            showLogs = false;
        }
        PlayerInputContext = InputContext.Singleplayer;
        if (PlatformDependent.Editor || PlatformDependent.StandAlone)
        {
            // removeFromOtherPlayers moves the keyboard to player 0 from whichever player had it.
            ReInput.players.GetPlayer(0).controllers.AddController(ControllerType.Keyboard, 0, removeFromOtherPlayers: true);
        }
        else
        {
            ReInput.controllers.Keyboard.enabled = false;
        }
        nintendoSwitchInputManager = GetComponent<Rewired.Platforms.Switch.NintendoSwitchInputManager>();
        if (nintendoSwitchInputManager == null)
        {
            Debug.Log("DetectInput - NintendoSwitchInputManager not found.");
        }
        SubscribeEvents();
    }

    /// <summary>
    /// Each unassigned joystick goes to the first player with no joystick. If no such player is
    /// left, the joystick stays unassigned.
    /// </summary>
    public void AssignAllJoysticks()
    {
        Log("AssignAllJoysticks");
        foreach (Joystick joystick in ReInput.controllers.Joysticks)
        {
            if (!ReInput.controllers.IsJoystickAssigned(joystick))
            {
                AssignJoystickToNextOpenPlayer(joystick);
            }
        }
    }

    /// <summary>
    /// Only players that already hold a joystick are cleared, and ClearAllControllers removes all
    /// of their controller types, not just joysticks.
    /// </summary>
    public void ClearAllControllersFromAllPlayers()
    {
        Log("ClearAllControllersFromAllPlayers");
        foreach (Player player in ReInput.players.Players)
        {
            if (player.controllers.joystickCount > 0)
            {
                player.controllers.ClearAllControllers();
            }
        }
    }

    /// <summary>
    /// Nothing happens, not even a log, when the context is unchanged.
    /// </summary>
    public void SetPlayerInputContext(InputContext context)
    {
        if (PlayerInputContext != context)
        {
            Log("SetPlayerInputContext " + PlayerInputContext + " > " + context);
            PlayerInputContext = context;
            UpdatePlayerInputContext();
        }
    }

    /// <summary>
    /// Marks the first playerCount players as playing; for example, 2 makes players 0 and 1 active.
    /// A single player may hold up to 10 joysticks, while more players get one each. Joysticks are
    /// then reassigned.
    /// </summary>
    public void SetActivePlayerCount(int playerCount)
    {
        Log("SetActivePlayerCount playerCount " + playerCount);
        for (int i = 0; i < ReInput.players.Players.Count; i++)
        {
            ReInput.players.Players[i].isPlaying = i < playerCount;
        }
        if (playerCount == 1)
        {
            ReInput.configuration.maxJoysticksPerPlayer = 10;
        }
        else
        {
            ReInput.configuration.maxJoysticksPerPlayer = 1;
        }
        AutoAssignAllJoysticks();
    }

    /// <summary>
    /// Clears before reassigning so Rewired's auto-assignment starts from empty players.
    /// </summary>
    public void AutoAssignAllJoysticks()
    {
        ClearAllControllersFromAllPlayers();
        ReInput.controllers.AutoAssignJoysticks();
    }

    private void Update()
    {
        CheckForButtonPressOnLastActiveController();
    }

    /// <summary>
    /// Switches the current controller only when a different device presses a button. The check
    /// does nothing outside single-player context.
    /// </summary>
    private void CheckForButtonPressOnLastActiveController()
    {
        if (PlayerInputContext != InputContext.Singleplayer)
        {
            return;
        }
        Controller lastActiveController = ReInput.controllers.GetLastActiveController();
        if (lastActiveController != null && lastActiveController != CurrentController && lastActiveController.GetAnyButtonDown())
        {
            ControllerChanged(lastActiveController);
        }
    }

    private void HandleActiveControllerChangedDelegate(Controller controller)
    {
        Log("HandleActiveControllerChangedDelegate " + controller.name + " " + controller.type);
        // Mouse and keyboard are ignored here, but in standalone builds a keyboard can still
        // become current through the button-press poll in Update.
        if (PlayerInputContext != InputContext.Singleplayer || controller.type == ControllerType.Mouse || controller.type == ControllerType.Keyboard)
        {
            return;
        }
        ControllerChanged(controller);
    }

    /// <summary>
    /// Outside standalone builds a keyboard never becomes current. On tvOS, a joystick matching
    /// siriRemoteGuid sets UsingAppleTVRemote and is moved to player 0; any other controller clears
    /// the flag.
    /// </summary>
    private void ControllerChanged(Controller controller)
    {
        Log("ControllerChanged " + controller.name + " " + controller.type);
        if (!PlatformDependent.StandAlone && controller.type == ControllerType.Keyboard)
        {
            return;
        }
        CurrentController = controller;
        if (PlatformDependent.tvOS)
        {
            if (controller.type == ControllerType.Joystick && (controller as Joystick).hardwareTypeGuid == new System.Guid(siriRemoteGuid))
            {
                UsingAppleTVRemote = true;
                ReInput.players.GetPlayer(0).controllers.AddController(CurrentController, removeFromOtherPlayers: true);
            }
            else
            {
                UsingAppleTVRemote = false;
            }
        }
        if (OnInputDetected != null)
        {
            OnInputDetected(CurrentController.type);
        }
    }

    private void AssignJoystickToNextOpenPlayer(Joystick joystick)
    {
        Log("AssignJoystickToNextOpenPlayer " + joystick.name);
        foreach (Player player in ReInput.players.Players)
        {
            if (player.controllers.joystickCount <= 0)
            {
                Log("Adding joystick (" + joystick.name + ") to player: " + player.id);
                player.controllers.AddController(joystick, removeFromOtherPlayers: true);
                break;
            }
        }
    }

    /// <summary>
    /// A newly connected joystick, other than the siriRemoteGuid device, is auto-assigned and made
    /// current in any context, because ControllerChanged does not check the context.
    /// </summary>
    private void OnControllerConnected(ControllerStatusChangedEventArgs args)
    {
        Log("OnControllerConnected " + args.name + " " + args.controllerType);
        if (args.controllerType == ControllerType.Joystick)
        {
            Joystick joystick = ReInput.controllers.GetJoystick(args.controllerId);
            if (joystick != null && joystick.hardwareTypeGuid != new System.Guid(siriRemoteGuid))
            {
                ReInput.controllers.AutoAssignJoystick(joystick);
                ControllerChanged(joystick);
            }
        }
    }

    private void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
    {
        Log("OnControllerDisconnected " + args.name + " " + args.controllerType);
    }

    private void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args)
    {
        Log("OnControllerPreDisconnect " + args.name + " " + args.controllerType);
    }

    private void UpdatePlayerInputContext()
    {
        Log("UpdatePlayerInputContext ");
    }

    /// <summary>
    /// Counts players that hold at least one joystick and logs that count with playerCount.
    /// </summary>
    public void ShowControllerApplet(int playerCount)
    {
        int playersWithJoystick = 0;
        foreach (Player player in ReInput.players.AllPlayers)
        {
            int joystickCount = 0;
            foreach (Controller controller in player.controllers.Controllers)
            {
                if (controller.type == ControllerType.Joystick)
                {
                    joystickCount++;
                }
            }
            if (joystickCount > 0)
            {
                playersWithJoystick++;
            }
        }
        Log("ShowControllerApplet playersWithJoystick " + playersWithJoystick + " playerCount " + playerCount);
    }

    private void SubscribeEvents()
    {
        ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
        ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
        ReInput.controllers.AddLastActiveControllerChangedDelegate(HandleActiveControllerChangedDelegate);
    }

    /// <summary>
    /// The last-active delegate is removed only while ReInput is ready, since the controllers
    /// object may not be usable during shutdown.
    /// </summary>
    private void UnsubscribeEvents()
    {
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
        ReInput.ControllerPreDisconnectEvent -= OnControllerPreDisconnect;
        if (ReInput.isReady && ReInput.controllers != null)
        {
            ReInput.controllers.RemoveLastActiveControllerChangedDelegate(HandleActiveControllerChangedDelegate);
        }
    }

    private void OnDestroy()
    {
        UnsubscribeEvents();
    }

    private void Log(string message)
    {
        if (showLogs)
        {
            Debug.Log("DetectInput - " + message);
        }
    }
}
