using System;
using System.Collections.Generic;
using System.Text;
using Rekt.StuntDetectors;
using UnityEngine;

/// <summary>
/// Runs the car's five stunt detectors each physics step and keeps the combo: detectors add to
/// StreakScore, landed flips raise the multiplier, and once the car drives without stunting for
/// comboBankTime the streak times the multiplier is banked into TotalScore. A crash loses it, and
/// no stunt is detected until the car is back on its wheels; the tutorial is told every step.
/// </summary>
public class StuntDetect : MonoBehaviour
{
    public event Action<int, int, int> OnMultiplierIncreased;
    public event Action<int, bool> OnComboEnded;

    public List<Stunt> DoneStunts = new List<Stunt>();

    [SerializeField]
    private float comboBankTime = 2f;

    private VehicleParent vp;
    private StuntJumpDetector jump;
    private StuntFlipDetector flip;
    private StuntDriftDetector drift;
    private StuntWheelsDetector wheels;
    private StuntGrindDetector grind;
    private BaseStuntDetector[] detectors;
    private bool initialized;
    private bool makeStrings;
    private bool airborne;
    private float comboTimer;
    private Vector3 lastPosition;
    private readonly StringBuilder stuntStringBuilder = new StringBuilder();

    public bool DetectStunts { get; set; }
    public bool HighJump { get; set; }
    public bool FakieJump { get; set; }
    public float StreakScore { get; set; }
    public float TotalScore { get; set; }
    public int Multiplier { get; private set; }
    public string StuntString { get; private set; } = string.Empty;
    public string Message { get; private set; } = string.Empty;
    public Tutorial Tutorial { get; set; }

    public bool IsJumping
    {
        get { return jump != null && jump.IsJumping; }
    }

    public bool ComboActive
    {
        get { return StreakScore > 0f || Multiplier > 0; }
    }

    /// <summary>
    /// Seconds left before the running combo is banked; negative when there is no combo.
    /// </summary>
    public float ComboTimeLeft
    {
        get { return ComboActive ? comboTimer : -1f; }
    }

    private void Awake()
    {
        vp = GetComponent<VehicleParent>();
        jump = GetComponent<StuntJumpDetector>();
        flip = GetComponent<StuntFlipDetector>();
        drift = GetComponent<StuntDriftDetector>();
        wheels = GetComponent<StuntWheelsDetector>();
        grind = GetComponent<StuntGrindDetector>();
        detectors = new BaseStuntDetector[] { jump, flip, drift, wheels, grind };
    }

    private void Start()
    {
        Motor motor = GetComponent<Motor>();
        CarInput carInput = GetComponent<CarInput>();
        foreach (BaseStuntDetector detector in detectors)
        {
            detector.Init(this, vp, vp.tr, vp.rb, carInput, motor);
            detector.SetMakeStrings(makeStrings);
        }
        lastPosition = vp.tr.position;
        initialized = true;
    }

    private void FixedUpdate()
    {
        if (!initialized || !DetectStunts)
        {
            return;
        }
        if (!vp.Crashing)
        {
            jump.DetectJump();
            flip.DetectFlips();
            drift.DetectDrift();
            wheels.DetectWheels();
            grind.DetectGrind();
        }

        if (Tutorial != null)
        {
            Tutorial.DetectTutorial(IsJumping, flip.IsFlipping, Vector3.Distance(lastPosition, vp.tr.position));
        }
        lastPosition = vp.tr.position;

        UpdateCombo();
        if (makeStrings)
        {
            BuildStuntString();
        }
    }

    private void UpdateCombo()
    {
        bool stunting = airborne || IsJumping || flip.IsFlipping || drift.IsDrifting || wheels.OnTwoWheels || vp.Grinding;
        if (!ComboActive || stunting)
        {
            comboTimer = comboBankTime;
            return;
        }
        comboTimer -= Time.fixedDeltaTime;
        if (comboTimer <= 0f)
        {
            EndCombo(true);
        }
    }

    private void BuildStuntString()
    {
        stuntStringBuilder.Length = 0;
        stuntStringBuilder.Append(flip.flipCurrentStringBuilder);
        stuntStringBuilder.Append(jump.JumpCurrentString);
        stuntStringBuilder.Append(drift.DriftCurrentStringBuilder);
        stuntStringBuilder.Append(wheels.WheelCurrentString);
        stuntStringBuilder.Append(grind.GrindCurrentString);
        StuntString = stuntStringBuilder.ToString().Trim();
    }

    /// <summary>
    /// Called by the jump detector every step with the airborne state and the rotation's y.
    /// </summary>
    public void RegisterRotation(bool airborne, float rotationY)
    {
        this.airborne = airborne;
    }

    public void IncreaseMultiplier(int amount)
    {
        Multiplier += amount;
        if (OnMultiplierIncreased != null)
        {
            OnMultiplierIncreased(vp.PlayerID, amount, Multiplier);
        }
    }

    public void SetMessage(string message)
    {
        Message = message;
    }

    public void MakeStuntStrings(bool enabled)
    {
        makeStrings = enabled;
        foreach (BaseStuntDetector detector in detectors)
        {
            detector.SetMakeStrings(enabled);
        }
        if (!enabled)
        {
            StuntString = string.Empty;
        }
    }

    public void ResetStuntFlipProgress()
    {
        flip.EndStreak();
    }

    /// <summary>
    /// Ends the running combo: banked (score times multiplier into TotalScore) or lost.
    /// </summary>
    public void EndCombo(bool success)
    {
        if (!ComboActive)
        {
            return;
        }
        if (success)
        {
            TotalScore += StreakScore * Mathf.Max(1, Multiplier);
        }
        StreakScore = 0f;
        Multiplier = 0;
        EndStreaks();
        if (OnComboEnded != null)
        {
            OnComboEnded(vp.PlayerID, success);
        }
    }

    /// <summary>
    /// A crash loses the combo and the jump in progress, so nothing is scored when the car later
    /// gets back on its wheels.
    /// </summary>
    public void Crash()
    {
        jump.IsJumping = false;
        jump.ResetJump();
        EndCombo(false);
        EndStreaks();
    }

    private void EndStreaks()
    {
        jump.EndStreak();
        flip.EndStreak();
        drift.EndStreak();
        wheels.EndStreak();
        grind.EndStreak();
        Message = string.Empty;
        StuntString = string.Empty;
    }
}
