/*
 * Holds fixed lower and upper bounds and a display color for each car tuning setting named by
 * CarConfigurationType. Each range is a Min/Max constant pair. GetMinMax maps a setting to its
 * pair as a Vector2, and MetricColor maps the same setting to a color. Both are plain switches
 * over the same sixteen cases with no shared state, so a new setting needs a constant pair and a
 * case in each switch, or it falls through to the defaults.
 */
using UnityEngine;

public static class ConfigData
{
    /// <summary>
    /// Each line declares one setting's bounds. GetMinMax returns them as written, without checking
    /// or swapping, so keep each Min at or below its Max.
    /// </summary>
    public const float FlipPowerMin = 40f, FlipPowerMax = 60f;
    public const float DriftAngleMin = 80f, DriftAngleMax = 100f;
    public const float SteerRateMin = 0.4f, SteerRateMax = 0.6f;
    public const float MaxSpeedMin = 40f, MaxSpeedMax = 100f;
    public const float EnginePowerMin = 1, EnginePowerMax = 3f;
    public const float EngineInertiaMin = 0f, EngineInertiaMax = 0.99f;
    public const float BoostBurnRateMin = 0f, BoostBurnRateMax = 1f;
    public const float SuspensionChamberAngleMin = 0f, SuspensionChamberAngleMax = 20f;
    public const float SuspensionDampeningMin = 0f, SuspensionDampeningMax = 1f;
    public const float SuspensionForceMin = 0f, SuspensionForceMax = 10f;
    public const float SuspensionDistanceMin = 0f, SuspensionDistanceMax = 1f;
    public const float SuspensionHardContactForceMin = 0f, SuspensionHardContactForceMax = 70f;
    /// <summary>
    /// The four wheel friction settings share one range, 0 to 10, split by axle (front, rear) and
    /// direction (forward, sideways).
    /// </summary>
    public const float WheelsFrontForwardFrictionMin = 0f, WheelsFrontForwardFrictionMax = 10f;
    public const float WheelsFrontSidewaysFrictionMin = 0f, WheelsFrontSidewaysFrictionMax = 10f;
    public const float WheelsRearForwardFrictionMin = 0f, WheelsRearForwardFrictionMax = 10f;
    public const float WheelsRearSidewaysFrictionMin = 0f, WheelsRearSidewaysFrictionMax = 10f;

    /// <summary>
    /// Returns x as the minimum and y as the maximum; for example, MaxSpeed gives (40, 100) and
    /// SteerRate gives (0.4, 0.6).
    /// </summary>
    public static Vector2 GetMinMax(CarConfigurationType configType)
    {
        switch (configType)
        {
            case CarConfigurationType.FlipPower:
                return new Vector2(FlipPowerMin, FlipPowerMax);
            case CarConfigurationType.DriftAngle:
                return new Vector2(DriftAngleMin, DriftAngleMax);
            case CarConfigurationType.SteerRate:
                return new Vector2(SteerRateMin, SteerRateMax);
            case CarConfigurationType.MaxSpeed:
                return new Vector2(MaxSpeedMin, MaxSpeedMax);
            case CarConfigurationType.EnginePower:
                return new Vector2(EnginePowerMin, EnginePowerMax);
            case CarConfigurationType.EngineInertia:
                return new Vector2(EngineInertiaMin, EngineInertiaMax);
            case CarConfigurationType.BoostBurnRate:
                return new Vector2(BoostBurnRateMin, BoostBurnRateMax);
            case CarConfigurationType.SuspensionChamberAngle:
                return new Vector2(SuspensionChamberAngleMin, SuspensionChamberAngleMax);
            case CarConfigurationType.SuspensionDampening:
                return new Vector2(SuspensionDampeningMin, SuspensionDampeningMax);
            case CarConfigurationType.SuspensionForce:
                return new Vector2(SuspensionForceMin, SuspensionForceMax);
            case CarConfigurationType.SuspensionDistance:
                return new Vector2(SuspensionDistanceMin, SuspensionDistanceMax);
            case CarConfigurationType.SuspensionHardContactForce:
                return new Vector2(SuspensionHardContactForceMin, SuspensionHardContactForceMax);
            case CarConfigurationType.WheelsFrontForwardFriction:
                return new Vector2(WheelsFrontForwardFrictionMin, WheelsFrontForwardFrictionMax);
            case CarConfigurationType.WheelsFrontSidewaysFriction:
                return new Vector2(WheelsFrontSidewaysFrictionMin, WheelsFrontSidewaysFrictionMax);
            case CarConfigurationType.WheelsRearForwardFriction:
                return new Vector2(WheelsRearForwardFrictionMin, WheelsRearForwardFrictionMax);
            case CarConfigurationType.WheelsRearSidewaysFriction:
                return new Vector2(WheelsRearSidewaysFrictionMin, WheelsRearSidewaysFrictionMax);
        }

        // Reached only for a value that no case above matches; the zero vector gives a range of 0
        // to 0 instead of an error.
        return Vector2.zero;
    }

    /// <summary>
    /// The first seven settings use Unity's built-in named colors, while the suspension and wheel
    /// groups use dark tones built from RGB components.
    /// </summary>
    public static Color MetricColor(CarConfigurationType metric)
    {
        switch (metric)
        {
            case CarConfigurationType.FlipPower:
                return Color.blue;
            case CarConfigurationType.DriftAngle:
                return Color.cyan;
            case CarConfigurationType.SteerRate:
                return Color.green;
            case CarConfigurationType.MaxSpeed:
                return Color.magenta;
            case CarConfigurationType.EnginePower:
                return Color.red;
            case CarConfigurationType.EngineInertia:
                return Color.white;
            case CarConfigurationType.BoostBurnRate:
                return Color.yellow;
            // Suspension colors keep red at 0.1 and green at 0.3 and step blue by 0.1 from 0.1 to
            // 0.5, so the five read as one family yet stay distinguishable.
            case CarConfigurationType.SuspensionChamberAngle:
                return new Color(0.1f, 0.3f, 0.1f);
            case CarConfigurationType.SuspensionDampening:
                return new Color(0.1f, 0.3f, 0.2f);
            case CarConfigurationType.SuspensionForce:
                return new Color(0.1f, 0.3f, 0.3f);
            case CarConfigurationType.SuspensionDistance:
                return new Color(0.1f, 0.3f, 0.4f);
            case CarConfigurationType.SuspensionHardContactForce:
                return new Color(0.1f, 0.3f, 0.5f);
            // Wheel friction colors drop green to 0.2, with blue stepping from 0.1 to 0.4, which
            // sets them apart from the suspension group.
            case CarConfigurationType.WheelsFrontForwardFriction:
                return new Color(0.1f, 0.2f, 0.1f);
            case CarConfigurationType.WheelsFrontSidewaysFriction:
                return new Color(0.1f, 0.2f, 0.2f);
            case CarConfigurationType.WheelsRearForwardFriction:
                return new Color(0.1f, 0.2f, 0.3f);
            case CarConfigurationType.WheelsRearSidewaysFriction:
                return new Color(0.1f, 0.2f, 0.4f);
        }

        // Unmatched settings fall back to white, which is also EngineInertia's color, so the two
        // can't be told apart by color alone.
        return Color.white;
    }
}
