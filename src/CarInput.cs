/*
 * Turns one Rewired player's input into driving commands for the VehicleParent on the same object.
 * Nothing runs until Initialize has been called. Each frame Update polls buttons and axes into
 * fields through GetInput. When VehicleParent.CanControl is true, ProcessInput sends those fields
 * to the vehicle; otherwise every vehicle input is zeroed and the e-brake is held. Flicks on a
 * pair of stick axes and callbacks from SwipeInput both store a timed SwipeInputCommand, which is
 * applied as pitch or yaw while the car is mostly airborne. Swipe handbrakes set handbrakeOverride
 * for a short time, and both brake paths honour it.
 */
using System.Collections;
using Rewired;
using UnityEngine;

[RequireComponent(typeof(VehicleParent))]
public class CarInput : MonoBehaviour
{
    /// <summary>
    /// Hold time in seconds for the respawn chord, checked by ProcessResetCarInput.
    /// </summary>
    public const float RESET_CAR_TIME = 2f;
    /// <summary>
    /// Raised with PlayerIndex on the frame the start button goes down, and only while the vehicle
    /// can be controlled.
    /// </summary>
    public System.Action<int> OnPlayerPressedStartButton;
    [SerializeField]
    private SwipeInput swipeInput;
    /// <summary>
    /// Maps the absolute steer value to the output magnitude; GetSteerInput puts the sign back
    /// afterwards.
    /// </summary>
    [SerializeField]
    private AnimationCurve steerInputCurve;
    private VehicleParent vehicleParent;
    private FlipControl flipControl;
    private float steerInput;
    private float moveInput;
    private bool hornInput;
    private bool eBrakeInput;
    private bool smartBrakeInput;
    private bool boostInput;
    private bool digitalSteerLeftInput;
    private bool digitalSteerRightInput;
    private bool stabilizeGamePadInput;
    private bool stabilizeTouchInput;
    private bool startInput;
    private bool resetInput;
    /// <summary>
    /// Seconds at the start of a smart-brake hold that give handbrake before switching to normal
    /// brake.
    /// </summary>
    private float smartHandbrakeTime = 0.2f;
    private bool smartBraking;
    private float smartBrakeTimer;
    /// <summary>
    /// While true, both brake paths force the e-brake to 1 and the normal brake to 0;
    /// ApplyHandBrakeOverride sets and clears it.
    /// </summary>
    private bool handbrakeOverride;
    private bool notifiedSteering;
    /// <summary>
    /// Allows one swipe handbrake per gesture; it is cleared on touch up or when the flick stick
    /// returns inside flickDeadzone.
    /// </summary>
    private bool swipeHandbrakeApplied;
    private float swipeHandbrakeApplyDuration = 0.3f;
    private bool allowSwipeHandbrake = true;
    private SwipeInputCommand currentSwipeCommand;
    /// <summary>
    /// Flick tuning: each command lasts 0.25 s, force is the stick delta times 5, clamped to the
    /// range 0.1 to 60, and a stick length of 0.025 or less counts as released.
    /// </summary>
    private float flickFlipDuration = 0.25f;
    private float flickFlipFactor = 5f;
    private float maxFlickFlipDelta = 60f;
    private float flickDeadzone = 0.025f;
    /// <summary>
    /// Makes one command per flick: it is cleared when a flick fires and set again only when the
    /// stick goes back inside the deadzone.
    /// </summary>
    private bool flickAvailable = true;
    /// <summary>
    /// Half-width in degrees of the angle windows used by IsHorizontalFlick and IsVerticalFlick.
    /// </summary>
    private float flickAnglePrecision = 45f;
    private bool digitalSteering;
    /// <summary>
    /// When true, braking uses the smart-brake button instead of the negative half of moveInput;
    /// AutoSwitchDigital switches between the two.
    /// </summary>
    private bool digitalBraking;
    private bool honkedHorn;
    private bool braking;
    private bool hasJustResetted;
    private float rawSteerInput;
    private float finalSteerInput;
    /// <summary>
    /// Tilt sensitivity from PlayerData runs from 0 to maxSensitivity and is mapped onto a factor
    /// between 2 and 5 in Initialize.
    /// </summary>
    private int maxSensitivity = 10;
    private int currentSensitivity;
    private float minSensitivityFactor = 2f;
    private float maxSensitivityFactor = 5f;
    private float sensitivityFactor;
    private bool horizontalRemote;
    /// <summary>
    /// Guards Update so input is not polled before Initialize has set Player and vehicleParent.
    /// </summary>
    private bool initialized;
    public TextMesh debugTextMesh;

    public bool AllowCarSwitch { get; set; }

    public bool AutoAccelerate { get; set; }

    public Player Player { get; private set; }

    public bool Stabilizing { get; private set; }

    public string PlayerName { get; private set; }

    public int PlayerIndex { get; private set; }

    public float ResetCarTimer { get; private set; }

    private void Awake()
    {
        // Finds the child TextMesh used for debug text and hides it until Initialize decides
        // whether to show it.
        debugTextMesh = transform.Find("r_CarDebugInfoText").GetComponent<TextMesh>();
        debugTextMesh.gameObject.SetActive(false);
    }

    /// <summary>
    /// Must be called once before the component does anything. It binds the Rewired player, wires
    /// SwipeInput when the platform allows swipes, caches the sibling components, and reads the
    /// stored options.
    /// </summary>
    public void Initialize(int playerIndex)
    {
        debugTextMesh.color = MultiplayerInfo.GetPlayerColor(playerIndex);
        debugTextMesh.gameObject.layer = MultiplayerInfo.GetPlayerLayer(playerIndex);
        debugTextMesh.gameObject.SetActive(SROptions.Current.ShowCarDebugText);
        PlayerIndex = playerIndex;
        gameObject.name = "Player " + PlayerIndex;
        // The swipe callbacks are only wired when this code creates the SwipeInput; a SwipeInput
        // assigned in the inspector keeps whatever callbacks it already has.
        if (PlatformDependent.AllowSwipeInput && swipeInput == null)
        {
            swipeInput = gameObject.AddComponent<SwipeInput>();
            swipeInput.OnStabilize = SwipeInput_OnStabilize;
            swipeInput.OnSwipeHandbrake = SwipeInput_OnSwipeHandbrake;
            swipeInput.OnTouchUp = SwipeInput_OnTouchUp;
            swipeInput.OnSwipe = SwipeInput_OnSwipe;
        }
        Player = ReInput.players.GetPlayer(PlayerIndex);
        PlayerName = Player.descriptiveName;
        // Seeds the debug text with the current controller right away, then registers for later
        // changes; OnDestroy removes the registration.
        LastActiveControllerChangedDelegate(Player, Player.controllers.GetLastActiveController());
        Player.controllers.AddLastActiveControllerChangedDelegate(LastActiveControllerChangedDelegate);
        vehicleParent = GetComponent<VehicleParent>();
        flipControl = GetComponent<FlipControl>();
        // Runs after vehicleParent is fetched so the reset also reaches the vehicle.
        ResetInput();
        AutoAccelerate = !SROptions.Current.ManualAcceleration;
        horizontalRemote = PlayerData.HorizontalRemote;
        currentSensitivity = PlayerData.TiltSensitivity;
        // Worked example: TiltSensitivity 5 gives 5/10 = 0.5, so the factor is Lerp(2, 5, 0.5) =
        // 3.5. Mathf.Lerp clamps t, so values above 10 still give 5.
        sensitivityFactor = Mathf.Lerp(minSensitivityFactor, maxSensitivityFactor, currentSensitivity / (float)maxSensitivity);
        initialized = true;
    }

    private void OnDestroy()
    {
        if (Player != null)
        {
            Player.controllers.RemoveLastActiveControllerChangedDelegate(LastActiveControllerChangedDelegate);
        }
    }

    private void LastActiveControllerChangedDelegate(Player player, Controller controller)
    {
        if (controller != null)
        {
            debugTextMesh.text = controller.name;
        }
    }

    /// <summary>
    /// Polls input every frame, then either drives the vehicle or clears its inputs, depending on
    /// CanControl.
    /// </summary>
    private void Update()
    {
        if (!initialized)
        {
            return;
        }
        GetInput();
        // The car-switch debug action runs before the CanControl check, so it also works while the
        // car cannot be driven.
        if (AllowCarSwitch && hornInput)
        {
            vehicleParent.VehicleChanger.RandomCarDebug();
        }
        if (vehicleParent.CanControl)
        {
            ProcessInput();
        }
        else
        {
            // Keeps the vehicle neutral with the e-brake held for as long as control is withheld.
            ResetVehicleParentInput();
        }
    }

    /// <summary>
    /// Saves this frame's raw input into fields for the Process methods to read; flick detection
    /// also runs here, even when the car cannot be controlled.
    /// </summary>
    private void GetInput()
    {
        steerInput = GetSteerInput();
        moveInput = Player.GetAxis(3);
        boostInput = Player.GetButton(27);
        stabilizeGamePadInput = Player.GetButton(16);
        eBrakeInput = Player.GetButton(1);
        smartBrakeInput = Player.GetButton(4);
        hornInput = Player.GetButtonDown(15);
        startInput = Player.GetButtonDown(2);
        // The reset chord counts only while both buttons are held together.
        resetInput = Player.GetButton(35) && Player.GetButton(36);
        GetSwipeCommandFromFlick();
    }

    /// <summary>
    /// Builds the steer value from the steer axis. The tvOS remote path scales it by the
    /// sensitivity factor, then the response curve is applied, and holding both digital steer
    /// buttons cancels steering.
    /// </summary>
    private float GetSteerInput()
    {
        rawSteerInput = Player.GetAxis(0);
        if (PlatformDependent.tvOS)
        {
            if (DetectInput.UsingAppleTVRemote)
            {
                if (horizontalRemote)
                {
                    // Only the negative half of the axis is used, shifted so that -0.5 becomes
                    // centre. With factor 3.5, raw -0.25 gives (0.25) × 3.5 = 0.875; raw 0 or any
                    // positive value gives 1.75, clamped to 1; raw -1 gives -1.
                    finalSteerInput = Mathf.Clamp((Mathf.Clamp(rawSteerInput, -1f, 0f) + 0.5f) * sensitivityFactor, -1f, 1f);
                }
                else
                {
                    // Example: raw 0.2 with factor 3.5 gives 0.7; raw 0.4 gives 1.4, clamped to 1.
                    finalSteerInput = Mathf.Clamp(rawSteerInput * sensitivityFactor, -1f, 1f);
                }
            }
            else
            {
                finalSteerInput = rawSteerInput;
            }
        }
        else
        {
            finalSteerInput = rawSteerInput;
        }
        float value = steerInputCurve.Evaluate(Mathf.Abs(finalSteerInput));
        // The curve sees only the magnitude. For -0.6 the result is -curve(0.6); zero is treated
        // as positive.
        finalSteerInput = value * ((finalSteerInput >= 0f) ? 1f : -1f);
        digitalSteerLeftInput = Player.GetButton(28);
        digitalSteerRightInput = Player.GetButton(29);
        if (digitalSteerLeftInput && digitalSteerRightInput)
        {
            // Both digital buttons together mean boost in ProcessInput, so steering is cancelled
            // here.
            finalSteerInput = 0f;
        }
        return Mathf.Clamp(finalSteerInput, -1f, 1f);
    }

    /// <summary>
    /// Turns a flick on a two-axis stick into a timed pitch or yaw SwipeInputCommand. Force comes
    /// from the change since the previous frame, and direction comes from the angle of the current
    /// stick position.
    /// </summary>
    private void GetSwipeCommandFromFlick()
    {
        Vector2 previousFlick = Vector2.zero;
        Vector2 flick = Vector2.zero;
        if (DetectInput.UsingAppleTVRemote && horizontalRemote)
        {
            // For a horizontal remote the two axes are read swapped and x is negated, so the flick
            // directions match the other layout.
            previousFlick = Player.GetAxis2DPrev(12, 11);
            flick = Player.GetAxis2D(12, 11);
            flick.x *= -1f;
            previousFlick.x *= -1f;
        }
        else
        {
            previousFlick = Player.GetAxis2DPrev(11, 12);
            flick = Player.GetAxis2D(11, 12);
        }
        float deltaY = flick.y - previousFlick.y;
        float deltaX = flick.x - previousFlick.x;
        // One command per flick: the stick must go back inside the deadzone, through the else
        // branch, before another can fire.
        if (flick.magnitude > flickDeadzone)
        {
            if (flickAvailable)
            {
                flickAvailable = false;
                SwipeInputCommand swipeInputCommand = new SwipeInputCommand();
                swipeInputCommand.duration = flickFlipDuration;
                // Angle in degrees from the +y axis, made absolute into 0 to 180. Up (0,1) gives
                // 0, right (1,0) gives 90 and down (0,-1) gives 180.
                float angle = Mathf.Abs(Mathf.Atan2(flick.x, flick.y) * 57.29578f);
                if (IsVerticalFlick(angle))
                {
                    flickAvailable = false;
                    if (deltaY > 0f)
                    {
                        // Example: deltaY 0.4 × 5 = 2, clamped to the range 0.1 to 60, gives 2.
                        // deltaY 0.01 gives 0.05, raised to 0.1.
                        swipeInputCommand.force = Mathf.Clamp(Mathf.Abs(deltaY * flickFlipFactor), 0.1f, maxFlickFlipDelta);
                        swipeInputCommand.myDir = SwipeInputCommand.Dir.Pitch;
                    }
                    else if (deltaY < 0f)
                    {
                        swipeInputCommand.force = -Mathf.Clamp(Mathf.Abs(deltaY * flickFlipFactor), 0.1f, maxFlickFlipDelta);
                        swipeInputCommand.myDir = SwipeInputCommand.Dir.Pitch;
                    }
                    currentSwipeCommand = swipeInputCommand;
                }
                else if (IsHorizontalFlick(angle))
                {
                    flickAvailable = false;
                    // A sideways flick also counts as a swipe handbrake, but only with all four
                    // wheels grounded.
                    if (allowSwipeHandbrake && vehicleParent.groundedWheels == 4)
                    {
                        SwipeInput_OnSwipeHandbrake((deltaX < 0f) ? HedgehogTeam.EasyTouch.EasyTouch.SwipeDirection.Left : HedgehogTeam.EasyTouch.EasyTouch.SwipeDirection.Right);
                    }
                    if (deltaX > 0f)
                    {
                        // A rightward delta gives negative force. ProcessSwipeCommand applies yaw
                        // as -force, so deltaX 0.4 ends up as SetYaw(+2).
                        swipeInputCommand.force = -Mathf.Clamp(Mathf.Abs(deltaX * flickFlipFactor), 0.1f, maxFlickFlipDelta);
                        swipeInputCommand.myDir = SwipeInputCommand.Dir.Yaw;
                    }
                    else if (deltaX < 0f)
                    {
                        swipeInputCommand.force = Mathf.Clamp(Mathf.Abs(deltaX * flickFlipFactor), 0.1f, maxFlickFlipDelta);
                        swipeInputCommand.myDir = SwipeInputCommand.Dir.Yaw;
                    }
                    currentSwipeCommand = swipeInputCommand;
                }
            }
        }
        else
        {
            swipeHandbrakeApplied = false;
            flickAvailable = true;
        }
    }

    /// <summary>
    /// Sends the polled input to the vehicle in a fixed order: boost, start event, throttle,
    /// steering, stabilise, brakes, horn, swipe command, then reset.
    /// </summary>
    private void ProcessInput()
    {
        AutoSwitchDigital();
        // Boost is also on while both digital steer buttons are held, the same chord that cancels
        // steering.
        vehicleParent.SetBoost(boostInput || (digitalSteerLeftInput && digitalSteerRightInput));
        if (startInput && OnPlayerPressedStartButton != null)
        {
            OnPlayerPressedStartButton(PlayerIndex);
        }
        if (AutoAccelerate)
        {
            // With auto-accelerate and digital braking, throttle drops to 0 only while the smart
            // brake is in use; otherwise throttle is full unless the move axis is pulled negative.
            if (digitalBraking)
            {
                vehicleParent.SetAccel(smartBraking ? 0 : 1);
            }
            else
            {
                vehicleParent.SetAccel((moveInput >= 0f) ? 1 : 0);
            }
        }
        else
        {
            // In manual mode only the positive half of the move axis is throttle; the negative
            // half is braking in ProcessAnalogBrake.
            vehicleParent.SetAccel((moveInput >= 0f) ? moveInput : 0f);
        }
        ProcessSteering();
        ProcessStabilizeInput();
        if (digitalBraking)
        {
            ProcessSmartBrakeInput();
        }
        else
        {
            ProcessAnalogBrake();
        }
        ProcessHornInput();
        ProcessSwipeCommand();
        ProcessResetCarInput();
    }

    /// <summary>
    /// A respawn needs the chord held for more than RESET_CAR_TIME; at 60 fps that is about 121
    /// frames. Releasing clears both the timer and the latch.
    /// </summary>
    private void ProcessResetCarInput()
    {
        if (resetInput)
        {
            if (hasJustResetted)
            {
                return;
            }
            ResetCarTimer += Time.deltaTime;
            // hasJustResetted stops a repeat respawn until the chord is released.
            if (ResetCarTimer > RESET_CAR_TIME)
            {
                ResetCarTimer = 0f;
                Singleton<Car>.Instance.RespawnCar(PlayerIndex);
                hasJustResetted = true;
            }
        }
        else
        {
            ResetCarTimer = 0f;
            hasJustResetted = false;
        }
    }

    /// <summary>
    /// Pressing the smart brake switches to digital braking. Using the move axis for more than 0.05
    /// s switches back to analog.
    /// </summary>
    private void AutoSwitchDigital()
    {
        if (smartBrakeInput)
        {
            digitalBraking = true;
        }
        if (digitalBraking && Player.GetAxisTimeActive(3) > 0.05f)
        {
            digitalBraking = false;
        }
    }

    /// <summary>
    /// Passes steer straight through. The challenge notification fires when steer first goes past
    /// 0.5 in magnitude and re-arms when it drops back.
    /// </summary>
    private void ProcessSteering()
    {
        if (Mathf.Abs(steerInput) > 0.5f)
        {
            NotifySteering(Rekt.Challenges.ChallengeActionType.DoSteerAny);
            notifiedSteering = true;
        }
        else
        {
            notifiedSteering = false;
        }
        vehicleParent.SetSteer(steerInput);
    }

    /// <summary>
    /// Digital brake: a tap gives handbrake, a hold gives brake. Example: after 0.1 s held,
    /// handbrake is 1; after 0.25 s, brake is 1.
    /// </summary>
    private void ProcessSmartBrakeInput()
    {
        float brake = 0f;
        float handbrake = 0f;
        if (smartBrakeInput)
        {
            smartBrakeTimer += Time.deltaTime;
            // smartBraking is still false only on the first frame of a press, so the handbrake
            // stunt is reported once per press.
            if (!smartBraking)
            {
                StuntManager.NotifyStunt(PlayerIndex, Rekt.Challenges.ChallengeActionType.DoHandbrake, 1);
                StuntManager.NotifyStuntComplete(PlayerIndex, Rekt.Challenges.ChallengeActionType.DoHandbrake);
            }
            smartBraking = true;
            if (smartBrakeTimer < smartHandbrakeTime)
            {
                handbrake = 1f;
                brake = 0f;
            }
            else
            {
                handbrake = 0f;
                brake = 1f;
            }
        }
        else
        {
            smartBraking = false;
            smartBrakeTimer = 0f;
            handbrake = 0f;
            brake = 0f;
        }
        // A swipe handbrake overrides the computed values for as long as the coroutine keeps the
        // flag set.
        if (handbrakeOverride)
        {
            handbrake = 1f;
            brake = 0f;
        }
        vehicleParent.SetEbrake(handbrake);
        vehicleParent.SetBrake(brake);
    }

    /// <summary>
    /// Stabilising can only start while fully airborne. While the input is held with wheels on the
    /// ground nothing is called, so the current Stabilizing state is kept.
    /// </summary>
    private void ProcessStabilizeInput()
    {
        if (stabilizeGamePadInput || stabilizeTouchInput)
        {
            if (vehicleParent.groundedWheels == 0)
            {
                SetFlipCorrection(true);
            }
        }
        else
        {
            SetFlipCorrection(false);
        }
    }

    /// <summary>
    /// Analog brake strength is the size of the negative move axis, so -0.7 gives brake 0.7. The
    /// stunt is reported once each time braking starts past -0.1 or the e-brake is pressed.
    /// </summary>
    private void ProcessAnalogBrake()
    {
        vehicleParent.SetBrake((moveInput < 0f) ? Mathf.Abs(moveInput) : 0f);
        vehicleParent.SetEbrake((eBrakeInput || handbrakeOverride) ? 1f : 0f);
        if (moveInput < -0.1f || eBrakeInput)
        {
            if (!braking)
            {
                braking = true;
                StuntManager.NotifyStunt(PlayerIndex, Rekt.Challenges.ChallengeActionType.DoHandbrake, 1);
                StuntManager.NotifyStuntComplete(PlayerIndex, Rekt.Challenges.ChallengeActionType.DoHandbrake);
            }
        }
        else
        {
            braking = false;
        }
    }

    /// <summary>
    /// With the manual static camera option, a horn press places the static camera 2 units above
    /// the car and no horn plays. Otherwise honkedHorn latches after a honk and clears on the first
    /// frame without a horn press.
    /// </summary>
    private void ProcessHornInput()
    {
        if (SROptions.Current.ManualStaticCam)
        {
            if (hornInput)
            {
                vehicleParent.CameraController.SetManualStaticCam(transform.position + Vector3.up * 2f);
            }
        }
        else if (!honkedHorn)
        {
            if (hornInput)
            {
                honkedHorn = true;
                Singleton<Audio>.Instance.PlayFMOD("Car/Horn", false);
            }
        }
        else if (!hornInput)
        {
            honkedHorn = false;
        }
    }

    /// <summary>
    /// Applies the stored command only with two or fewer grounded wheels, or when stalled on a back
    /// swipe, and never while grinding. Any other state drops the command and zeroes rotation.
    /// </summary>
    private void ProcessSwipeCommand()
    {
        if ((vehicleParent.groundedWheels <= 2 || vehicleParent.StalledOnBackSwipe) && !vehicleParent.Grinding)
        {
            if (currentSwipeCommand != null)
            {
                switch (currentSwipeCommand.myDir)
                {
                    case SwipeInputCommand.Dir.Pitch:
                        vehicleParent.SetPitch(currentSwipeCommand.force);
                        break;
                    case SwipeInputCommand.Dir.Roll:
                        vehicleParent.SetRoll(currentSwipeCommand.force);
                        break;
                    case SwipeInputCommand.Dir.Yaw:
                        // Yaw is applied with its sign flipped; see the sign rule in
                        // GetSwipeCommandFromFlick.
                        vehicleParent.SetYaw(-currentSwipeCommand.force);
                        break;
                }
                // Counts down by frame time. A 0.25 s flick command lasts about 15 frames at 60
                // fps, then rotation is zeroed.
                currentSwipeCommand.duration -= Time.deltaTime;
                if (currentSwipeCommand.duration <= 0f)
                {
                    ResetSwipeCommand();
                }
            }
        }
        else
        {
            ResetSwipeCommand();
        }
    }

    /// <summary>
    /// Changes stabilise state only on a real change. A request to stabilise is ignored unless no
    /// wheels are grounded. FlipControl.StopRotation follows the result, and the stunt is reported
    /// on each switch to true.
    /// </summary>
    private void SetFlipCorrection(bool stabilize)
    {
        if (Stabilizing == stabilize)
        {
            return;
        }
        if (stabilize)
        {
            if (vehicleParent != null && vehicleParent.groundedWheels == 0)
            {
                Stabilizing = true;
            }
        }
        else
        {
            Stabilizing = false;
        }
        if (flipControl != null)
        {
            flipControl.StopRotation = Stabilizing;
        }
        if (Stabilizing)
        {
            StuntManager.NotifyStunt(PlayerIndex, Rekt.Challenges.ChallengeActionType.DoStabilize, 1);
            StuntManager.NotifyStuntComplete(PlayerIndex, Rekt.Challenges.ChallengeActionType.DoStabilize);
        }
    }

    /// <summary>
    /// With precision 45 this is the open range from 45 to 135, so exactly 45 or 135 counts as
    /// neither horizontal nor vertical.
    /// </summary>
    private bool IsHorizontalFlick(float angle)
    {
        return angle > 90f - flickAnglePrecision && angle < 90f + flickAnglePrecision;
    }

    /// <summary>
    /// Vertical means below 45 or above 135 degrees, which covers both up and down flicks.
    /// </summary>
    private bool IsVerticalFlick(float angle)
    {
        return (angle > 180f - flickAnglePrecision && angle < 180f + flickAnglePrecision) || angle < flickAnglePrecision;
    }

    /// <summary>
    /// Holds handbrakeOverride for the given seconds; the vehicle's brake paths read the flag every
    /// frame in between.
    /// </summary>
    private IEnumerator ApplyHandBrakeOverride(float duration)
    {
        handbrakeOverride = true;
        yield return new WaitForSeconds(duration);
        handbrakeOverride = false;
    }

    private void SwipeInput_OnSwipe(SwipeInputCommand command)
    {
        currentSwipeCommand = command;
    }

    /// <summary>
    /// Fires a drift handbrake only when the swipe goes the same way as current steering (left with
    /// steer below 0, right with steer above 0), and only once per gesture.
    /// </summary>
    private void SwipeInput_OnSwipeHandbrake(HedgehogTeam.EasyTouch.EasyTouch.SwipeDirection direction)
    {
        if (!swipeHandbrakeApplied && ((direction == HedgehogTeam.EasyTouch.EasyTouch.SwipeDirection.Left && steerInput < 0f) || (direction == HedgehogTeam.EasyTouch.EasyTouch.SwipeDirection.Right && steerInput > 0f)))
        {
            swipeHandbrakeApplied = true;
            StuntManager.NotifyStunt(PlayerIndex, Rekt.Challenges.ChallengeActionType.DoSwipeDrift, 1);
            StuntManager.NotifyStuntComplete(PlayerIndex, Rekt.Challenges.ChallengeActionType.DoSwipeDrift);
            StartCoroutine(ApplyHandBrakeOverride(swipeHandbrakeApplyDuration));
        }
    }

    private void SwipeInput_OnTouchUp()
    {
        swipeHandbrakeApplied = false;
    }

    private void SwipeInput_OnStabilize(bool stabilize)
    {
        stabilizeTouchInput = stabilize;
    }

    /// <summary>
    /// Reports only on the first frame past the threshold, because ProcessSteering sets
    /// notifiedSteering after this call. It also needs at least one grounded wheel.
    /// </summary>
    private void NotifySteering(Rekt.Challenges.ChallengeActionType type)
    {
        if (!notifiedSteering && vehicleParent != null && vehicleParent.groundedWheels > 0)
        {
            StuntManager.NotifyStunt(PlayerIndex, type, 1);
            StuntManager.NotifyStuntComplete(PlayerIndex, type);
        }
    }

    /// <summary>
    /// Clears every polled input field, then neutralises the vehicle and any pending swipe command.
    /// </summary>
    private void ResetInput()
    {
        digitalSteerRightInput = (digitalSteerLeftInput = false);
        rawSteerInput = 0f;
        finalSteerInput = 0f;
        steerInput = (moveInput = 0f);
        boostInput = false;
        stabilizeTouchInput = (stabilizeGamePadInput = false);
        eBrakeInput = (smartBrakeInput = false);
        hornInput = false;
        startInput = false;
        resetInput = false;
        ResetVehicleParentInput();
        ResetSwipeCommand();
    }

    /// <summary>
    /// Zeroes steering, throttle, boost, brake and rotation but sets the e-brake to 1, so a car
    /// that cannot be controlled is held in place. The check uses Unity's object truthiness, so a
    /// destroyed vehicle is skipped.
    /// </summary>
    private void ResetVehicleParentInput()
    {
        if (vehicleParent)
        {
            vehicleParent.SetSteer(0f);
            vehicleParent.SetAccel(0f);
            vehicleParent.SetBoost(false);
            vehicleParent.SetBrake(0f);
            vehicleParent.SetEbrake(1f);
            vehicleParent.SetPitch(0f);
            vehicleParent.SetYaw(0f);
            vehicleParent.SetRoll(0f);
        }
    }

    /// <summary>
    /// Drops the pending command and zeroes pitch, roll and yaw so no rotation carries over.
    /// </summary>
    private void ResetSwipeCommand()
    {
        currentSwipeCommand = null;
        if (vehicleParent)
        {
            vehicleParent.SetPitch(0f);
            vehicleParent.SetRoll(0f);
            vehicleParent.SetYaw(0f);
        }
    }
}
