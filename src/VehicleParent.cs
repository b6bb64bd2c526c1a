/*
 * Simulates the car by hand on top of a Rigidbody. Each FixedUpdate, unless kinematic, Simulate
 * sums suspension pushes from the wheels, adds drive, side grip and steering when at least one
 * wheel is grounded, applies boost, integrates, passes the rotation inputs to FlipControl, then
 * handles grinding and pushes body corners out of the ground. ReadState runs even when kinematic
 * and refreshes the local velocities, the norm transform and the stall flag. Inputs are held from
 * their setters until changed. All forces and impulses are per unit of mass and are added straight
 * to the Rigidbody's velocities, so its mass plays no part.
 */
using Rekt.Challenges;
using UnityEngine;

/// <summary>
/// The car body: holds the driving inputs and, every physics step, raycasts the four wheels
/// (suspension, grounding, ground normal), drives, steers, brakes and boosts while grounded,
/// turns under the pitch/yaw/roll inputs (or holds still while stabilizing), and keeps the body
/// out of the ground. The state the camera, input and stunt detectors read is updated after.
/// </summary>
public class VehicleParent : MonoBehaviour
{
    /// <summary>
    /// tr and rb are filled in Awake from this object when left empty in the inspector.
    /// </summary>
    public Transform tr;
    public Rigidbody rb;
    // Forward is the ground normal and up the car's forward, as the camera expects.
    public Transform norm;

    /// <summary>
    /// Wheels touching ground this step, 0 to 4; traction scales with it.
    /// </summary>
    [HideInInspector]
    public int groundedWheels;
    [HideInInspector]
    public Vector3 localVelocity;
    [HideInInspector]
    public Vector3 localAngularVel;
    [HideInInspector]
    public float velMag;
    /// <summary>
    /// Mean contact normal of the grounded wheels, or world up when none touch.
    /// </summary>
    [HideInInspector]
    public Vector3 wheelNormalAverage;

    [SerializeField]
    private Transform carViewpoint;
    /// <summary>
    /// Stiffness is acceleration per metre of compression; damping is acceleration per m/s of the
    /// wheel mount's speed along the car's up.
    /// </summary>
    [SerializeField]
    private float suspensionStiffness = 40f;
    [SerializeField]
    private float suspensionDamping = 3f;
    /// <summary>
    /// Half-sizes of the body box along local x, y, z, used for the eight corner probes and the
    /// rail ray's length.
    /// </summary>
    [SerializeField]
    private Vector3 bodyExtents = new Vector3(0.9f, 0.4f, 2f);
    // Rotational inertia per unit of mass about the local axes.
    [SerializeField]
    private Vector3 inertia = new Vector3(1.4f, 1.7f, 0.5f);
    [SerializeField]
    private float maxSpeed = 40f;
    [SerializeField]
    private float maxReverseSpeed = 10f;
    [SerializeField]
    private float acceleration = 12f;
    [SerializeField]
    private float brakeDeceleration = 25f;
    [SerializeField]
    private float ebrakeDeceleration = 6f;
    /// <summary>
    /// Fraction of forward speed removed per second: at 20 m/s it slows the car by 20 × 0.2 = 4
    /// m/s².
    /// </summary>
    [SerializeField]
    private float rollingDrag = 0.2f;
    /// <summary>
    /// Target yaw rate in rad/s at full steer and at least 5 m/s.
    /// </summary>
    [SerializeField]
    private float steerRate = 2.5f;
    [SerializeField]
    private float steerResponse = 8f;
    /// <summary>
    /// Rate at which side speed is cancelled, per second; at 8 and a 0.02 s step, 16% of the slide
    /// goes each step.
    /// </summary>
    [SerializeField]
    private float grip = 8f;
    [SerializeField]
    private float ebrakeGrip = 0.8f;
    [SerializeField]
    private float boostAcceleration = 20f;
    [SerializeField]
    private float bodyFriction = 0.6f;
    /// <summary>
    /// Below this speed, a car whose up is far from world up counts as stalled.
    /// </summary>
    [SerializeField]
    private float stallSpeed = 1f;
    [SerializeField]
    private string railTag = "Rail";

    private Motor motor;
    private FlipControl flipControl;
    private float accelInput;
    private float brakeInput;
    private float ebrakeInput;
    private float steerInput;
    private bool boostInput;
    private float pitchInput;
    private float yawInput;
    private float rollInput;
    /// <summary>
    /// Set once, so the top-speed achievement unlocks a single time per car.
    /// </summary>
    private bool reachedTopSpeed;

    public Wheel[] Wheels { get; private set; }
    public CarInput CarInput { get; private set; }
    public StuntDetect StuntDetect { get; private set; }
    public CarCollisionHandler CarCollisionHandler { get; private set; }
    public VehicleDebug VehicleDebug { get; private set; }
    public VehicleChanger VehicleChanger { get; private set; }
    public StabilizeVisual StabilizeVisual { get; private set; }
    public CameraController CameraController { get; set; }
    public string CarName { get; set; }
    public bool CanControl { get; set; }
    public bool Crashing { get; private set; }
    public bool Boosting { get; private set; }
    public bool Grinding { get; private set; }
    public ChallengeActionType GrindType { get; private set; } = ChallengeActionType.DoGrind;
    public bool StalledOnBackSwipe { get; private set; }
    public Vector3 VelocityTracker { get; private set; }

    public int PlayerID
    {
        get { return CarInput.PlayerIndex; }
    }

    public Transform CarViewpoint
    {
        get { return carViewpoint; }
    }

    /// <summary>
    /// Forward speed over top speed; negative when reversing.
    /// </summary>
    public float SpeedPercentage
    {
        // At 20 m/s with maxSpeed 40 it reads 0.5; boost can push it above 1.
        get { return localVelocity.z / maxSpeed; }
    }

    /// <summary>
    /// The boost reserve from 0 to 1.
    /// </summary>
    public float Boost
    {
        get { return motor.boost / motor.maxBoost; }
    }

    private void Awake()
    {
        if (tr == null)
        {
            tr = transform;
        }
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        if (norm == null)
        {
            // Made when none is assigned; as a child it moves with the car, and ReadState sets its
            // world rotation every step.
            norm = new GameObject("NormTransform").transform;
            norm.SetParent(tr);
        }
        // Raised above Unity's default of 7 rad/s so flips can spin faster, while still capping
        // the spin.
        rb.maxAngularVelocity = 20f;
        motor = GetComponent<Motor>();
        flipControl = GetComponent<FlipControl>();
        CarInput = GetComponent<CarInput>();
        StuntDetect = GetComponent<StuntDetect>();
        CarCollisionHandler = GetComponent<CarCollisionHandler>();
        VehicleDebug = GetComponent<VehicleDebug>();
        VehicleChanger = GetComponent<VehicleChanger>();
        StabilizeVisual = GetComponentInChildren<StabilizeVisual>();
        // Slots are chosen by position, so two wheels in the same quarter overwrite each other.
        Wheels = new Wheel[4];
        // 0 front left, 1 front right, 2 rear right, 3 rear left: 0 & 3 and 1 & 2 share a side.
        foreach (Wheel wheel in GetComponentsInChildren<Wheel>())
        {
            // In car space positive z is ahead of the origin and negative x is left: a wheel at
            // (0.8, -0.3, 1.4) is front right, slot 1.
            Vector3 local = tr.InverseTransformPoint(wheel.transform.position);
            bool left = local.x < 0f;
            Wheels[local.z >= 0f ? (left ? 0 : 1) : (left ? 3 : 2)] = wheel;
        }
        // World up until the first step finds a contact.
        wheelNormalAverage = GlobalControl.worldUpDir;
    }

    public void SetAccel(float value)
    {
        accelInput = value;
    }

    public void SetBrake(float value)
    {
        brakeInput = value;
    }

    public void SetEbrake(float value)
    {
        ebrakeInput = value;
    }

    public void SetSteer(float value)
    {
        steerInput = value;
    }

    public void SetBoost(bool value)
    {
        boostInput = value;
    }

    public void SetPitch(float value)
    {
        pitchInput = value;
    }

    public void SetYaw(float value)
    {
        yawInput = value;
    }

    public void SetRoll(float value)
    {
        rollInput = value;
    }

    /// <summary>
    /// Signed forward speed in m/s, or km/h when kmh is set.
    /// </summary>
    public float GetSpeed(bool kmh)
    {
        return kmh ? localVelocity.z * 3.6f : localVelocity.z;
    }

    /// <summary>
    /// A crash loses the running combo and jump; it lasts until the car is back on all four wheels.
    /// </summary>
    public void SetCrashing(bool crashing, bool shakeCamera)
    {
        // Only the change from not crashing to crashing breaks the combo and shakes the camera;
        // repeat calls just keep the flag.
        if (crashing && !Crashing)
        {
            if (StuntDetect.ComboActive)
            {
                // Crashing while a combo runs also unlocks an achievement.
                Singleton<Score>.Instance.GameServices.UnlockAchievement(Achievement.REKT);
            }
            StuntDetect.Crash();
            if (shakeCamera && CameraController != null)
            {
                CameraController.DoShake();
            }
        }
        Crashing = crashing;
    }

    private void FixedUpdate()
    {
        // A kinematic body is moved by other code, so the simulation is skipped but the read-out
        // state still updates.
        if (!rb.isKinematic)
        {
            Simulate(Time.fixedDeltaTime);
        }
        ReadState();
    }

    private void Simulate(float dt)
    {
        // Suspension pushes along the car's own up, not the contact normal, so a tilted car is
        // pushed along its tilt.
        Vector3 up = tr.up;
        Vector3 center = tr.position;
        // linear holds accelerations, torque holds world torques still to be divided by inertia,
        // angular holds angular accelerations already divided.
        Vector3 linear = Vector3.zero;
        Vector3 torque = Vector3.zero;
        Vector3 angular = Vector3.zero;
        Vector3 normalSum = Vector3.zero;

        groundedWheels = 0;
        foreach (Wheel wheel in Wheels)
        {
            // A wheel out of contact adds no push and no normal.
            if (!wheel.UpdateContact())
            {
                continue;
            }
            groundedWheels++;
            normalSum += wheel.contactNormal;
            Vector3 origin = wheel.transform.position;
            // Lever arm from the car's origin, used for the mount's velocity and the torque.
            Vector3 r = origin - center;
            // Velocity of the wheel mount including spin: v + ω × r.
            Vector3 pointVelocity = rb.velocity + Vector3.Cross(rb.angularVelocity, r);
            // Compression is the unused part of radius plus travel: radius 0.4, travel 0.3 and
            // contact 0.5 away gives 0.2.
            float compression = wheel.radius + wheel.suspensionDistance - Vector3.Distance(origin, wheel.contactPoint);
            // Spring minus damping, clamped at 0 so the suspension only pushes: stiffness 40,
            // compression 0.2 and the mount rising at 1 m/s give 8 - 3 = 5.
            float push = Mathf.Max(0f, compression * suspensionStiffness - Vector3.Dot(pointVelocity, up) * suspensionDamping);
            linear += up * push;
            // Off-centre pushes also tilt the car; a push at the front alone tips the nose up.
            torque += Vector3.Cross(r, up * push);
        }
        wheelNormalAverage = groundedWheels > 0 ? normalSum.normalized : GlobalControl.worldUpDir;

        // Drive, grip and steering need a grounded wheel; in the air only boost and FlipControl
        // act.
        if (groundedWheels > 0)
        {
            Drive(dt, ref linear, ref angular);
        }

        // The motor runs every step, grounded or not, so the reserve keeps updating and boost
        // works in the air.
        motor.accelInput = accelInput;
        // Boost input counts only while CanControl is set.
        motor.boostInput = boostInput && CanControl;
        motor.UpdateBoost(dt);
        // With the UnlimitedBoost option set the reserve is refilled after each update.
        if (SROptions.Current.UnlimitedBoost)
        {
            motor.boost = motor.maxBoost;
        }
        Boosting = motor.boosting;
        if (Boosting)
        {
            // Boost pushes along the car's nose, grounded or airborne.
            linear += tr.forward * boostAcceleration;
        }

        // Wheel torques become angular acceleration only once all of them are summed.
        angular += PerInertia(torque);
        // One explicit Euler step: accelerations times dt are added straight to the Rigidbody's
        // velocities.
        rb.velocity += linear * dt;
        rb.angularVelocity += angular * dt;
        flipControl.ApplyRotation(rb, pitchInput, yawInput, rollInput);

        // Grind runs after integration so it can remove velocity this step drove into the rail.
        Grind();
        // The corner push-out runs last so it corrects the position after every other change.
        KeepBodyAboveGround();

        // The crash ends only when all four wheels touch; three keep it on.
        if (Crashing && groundedWheels == 4)
        {
            Crashing = false;
        }
    }

    private void Drive(float dt, ref Vector3 linear, ref Vector3 angular)
    {
        // Drive, grip and steering scale with grounded wheels: two wheels give half.
        float traction = groundedWheels / 4f;
        Vector3 forward = tr.forward;
        Vector3 right = tr.right;
        float forwardSpeed = Vector3.Dot(rb.velocity, forward);
        float sideSpeed = Vector3.Dot(rb.velocity, right);

        // Rolling drag opposes forward motion in both directions.
        float drive = -forwardSpeed * rollingDrag;
        // The throttle stops adding at maxSpeed, but drag and boost still act, so speed can pass
        // it.
        if (accelInput > 0f && forwardSpeed < maxSpeed)
        {
            drive += accelInput * acceleration * motor.power;
        }
        if (brakeInput > 0f)
        {
            // Above 0.5 m/s the brake slows the car; below it the same input drives backwards up
            // to maxReverseSpeed.
            if (forwardSpeed > 0.5f)
            {
                drive -= brakeInput * brakeDeceleration;
            }
            else if (forwardSpeed > -maxReverseSpeed)
            {
                // Reversing uses the throttle's acceleration: full brake gives -12 × power.
                drive -= brakeInput * acceleration * motor.power;
            }
        }
        if (ebrakeInput > 0f)
        {
            // The handbrake opposes motion, capped at what one step can remove: at 0.03 m/s and dt
            // 0.02 the cap is 1.5, so it stops the car without reversing it.
            drive -= Mathf.Sign(forwardSpeed) * Mathf.Min(Mathf.Abs(forwardSpeed) / dt, ebrakeInput * ebrakeDeceleration);
        }
        linear += forward * drive * traction;

        // The handbrake blends grip toward ebrakeGrip so the car slides; the 1/dt cap keeps one
        // step from removing more than all side speed.
        float sideGrip = Mathf.Min(Mathf.Lerp(grip, ebrakeGrip, ebrakeInput) * traction, 1f / dt);
        linear -= right * sideSpeed * sideGrip;

        // Full steering from 5 m/s, mirrored when reversing; the handbrake swings the tail out.
        float targetYawRate = steerInput * steerRate * Mathf.Clamp(forwardSpeed / 5f, -1f, 1f) * (1f + ebrakeInput * 0.5f);
        // Current yaw rate about the car's up, in rad/s.
        float yawRate = Vector3.Dot(rb.angularVelocity, tr.up);
        // Steering pulls the yaw rate toward the target rather than setting it, closing the gap at
        // steerResponse × traction per second.
        angular += tr.up * (targetYawRate - yawRate) * steerResponse * traction;
    }

    /// <summary>
    /// A body resting on a rail-tagged collider grinds along it; the type follows how the car
    /// sits to its travel.
    /// </summary>
    private void Grind()
    {
        RaycastHit hit;
        // Checked only with fewer than four wheels down: a ray from the centre, reaching just past
        // the body's bottom, must hit a rail-tagged collider.
        Grinding = groundedWheels < 4
            && Physics.Raycast(tr.position, -tr.up, out hit, bodyExtents.y + 0.2f, GlobalControl.groundMaskStatic)
            && hit.collider.CompareTag(railTag);
        if (!Grinding)
        {
            return;
        }
        // A stopped car gives a zero direction, so along is 0 and it counts as a board slide.
        float along = Vector3.Dot(tr.forward, rb.velocity.normalized);
        // Within about 45° of travel (cos 0.7) nose first is a 50-50, tail first a switch 50-50,
        // and anything crosswise a board slide.
        GrindType = along > 0.7f ? ChallengeActionType.Do5050Grind : along < -0.7f ? ChallengeActionType.DoSwitch5050Grind : ChallengeActionType.DoBoardSlide;
        Vector3 velocity = rb.velocity;
        // Only motion into the rail along the car's down is removed; sliding along it and lifting
        // off are kept.
        float intoRail = Vector3.Dot(velocity, tr.up);
        if (intoRail < 0f)
        {
            rb.velocity = velocity - tr.up * intoRail;
        }
    }

    /// <summary>
    /// The wheels hold the car up; a body corner that still ends up in the ground is pushed out and
    /// gets the contact impulse (and friction) at that corner, so a car resting on its nose or edge
    /// tips over. Touching down on the roof or side is a crash.
    /// </summary>
    private void KeepBodyAboveGround()
    {
        Vector3 center = tr.position;
        Vector3 push = Vector3.zero;
        Vector3 contactNormal = Vector3.zero;
        float deepest = 0f;
        RaycastHit hit;
        // The eight box corners: bits 0, 1, 2 of i pick the sign on x, y, z, so i = 5 is (+x, -y,
        // +z).
        for (int i = 0; i < 8; i++)
        {
            Vector3 corner = tr.TransformPoint(new Vector3(
                (i & 1) == 0 ? -bodyExtents.x : bodyExtents.x,
                (i & 2) == 0 ? -bodyExtents.y : bodyExtents.y,
                (i & 4) == 0 ? -bodyExtents.z : bodyExtents.z));
            Vector3 r = corner - center;
            float length = r.magnitude;
            // Ray from the centre to the corner; a hit means ground lies between them, so the
            // corner is inside it.
            if (!Physics.Raycast(center, r / length, out hit, length, GlobalControl.groundMaskStatic))
            {
                continue;
            }
            // How far the corner sits behind the hit surface, measured along its normal.
            float depth = Vector3.Dot(hit.point - corner, hit.normal);
            // Only the deepest corner sets the push, so the body is moved out once rather than by
            // a sum.
            if (depth > deepest)
            {
                deepest = depth;
                push = hit.normal * depth;
                contactNormal = hit.normal;
            }
            // Every hit corner gets its impulse, not only the deepest.
            ContactImpulse(r, hit.normal);
        }
        if (deepest <= 0f)
        {
            return;
        }
        // The position is moved directly; velocity was already handled by the impulses.
        tr.position += push;
        // Airborne on the wheels with the car's up more than about 73° from the surface normal
        // (cos 0.3) means a roof or side landing.
        if (groundedWheels == 0 && Vector3.Dot(tr.up, contactNormal) < 0.3f)
        {
            SetCrashing(true, true);
        }
    }

    private void ContactImpulse(Vector3 r, Vector3 normal)
    {
        Vector3 pointVelocity = rb.velocity + Vector3.Cross(rb.angularVelocity, r);
        float approach = Vector3.Dot(pointVelocity, normal);
        // A corner already moving away from the surface gets nothing.
        if (approach >= 0f)
        {
            return;
        }
        // The impulse that brings the corner's speed into the surface to zero: a resting contact
        // with no bounce.
        float impulse = -approach / EffectiveMass(r, normal);
        ApplyImpulse(r, normal * impulse);

        // Recomputed after the normal impulse so friction works on the updated motion.
        pointVelocity = rb.velocity + Vector3.Cross(rb.angularVelocity, r);
        Vector3 slide = pointVelocity - normal * Vector3.Dot(pointVelocity, normal);
        float slideSpeed = slide.magnitude;
        if (slideSpeed > 0.0001f)
        {
            Vector3 direction = slide / slideSpeed;
            // Friction is capped at bodyFriction × the normal impulse and at the amount that stops
            // the slide.
            ApplyImpulse(r, -direction * Mathf.Min(slideSpeed / EffectiveMass(r, direction), bodyFriction * impulse));
        }
    }

    private float EffectiveMass(Vector3 r, Vector3 direction)
    {
        Vector3 arm = Vector3.Cross(r, direction);
        // Per unit mass: 1 for the linear part plus the rotational part, which is zero for an arm
        // pointing along the direction; a larger value means an impulse changes the point's speed
        // less.
        return 1f + Vector3.Dot(arm, PerInertia(arm));
    }

    private void ApplyImpulse(Vector3 r, Vector3 impulse)
    {
        // Per unit mass, the impulse changes velocity directly and spin through the inertia.
        rb.velocity += impulse;
        rb.angularVelocity += PerInertia(Vector3.Cross(r, impulse));
    }

    private Vector3 PerInertia(Vector3 worldTorque)
    {
        // Divided in car space because inertia is given per local axis: a local roll torque of 1
        // gives 2 with roll inertia 0.5.
        Vector3 local = tr.InverseTransformDirection(worldTorque);
        return tr.TransformDirection(new Vector3(local.x / inertia.x, local.y / inertia.y, local.z / inertia.z));
    }

    private void ReadState()
    {
        // Car-space velocity: z is forward speed, as read by SpeedPercentage and GetSpeed.
        localVelocity = tr.InverseTransformDirection(rb.velocity);
        if (!reachedTopSpeed && localVelocity.z >= maxSpeed)
        {
            reachedTopSpeed = true;
            Singleton<Score>.Instance.GameServices.UnlockAchievement(Achievement.Supersonic);
        }
        localAngularVel = tr.InverseTransformDirection(rb.angularVelocity);
        velMag = rb.velocity.magnitude;
        VelocityTracker = rb.velocity;
        // Stalled when nearly stopped with the car's up more than 60° from world up.
        StalledOnBackSwipe = velMag < stallSpeed && Vector3.Dot(tr.up, GlobalControl.worldUpDir) < 0.5f;
        // Airborne cars point norm along their own up instead of the ground normal.
        norm.rotation = Quaternion.LookRotation(groundedWheels > 0 ? wheelNormalAverage : tr.up, tr.forward);
    }
}
