// Stand-in for the vehicle physics asset's Motor: the engine's power, inputs and boost reserve
using UnityEngine;

public class Motor : MonoBehaviour
{
    public float power = 1f;
    public float boost = 1f;
    public float maxBoost = 1f;
    public float boostBurnRate = 0.25f;

    [System.NonSerialized] public float accelInput;
    [System.NonSerialized] public bool boostInput;

    public bool boosting { get; private set; }

    // Burns boostBurnRate of the reserve per second while boosting; the reserve never leaves 0..maxBoost.
    public void UpdateBoost(float deltaTime)
    {
        boost = Mathf.Clamp(boost, 0f, maxBoost);
        boosting = boostInput && boost > 0f;
        if (boosting)
            boost = Mathf.Max(0f, boost - boostBurnRate * deltaTime);
    }
}
