/*
 * Drives one player's chase camera for a vehicle, together with that player's HUD text, boost
 * effects and target markers. Initialize must run first. It binds the vehicle, its Rigidbody and a
 * separately created looker transform, sets culling layers, hides the combo texts and subscribes
 * to combo-end events. SetCameraRect then sizes the viewport for split screen. FixedUpdate expires
 * timed texts and handles cinematic mode, in which the camera watches the car from a fixed point
 * and returns early. Otherwise it updates effects, FOV and distance, then places the camera by
 * game-over look, a first-frame snap, or smoothed following with a wall linecast.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CameraController : MonoBehaviour {

    /// <summary>
    /// Raised with the new state each time inCinematicCam flips, both from SetManualStaticCam and
    /// from FixedUpdate's automatic enter and exit.
    /// </summary>
    public Action<bool> OnCinematicStateChanged;

    /// <summary>
    /// Valid only after Initialize has assigned vp.
    /// </summary>
    public int PlayerID => vp.PlayerID;
    
    /// <summary>
    /// Pixel gap between split-screen viewports, converted to viewport fractions in SetCameraRect.
    /// </summary>
    private float multiplayerCameraBorder = 10f;
    private float dynamicHeightOffset = 0.5f;
    /// <summary>
    /// Initialize overwrites this with 0.1 when dynamicHeight is on, and SetCameraHeight overwrites
    /// it again once the delayed ground probe hits.
    /// </summary>
    private float height = 1f;
    private float distance = 3f;
    private float rotateSpeed = 5f;
    private bool dynamicFov = true;
    /// <summary>
    /// Horizontal angles in degrees; they are converted to Unity's vertical fieldOfView for the
    /// current aspect before use.
    /// </summary>
    private int slowFov = 90;
    private int fastFov = 120;
    private int grindFov = 120;
    private int addedBoostFov = 10;
    private float normalDistance = 3f;
    private float grindDistance = 4f;
    private float boostDistance = 2.5f;
    /// <summary>
    /// Distance from the jump point that starts and, when allowed, ends the automatic cinematic
    /// view.
    /// </summary>
    private float autoCinematicJumpRange = 20f;
    /// <summary>
    /// World height the cinematic FOV tries to frame at the car's depth.
    /// </summary>
    private float cinematicCarHeight = 4f;
    private float cinematicFOVChangeSpeed = 4f;
    private bool updateCinematicFOV = true;
    private float fovChangeSpeed = 5f;
    private float distanceChangeSpeed = 1f;
    /// <summary>
    /// Extra pull-back in smoothed follow is |SpeedPercentage| × speedMultiplier, capped at
    /// maxSpeed units.
    /// </summary>
    private float speedMultiplier = 1f;
    private float maxSpeed = 2f;
    private float smoothDamping = 5f;
    /// <summary>
    /// Set again by Initialize; the first follow frame places the camera directly instead of easing
    /// in.
    /// </summary>
    private bool snapToPosition = true;
    private bool dynamicHeight = true;
    private bool dynamicDistance = true;
    [SerializeField]
    private bool AllowNoFXCam = false;

    [SerializeField]
    private Camera cam;
    private float visualRektDuration = 3f;
    [SerializeField]
    private GameObject rektText;
    private float visualBankedDuration = 3f;
    [SerializeField]
    private GameObject bankedText;
    [SerializeField]
    private CameraShake cameraShake;
    /// <summary>
    /// One Arrow per target transform; the Add methods skip targets already present.
    /// </summary>
    private List<Arrow> markers = new List<Arrow>();
    [SerializeField]
    private Arrow arrowTemplate;
    [Tooltip("Mask for which objects will be checked in between the camera and target vehicle")]
    [SerializeField]
    private LayerMask castMask;
    [Tooltip("Target vehicle mask")]
    [SerializeField]
    private LayerMask carMask;
    [SerializeField]
    private LayerMask noFXMask;

    /// <summary>
    /// Overlay camera that renders noFXMask layers after the main camera (depth + 1), clearing only
    /// depth. Its rect and FOV are kept in sync by hand.
    /// </summary>
    private Camera noFXCam;

    private bool allowCameraEffects;

    private Transform carToFollow;

    private Vector3 lookDir;
    /// <summary>
    /// Helper transform outside this hierarchy. Its rotation is smoothed toward the car's heading,
    /// and the camera pose is derived from it with TransformPoint and TransformDirection.
    /// </summary>
    private Transform lookObj;

    private Vector3 forwardLook;
    private Vector3 upLook;
    private Vector3 targetForward;
    private Vector3 targetUp;

    private bool stayFlat;

    private float wantedHeight;

    private float currDistanceLerp;

    /// <summary>
    /// doCinematicCam arms the automatic switch, inCinematicCam is the active state, and
    /// switchToNormalCamWhenOutOfRange decides whether leaving range ends it.
    /// </summary>
    private bool doCinematicCam = false;
    private bool inCinematicCam = false;
    private bool switchToNormalCamWhenOutOfRange;

    private Vector3 cinematicCameraPosition = new Vector3();
    private Vector3 jumpHighPoint;

    private Transform tr;
    private VehicleParent vp;
    private Rigidbody targetBody;

    /// <summary>
    /// Single-slot buffer for RaycastNonAlloc, so only the first hit is kept.
    /// </summary>
    private RaycastHit[] groundHit = new RaycastHit[1];

    private float visualRektStart;
    private float visualBankedStart;

    public bool viewCar;
    public bool viewWheels;
    [SerializeField]
    private Renderer boostLines;
    [SerializeField]
    private Renderer speedWaves;

    /// <summary>
    /// Boost effect intensity, roughly 0 to 1. It feeds the shader _Power values and the boost-line
    /// scale.
    /// </summary>
    private float boostEffectPower;
    private float boostEffectFadeInSpeed = 3f;
    private float boostEffectFadeOutSpeed = 1f;
    private float minBoostLineScale;
    private float maxBoostLineScale = 1.5f;

    private bool staticLookAt;
    private Vector3 gameOverUpDirection;

    public void Initialize(VehicleParent parent, int player = -1)
    {
        // Starts very low; the real height is measured 0.1 s later by SetCameraHeight.
        if (dynamicHeight)
        {
            height = 0.1f;
        }

        // Requires a RektFMODListener on this object.
        GetComponent<RektFMODListener>().ListenerNumber = player;

        if (!lookObj)
        {
            var newGo = new GameObject("Camera Looker");
            lookObj = newGo.transform;
        }

        carToFollow = parent.tr;

        // vp, the look vectors and targetBody are assigned only when the vehicle transform exists;
        // later code uses vp and targetBody.
        if (carToFollow)
        {
            vp = parent;
            forwardLook = carToFollow.forward;
            upLook = carToFollow.up;
            targetBody = carToFollow.GetComponent<Rigidbody>();
        }

        rektText.SetActive(false);
        bankedText.SetActive(false);
        snapToPosition = true;

        var playerLayer = MultiplayerInfo.GetPlayerLayer(player);
        var excludePlayerLayer = MultiplayerInfo.GetExcludingPlayerLayer(player);
        cam.cullingMask |= (1 << playerLayer); //Include this player's layer
        cam.cullingMask &= ~(1 << excludePlayerLayer); //exclude other layers

        // Moves the whole rig, texts and arrow template included, onto this player's layer, which
        // the mask above now includes.
        GameObjectHelper.ApplyLayerRecursive(gameObject, playerLayer);
        // The first Arrow in the children becomes a hidden prototype; AddMarker and
        // AddPlayerMarker clone and activate it.
        arrowTemplate = transform.GetComponentInChildren<Arrow>();
        arrowTemplate.gameObject.SetActive(false);

        vp.StuntDetect.OnComboEnded += OnComboEnded;

        CoroutineHelper.Delay(() => SetCameraHeight(), 0.1f);

        Singleton<Visual>.Instance.ApplyPostProcessingProfile(cam);
        Singleton<Visual>.Instance.ApplyPixelizationEffect(cam);

        // With post-processing on, the ExcludeFromPostProcess layer is removed from the main
        // camera and an overlay camera is created; otherwise the main camera draws that layer
        // itself.
        if (AllowNoFXCam)
        {
            if (Singleton<Visual>.Instance.PostProcessingEnabled)
            {
                CreateNoFXCam();
                //avoid post processing cube from being displayed in frame
                cam.cullingMask &= ~(1 << LayerMask.NameToLayer("ExcludeFromPostProcess"));
            }
            else
            {
                cam.cullingMask |= (1 << LayerMask.NameToLayer("ExcludeFromPostProcess")); //also post proc cube draw in no fx frame
            }
        }
    }

    void CreateNoFXCam()
    {
        var go = new GameObject("NoFXCam");
        // Parented to the main camera so it follows its transform. CopyFrom snapshots rect and
        // FOV, so SetCameraRect and SetCamFOV update it again later.
        go.transform.SetParent(cam.transform);
        noFXCam = go.AddComponent<Camera>();
        noFXCam.CopyFrom(cam);
        noFXCam.cullingMask = noFXMask;
        noFXCam.clearFlags = CameraClearFlags.Depth;
        noFXCam.depth = cam.depth + 1;
    }

    /// <summary>
    /// A target that already has a marker is ignored, so the first colour stays.
    /// </summary>
    public void AddMarker(Transform target, Color color)
    {
        if (markers.Find(x => x.Target == target) != null)
        {
            return;
        }
        Arrow arrow = Instantiate(arrowTemplate, arrowTemplate.transform.parent);
        arrow.Target = target;
        arrow.SetColor(color);
        // Uses this camera's player layer, not the target's, so the arrow is shown in this
        // player's view.
        GameObjectHelper.ApplyLayerRecursive(arrow.gameObject, MultiplayerInfo.GetPlayerLayer(PlayerID));
        arrow.gameObject.SetActive(true); 
        markers.Add(arrow);
    }

    public void RemoveMarker(Transform target)
    {
        Arrow arrow = markers.Find(x => x.Target == target);
        if (arrow != null)
        {
            Destroy(arrow.gameObject);
            markers.Remove(arrow);
        }
    }

    /// <summary>
    /// Same as AddMarker, but the colour comes from the tracked vehicle's player id.
    /// </summary>
    public void AddPlayerMarker(VehicleParent vehicleParent)
    {
        if (markers.Find(x => x.Target == vehicleParent.tr) != null)
        {
            return;
        } 
        Arrow arrow = Instantiate(arrowTemplate, arrowTemplate.transform.parent);
        arrow.Target = vehicleParent.tr;
        arrow.SetColor(MultiplayerInfo.GetPlayerColor(vehicleParent.PlayerID));
        GameObjectHelper.ApplyLayerRecursive(arrow.gameObject, MultiplayerInfo.GetPlayerLayer(PlayerID));
        arrow.gameObject.SetActive(true); 
        markers.Add(arrow);
    }

    /// <summary>
    /// Acts on the first marker matching the target only.
    /// </summary>
    public void SetMarkerVisible(Transform target, bool visible)
    {
        foreach (var item in markers)
        {
            if (item.Target == target)
            {
                item.SetVisible(visible);
                break;
            }
        }
    }

    public void SetMarkerColor(Transform target, Color color)
    {
        foreach (var item in markers)
        {
            if (item.Target == target)
            {
                item.SetColor(color);
                break;
            }
        }
    }

    public void SetAllMarkersVisible(bool visible)
    {
        foreach (var item in markers)
        {
            item.SetVisible(visible);
        }
    }

    public void SetAllMarkersColor(Color color)
    {
        foreach (var item in markers)
        {
            item.SetColor(color);
        }
    }

    /// <summary>
    /// Rects are normalised with the origin at bottom-left. A single player keeps the camera's
    /// existing rect.
    /// </summary>
    public void SetCameraRect(bool verticalSplit, int player, int totalPlayers)
    {
        if (totalPlayers == 1)
        {
            return;
        }
        // Half the gap per side. On a 1920-wide screen this is 10/1920×0.5 ≈ 0.0026, about 5 px,
        // so neighbouring viewports end up 10 px apart.
        var screenHeightBorder = multiplayerCameraBorder / Screen.height * 0.5f;
        var screenLengthBorder = multiplayerCameraBorder / Screen.width * 0.5f;

        var pos = Vector2.zero;
        var size = Vector2.one;

        if (totalPlayers <= 2)
        {
            if (verticalSplit)
            {
                size.x = 0.5f - screenLengthBorder;
            }
            else //horizontal
            {
                size.y = 0.5f - screenHeightBorder;
            }

            // For a horizontal split, player 0 is on top and player 1 at the bottom, except on the
            // Switch device where they swap. For a vertical split, player 0 is on the left and
            // player 1 on the right.
            bool notOnSwitch = !PlatformDependent.NintendoSwitchOnDevice;
            if (player == 0)
            {
                if (verticalSplit)
                {
                }
                else //horizontal
                {
                    if (notOnSwitch)
                    {
                        pos.y = 0.5f + screenHeightBorder;
                    }
                }
            }
            else if (player == 1)
            {
                //two player only
                if (verticalSplit)
                {
                    pos.x = 0.5f + screenLengthBorder;
                }
                else //horizontal
                {
                    if (!notOnSwitch)
                    {
                        pos.y = 0.5f + screenHeightBorder;
                    }
                }
            }
        }
        else
        {
            //split four way
            size *= 0.5f;
            size -= new Vector2(screenLengthBorder, screenHeightBorder);
            // Column from player parity: players 0 and 2 go left, players 1 and 3 go right.
            pos.x = (player % 2) * (0.5f + screenLengthBorder);

            bool notOnSwitch = !PlatformDependent.NintendoSwitchOnDevice;
            // Players 0 and 1 take the top row, except on the Switch device where players 2 and 3
            // do.
            if (notOnSwitch)
            {
                if (player <= 1)
                {
                    pos.y = 0.5f + screenHeightBorder;
                }
            }
            else
            {
                if (player >= 2)
                {
                    pos.y = 0.5f + screenHeightBorder;
                }
            }
        }

        if (noFXCam)
        {
            noFXCam.rect = new Rect(pos, size);
        }
        cam.rect = new Rect(pos, size);
        SetCameraEffectsPosition();
    }

    /// <summary>
    /// Does nothing when effects are disabled or no CameraShake is assigned.
    /// </summary>
    public void DoShake()
    {
        if (!allowCameraEffects)
        {
            return;
        }

        if (cameraShake == null)
        {
            return;
        }

        cameraShake.ShakeOnce();
    }

    public void SetCameraEffects(bool enabled)
    {
        allowCameraEffects = enabled;

        // Disabling also hides any text that is currently showing.
        if (!allowCameraEffects)
        {
            bankedText.SetActive(false);
            rektText.SetActive(false);
        }        
    }

    /// <summary>
    /// playerId is not checked. Texts are suppressed during cinematic view, and FixedUpdate hides
    /// them after their duration using the start time recorded here.
    /// </summary>
    private void OnComboEnded(int playerId, bool success)
    {
        if (!allowCameraEffects)
        {
            return;
        }

        if (inCinematicCam)
        {
            return;
        }

        if (success)
        {
            visualBankedStart = Time.time;
            bankedText.SetActive(true);
        }
        else
        {
            visualRektStart = Time.time;
            rektText.SetActive(true);
        }
    }

    /// <summary>
    /// Only arms the switch; FixedUpdate enters cinematic view once the car comes within
    /// autoCinematicJumpRange of the position.
    /// </summary>
    public void DoCinematicCameraWhenCloseToPosition(Vector3 position)
    {
        doCinematicCam = true;
        switchToNormalCamWhenOutOfRange = true;
        jumpHighPoint = position;

        //Calculate the new camera position that is perpendicular to the position-vp.tr.position vector.
        var directionVector = vp.tr.position - position;
        // Crossing with world up gives a horizontal sideways direction, 5 units from the point. If
        // the car is straight above or below the point, the cross product is zero and the camera
        // sits on the point itself.
        var crossVector = Vector3.Cross(directionVector, Vector3.up).normalized;
        cinematicCameraPosition = position + crossVector * 5f;
    }

    /// <summary>
    /// Toggles, so a second call returns to normal. Leaving range never ends it, because the
    /// out-of-range exit is disabled.
    /// </summary>
    public void SetManualStaticCam(Vector3 position)
    {
        cinematicCameraPosition = position;
        switchToNormalCamWhenOutOfRange = false;

        inCinematicCam = !inCinematicCam;
        if (OnCinematicStateChanged != null)
        {
            OnCinematicStateChanged(inCinematicCam);
        }
    }

    /// <summary>
    /// Captures the current up axis, which the game-over look uses as its up vector.
    /// </summary>
    public void EnableStaticLookAt(bool rotate)
    {
        staticLookAt = rotate;
        gameOverUpDirection = this.transform.up;
    }

    void Awake()
    {
        tr = transform;
        bankedText.gameObject.SetActive(false);
        rektText.gameObject.SetActive(false);
        // Unsubscribed in OnDestroy.
        Singleton<Visual>.Instance.OnPostProcessingProfileChanged += OnPostProcessingProfileChanged;
    }

    private void OnPostProcessingProfileChanged()
    {
        Singleton<Visual>.Instance.ApplyPostProcessingProfile(cam);
    }

    private void SetCameraHeight()
    {
        RaycastHit rayHit;
        // Casts down from 50 units above the car for 100 units against carMask. A hit 1.2 above
        // the car pivot gives height 1.7; a miss leaves height unchanged.
        Ray r = new Ray(carToFollow.transform.position + Vector3.up * 50f, -Vector3.up);

        if (Physics.Raycast(r, out rayHit, 100f, carMask))
        {
            height = (rayHit.point.y - carToFollow.transform.position.y) + dynamicHeightOffset;
        }
    }

    private void SetCameraEffectsPosition()
    {
        // With exactly two active cars, both texts are moved to local y 0.
        if (Singleton<Car>.Instance.ActiveCarCount == 2)
        {
            bankedText.transform.localPosition = new Vector3(bankedText.transform.localPosition.x, 0f, bankedText.transform.localPosition.z);
            rektText.transform.localPosition = new Vector3(rektText.transform.localPosition.x, 0f, rektText.transform.localPosition.z);
        }
    }

    void FixedUpdate()
    {
        // Uses Time.time, so the 3 s durations are game time.
        if (rektText.activeSelf && Time.time - visualRektStart > visualRektDuration)
        {
            rektText.SetActive(false);
        }

        if (bankedText.activeSelf && Time.time - visualBankedStart > visualBankedDuration)
        {
            bankedText.SetActive(false);
        }

        if (doCinematicCam && Vector3.Distance(carToFollow.position, jumpHighPoint) < autoCinematicJumpRange)
        {
            doCinematicCam = false;
            inCinematicCam = true;
            if (OnCinematicStateChanged != null)
            {
                OnCinematicStateChanged(inCinematicCam);
            }
        }

        // Cinematic view overrides everything below, including boost effects and following,
        // because this block returns early.
        if (inCinematicCam)
        {
            transform.position = cinematicCameraPosition;
            transform.LookAt(carToFollow.transform);

            if (updateCinematicFOV)
            {
                // Eases toward the angle that frames cinematicCarHeight at the car's current
                // depth.
                SetCamFOV(Mathf.Lerp(cam.fieldOfView, GetFieldOfView(transform.position, carToFollow.position, cinematicCarHeight), Time.deltaTime * cinematicFOVChangeSpeed));
            }

            if (switchToNormalCamWhenOutOfRange && Vector3.Distance(carToFollow.position, jumpHighPoint) > autoCinematicJumpRange)
            {
                inCinematicCam = false;
                if (OnCinematicStateChanged != null)
                {
                    OnCinematicStateChanged(inCinematicCam);
                }
            }
            return;
        }

        if (carToFollow && targetBody && carToFollow.gameObject.activeSelf)
        {
            var isBoosting = vp.Boosting;

            if (isBoosting)
            {
                // Power grows 3/s (about 0.33 s from 0) and falls 1/s. Updates stop once it passes
                // 1 or drops below 0, so it can settle slightly outside that range.
                if (boostEffectPower <= 1f)
                {
                    boostEffectPower += Time.deltaTime * boostEffectFadeInSpeed;
                    boostLines.material.SetFloat("_Power", boostEffectPower);
                    // The 0.75 offset keeps the speed waves near zero until the boost is mostly
                    // faded in.
                    speedWaves.material.SetFloat("_Power", boostEffectPower - 0.75f);
                    boostLines.transform.localScale = new Vector3(1f, Mathf.Lerp(minBoostLineScale, maxBoostLineScale, boostEffectPower), 1f);
                }
            }
            else
            {
                if (boostEffectPower >= 0f)
                {
                    boostEffectPower -= Time.deltaTime * boostEffectFadeOutSpeed;
                    boostLines.material.SetFloat("_Power", boostEffectPower);
                    speedWaves.material.SetFloat("_Power", boostEffectPower - 0.75f);
                    boostLines.transform.localScale = new Vector3(1f, Mathf.Lerp(minBoostLineScale, maxBoostLineScale, boostEffectPower), 1f);
                }
            }

            cameraShake.Shake(isBoosting);

            if (dynamicFov)
            {
                // Target horizontal FOV converted for the aspect ratio: 90° at 16:9 gives
                // 2·atan(1/1.778) ≈ 58.7° vertical.
                var targetFOV = CalculateVerticalFOV(GetTargetFieldOfView(), cam.aspect);
                SetCamFOV(Mathf.Lerp(cam.fieldOfView, targetFOV, Time.deltaTime * fovChangeSpeed));
            }

            if (dynamicDistance)
            {
                distance = Mathf.Lerp(distance, GetTargetDistance(), Time.deltaTime * distanceChangeSpeed);
            }

            // Any wheel touching counts as grounded. Airborne, the heading is flattened onto the
            // horizontal plane; vp.norm's up axis serves as the heading here.
            stayFlat = vp.groundedWheels == 0;

            targetForward = stayFlat ? new Vector3(vp.norm.up.x, 0, vp.norm.up.z) : vp.norm.up;

            if (staticLookAt)
            {
                // Adds a small circular offset, one turn every 2π seconds, so the game-over view
                // drifts slowly.
                var lookOffset = new Vector3(Mathf.Sin(1f*Time.realtimeSinceStartup), Mathf.Cos(1f * Time.realtimeSinceStartup), 0f);
                var rot = Quaternion.LookRotation(targetBody.position - (tr.position + lookOffset), gameOverUpDirection);
                transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 0.4f);
            }
            else if (snapToPosition)
            {
                targetUp = GlobalControl.worldUpDir;
                lookDir = Vector3.forward;

                upLook = GlobalControl.worldUpDir;
                forwardLook = vp.norm.up;
                lookObj.rotation = Quaternion.LookRotation(forwardLook, upLook);
                lookObj.position = carToFollow.position;

                var camLookTarget = lookObj.TransformDirection(lookDir);
                // Speed pull-back is 5% of Rigidbody speed, capped at 2 units; 20 m/s adds 1 unit.
                var wantedPosition = lookObj.TransformPoint(-lookDir * distance - lookDir * Mathf.Min(targetBody.velocity.magnitude * 0.05f, 2f) + new Vector3(0, height, 0));

                tr.position = wantedPosition;
                tr.rotation = Quaternion.LookRotation(camLookTarget, lookObj.up);

                // tr.rotation was just set to this same rotation, so the check passes and snapping
                // ends after the first frame.
                if (Quaternion.Angle(tr.transform.rotation, (Quaternion.LookRotation(camLookTarget, lookObj.up))) < 5)
                {
                    snapToPosition = false;
                }
            }
            else
            {
                targetUp = stayFlat ? GlobalControl.worldUpDir : vp.norm.forward;
                lookDir = Vector3.Lerp(lookDir, Vector3.forward, 0.1f);
            
                // Probes 1 unit along -targetUp for the ground under the car.
                int groundHits = Physics.RaycastNonAlloc(carToFollow.position, -targetUp, groundHit, 1f, GlobalControl.groundMaskStatic);
            
                if (groundHits > 0 && !stayFlat)
                {
                    // The ground normal is used only when it is within 60° of targetUp (dot >
                    // 0.5); otherwise upLook eases toward targetUp.
                    upLook = Vector3.Lerp(upLook, Vector3.Dot(groundHit[0].normal, targetUp) > 0.5 ? groundHit[0].normal : targetUp, 0.05f);
                }
                else
                {
                    upLook = Vector3.Lerp(upLook, targetUp, 0.05f);
                }

                forwardLook = Vector3.Lerp(forwardLook, targetForward, Time.deltaTime * smoothDamping);

                RaycastHit rayHit;
                // When airborne or reversing, the heading follows the tracked velocity if its
                // squared magnitude exceeds 10 (about 3.2 units/s).
                if ((vp.groundedWheels == 0 || (vp.SpeedPercentage < 0)))
                {
                    if (vp.VelocityTracker.sqrMagnitude > 10f)
                    {
                        lookObj.rotation = Quaternion.Lerp(lookObj.rotation, Quaternion.LookRotation(vp.VelocityTracker, upLook), rotateSpeed * Time.fixedDeltaTime);
                    }
                    else
                    {
                        lookObj.rotation = Quaternion.Lerp(lookObj.rotation, Quaternion.LookRotation(forwardLook, upLook), rotateSpeed * Time.fixedDeltaTime);
                    }
                }
                else
                {
                    lookObj.rotation = Quaternion.Lerp(lookObj.rotation, Quaternion.LookRotation(forwardLook, upLook), rotateSpeed * Time.fixedDeltaTime);
                }
                lookObj.position = carToFollow.position;

                var camLookTarget = lookObj.TransformDirection(lookDir);
                var wantedPosition = lookObj.TransformPoint(-lookDir * distance - lookDir * Mathf.Min(Mathf.Abs(vp.SpeedPercentage) * speedMultiplier, maxSpeed) + new Vector3(0, height, 0));
            
                // The car viewpoint bypasses the linecast and uses the vehicle's own pose.
                if (viewCar)
                {
               	    tr.position = vp.CarViewpoint.position;
               	    tr.rotation = vp.CarViewpoint.rotation; 
                }
                else
                {
               	    // If geometry blocks the line from car to camera, the camera moves to the hit
               	    // point, pulled back toward the car by nearClipPlane + 0.1 so the wall is not
               	    // clipped.
               	    if (Physics.Linecast(carToFollow.position, wantedPosition, out rayHit, castMask))
               	    {
               		    tr.position = rayHit.point + (carToFollow.position - wantedPosition).normalized * (cam.nearClipPlane + 0.1f);
               	    }
               	    else
               	    {
               		    tr.position = wantedPosition;
               	    }
               	    tr.rotation = Quaternion.LookRotation(camLookTarget, lookObj.up);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the overlay camera's FOV identical to the main camera's.
    /// </summary>
    private void SetCamFOV(float fov)
    {
        cam.fieldOfView = fov;
        if (noFXCam)
        {
            noFXCam.fieldOfView = fov;
        }
    }

    /// <summary>
    /// Grinding takes priority over boosting.
    /// </summary>
    private float GetTargetDistance()
    {
        if (vp.Grinding)
        {
            return grindDistance;
        }
        if (vp.Boosting)
        {
            return boostDistance;
        }
        return normalDistance;
    }

    /// <summary>
    /// Linear from slowFov at speed 0 to fastFov at 70 or more, in either direction; 35 gives 105,
    /// and boosting adds 10 to make 115. Grinding returns a fixed 120 without the boost bonus.
    /// </summary>
    private float GetTargetFieldOfView()
    {
        if (vp.Grinding)
        {
            return grindFov;
        }
        float targetFOV = Mathf.Lerp(slowFov, fastFov, Mathf.Clamp01(Mathf.Abs(vp.GetSpeed(false) / 70f)));
        if (vp.Boosting)
        {
            targetFOV += addedBoostFov;
        }
        return targetFOV;
    }

    /// <summary>
    /// vFOV = 2·atan(tan(hFOV/2)/aspect), using Unity's vertical fieldOfView convention.
    /// </summary>
    private float CalculateVerticalFOV(float hFOVInDeg, float aspectRatio)
    {
        float hFOVInRads = hFOVInDeg * Mathf.Deg2Rad;
        float vFOVInRads = 2 * Mathf.Atan(Mathf.Tan(hFOVInRads / 2) / aspectRatio);
        float vFOV = vFOVInRads * Mathf.Rad2Deg;
        return vFOV;
    }

    float GetFieldOfView(Vector3 cameraPosition, Vector3 objectPosition, float objectHeight)
    {
        Vector3 cameraToObject = objectPosition - cameraPosition;
        // Depth along the camera's forward axis; it must be positive for a meaningful angle.
        float depth = Vector3.Dot(cameraToObject, transform.forward);

        // An object 4 units tall at depth 10 gives atan(0.2) ≈ 11.3°, so about 22.6° in total.
        float halfAngle = Mathf.Atan((objectHeight * 0.5f) / depth); // In Radians
        return halfAngle * 2f * Mathf.Rad2Deg; // In Degrees
    }

    /// <summary>
    /// The looker object is created outside this hierarchy, so it is destroyed here. The events are
    /// unsubscribed only if the car and the Visual singleton still exist during teardown.
    /// </summary>
    private void OnDestroy()
    {
        if (lookObj)
        {
            Destroy(lookObj.gameObject);
        }

        if (vp)
        {
            vp.StuntDetect.OnComboEnded -= OnComboEnded;
        }

        if (Singleton<Visual>.Exists)
        {
            Singleton<Visual>.Instance.OnPostProcessingProfileChanged -= OnPostProcessingProfileChanged;
        }
    }
}
