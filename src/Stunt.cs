/*
 * Describes a rotation stunt's settings and, in copies, its live state. The copy constructor takes
 * every serialized setting plus the modifier multiplier and looks up the localized name.
 * MakeBigAir and MakeFakie each multiply the modifier and prefix the name, so applying both
 * stacks. Equality compares only type and localized name, so a fakie copy differs from the plain
 * one, while progress and amount are ignored.
 */
using System;
using Rekt.Challenges;
using UnityEngine;

/// <summary>
/// One air rotation: a template in StuntManager's table, or a copy that tracks one attempt.
/// </summary>
[Serializable]
public class Stunt
{
    public string localizationKey;
    public ChallengeActionType type;
    public Vector3 rotationAxis;
    public float precision = 0.8f;
    public float angleThreshold = 360f;
    public float scoreRate = 1f;
    public float multiplier = 1f;
    public float boostAdd = 1f;

    /// <summary>
    /// The fields below are left out of serialization and start from their initializers.
    /// </summary>
    [NonSerialized]
    public float modifierMultiplier = 1f;
    [NonSerialized]
    public string localizedName;
    [NonSerialized]
    public float progress;
    [NonSerialized]
    public int amount;

    public Stunt()
    {
    }

    /// <summary>
    /// progress and amount are not copied, so each copy starts them at 0.
    /// </summary>
    public Stunt(Stunt template)
    {
        localizationKey = template.localizationKey;
        type = template.type;
        rotationAxis = template.rotationAxis;
        precision = template.precision;
        angleThreshold = template.angleThreshold;
        scoreRate = template.scoreRate;
        multiplier = template.multiplier;
        boostAdd = template.boostAdd;
        modifierMultiplier = template.modifierMultiplier;
        localizedName = Singleton<Localization>.Instance.StuntsModel.GetText(localizationKey);
    }

    public void MakeBigAir()
    {
        modifierMultiplier *= StuntManager.BigAirMultiplierStatic;
        // Applying both multiplies the rates: 2 × 1.5 = 3 with StuntManager's default values, and
        // the prefix added last ends up in front.
        localizedName = Singleton<Localization>.Instance.StuntsModel.GetText("big-air") + " " + localizedName;
    }

    public void MakeFakie()
    {
        modifierMultiplier *= StuntManager.FakieMultiplierStatic;
        localizedName = Singleton<Localization>.Instance.StuntsModel.GetText("fakie") + " " + localizedName;
    }

    public override bool Equals(object obj)
    {
        Stunt other = obj as Stunt;
        return other != null && other.type == type && other.localizedName == localizedName;
    }

    public override int GetHashCode()
    {
        // A null name hashes like an empty one; stunts that are Equal share type and name, so
        // their hashes agree.
        return type.GetHashCode() ^ (localizedName ?? string.Empty).GetHashCode();
    }
}
