/*
 * Copies inspector-tuned stunt and scoring settings into static fields in Awake, so other code
 * reads them without a reference. Stunt reports are forwarded to the challenge manager when one
 * exists. The statics hold whatever the last awakened StuntManager set, and before any Awake they
 * read null and zeros. StuntsStatic is assigned the serialized list itself, so changes made
 * through either are seen by both.
 */
using System.Collections.Generic;
using Rekt.Challenges;
using UnityEngine;

/// <summary>
/// Holds the stunt table and the score and boost rates; Awake publishes them to the statics the
/// detectors read, and stunt progress is passed on to the challenges.
/// </summary>
public class StuntManager : MonoBehaviour
{
    /// <summary>
    /// The same list object as stunts once Awake has run.
    /// </summary>
    public static List<Stunt> StuntsStatic;
    public static float DriftConnectDelayStatic;
    public static float DriftScoreRateStatic;
    public static float DriftBoostAddStatic;
    public static float GrindScoreRateStatic;
    public static float WheelScoreRateStatic;
    public static float JumpScoreRateStatic;
    public static float JumpBoostAddStatic;
    public static float FlipScoreRateStatic;
    /// <summary>
    /// Read by Stunt.MakeBigAir; with the default 2, a big-air stunt doubles its modifier.
    /// </summary>
    public static float BigAirMultiplierStatic;
    /// <summary>
    /// Read by Stunt.MakeFakie; with the default 1.5, a fakie raises its modifier by half.
    /// </summary>
    public static float FakieMultiplierStatic;

    // Order matters: Introduction reads 0 front flip, 1 back flip, 4 right spin, 5 left spin.
    [SerializeField]
    private List<Stunt> stunts = new List<Stunt>
    {
        new Stunt { localizationKey = "front-flip", type = ChallengeActionType.DoFlipFront, rotationAxis = Vector3.right },
        new Stunt { localizationKey = "back-flip", type = ChallengeActionType.DoFlipBack, rotationAxis = Vector3.left },
        new Stunt { localizationKey = "right-roll", type = ChallengeActionType.DoRollRight, rotationAxis = Vector3.back },
        new Stunt { localizationKey = "left-roll", type = ChallengeActionType.DoRollLeft, rotationAxis = Vector3.forward },
        new Stunt { localizationKey = "right-spin", type = ChallengeActionType.DoSpinRight, rotationAxis = Vector3.up, angleThreshold = 180f },
        new Stunt { localizationKey = "left-spin", type = ChallengeActionType.DoSpinLeft, rotationAxis = Vector3.down, angleThreshold = 180f },
    };
    // Counted in physics steps at time scale 1 (the drift detector subtracts timeScale per step).
    [SerializeField]
    private float driftConnectDelay = 20f;
    [SerializeField]
    private float driftScoreRate = 0.1f;
    [SerializeField]
    private float driftBoostAdd = 1f;
    [SerializeField]
    private float grindScoreRate = 0.1f;
    [SerializeField]
    private float wheelScoreRate = 100f;
    [SerializeField]
    private float jumpScoreRate = 10f;
    [SerializeField]
    private float jumpBoostAdd = 1f;
    [SerializeField]
    private float flipScoreRate = 1f;
    [SerializeField]
    private float bigAirMultiplier = 2f;
    [SerializeField]
    private float fakieMultiplier = 1.5f;

    private void Awake()
    {
        // Set in Awake so the values are in place before any Start in the same scene load reads
        // them.
        StuntsStatic = stunts;
        DriftConnectDelayStatic = driftConnectDelay;
        DriftScoreRateStatic = driftScoreRate;
        DriftBoostAddStatic = driftBoostAdd;
        GrindScoreRateStatic = grindScoreRate;
        WheelScoreRateStatic = wheelScoreRate;
        JumpScoreRateStatic = jumpScoreRate;
        JumpBoostAddStatic = jumpBoostAdd;
        FlipScoreRateStatic = flipScoreRate;
        BigAirMultiplierStatic = bigAirMultiplier;
        FakieMultiplierStatic = fakieMultiplier;
    }

    public static void NotifyStunt(int player, ChallengeActionType type, int amount)
    {
        // Without a ChallengeManager in the scene the report is dropped, and Exists searches the
        // scene on each such call.
        if (ChallengeManager.Exists)
        {
            ChallengeManager.Instance.ReportStunt(type, amount);
        }
    }

    public static void NotifyStuntComplete(int player, ChallengeActionType type)
    {
        // Same rule as NotifyStunt: no ChallengeManager, no report.
        if (ChallengeManager.Exists)
        {
            ChallengeManager.Instance.ReportStuntComplete(type);
        }
    }
}
